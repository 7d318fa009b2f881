// Stand-in for NGUI (outside UI package): tweens that move their value from `from` to `to` over `duration` seconds of frames.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float m_factor;
    int m_direction = 1;

    // Progress 0..1 along the tween.
    public float tweenFactor => m_factor;

    public void Play(bool forward)
    {
        m_direction = forward ? 1 : -1;
        enabled = true;
    }

    public void PlayForward() => Play(true);

    public void ResetToBeginning()
    {
        m_factor = m_direction > 0 ? 0f : 1f;
        OnUpdate(m_factor);
    }

    protected virtual void Update()
    {
        // The factor moves linearly with frame time and stops at the end, whereas NGUI's tweener
        // shapes it with an animation curve and can delay, loop or ping-pong.
        m_factor += (duration > 0f ? Time.deltaTime / duration : 1f) * m_direction;
        bool finished = m_direction > 0 ? m_factor >= 1f : m_factor <= 0f;
        m_factor = Mathf.Clamp01(m_factor);
        OnUpdate(m_factor);
        if (finished) enabled = false;
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        get { UIWidget w = GetComponent<UIWidget>(); if (w != null) return w.alpha; UIPanel p = GetComponent<UIPanel>(); return p != null ? p.alpha : 1f; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; else { UIPanel p = GetComponent<UIPanel>(); if (p != null) p.alpha = value; } }
    }
    protected override void OnUpdate(float factor) { value = Mathf.LerpUnclamped(from, to, factor); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
    protected override void OnUpdate(float factor) { value = Vector3.LerpUnclamped(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float factor) { value = Vector3.LerpUnclamped(from, to, factor); }
}

// Angles in degrees, applied to the transform's local Euler angles.
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get => transform.localEulerAngles; set => transform.localEulerAngles = value; }
    protected override void OnUpdate(float factor) { value = Vector3.LerpUnclamped(from, to, factor); }
}
