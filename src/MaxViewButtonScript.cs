/*
 * Mirrors the press state onto the linked combination result popup: MaxView(true) while held,
 * MaxView(false) on release.
 */
using HDPopup;
using UnityEngine;

public class MaxViewButtonScript : UIButton
{
	public CombinationResultPopup mCombiPopup;

	protected override void OnInit()
	{
		base.OnInit();
	}

	protected override void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mCombiPopup.MaxView(true);
		}
		else
		{
			mCombiPopup.MaxView(false);
		}
	}
}
