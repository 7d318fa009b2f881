// Stand-in for NGUI (outside UI package): widgets, sprite, label, button, panel, slider. Nothing is drawn; the state is kept.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public float alpha { get => color.a; set { Color c = color; c.a = Mathf.Clamp01(value); color = c; } }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }

    // No atlas exists here, so the sprite's own size is unknown and the size is kept.
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public string fontName { get; set; }
}

public class UIButton : MonoBehaviour
{
    string m_normalSprite;

    // Also shows the sprite on the button's own UISprite, as the button's normal state.
    public string normalSprite
    {
        get => m_normalSprite;
        set
        {
            m_normalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    protected virtual void Awake() { OnInit(); }
    protected virtual void OnInit() { if (m_normalSprite == null) m_normalSprite = GetComponent<UISprite>()?.spriteName; }

    // Touch input arrives by SendMessage("OnPress", bool).
    protected virtual void OnPress(bool isPressed) { }
}

public class UIPanel : MonoBehaviour
{
    public float alpha { get; set; } = 1f;
}

public class UISlider : MonoBehaviour
{
    float m_value;
    public float value { get => m_value; set => m_value = Mathf.Clamp01(value); }
}
