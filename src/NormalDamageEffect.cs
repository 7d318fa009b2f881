/*
 * Shows a number or a text label above a parent by restarting its tweens. DamageEffectPlay formats
 * damage with Common.numberFormat and plays scale and alpha for critical hits, or alpha and
 * position otherwise. IMSIEffectPlay shows a colored string with the position tween switched on or
 * off.
 */
using HDTextLanguage;
using UnityEngine;

public class NormalDamageEffect : MonoBehaviour
{
	public TweenAlpha mDamageLabelTA;

	public TweenPosition mDamageLabelTP;

	public TweenScale mDamageLabelTS;

	public UILabel mDamageLabel;

	public Transform mTrans;

	private void Start()
	{
		TextManager.instance.SetFont(mDamageLabel);
	}

	public void DamageEffectPlay(Transform parent, int damage, bool critical = false)
	{
		if (critical)
		{
			mDamageLabelTS.Play(true);
			// Each tween is started and then reset to its beginning, so a reused label replays
			// from the start.
			mDamageLabelTS.ResetToBeginning();
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
		}
		else
		{
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			mDamageLabelTP.Play(true);
			mDamageLabelTP.ResetToBeginning();
		}
		mDamageLabel.text = string.Format(Common.numberFormat, damage);
		mDamageLabel.gameObject.SetActive(true);
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3(0f, 120f, 0f);
	}

	public void IMSIEffectPlay(Transform parent, string imsi, Color color, bool move = true)
	{
		if (move)
		{
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			mDamageLabelTP.enabled = true;
			mDamageLabelTP.Play(true);
			mDamageLabelTP.ResetToBeginning();
		}
		else
		{
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			// Turning off the position tween keeps the label where the lines below place it.
			mDamageLabelTP.enabled = false;
		}
		mDamageLabel.text = imsi;
		mDamageLabel.gameObject.SetActive(true);
		mDamageLabel.color = color;
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3(0f, 120f, 0f);
	}
}
