/*
 * Shows one of seven daily attendance reward slots and lets the player claim it. Setting writes
 * the title and reward text for the slot index. Refresh uses DataManager's claim count and last
 * claim date to decide whether the slot is claimable, already claimed or still ahead.
 * ClickGetButton grants the reward only when the date has changed since the last claim and the
 * claim count equals this slot's index. It then stamps the date, advances the count and saves, so
 * one slot at a time opens, at most once per date.
 */
using System;
using HDPopup;
using HDTextLanguage;
using UnityEngine;

public class MissionRewardCell : MonoBehaviour
{
	public Transform CellTrans;

	public GameObject GetRewardMarkObject;

	public UISprite ProductSprite;

	public HDLabel TitleLabel;

	public HDLabel CommentLabel;

	public UIWidget ProductBack;

	public UISprite GetButtonSprite;

	public UIButton GetButton;

	private DateTime NextDay;

	public int mIndex;

	/// <summary>
	/// Cached DataManager instance. Refresh fills it, and ClickGetButton calls Refresh before
	/// reading it.
	/// </summary>
	private DataManager DM;

	public void Setting(int Index)
	{
		mIndex = Index;
		// The title gets Index + 1, so slot 0 reads as 1.
		TitleLabel.ForceText(string.Format(TextManager.instance.GetText("AttendRewardTitleText"), Index + 1));
		// Each slot's reward text uses the matching Common.AttendRewardValue entry. An index
		// outside 0 to 6 leaves CommentLabel as it was.
		switch (Index)
		{
		case 0:
			CommentLabel.ForceText(TextManager.instance.GetText("ItemStore_Text29") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 1:
			CommentLabel.ForceText(string.Format(TextManager.instance.GetText("AttendNormalGambleText"), Common.AttendRewardValue[Index]));
			break;
		case 2:
			CommentLabel.ForceText(string.Format(Common.numberFormat, Common.AttendRewardValue[Index]) + TextManager.instance.GetText("Common_Gold"));
			break;
		case 3:
			CommentLabel.ForceText(TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 4:
			CommentLabel.ForceText(TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 5:
			CommentLabel.ForceText(string.Format(TextManager.instance.GetText("AttendAllAttributeText"), Common.AttendRewardValue[Index]));
			break;
		case 6:
			CommentLabel.ForceText(TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		}
		Refresh();
	}

	public void Refresh()
	{
		if (DM == null)
		{
			DM = DataManager.instance;
		}
		// The branches together mean "the year, the month or the day differs from the last claim
		// date".
		if (((DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day) || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) || DM.mAttend7RewardLastGotDate.Year != HDTime.Time.Year) && DM.mAttend7RewardGetCount == mIndex)
		{
			// Claimable: the date has changed and the count points at this slot. For example, a
			// count of 3 with a claim made yesterday enables slot 3 only.
			GetButtonSprite.spriteName = "ui_store_9";
			GetButton.normalSprite = "ui_store_9";
			GetButton.enabled = true;
			GetRewardMarkObject.SetActive(false);
		}
		else if (DM.mAttend7RewardGetCount > mIndex)
		{
			// Slots below the count were already claimed, so the button is off and the claimed
			// mark shows. With a count of 3 that is slots 0 to 2.
			GetButtonSprite.spriteName = "ui_inven_5";
			GetButton.normalSprite = "ui_inven_5";
			GetButton.enabled = false;
			GetRewardMarkObject.SetActive(true);
		}
		else
		{
			// Slots above the count are disabled without the mark, and so is the current slot on
			// the same date as the last claim. Right after slot 3 is claimed the count is 4, so
			// slot 3 moves to the claimed branch and slot 4 waits for a later date.
			GetButtonSprite.spriteName = "ui_inven_5";
			GetButton.normalSprite = "ui_inven_5";
			GetButton.enabled = false;
			GetRewardMarkObject.SetActive(false);
		}
	}

	public void ClickGetButton()
	{
		// Refresh runs first so that DM is cached before the date check below reads it.
		Refresh();
		// Same date test as in Refresh. Because a claim stamps the date, a second click on the
		// same date fails this test.
		if ((DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day) || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) || DM.mAttend7RewardLastGotDate.Year != HDTime.Time.Year)
		{
			if (DM.mAttend7RewardGetCount == mIndex)
			{
				switch (mIndex)
				{
				case 0:
					// Every case follows the same order: grant, stamp HDTime.Time as the claim
					// date, and advance the count so the next slot opens on a later date. Then
					// mark this slot, save, and show a toast naming the slot and the reward.
					DM.AddTicket(Common.AttendRewardValue[mIndex], HDDefine.SelectDungeonType.SpecialDungeon);
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), TextManager.instance.GetText("ItemStore_Text29") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
					break;
				case 1:
					DM.addGambleTicket(HDDefine.ItemGambleType.Normal, Common.AttendRewardValue[mIndex]);
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), string.Format(TextManager.instance.GetText("AttendNormalGambleText"), Common.AttendRewardValue[mIndex])), false);
					break;
				case 2:
					DM.sGold.Value += Common.AttendRewardValue[mIndex];
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), string.Format(Common.numberFormat, Common.AttendRewardValue[mIndex]) + TextManager.instance.GetText("Common_Gold")), false);
					break;
				case 3:
					DM.sGambleBest.Value += Common.AttendRewardValue[mIndex];
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
					break;
				case 4:
					DM.addCash(Common.AttendRewardValue[mIndex]);
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					// The magic stone display is refreshed here and again after the switch.
					DM.RefreshMagicStoneUI();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
					break;
				case 5:
					// Adds the stone reward to each attribute type cast from 0 through 6.
					for (int i = 0; i < 7; i++)
					{
						DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, (HDDefine.AttributeType)i, Common.AttendRewardValue[mIndex]);
					}
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), string.Format(TextManager.instance.GetText("AttendAllAttributeText"), Common.AttendRewardValue[mIndex])), false);
					break;
				case 6:
					DM.sGambleBest.Value += Common.AttendRewardValue[mIndex];
					DM.mAttend7RewardLastGotDate = HDTime.Time;
					DM.mAttend7RewardGetCount++;
					GetRewardMarkObject.SetActive(true);
					DM.SaveDataFile();
					PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("AttendRewardGetText"), string.Format(TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1), TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
					break;
				}
			}
		}
		// The gold and magic stone displays and this cell are refreshed whether or not a reward
		// was granted.
		DM.RefreshGoldUI();
		DM.RefreshMagicStoneUI();
		Refresh();
	}
}
