/*
 * Fills one dungeon row. The first Setting call builds the lock text, listing open conditions from
 * Common.DungeonOpenCondition. Every call then reads the DungeonObject for the index and fills
 * either the unlocked view or the locked view with placeholders. The unlocked view shows dungeon
 * and party level, five hero slots and their equipped items. starSetting and legendStarSetting
 * pick grade sprite names for an item slot and share one StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HDTextLanguage;
using UnityEngine;

public class NormalDungeonCell : MonoBehaviour
{
	public UISprite[] HeroSprites;

	public UISprite[] HeroGradeSprites;

	public UISprite[] AttributeSprites;

	public UISprite[] ItemSprites;

	public UISprite[] ItemBackgroundSprites;

	public UISprite[] GradeSprites;

	public GameObject[] ItemLockObject;

	public HDLabel TitleLabel;

	public HDLabel GoButtonLabel;

	public HDLabel DungeonInfoLabel;

	public GameObject LockSprite;

	public HDLabel LockLabel;

	private DungeonObject mDO;

	private int mIndex;

	private StringBuilder stringBuilder;

	/// <summary>
	/// Set on the first Setting call. Later calls skip building the lock text, so it keeps the text
	/// of the first index passed.
	/// </summary>
	private bool mInitFlag;

	private StringBuilder LockSB = new StringBuilder();

	public void EnableInit()
	{
	}

	public void Setting(int DungeonIndex)
	{
		if (!mInitFlag)
		{
			mInitFlag = true;
			// Index 0 gets no lock text. Each listed type adds one more condition: NormalDungeon2
			// one, NormalDungeon3 two, RebirthDungeon three and MagicDungeon four, each followed
			// by DungeonOpenText2.
			if (DungeonIndex > 0)
			{
				switch ((HDDefine.DungeonType)DungeonIndex)
				{
				case HDDefine.DungeonType.NormalDungeon2:
					// LockSB is a field kept across calls, so it is cleared before each build.
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append("\n");
					LockSB.Append(TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText(LockSB.ToString());
					break;
				case HDDefine.DungeonType.NormalDungeon3:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append("\n");
					LockSB.Append(TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText(LockSB.ToString());
					break;
				case HDDefine.DungeonType.RebirthDungeon:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[DungeonIndex, 2].ToString()));
					LockSB.Append("\n");
					LockSB.Append(TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText(LockSB.ToString());
					break;
				case HDDefine.DungeonType.MagicDungeon:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[DungeonIndex, 2].ToString()));
					LockSB.Append("\n");
					LockSB.Append(string.Format(TextManager.instance.GetText("DungeonOpenText1"), TextManager.instance.GetText("RebirthDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 3].ToString()));
					LockSB.Append("\n");
					LockSB.Append(TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText(LockSB.ToString());
					break;
				}
			}
		}
		mIndex = DungeonIndex;
		mDO = DataManager.instance.mDungeonObjectList[(HDDefine.DungeonType)mIndex];
		// The lock overlay follows mUnlockFlag, and the same flag picks which view below is
		// filled.
		LockSprite.SetActive(!mDO.mDungeonData.mUnlockFlag);
		if (mDO.mDungeonData.mUnlockFlag)
		{
			DungeonInfoLabel.gameObject.SetActive(true);
			// The label takes two values: the dungeon level, then the party level.
			DungeonInfoLabel.SetText(mDO.mDungeonData.sDungeonLevel.Value.ToString(), mDO.mDungeonData.mPartyLevel.Value.ToString());
			// Every slot array is indexed 0 to 4, so each needs at least five entries.
			for (int i = 0; i < 5; i++)
			{
				// The hero sprite index is i + 5 × DungeonIndex, so in dungeon 2 slot 0 reads hero
				// 10.
				HeroSprites[i].spriteName = DataManager.instance.GetHeroJobSpriteName(i + 5 * DungeonIndex, 0);
				HeroGradeSprites[i].spriteName = DataManager.instance.GetHeroJobGradeSpriteName(i + 5 * DungeonIndex, 0);
				ItemLockObject[i].SetActive(!mDO.mDungeonData.mOpenEquipFlag[i]);
				// An equip index of −1 means nothing is equipped in the slot, and its item,
				// attribute and grade sprites are hidden.
				if (mDO.mDungeonData.mUseEquipIndex[i] != -1)
				{
					ItemSprites[i].gameObject.SetActive(true);
					ItemSprites[i].spriteName = mDO.mDungeonEquipObjects[i].mUO.SpriteName;
					Util.PerfectRectSetting(GradeSprites[i], ItemSprites[i], 0.05f);
					AttributeSprites[i].gameObject.SetActive(true);
					AttributeSprites[i].spriteName = mDO.mDungeonEquipObjects[i].AttributeSprite.spriteName;
					GradeSprites[i].gameObject.SetActive(true);
					if (mDO.mDungeonEquipObjects[i].mUO.stat.mLegendFlag)
					{
						// mLegendFlag decides whether the grade sprite comes from the legend star
						// set or the normal one.
						legendStarSetting(i, mDO.mDungeonEquipObjects[i].mUO.stat.sGrade.Value);
					}
					else
					{
						starSetting(i, mDO.mDungeonEquipObjects[i].mUO.stat.sGrade.Value);
					}
					// Legend items above level 30 get the transcend background; every other
					// equipped item uses the plain one.
					if (mDO.mDungeonEquipObjects[i].mUO.stat.mLegendFlag)
					{
						if (mDO.mDungeonEquipObjects[i].mUO.stat.sLevel.Value > 30)
						{
							ItemBackgroundSprites[i].spriteName = "ui_transcend1";
						}
						else
						{
							ItemBackgroundSprites[i].spriteName = "ItemBackground";
						}
					}
					else
					{
						ItemBackgroundSprites[i].spriteName = "ItemBackground";
					}
				}
				else
				{
					ItemSprites[i].gameObject.SetActive(false);
					ItemBackgroundSprites[i].spriteName = "ItemBackground";
					AttributeSprites[i].gameObject.SetActive(false);
					GradeSprites[i].gameObject.SetActive(false);
				}
			}
			// Returning here skips the locked placeholder loop below.
			return;
		}
		for (int j = 0; j < 5; j++)
		{
			// Locked placeholders use the names j + 1 + DungeonIndex × 5, so dungeon 1 shows "6"
			// to "10", each with a one-star grade and every item slot locked.
			HeroSprites[j].spriteName = (j + 1 + DungeonIndex * 5).ToString();
			HeroGradeSprites[j].spriteName = "star1";
			ItemSprites[j].gameObject.SetActive(false);
			ItemBackgroundSprites[j].spriteName = "ItemBackground";
			AttributeSprites[j].gameObject.SetActive(false);
			GradeSprites[j].gameObject.SetActive(false);
			DungeonInfoLabel.gameObject.SetActive(false);
			ItemLockObject[j].SetActive(true);
		}
	}

	private void starSetting(int oreder, int Index)
	{
		if (stringBuilder == null)
		{
			stringBuilder = new StringBuilder();
		}
		// The shared builder is cleared before composing; grade 3 gives "star3".
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("star");
		stringBuilder.Append(Index);
		GradeSprites[oreder].spriteName = stringBuilder.ToString();
	}

	private void legendStarSetting(int oreder, int Index)
	{
		if (stringBuilder == null)
		{
			stringBuilder = new StringBuilder();
		}
		// A level above 30 picks the transcend star set, matching the background chosen in
		// Setting. Grade 2 gives "ui_transcend2", otherwise "ui_legend_star2".
		if (mDO.mDungeonEquipObjects[oreder].mUO.stat.sLevel.Value > 30)
		{
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_transcend");
			stringBuilder.Append(Index);
			GradeSprites[oreder].spriteName = stringBuilder.ToString();
			return;
		}
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("ui_legend_star");
		stringBuilder.Append(Index);
		GradeSprites[oreder].spriteName = stringBuilder.ToString();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
