/*
 * Plays a one-shot particle effect with a localised label. It places the effect under a given
 * parent and restarts its particle system and any assigned tweens.
 */
using UnityEngine;

public class ParticleLabelScript : MonoBehaviour {

    public ParticleSystem mParticle;

    public Transform mTrans;

    public HDLabel mLabel; 

    // tween
    public TweenAlpha mTweenAlpha;
    public TweenPosition mTweenPosition;
    public TweenScale mTweenScale;
    public TweenRotation mTweenRotation;

    public void Setting(string label)
    {
        mLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(label));
    }

    /// <summary>
    /// Assigning a new parent can leave a changed local scale, so scale is reset to one and the
    /// position is set in the new parent's local space.
    /// </summary>
    public void StartEffect( Transform parent , Vector3 pos )
    {
        
        gameObject.SetActive(true);

        mTrans.parent = parent;
        mTrans.localScale = Vector3.one;
        mTrans.localPosition = pos;

        // Stopping before Play restarts the particles from the beginning, even if the effect is
        // still playing.
        mParticle.Stop();
        mParticle.Play();

        // Each tween is optional and a null one is skipped. Each assigned tween is played forward
        // and rewound to its start.
        if (mTweenAlpha != null)
        {
            mTweenAlpha.Play(true);
            mTweenAlpha.ResetToBeginning();
        }
            

        if (mTweenPosition != null)    
        {
            mTweenPosition.Play(true);
            mTweenPosition.ResetToBeginning();
        }


        if (mTweenScale != null)
        {

            mTweenScale.Play(true);
            mTweenScale.ResetToBeginning();
        }
            

        if (mTweenRotation != null)
        {
            mTweenRotation.Play(true);
            mTweenRotation.ResetToBeginning();
        }
            
       
    }


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
