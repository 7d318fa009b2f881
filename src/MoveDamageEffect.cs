/*
 * Floats a text label away from its parent. Play sets the text, color and a random horizontal
 * drift, places the label 120 units above the parent at 1.5 scale and sets mStartFlag. LateUpdate
 * then moves the label for 0.6 seconds and hides the object.
 */
using System;
using HDTextLanguage;
using UnityEngine;

public class MoveDamageEffect : MonoBehaviour
{
	public TweenAlpha mDamageLabelTA;

	public TweenScale mDamageLabelTS;

	public UILabel mDamageLabel;

	public Transform mTrans;

	private float StartTime;

	/// <summary>
	/// Taken once in Start as the base height for the sine offset; Play does not update it.
	/// </summary>
	private float Y;

	private float RandomX;

	private float defualtPositionX;

	private bool mStartFlag;

	private void Start()
	{
		TextManager.instance.SetFont(mDamageLabel);
		StartTime = Time.realtimeSinceStartup;
		if (mTrans != null)
		{
			Y = mTrans.localPosition.y;
		}
		if (mTrans != null)
		{
			defualtPositionX = mTrans.localPosition.x;
		}
	}

	private void LateUpdate()
	{
		if (mTrans != null && mStartFlag)
		{
			double sinOffset = Util.instance.GetSin(90f, StartTime, 250f, 0.6f);
			// progress is the fraction of the 0.6 s lifetime that has passed; at 0.3 s it is 0.5, so
			// half of RandomX has been covered.
			float progress = (Time.realtimeSinceStartup - StartTime) / 0.6f;
			Vector3 localPosition = mTrans.localPosition;
			// x moves linearly by −RandomX over the lifetime. With RandomX at −100 it ends 100
			// units to the right of the starting x.
			localPosition.x = defualtPositionX - RandomX * progress;
			localPosition.y = Y + (float)sinOffset;
			mTrans.localPosition = localPosition;
			if (progress >= 1f)
			{
				mStartFlag = false;
				base.gameObject.SetActive(false);
			}
		}
	}

	public void Play(Transform parent, string imsi, Color color, bool isLeft)
	{
		mDamageLabel.text = imsi;
		mDamageLabel.gameObject.SetActive(true);
		mDamageLabel.color = color;
		mDamageLabelTA.Play(true);
		mDamageLabelTA.ResetToBeginning();
		base.gameObject.SetActive(true);
		StartTime = Time.realtimeSinceStartup;
		if (isLeft)
		{
			// Random.Range on ints excludes the upper bound, so this branch gives −150 to −21 and
			// the other gives 20 to 149.
			RandomX = UnityEngine.Random.Range(-150, -20);
		}
		else
		{
			RandomX = UnityEngine.Random.Range(20, 150);
		}
		mStartFlag = true;
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3(0f, 120f, 0f);
		if (mTrans != null)
		{
			defualtPositionX = mTrans.localPosition.x;
		}
	}
}
