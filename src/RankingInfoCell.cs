/*
 * Fills one ranking row from a RankingData record for a given dungeon type, then turns the row's
 * buttons into popups or dungeon entry. Setting stores both arguments and picks one of three
 * layouts. Null data hides every slot. Types ordered before GoldDungeon show floor, party level,
 * hero levels and a go button gated by unlock state. GoldDungeon and later types show only the
 * floor and a locked go button. In each of the five slots, hero sprites come from DataManager job
 * lookups and weapon sprites from mWeaponData. The weapon and go handlers later read the stored
 * record and type.
 */
using UnityEngine;
using System.Text;

public class RankingInfoCell : MonoBehaviour {

	public UISprite[] HeroSprites;
	public UISprite[] HeroGradeSprites;
	public UISprite[] AttributeSprites;
	public UISprite[] ItemSprites;
	public UISprite[] ItemBackgroundSprites;
	public UIButton[] ItemBackgroundButtons;
	public UISprite[] GradeSprites;
	public HDLabel[] HeroLevelLabels;
	
	public GameObject[] mHeroLockObject;
	public GameObject[] mWeaponLockObject;
	public GameObject[] mHeroNoneSprite;
	public GameObject[] mWeaponNoneSprite;

	public HDLabel TitleLabel;
	public HDLabel GoButtonLabel;
	public HDLabel DungeonInfoLabel;
	public GameObject LockSprite;

	public GameObject GoDungeonButton;
	public GameObject GoDungeonLockButton;
	public HDLabel LockLabel;

	/// <summary>
	/// Never assigned here; DungeonProcess declares locals of the same name instead of using this
	/// field.
	/// </summary>
	DungeonObject mDO;
	/// <summary>
	/// Shared by starSetting and legendStarSetting, each of which clears it before building a name.
	/// </summary>
	StringBuilder stringBuilder;
	HDStruct.RankingData mRankingData;
	HDDefine.DungeonType mDungeonType;

	public void EnableInit() {
		
	}

