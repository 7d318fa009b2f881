/*
 * Keeps the ranking snapshot in vRankingList up to date for each dungeon type, and checks village
 * and hero-job unlock state for the town menu badges. newRecord stores a new best floor together
 * with the five heroes and items behind it, and may register it over the network.
 * SendRankinDataSetting rebuilds the same snapshots for a range of dungeon types, and it also
 * copies item stats. Both read the same sources: vHeroList and mDungeonObjectList for the first
 * group of dungeons, and vDeckStorage with GetInventoryItem for the others. The remaining methods
 * compare rebirth and village points with costs, and they show or hide the quick-menu notice
 * objects on GM.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using HDDefine;
using GooglePlayGames.BasicApi;

public partial class DataManager : MonoBehaviour
{
	/// <summary>
	/// Owns the TownQuickMenuNotiObjects array that the notice methods index by TotalBuildingType
	/// value.
	/// </summary>
	public	GameMain		GM;

	/// <summary>
	/// Compared with an ability's mCost in UpgradePossibleAbility. Nothing in this code subtracts
	/// from it.
	/// </summary>
	public	SecValueInt32	sRebirthPoint;
	/// <summary>
	/// Compared with each hero job's mNeedVillageCost in OpenHeroRefresh. Nothing in this code
	/// subtracts from it.
	/// </summary>
	public SecValueInt32 sVillagePoint;

	/// <summary>
	/// For the normal, rebirth and magic dungeons, the ranking snapshot reads the equipped items
	/// from mDungeonEquipObjects[slot].mUO.
	/// </summary>
	public Dictionary<DungeonType, DungeonObject> mDungeonObjectList;

	/// <summary>
	/// Provides mPartyLevel, sDungeonBestLevel and sDungeonLevel, which the ranking code reads for
	/// each dungeon type.
	/// </summary>
	public Dictionary<DungeonType, HDStruct.DungeonData> vDungeonDataList;

	public Dictionary<VillageAbilityType, HDStruct.VillageAbilityInfo> vVillageAbilityDataList;
	public Dictionary<BuildingType, HDStruct.VillageInfo> vVillageDataList;

	/// <summary>
	/// Deck lookup for every dungeon that takes its party from a deck instead of vHeroList.
	/// HeroIndexs holds job indices into vHeroJobList, and ItemIndexs holds values that are passed
	/// to GetInventoryItem.
	/// </summary>
	public Dictionary<DeckType, HDStruct.Deck> vDeckStorage;

	/// <summary>
	/// Only element [0] of each list is read here, and its bClearFlag decides whether a weekly
	/// dungeon's snapshot is blanked.
	/// </summary>
	public Dictionary<DungeonType, List<HDStruct.DungeonClearInfo>> vWeeklyDungeonInfo;
	/// <summary>
	/// Only element [0] is read, and its bClearFlag decides whether the treasure snapshot is
	/// blanked.
	/// </summary>
	public List<HDStruct.DungeonClearInfo> vTreasureDungeonInfo;

	/// <summary>
	/// Holds five entries for each dungeon type, found at (int)type * 5 + slot. For example, a type
	/// with value 2 uses entries 10 to 14.
	/// </summary>
	public List<HDStruct.HeroInfo> vHeroList;
	/// <summary>
	/// Indexed by job index. Reinforce values for deck-based snapshots are read from here.
	/// </summary>
	public List<HDStruct.HeroJobInfo> vHeroJobList;
	public VillageAbilityData mVillageAbilityData;
	public HeroJobData mHeroJobData;

	/// <summary>
	/// Resolves through GameMain.instance, so GameMain must already exist before any caller uses
	/// this.
	/// </summary>
	public static DataManager instance { get { return GameMain.instance.DataController; } }

	/// <summary>
	/// Holds one snapshot per dungeon type: a floor, a party level, five vHeroInfo slots and five
	/// vUOs slots.
	/// </summary>
	public Dictionary<DungeonType, HDStruct.RankingData> vRankingList;

	/// <summary>
	/// When true, newRecord still updates the local snapshot but does not send it.
	/// </summary>
	public bool IsAbusingUser;
	/// <summary>
	/// An empty or null value also stops newRecord from sending.
	/// </summary>
	public string UniqueID;

	/// <summary>
	/// Overwrites the snapshot only when the adjusted floor is equal to or higher than the stored
	/// one, so an equal floor refreshes the hero and item data. Unlike SendRankinDataSetting, it
	/// copies only the indices and leaves item stats untouched. The network send is decided
	/// separately, even when the record did not improve.
	/// </summary>
	public void newRecord(HDDefine.DungeonType dType, int nFloor, bool NetworkFlag = false)
	{
		if(dType == DungeonType.GoldDungeon)
		{
			// Gold dungeon floors are stored scaled by 5. For example, a reported floor of 3 is
			// compared and stored as 15.
			nFloor *= 5;
		}
		if (nFloor >= vRankingList[dType].nFloor.Value)
		{
			vRankingList[dType].nFloor.Value = nFloor;
			// The party level is taken from the dungeon data at record time, not passed in by the
			// caller.
			vRankingList[dType].nPartyLevel.Value = vDungeonDataList[dType].mPartyLevel.Value;
			// There are five slots, matching the five heroes per dungeon in vHeroList and the five
			// deck entries.
			for (int i = 0; i < 5; ++i)
			{
				switch (dType)
				{
					case DungeonType.NormalDungeon1:
					case DungeonType.NormalDungeon2:
					case DungeonType.NormalDungeon3:
					case DungeonType.RebirthDungeon:
					case DungeonType.MagicDungeon:
						{
							// The hero for this slot comes from the per-dungeon block in
							// vHeroList. For example, a type value of 1 with slot 3 reads entry 8.
							vRankingList[dType].vHeroInfo[i].nUseJobIndex = vHeroList[((int)dType * 5) + i].nUseJobIndex;
							vRankingList[dType].vHeroInfo[i].nLevel = vHeroList[((int)dType * 5) + i].nLevel;
							vRankingList[dType].vHeroInfo[i].nReinforce = vHeroList[((int)dType * 5) + i].nReinforce;

							// An empty equip slot (a null mUO) is stored as -1 for both indices.
							UniversalObject temp = mDungeonObjectList[dType].mDungeonEquipObjects[i].mUO;
							if (temp == null)
							{
								vRankingList[dType].vUOs[i].UniversalIndex = -1;
								vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
							}
							else
							{
								vRankingList[dType].vUOs[i].UniversalIndex = temp.UniversalIndex;
								vRankingList[dType].vUOs[i].ItemInfoIndex = temp.ItemInfoIndex;
							}
						}
						break;
					case DungeonType.GoldDungeon:
						{
							// A best level of 1 blanks the slot with -1 markers. nReinforce is not
							// written on this path.
							if(vDungeonDataList[dType].sDungeonBestLevel.Value == 1)
							{
								vRankingList[dType].vHeroInfo[i].nUseJobIndex = -1;
								vRankingList[dType].vHeroInfo[i].nLevel = -1;
								vRankingList[dType].vUOs[i].UniversalIndex = -1;
								vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
							}
							else
							{
								// In deck-based snapshots, nUseJobIndex holds the deck's job index
								// and nLevel is set to -1.
								vRankingList[dType].vHeroInfo[i].nUseJobIndex = vDeckStorage[DeckType.Gold].HeroIndexs[i];
								vRankingList[dType].vHeroInfo[i].nLevel = -1;
								vRankingList[dType].vHeroInfo[i].nReinforce = vHeroJobList[vDeckStorage[DeckType.Gold].HeroIndexs[i]].nReinforce;

								// A null item lookup is recorded as -1 indices, the same as an
								// empty equip slot.
								UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.Gold].ItemIndexs[i]);
								if (temp == null)
								{
									vRankingList[dType].vUOs[i].UniversalIndex = -1;
									vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
								}
								else
								{
									vRankingList[dType].vUOs[i].UniversalIndex = temp.UniversalIndex;
									vRankingList[dType].vUOs[i].ItemInfoIndex = temp.ItemInfoIndex;
								}
							}
						}
						break;
					case DungeonType.TreasureDungeon:
						{

							vRankingList[dType].vHeroInfo[i].nUseJobIndex = vDeckStorage[DeckType.Treasure].HeroIndexs[i];
							vRankingList[dType].vHeroInfo[i].nLevel = -1;
							vRankingList[dType].vHeroInfo[i].nReinforce = vHeroJobList[vDeckStorage[DeckType.Treasure].HeroIndexs[i]].nReinforce;

							UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.Treasure].ItemIndexs[i]);
							if (temp == null)
							{
								vRankingList[dType].vUOs[i].UniversalIndex = -1;
								vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
							}
							else
							{
								vRankingList[dType].vUOs[i].UniversalIndex = temp.UniversalIndex;
								vRankingList[dType].vUOs[i].ItemInfoIndex = temp.ItemInfoIndex;
							}

						}
						break;
					case DungeonType.WorldDungeon:
						{

							vRankingList[dType].vHeroInfo[i].nUseJobIndex = vDeckStorage[DeckType.World].HeroIndexs[i];
							vRankingList[dType].vHeroInfo[i].nLevel = -1;
							vRankingList[dType].vHeroInfo[i].nReinforce = vHeroJobList[vDeckStorage[DeckType.World].HeroIndexs[i]].nReinforce;

							UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.World].ItemIndexs[i]);
							if (temp == null)
							{
								vRankingList[dType].vUOs[i].UniversalIndex = -1;
								vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
							}
							else
							{
								vRankingList[dType].vUOs[i].UniversalIndex = temp.UniversalIndex;
								vRankingList[dType].vUOs[i].ItemInfoIndex = temp.ItemInfoIndex;
							}

						}
						break;
					default:
						{
							// Any type not listed above takes its deck from the type value minus
							// 5. For example, a type with value 12 uses deck value 7, so the two
							// enums must stay aligned by that offset.
							vRankingList[dType].vHeroInfo[i].nUseJobIndex = vDeckStorage[(HDDefine.DeckType)((int)dType-5)].HeroIndexs[i];
							vRankingList[dType].vHeroInfo[i].nLevel = -1;
							vRankingList[dType].vHeroInfo[i].nReinforce = vHeroJobList[vDeckStorage[(HDDefine.DeckType)((int)dType - 5)].HeroIndexs[i]].nReinforce;
							UniversalObject temp = GetInventoryItem(vDeckStorage[(HDDefine.DeckType)((int)dType-5)].ItemIndexs[i]);
							if (temp == null)
							{
								vRankingList[dType].vUOs[i].UniversalIndex = -1;
								vRankingList[dType].vUOs[i].ItemInfoIndex = -1;
							}
							else
							{
								vRankingList[dType].vUOs[i].UniversalIndex = temp.UniversalIndex;
								vRankingList[dType].vUOs[i].ItemInfoIndex = temp.ItemInfoIndex;
							}

						}
						break;
				}
			}
		}

		// All three conditions must hold before anything is sent, and UniqueID and IsAbusingUser
		// are read through instance rather than this object.
		if (NetworkFlag == true && string.IsNullOrEmpty(instance.UniqueID) == false && instance.IsAbusingUser == false)
		{
			// The request is built for the given dungeon type only, and Web_Request is then called
			// with false as its second argument.
			Web_RegistRanking web = new Web_RegistRanking(null);
			web.Setting(dType);
            HDNetwork.NetworkManager.instance.Web_Request(web, false);
        }
	}

	/// <summary>
	/// Fills every snapshot whose type value is below ShadowDungeon_10f, five slots each, and also
	/// copies the seven item stats. Types in that range that match no case are left unchanged.
	/// Cleared slots take -1 indices, a level of 0 and zeroed stats. Floors and party levels are
	/// not touched.
	/// </summary>
	public void SendRankinDataSetting()
	{
		// The loop bound is exclusive, so ShadowDungeon_10f itself and every higher type value are
		// skipped.
		for (int i = 0; i < (int)DungeonType.ShadowDungeon_10f; ++i)
		{
			for (int j = 0; j < 5; ++j)
			{
				switch ((HDDefine.DungeonType)i)
				{
					case DungeonType.NormalDungeon1:
					case DungeonType.NormalDungeon2:
					case DungeonType.NormalDungeon3:
					case DungeonType.RebirthDungeon:
					case DungeonType.MagicDungeon:
						{
							vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = vHeroList[(i * 5) + j].nUseJobIndex;
							vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = vHeroList[(i * 5) + j].nLevel;
							// Reinforce is read only when the job index is below the job list's
							// count. Otherwise it is set to 0. For example, with 20 jobs an index
							// of 20 gives 0.
							if(vHeroJobList.Count > vHeroList[(i * 5) + j].nUseJobIndex)
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = vHeroJobList[vHeroList[(i * 5) + j].nUseJobIndex].nReinforce;
							}
							else
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = 0;
							}
							
							// These dungeons read live equipment, like newRecord does. A null item
							// zeroes every stat so that no old values remain.
							UniversalObject temp = mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO;
							if(temp == null)
							{
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
							}
							else
							{
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = temp.UniversalIndex;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = temp.ItemInfoIndex;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = temp.stat.sMinAtt.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = temp.stat.sMaxAtt.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = temp.stat.sAttSpeed.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = temp.stat.sCriticalPercent.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = temp.stat.sCriticalDamage.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = temp.stat.sReinforcement.Value;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = temp.stat.sLevel.Value;
							}
						}
						break;
					case DungeonType.GoldDungeon:
						{
							// This check is stricter than the one in newRecord: the slot is
							// blanked only when both the best level and the current level are 1.
							if(vDungeonDataList[(HDDefine.DungeonType)i].sDungeonBestLevel.Value == 1 && vDungeonDataList[(HDDefine.DungeonType)i].sDungeonLevel.Value == 1)
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
							}
							else
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.Gold].HeroIndexs[j];
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = vHeroJobList[vDeckStorage[DeckType.Gold].HeroIndexs[j]].nReinforce;

								UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.Gold].ItemIndexs[j]);
								if (temp == null)
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
								}
								else
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = temp.UniversalIndex;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = temp.ItemInfoIndex;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = temp.stat.sMinAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = temp.stat.sMaxAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = temp.stat.sAttSpeed.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = temp.stat.sCriticalPercent.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = temp.stat.sCriticalDamage.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = temp.stat.sReinforcement.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = temp.stat.sLevel.Value;
								}
							}
						}
						break;
					case DungeonType.TreasureDungeon:
						{
							// The treasure snapshot stays blank until the first treasure clear
							// entry is flagged as cleared.
							if (vTreasureDungeonInfo[0].bClearFlag == false)
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
							}
							else
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.Treasure].HeroIndexs[j];
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = vHeroJobList[vDeckStorage[DeckType.Treasure].HeroIndexs[j]].nReinforce;

								UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.Treasure].ItemIndexs[j]);
								if (temp == null)
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
								}
								else
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = temp.UniversalIndex;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = temp.ItemInfoIndex;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = temp.stat.sMinAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = temp.stat.sMaxAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = temp.stat.sAttSpeed.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = temp.stat.sCriticalPercent.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = temp.stat.sCriticalDamage.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = temp.stat.sReinforcement.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = temp.stat.sLevel.Value;
								}
							}
						}
						break;
					case DungeonType.WorldDungeon:
						{
							// The world snapshot stays blank until stage (0, 0) on Normal
							// difficulty reports as cleared.
							if (GetClearStageFlag(HDDefine.WorldMapDifficultyType.Normal, 0, 0) == false)
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
							}
							else
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.World].HeroIndexs[j];
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = vHeroJobList[vDeckStorage[DeckType.World].HeroIndexs[j]].nReinforce;

								UniversalObject temp = GetInventoryItem(vDeckStorage[DeckType.World].ItemIndexs[j]);
								if (temp == null)
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
								}
								else
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = temp.UniversalIndex;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = temp.ItemInfoIndex;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = temp.stat.sMinAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = temp.stat.sMaxAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = temp.stat.sAttSpeed.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = temp.stat.sCriticalPercent.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = temp.stat.sCriticalDamage.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = temp.stat.sReinforcement.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = temp.stat.sLevel.Value;
								}
							}
						}
						break;
					case DungeonType.FireDungeon:
					case DungeonType.WaterDungeon:
					case DungeonType.ThunderDungeon:
					case DungeonType.EarthDungeon:
					case DungeonType.DarkDungeon:
					case DungeonType.LightDungeon:
					case DungeonType.NoneDungeon:
						{
							// Each weekly dungeon is checked with its own list's first entry.
							if (vWeeklyDungeonInfo[(HDDefine.DungeonType)i][0].bClearFlag == false)
							{
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
								vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
							}
							else
							{
								// The same minus-5 mapping from dungeon type to deck type is used
								// as in newRecord's default case.
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = vDeckStorage[(HDDefine.DeckType)(i-5)].HeroIndexs[j];
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = -1;
								vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = vHeroJobList[vDeckStorage[(HDDefine.DeckType)(i - 5)].HeroIndexs[j]].nReinforce;

								UniversalObject temp = GetInventoryItem(vDeckStorage[(HDDefine.DeckType)(i-5)].ItemIndexs[j]);
								if (temp == null)
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = 0;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = 0;
								}
								else
								{
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = temp.UniversalIndex;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = temp.ItemInfoIndex;

									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMinAtt.Value = temp.stat.sMinAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sMaxAtt.Value = temp.stat.sMaxAtt.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sAttSpeed.Value = temp.stat.sAttSpeed.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalPercent.Value = temp.stat.sCriticalPercent.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sCriticalDamage.Value = temp.stat.sCriticalDamage.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sReinforcement.Value = temp.stat.sReinforcement.Value;
									vRankingList[(HDDefine.DungeonType)i].vUOs[j].stat.sLevel.Value = temp.stat.sLevel.Value;
								}
							}
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any ability of this building meets all three tests: it is affordable
	/// with rebirth points, it has not reached its level limit, and the building's level is at
	/// least the ability's level. For example, with cost 100, points 150, limit 5, ability level 3
	/// and building level 4, it returns true. An empty list returns false.
	/// </summary>
	bool UpgradePossibleAbility(HDDefine.BuildingType bType)
	{
		List<HDStruct.VillageAbilityInfoData> temp = mVillageAbilityData.GetData(bType);
		for (int i = 0; i < temp.Count; ++i)
		{
			HDStruct.VillageAbilityInfo tAbility = DataManager.instance.vVillageAbilityDataList[temp[i].mVillageAbilityType];
			// Cost is checked against the current points only, and nothing is spent here.
			if (tAbility.mCost <= DataManager.instance.sRebirthPoint.Value)
			{
				if (temp[i].mLevelLimit != tAbility.mLevel && vVillageDataList[bType].mLevel >= tAbility.mLevel)
				{
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Marks as opened every unopened job below index 24 whose village cost the current points
	/// reach. It returns true if at least one job was opened in this call. No points are deducted.
	/// mHeroJobData.GetData(i) is evaluated for every unopened index, including those at 24 and
	/// above, because it comes before the index test in the condition.
	/// </summary>
	bool OpenHeroRefresh()
	{
		bool bOpenRefresh = false;
		for (int i = 0; i < vHeroJobList.Count; ++i)
		{
			if (!vHeroJobList[i].bIsOpened)
			{
				if (sVillagePoint.Value >= mHeroJobData.GetData(i).mNeedVillageCost && i < 24)
				{
					bOpenRefresh = true;
					// The opened state is kept, so later calls skip this job and do not report it
					// again.
					vHeroJobList[i].bIsOpened = true;
				}
			}
		}

		return bOpenRefresh;
	}

	/// <summary>
	/// Hides the notice object at the enum's index and then passes the same type to
	/// TownMenuNotiRefresh with both flags false.
	/// </summary>
	public void TownMenuNotiOff(HDDefine.TotalBuildingType refreshType)
	{
		GM.TownQuickMenuNotiObjects[(int)refreshType].gameObject.SetActive(false);
		TownMenuNotiRefresh(refreshType, false, false);
	}

	/// <summary>
	/// Only HeroHouse is handled. Any other type leaves the notice objects unchanged.
	/// </summary>
	public void TownMenuNotiOn(HDDefine.TotalBuildingType type)
	{
		switch (type)
		{
			case HDDefine.TotalBuildingType.HeroHouse:
				{
					// The sprite is set before the object is activated, so the badge appears with
					// this image even if the object had been showing a different one.
					GM.TownQuickMenuNotiObjects[(int)type].spriteName = "ui_dungeon_19";
					GM.TownQuickMenuNotiObjects[(int)type].gameObject.SetActive(true);
				}
				break;
		}
	}
}