	/// <summary>
	/// The stored record and type are read later by WeaponInfoProcess and ClickGo, so this must run
	/// before those clicks. Every loop walks indices 0 to 4, so each slot array and the record's
	/// vHeroInfo and vUOs need at least five entries.
	/// </summary>
	public void Setting(HDDefine.DungeonType dType, HDStruct.RankingData rData) {
		mRankingData = rData;
		mDungeonType = dType;

		if(mRankingData == null) {
			// With no record, the label still receives two values, both "0", matching the two
			// values the normal layout passes.
			DungeonInfoLabel.SetText(new string[]{ "0", "0" });
			GoDungeonButton.SetActive(false);
			GoDungeonLockButton.SetActive(true);
			for(int i = 0; i < 5; i++) {
				mHeroLockObject[i].SetActive(false);
				mWeaponLockObject[i].SetActive(false);
				HeroSprites[i].gameObject.SetActive(false);
				HeroGradeSprites[i].gameObject.SetActive(false);
				HeroLevelLabels[i].gameObject.SetActive(false);
				mHeroNoneSprite[i].SetActive(false);
				HeroLevelLabels[i].ForceText(string.Format("Lv.{0}", 0));
				ItemSprites[i].gameObject.SetActive(false);
				AttributeSprites[i].gameObject.SetActive(false);
				GradeSprites[i].gameObject.SetActive(false);
				mWeaponNoneSprite[i].gameObject.SetActive(false);
			}

		} else {
		// Compares enum values, so every type declared before GoldDungeon takes the normal layout
		// and all later ones take the special layout below.
		if(mDungeonType < HDDefine.DungeonType.GoldDungeon) {
			
			DungeonInfoLabel.SetText(new string[]{
				mRankingData.nFloor.Value.ToString(),
				mRankingData.nPartyLevel.Value.ToString()
			});
			// The go button also depends on the dungeon currently being viewed: while a special
			// dungeon is on screen, even an unlocked normal dungeon shows the locked button.
			if(DataManager.instance.mNowViewDungeon < HDDefine.DungeonType.GoldDungeon) {
				GoDungeonButton.SetActive(DataManager.instance.vDungeonDataList[dType].mUnlockFlag);
				GoDungeonLockButton.SetActive(!DataManager.instance.vDungeonDataList[dType].mUnlockFlag);
			} else {
				GoDungeonButton.SetActive(false);
				GoDungeonLockButton.SetActive(true);
			}
			for(int i = 0; i < 5; i++) {
				mHeroLockObject[i].SetActive(false);
				mWeaponLockObject[i].SetActive(false);

				// A job index of 0 shows a default portrait named from the slot and dungeon. Slot
				// i = 2 with a dType value of 1 gives (2 + 1) + 1 * 5 = "8", so each type owns a
				// block of five names.
				if(mRankingData.vHeroInfo[i].nUseJobIndex == 0) {
					HeroSprites[i].gameObject.SetActive(true);
					HeroGradeSprites[i].gameObject.SetActive(true);
					HeroSprites[i].spriteName = ((i + 1) + ((int)dType * 5)).ToString();
					HeroGradeSprites[i].spriteName = "star1";
					mHeroNoneSprite[i].SetActive(false);
				} else {
					HDStruct.HeroInfo heroinfo = mRankingData.vHeroInfo[i];
					// A job index at or past the job table's count cannot be looked up, so the
					// portrait is hidden and the none sprite shown instead.
					if(DataManager.instance.mHeroJobData.GetCount() <= heroinfo.nUseJobIndex) {
						HeroSprites[i].gameObject.SetActive(false);
						HeroGradeSprites[i].gameObject.SetActive(false);
						mHeroNoneSprite[i].SetActive(true);
					} else {
						HeroSprites[i].gameObject.SetActive(true);
						HeroSprites[i].spriteName = DataManager.instance.GetRankHeroJobSpriteName(heroinfo.nUseJobIndex, heroinfo.nReinforce);
						HeroGradeSprites[i].gameObject.SetActive(true);
						HeroGradeSprites[i].spriteName = DataManager.instance.GetRankHeroJobGradeSpriteName(heroinfo.nReinforce);

						mWeaponNoneSprite[i].SetActive(false);
						mHeroNoneSprite[i].SetActive(false);
					}
				}

				// Levels are stored from zero, so nLevel 0 reads "Lv.1".
				HeroLevelLabels[i].ForceText(string.Format("Lv.{0}", mRankingData.vHeroInfo[i].nLevel + 1));
				HeroLevelLabels[i].gameObject.SetActive(true);

				// ItemInfoIndex -1 is an empty weapon slot, so everything including the none
				// sprite is hidden. An index that mWeaponData does not know reaches the last
				// branch and shows the none sprite instead.
				if(mRankingData.vUOs[i].ItemInfoIndex == -1) {
					ItemSprites[i].gameObject.SetActive(false);
					AttributeSprites[i].gameObject.SetActive(false);
					GradeSprites[i].gameObject.SetActive(false);
					mWeaponNoneSprite[i].SetActive(false);
				} else if(DataManager.instance.mWeaponData.GetExistWeapon(mRankingData.vUOs[i].ItemInfoIndex) == true) {

					HDStruct.WeaponInfo wi = DataManager.instance.mWeaponData.GetWeaponInfo(mRankingData.vUOs[i].ItemInfoIndex);
					
					ItemSprites[i].gameObject.SetActive(true);
					ItemSprites[i].spriteName = wi.mSpriteName;
					Util.PerfectRectSetting(GradeSprites[i], ItemSprites[i], 0.05f);

					AttributeSprites[i].gameObject.SetActive(true);
					AttributeSprites[i].spriteName = GetAttributeName(wi.mAttributeType);

					GradeSprites[i].gameObject.SetActive(true);
					if(wi.mLegendFlag) {
						// Legend weapons pick their grade sprite by level as well. mGrade 2 at
						// level 35 gives "ui_transcend3", and at level 30 it gives
						// "ui_legend_star3".
						GradeSprites[i].spriteName = legendStarSetting((int)(wi.mGrade+ 1), mRankingData.vUOs[i].stat.sLevel.Value);
					} else {
						GradeSprites[i].spriteName = starSetting((int)(wi.mGrade + 1));
					}
					mWeaponNoneSprite[i].SetActive(false);
					if (wi.mLegendFlag)
					{
	
						// Only legend weapons above level 30 get the transcend frame. The button's
						// normalSprite is set alongside the sprite so the button's normal state
						// shows the same frame.
						if (mRankingData.vUOs[i].stat.sLevel.Value > 30)
						{
							ItemBackgroundSprites[i].spriteName = "ui_transcend1";
							ItemBackgroundButtons[i].normalSprite = "ui_transcend1";
						}
						else
						{
							ItemBackgroundSprites[i].spriteName = "ItemBackground";
							ItemBackgroundButtons[i].normalSprite = "ItemBackground";
						}

					}
					else
					{
						ItemBackgroundSprites[i].spriteName = "ItemBackground";
						ItemBackgroundButtons[i].normalSprite = "ItemBackground";
					}

				} else {
					ItemSprites[i].gameObject.SetActive(false);
					AttributeSprites[i].gameObject.SetActive(false);
					GradeSprites[i].gameObject.SetActive(false);
					mWeaponNoneSprite[i].SetActive(true);
					ItemBackgroundSprites[i].spriteName = "ItemBackground";
					ItemBackgroundButtons[i].normalSprite = "ItemBackground";
				}
			}
		} else {
			// A floor of -1 is shown as "0". This layout passes one value instead of the two used
			// for normal dungeons.
			if(mRankingData.nFloor.Value != -1) {
				DungeonInfoLabel.SetText(new string[]{
					mRankingData.nFloor.Value.ToString()
				});
			} else {
				DungeonInfoLabel.SetText(new string[]{
					"0"
				});
			}
			// Entry from the row is always locked for these dungeon types.
			GoDungeonButton.SetActive(false);
			GoDungeonLockButton.SetActive(true);

			for(int i = 0; i < 5; i++) {
				mHeroLockObject[i].SetActive(false);
				mWeaponLockObject[i].SetActive(false);
				// Hero levels are not shown in this layout at all.
				HeroLevelLabels[i].gameObject.SetActive(false);
				// Job index 0 or -1 gives a default portrait named by slot alone, so slot 0 shows
				// "1", unlike the per-dungeon blocks of the normal layout.
				if(mRankingData.vHeroInfo[i].nUseJobIndex == 0 || mRankingData.vHeroInfo[i].nUseJobIndex == -1) {
					HeroSprites[i].gameObject.SetActive(true);
					HeroGradeSprites[i].gameObject.SetActive(true);
					HeroSprites[i].spriteName = (i + 1).ToString();
					HeroGradeSprites[i].spriteName = "star1";
					mHeroNoneSprite[i].SetActive(false);
				} else {
					HDStruct.HeroInfo heroinfo = mRankingData.vHeroInfo[i];
					if(DataManager.instance.mHeroJobData.GetCount() <= heroinfo.nUseJobIndex || heroinfo.nUseJobIndex == -1) {
						HeroSprites[i].gameObject.SetActive(false);
						HeroGradeSprites[i].gameObject.SetActive(false);
						// The job index is out of the table's range, so the portrait is replaced
						// by the none sprite.
						mHeroNoneSprite[i].SetActive(true);

						if(heroinfo.nUseJobIndex == -1) {
							mHeroNoneSprite[i].SetActive(false);
						}
					} else {
						HeroSprites[i].gameObject.SetActive(true);
						HeroSprites[i].spriteName = DataManager.instance.GetRankHeroJobSpriteName(heroinfo.nUseJobIndex, heroinfo.nReinforce);
						HeroGradeSprites[i].gameObject.SetActive(true);
						HeroGradeSprites[i].spriteName = DataManager.instance.GetRankHeroJobGradeSpriteName(heroinfo.nReinforce);

						mHeroNoneSprite[i].SetActive(false);
					}
				}
				// Weapon slots follow the same three cases as the normal layout: -1 is empty, a
				// known index is drawn, and an unknown index shows the none sprite.
				if(mRankingData.vUOs[i].ItemInfoIndex == -1) {
					ItemSprites[i].gameObject.SetActive(false);
					AttributeSprites[i].gameObject.SetActive(false);
					GradeSprites[i].gameObject.SetActive(false);
					mWeaponNoneSprite[i].gameObject.SetActive(false);
				} else if(DataManager.instance.mWeaponData.GetExistWeapon(mRankingData.vUOs[i].ItemInfoIndex) == true) {

					HDStruct.WeaponInfo wi = DataManager.instance.mWeaponData.GetWeaponInfo(mRankingData.vUOs[i].ItemInfoIndex);
					
					ItemSprites[i].gameObject.SetActive(true);
					ItemSprites[i].spriteName = wi.mSpriteName;
					Util.PerfectRectSetting(GradeSprites[i], ItemSprites[i], 0.05f);

					AttributeSprites[i].gameObject.SetActive(true);
					AttributeSprites[i].spriteName = GetAttributeName(wi.mAttributeType);

					GradeSprites[i].gameObject.SetActive(true);
					if(wi.mLegendFlag) {
						GradeSprites[i].spriteName = legendStarSetting((int)(wi.mGrade + 1), mRankingData.vUOs[i].stat.sLevel.Value);
					} else {
						GradeSprites[i].spriteName = starSetting((int)(wi.mGrade + 1));
					}
					mWeaponNoneSprite[i].SetActive(false);

					if(wi.mLegendFlag) {
						
						// In this layout only the background sprite changes; the button's
						// normalSprite keeps whatever it had before.
						if(mRankingData.vUOs[i].stat.sLevel.Value > 30) {
							ItemBackgroundSprites[i].spriteName = "ui_transcend1";
						} else {
							ItemBackgroundSprites[i].spriteName = "ItemBackground";
						}
						
					} else {
						ItemBackgroundSprites[i].spriteName = "ItemBackground";
					}
				} else {
					ItemSprites[i].gameObject.SetActive(false);
					AttributeSprites[i].gameObject.SetActive(false);
					GradeSprites[i].gameObject.SetActive(false);
					mWeaponNoneSprite[i].SetActive(true);
					ItemBackgroundSprites[i].spriteName = "ItemBackground";
				}
			}
		}
		}
	}

	/// <summary>
	/// Returns "star" plus the number, so 3 gives "star3". The builder is created on first use
	/// because no Awake exists here.
	/// </summary>
	string starSetting(int Index) {
		if(stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("star");
		stringBuilder.Append(Index);

		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// The threshold is strictly above 30. Index 4 at level 31 gives "ui_transcend4", and at level
	/// 30 it gives "ui_legend_star4".
	/// </summary>
	string legendStarSetting(int Index, int level) {
		if(stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
		if(level > 30) {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_transcend");
			stringBuilder.Append(Index);
			
			return stringBuilder.ToString();
		} else {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_legend_star");
			stringBuilder.Append(Index);
			
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Static, so other classes can reuse the attribute-to-sprite mapping. Any attribute not listed
	/// returns string.Empty.
	/// </summary>
	public static string GetAttributeName(HDDefine.AttributeType aType) {
		switch(aType) {
		case HDDefine.AttributeType.Fire: return "ui_main_25";
		case HDDefine.AttributeType.Water: return "ui_main_27";
		case HDDefine.AttributeType.Thunder: return "ui_main_28";
		case HDDefine.AttributeType.Earth: return "ui_main_26";
		case HDDefine.AttributeType.Light: return "ui_main_36";
		case HDDefine.AttributeType.Dark: return "ui_main_29";
		case HDDefine.AttributeType.Neutral: return "ui_main_47";
		}
		return string.Empty;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Five handlers, one per slot, map the slot numbers 1 to 5 to the zero-based indices 0 to 4.
	/// </summary>
	public void ClickSubHero1() {
		HeroInfoProcess(0);
	}
	public void ClickSubHero2() {
		HeroInfoProcess(1);
	}
	public void ClickSubHero3() {
		HeroInfoProcess(2);
	}
	public void ClickSubHero4() {
		HeroInfoProcess(3);
	}
	public void ClickSubHero5() {
		HeroInfoProcess(4);
	}

	void HeroInfoProcess(int index) {
	}

	/// <summary>
	/// Weapon handlers follow the same pattern, mapping slots 1 to 5 to indices 0 to 4.
	/// </summary>
	public void ClickWeapon1() {
		WeaponInfoProcess(0);
	}
	public void ClickWeapon2() {
		WeaponInfoProcess(1);
	}
	public void ClickWeapon3() {
		WeaponInfoProcess(2);
	}
	public void ClickWeapon4() {
		WeaponInfoProcess(3);
	}
	public void ClickWeapon5() {
		WeaponInfoProcess(4);
	}
	/// <summary>
	/// Nothing happens without a record or for an empty (-1) slot. Any other index opens the popup
	/// with that slot's UniversalObject, even when mWeaponData does not know the weapon.
	/// </summary>
	void WeaponInfoProcess(int index) {
		if(mRankingData != null) {
			if(mRankingData.vUOs[index].ItemInfoIndex != -1) {
				RankingItemInfoPopup popup = HDPopup.PopupManager.instance.CreatePopup<RankingItemInfoPopup>(HDDefine.PopupType.RankingItemInfoPopup);
				popup.Setting(mRankingData.vUOs[index]);
			}
		}
	}

	/// <summary>
	/// Uses the type stored by Setting; before Setting runs, this is the enum's default value.
	/// </summary>
	public void ClickGo() {
		DungeonProcess(mDungeonType);
	}

	void DungeonProcess(HDDefine.DungeonType type) {
		
		switch(type) {
		// These five types cost nothing. The backup type is always set to NormalDungeon1 whichever
		// of them was chosen, and the view change uses that type's DungeonObject callbacks from
		// mDungeonObjectList.
		case HDDefine.DungeonType.NormalDungeon1:
		case HDDefine.DungeonType.NormalDungeon2:
		case HDDefine.DungeonType.NormalDungeon3:
		case HDDefine.DungeonType.RebirthDungeon:
		case HDDefine.DungeonType.MagicDungeon:
		{
			DataManager.instance.mBackupDungeonType = HDDefine.DungeonType.NormalDungeon1;
			HDSceneManager.instance.loadingWallSetting(0);
			HDSceneManager.instance.ChangeView(new HDSceneManager.CallbackDelegate(DataManager.instance.mDungeonObjectList[type].LoadMethod), new HDSceneManager.CallbackDelegate(DataManager.instance.mDungeonObjectList[type].FinishedMethod));
			HDPopup.PopupManager.instance.CloseAllPopup();
		}
		break;
		case HDDefine.DungeonType.GoldDungeon:
		{
			// The gold ticket count is read from mGoldDungeonTicket; fewer than 5 only shows a toast
			// and spends nothing.
			if((float)DataManager.instance.mGoldDungeonTicket >= 5f) {
				// The tickets are spent, the daily mission counted and the AttributeLab exp added
				// before JoinSpecialDungeon, so all of them happen even though the view change
				// comes later.
				DataManager.instance.UseTicket(5, HDDefine.SelectDungeonType.GoldDungeon);
				DataManager.instance.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
				// Building exp scales with the 5 tickets spent: 5 * SpecialDungeonJoinExp.
				DataManager.instance.BuidingExpUp(
					HDDefine.BuildingType.AttributeLab,
					5 * Common.SpecialDungeonJoinExp);
				// JoinSpecialDungeon returns the DungeonObject whose load and finish callbacks
				// drive ChangeView.
				DungeonObject mDO = DataManager.instance.JoinSpecialDungeon(type);
				HDSceneManager.instance.loadingWallSetting(0);
				HDSceneManager.instance.ChangeView(mDO.LoadMethod, mDO.FinishedMethod);
				HDPopup.PopupManager.instance.CloseAllPopup();
			} else {
				HDPopup.PopupManager.instance.CreateToast(	HDTextLanguage.TextManager.instance.GetText("GoldDungeonTicketLack"), false);
			}
		}
		break;
		case HDDefine.DungeonType.TreasureDungeon:
		{
			// Same flow as the gold case, but using the treasure ticket counter, the
			// TreasureDungeon ticket type and its own shortage toast.
			if((int)DataManager.instance.mTreasureDungeonTicket >= 5) {
				DataManager.instance.UseTicket(5, HDDefine.SelectDungeonType.TreasureDungeon);
				DataManager.instance.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
				DataManager.instance.BuidingExpUp(
					HDDefine.BuildingType.AttributeLab,
					5 * Common.SpecialDungeonJoinExp);
				DungeonObject mDO = DataManager.instance.JoinSpecialDungeon(type);
				HDSceneManager.instance.loadingWallSetting(0);
				HDSceneManager.instance.ChangeView(mDO.LoadMethod, mDO.FinishedMethod);
				HDPopup.PopupManager.instance.CloseAllPopup();
			} else {
				HDPopup.PopupManager.instance.CreateToast(	HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTicketLack"), false);
			}
		}
		break;
		// Every type not listed above spends from mSpecialTicket, with the same cost of 5 and the
		// same rewards.
		default:
		{
			if((int)DataManager.instance.mSpecialTicket >= 5) {
				DataManager.instance.UseTicket(5, HDDefine.SelectDungeonType.SpecialDungeon);
				DataManager.instance.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
				DataManager.instance.BuidingExpUp(
					HDDefine.BuildingType.AttributeLab,
					5 * Common.SpecialDungeonJoinExp);
				DungeonObject mDO = DataManager.instance.JoinSpecialDungeon(type);
				HDSceneManager.instance.loadingWallSetting(0);
				HDSceneManager.instance.ChangeView(mDO.LoadMethod, mDO.FinishedMethod);
				HDPopup.PopupManager.instance.CloseAllPopup();
			} else {
				HDPopup.PopupManager.instance.CreateToast(	HDTextLanguage.TextManager.instance.GetText("SpecialDungeonTicketLack"), false);
			}
		}
		break;
		}
	}

	public void ClickGoX() {
	}

	/// <summary>
	/// Maps indices 0 to 6 to fixed title colours; any other index gives white.
	/// </summary>
	Color GetSpecialTitleColor(int index) {
		switch(index) {
		case 0:
			return new Color(1, 0.2784314f, 0.2784314f);
		case 1:
			return new Color(1, 0.68235296f, 0.2784314f);
		case 2:
			return new Color(1, 0.98039216f, 0.2784314f);
		case 3:
			return new Color(0.2901961f, 0.8784314f, 0.14117648f);
		case 4:
			return new Color(0.24313726f, 0.49803922f, 1);
		case 5:
			return new Color(0.2784314f, 0.28627452f, 1);
		case 6:
			return new Color(0.48235294f, 0.2784314f, 1);
		}
		return Color.white;
	}
}
