/*
 * Exercises the data tables loaded at start-up and DataManager's ranking, village-ability,
 * job-opening and town-notice logic. Each test gets its own DataManager, because xUnit builds a
 * new DataTests instance per test case. Tests change the manager's lists directly, call the method
 * under test, and assert on the ranking entries, flags or notice sprites it leaves behind. Private
 * checks are reached through CallPrivate. AddWeapon registers weapons under fresh unique indexes
 * so that decks and dungeon slots can point at them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HDDefine;
using HDStruct;
using UnityEngine;
using Xunit;

/// <summary>
/// Data tables and DataManager's game state, with the DataManager started as the scene starts it
/// (GameMain.Awake calls DataInitialize).
/// </summary>
public class DataTests
{
	/// <summary>
	/// The manager under test, taken from the DataController of a freshly built scene.
	/// </summary>
	readonly DataManager DM;

	public DataTests()
	{
		// Runs before Scene.Build, so the manager the scene starts works against prefs kept in
		// this fixed temp file.
		PlayerPrefs.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "data-tests-prefs.json"));
		DM = Scene.Build().DataController;
	}

	/// <summary>
	/// Finds a non-public instance method on DataManager by name, invokes it on DM and casts the
	/// result to bool. A misspelled name makes GetMethod return null, so Invoke throws. An
	/// overloaded name makes GetMethod throw AmbiguousMatchException.
	/// </summary>
	bool CallPrivate(string name, params object[] args)
	{
		return (bool)typeof(DataManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(DM, args);
	}

	/// <summary>
	/// Builds a weapon whose max attack is twice its min attack, with speed 1.5 and level 3. For
	/// example, minAtt 40 gives max 80, which the ranking test later expects to be copied. The
	/// post-increment hands out the current counter and then advances it, so two calls never share
	/// a UniversalIndex.
	/// </summary>
	UniversalObject AddWeapon(int itemInfoIndex, int minAtt)
	{
		UniversalObject uo = new UniversalObject();
		uo.UniversalIndex = DM.mUniqueItemIndex++;
		uo.ItemInfoIndex = itemInfoIndex;
		uo.stat.sMinAtt.Value = minAtt;
		uo.stat.sMaxAtt.Value = minAtt * 2;
		uo.stat.sAttSpeed.Value = 1.5f;
		uo.stat.sLevel.Value = 3;
		DM.AddItem(uo);
		return uo;
	}

	/// <summary>
	/// Spot-checks loaded rows and counts, so a change to a table's shape or contents shows up
	/// here.
	/// </summary>
	[Fact]
	public void TablesLoadAndAnswerLookUps()
	{
		Assert.Equal(3, DM.mAchievementData.GetCount());
		Assert.Equal(3, DM.mAchievementData.GetAchievementCount(AchievementType.RuneGet));
		AchievementLocalData a = DM.mAchievementData.GetData(AchievementType.RuneGet, 1);
		Assert.Equal(1, a.nAchievementOrder);
		Assert.Equal(20, a.nRewardCondition);
		Assert.Equal("Achievement_Title1", a.strTitle);

		DragonRaidMonData d = DM.mDragonRaidData.GetData(WorldMapDifficultyType.Hard, DragonSkillType.DoubleTriple);
		Assert.Equal(WorldMapDifficultyType.Hard, d.eDifficulty);
		Assert.Equal(101, d.MonsterIndex.Min);
		Assert.True(d.bisBoss);
		Assert.Equal(3, DM.mDragonRaidData.GetCount());

		Assert.True(DM.mWeaponData.GetExistWeapon(13));
		Assert.False(DM.mWeaponData.GetExistWeapon(-1));
		Assert.True(DM.mWeaponData.GetWeaponInfo(13).mLegendFlag);
		Assert.Equal(200, DM.mWeaponeLevelData.GetWeaponInfo(Grade.Normal, 2).mExp);
		Assert.Equal(29, DM.mHeroJobData.GetCount());
		Assert.Equal(13, DM.mMagicStoneStoreData.GetCount());
		Assert.Equal(20, DM.mWorldMapData.GetStageCount(WorldMapDifficultyType.Hell, 9));
		Assert.Equal(10, DM.mWorldMapData.GetWorldCount(WorldMapDifficultyType.Normal));
		Assert.Equal(3, DM.mWorldMapData.GetStageData(WorldMapDifficultyType.Normal, 0, 0).vRuneIndexList.Length);
		Assert.Equal(50, DM.mWeeklyDungeonData.GetRewardCount(DungeonType.NoneDungeon, 4).Min);
		Assert.Equal(3000, DM.mTreasureDungeonData.GetMonsterInfo(2, 0).nRewardGold);
		Assert.Equal(2, DM.mPackageStoreData.GetOriginalData()[0].Count);
		// A missing key comes back unchanged as its own text rather than throwing.
		Assert.Equal("골드 {0}", HDTextLanguage.TextManager.instance.GetText("RewardGoldText"));
		Assert.Equal("NoSuchKey", HDTextLanguage.TextManager.instance.GetText("NoSuchKey"));
	}

	/// <summary>
	/// The row used is the first band whose floor is at or above the requested one: floor 10 hits
	/// its own band, floor 15 moves to the next, and floor 31 is past every band.
	/// </summary>
	[Theory]
	[InlineData(10, 900)]	// the first band's own floor
	[InlineData(15, 800)]	// the next band up
	[InlineData(31, 0)]		// past the last band: all zero
	public void DungeonDropPerPicksTheFirstBandAtOrAboveTheFloor(int floor, int oneStar)
	{
		int[] per = DM.mDungeonDropPerData.GetDungeonDropPer(DungeonType.NormalDungeon1, floor);
		Assert.Equal(oneStar, per[0]);
		// Writing into the returned array and then reading again shows that the lookup hands back
		// a copy, not the stored table row.
		per[0] = 12345;
		Assert.NotEqual(12345, DM.mDungeonDropPerData.GetDungeonDropPer(DungeonType.NormalDungeon1, floor)[0]);
	}

	/// <summary>
	/// Dictionary-backed tables throw KeyNotFoundException for a missing key, while an achievement
	/// order past the end of its list throws ArgumentOutOfRangeException.
	/// </summary>
	[Fact]
	public void LookUpsOfMissingRowsThrow()
	{
		Assert.Throws<KeyNotFoundException>(() => DM.mDungeonDropPerData.GetDungeonDropPer(DungeonType.GoldDungeon, 1));
		Assert.Throws<KeyNotFoundException>(() => DM.mDragonRaidData.GetData(WorldMapDifficultyType.Normal, DragonSkillType.None));
		Assert.Throws<ArgumentOutOfRangeException>(() => DM.mAchievementData.GetData(AchievementType.WorldStageClear, 3));
	}

	[Theory]
	[InlineData(DungeonType.NormalDungeon2, 7, 7)]
	[InlineData(DungeonType.GoldDungeon, 3, 15)]	// gold floors are stored five times larger
	[InlineData(DungeonType.TreasureDungeon, 4, 4)]
	[InlineData(DungeonType.WorldDungeon, 6, 6)]
	[InlineData(DungeonType.FireDungeon, 8, 8)]
	public void NewRecordStoresNewAndEqualBestsAndKeepsALowerOne(DungeonType type, int floor, int stored)
	{
		// The test assumes each special dungeon's deck sits five enum values below the dungeon
		// type.
		DeckType deck = (DeckType)((int)type - 5);
		DM.vDungeonDataList[type].sDungeonBestLevel = 2;
		DM.vDungeonDataList[type].mPartyLevel = 9;
		// Types below 5 are normal dungeons. Their party comes from vHeroList, whose first hero
		// for dungeon t is at t*5, and from the dungeon's equip objects. Other types read heroes
		// and weapons from the deck storage.
		if ((int)type < 5)
		{
			DM.mDungeonObjectList[type].mDungeonEquipObjects[0].mUO = AddWeapon(4, 10);
			DM.vHeroList[(int)type * 5].nUseJobIndex = 3;
		}
		else
		{
			DM.vDeckStorage[deck].HeroIndexs[0] = 3;
			DM.vDeckStorage[deck].ItemIndexs[0] = AddWeapon(4, 10).UniversalIndex;
		}
		// Only deck-based records copy a job's reinforce, which is checked for types 5 and up
		// below.
		DM.vHeroJobList[3].nReinforce = 2;

		DM.newRecord(type, floor);
		RankingData r = DM.vRankingList[type];
		// Gold floors are stored times five, so floor 3 is recorded as 15.
		Assert.Equal(stored, r.nFloor.Value);
		Assert.Equal(9, r.nPartyLevel.Value);
		Assert.Equal(3, r.vHeroInfo[0].nUseJobIndex);
		Assert.Equal(4, r.vUOs[0].ItemInfoIndex);
		// An empty weapon slot is recorded with item index -1.
		Assert.Equal(-1, r.vUOs[1].ItemInfoIndex);
		// Normal-dungeon heroes record level 0, while deck-based heroes record -1.
		Assert.Equal((int)type < 5 ? 0 : -1, r.vHeroInfo[0].nLevel);
		if ((int)type >= 5)
			Assert.Equal(2, r.vHeroInfo[0].nReinforce);

		// An equal best overwrites the party with the current one.
		if ((int)type < 5) DM.vHeroList[(int)type * 5].nUseJobIndex = 5;
		else DM.vDeckStorage[deck].HeroIndexs[0] = 5;
		// A floor equal to the stored best still replaces the recorded party.
		DM.newRecord(type, floor);
		Assert.Equal(5, r.vHeroInfo[0].nUseJobIndex);

		// A lower one keeps the stored floor and party.
		if ((int)type < 5) DM.vHeroList[(int)type * 5].nUseJobIndex = 6;
		else DM.vDeckStorage[deck].HeroIndexs[0] = 6;
		// A lower floor leaves both the floor and the party untouched.
		DM.newRecord(type, floor - 1);
		Assert.Equal(stored, r.nFloor.Value);
		Assert.Equal(5, r.vHeroInfo[0].nUseJobIndex);
	}

	[Fact]
	public void NewRecordOfAnUnplayedGoldDungeonStoresBlankMarkers()
	{
		DM.vDeckStorage[DeckType.Gold].HeroIndexs[0] = 3;
		DM.newRecord(DungeonType.GoldDungeon, 1);
		Assert.Equal(5, DM.vRankingList[DungeonType.GoldDungeon].nFloor.Value);
		Assert.Equal(-1, DM.vRankingList[DungeonType.GoldDungeon].vHeroInfo[0].nUseJobIndex);
		Assert.Equal(-1, DM.vRankingList[DungeonType.GoldDungeon].vHeroInfo[0].nLevel);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SendRankinDataSettingFillsAllSixteenEntries(bool played)
	{
		for (int t = 0; t < 5; t++)
			DM.vHeroList[t * 5].nUseJobIndex = t == 0 ? 99 : 2;	// 99 is past the job list: reinforce 0
		// Job 2 feeds dungeons 1 to 4. Job 4 is the deck hero, whose reinforce must not reach the
		// blank entries.
		DM.vHeroJobList[2].nReinforce = 3;
		DM.vHeroJobList[4].nReinforce = 1;
		UniversalObject weapon = AddWeapon(6, 40);
		DM.mDungeonObjectList[DungeonType.NormalDungeon3].mDungeonEquipObjects[1].mUO = weapon;
		// Every deck gets the same hero and weapon, so only the clear state set below decides
		// between deck data and blanks.
		foreach (Deck deck in DM.vDeckStorage.Values)
		{
			deck.HeroIndexs[0] = 4;
			deck.ItemIndexs[1] = weapon.UniversalIndex;
		}
		if (played)
		{
			// Marks one clear for each special kind: a gold level, a treasure floor, a world stage
			// and each weekly dungeon.
			DM.vDungeonDataList[DungeonType.GoldDungeon].sDungeonLevel = 2;
			DM.vTreasureDungeonInfo[0].bClearFlag = true;
			DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][0].bClearFlag = true;
			foreach (List<DungeonClearInfo> list in DM.vWeeklyDungeonInfo.Values)
				list[0].bClearFlag = true;
		}

		DM.SendRankinDataSetting();

		// Job index 99 is past the list, and the result is a reinforce of 0 rather than an
		// exception.
		Assert.Equal(0, DM.vRankingList[DungeonType.NormalDungeon1].vHeroInfo[0].nReinforce);
		Assert.Equal(3, DM.vRankingList[DungeonType.NormalDungeon2].vHeroInfo[0].nReinforce);
		Assert.Equal(40, DM.vRankingList[DungeonType.NormalDungeon3].vUOs[1].stat.sMinAtt.Value);
		Assert.Equal(1.5f, DM.vRankingList[DungeonType.NormalDungeon3].vUOs[1].stat.sAttSpeed.Value);
		Assert.Equal(-1, DM.vRankingList[DungeonType.NormalDungeon3].vUOs[0].ItemInfoIndex);
		// Entries 5 to 15 are the special dungeons. Entries 0 to 4 were checked above.
		for (int t = 5; t < 16; t++)
		{
			RankingData r = DM.vRankingList[(DungeonType)t];
			bool deckBased = played;
			// The raid entry keeps its initial -1 job whether or not anything was played.
			if (t == (int)DungeonType.DragonRaid)
			{
				Assert.Equal(-1, r.vHeroInfo[0].nUseJobIndex);	// no case for the raid: left as it was
				continue;
			}
			Assert.Equal(deckBased ? 4 : -1, r.vHeroInfo[0].nUseJobIndex);
			// Unplayed entries take blanks: job -1, level 0, weapon -1 with zero max attack.
			// Played ones copy the deck but record level -1.
			Assert.Equal(deckBased ? -1 : 0, r.vHeroInfo[0].nLevel);
			Assert.Equal(deckBased ? 6 : -1, r.vUOs[1].ItemInfoIndex);
			Assert.Equal(deckBased ? 80 : 0, r.vUOs[1].stat.sMaxAtt.Value);
			Assert.Equal(-1, r.vUOs[2].ItemInfoIndex);
		}
	}

	[Theory]
	[InlineData(100, 0, 1, true)]	// affordable, below the limit, building level high enough
	[InlineData(99, 0, 1, false)]	// cost not met by rebirth points
	[InlineData(100, 10, 20, false)]	// level already at the limit
	[InlineData(100, 2, 1, false)]	// building level below the ability level
	public void UpgradePossibleAbility(int rebirthPoint, int abilityLevel, int buildingLevel, bool possible)
	{
		// Every ability starts at cost 1000 and the given level. Only WaterDungeonUp is then made
		// cheap enough for the 100 rebirth points.
		foreach (VillageAbilityInfo info in DM.vVillageAbilityDataList.Values)
		{
			info.mLevel = abilityLevel;
			info.mCost = 1000;
		}
		DM.vVillageAbilityDataList[VillageAbilityType.WaterDungeonUp].mCost = 100;
		DM.vVillageDataList[BuildingType.AttributeLab].mLevel = buildingLevel;
		DM.sRebirthPoint = rebirthPoint;
		DM.sVillagePoint = 1000000;	// village points are not what it compares
		// The cases show a level limit (level 10 fails even with building level 20), a
		// building-level rule (level 2 fails with building 1) and a cost check against rebirth
		// points.
		Assert.Equal(possible, CallPrivate("UpgradePossibleAbility", BuildingType.AttributeLab));
		// HeroHouse answers false in every case here, whether 99 or 100 rebirth points are
		// available.
		Assert.False(CallPrivate("UpgradePossibleAbility", BuildingType.HeroHouse));
	}

	[Fact]
	public void OpenHeroRefreshOpensEveryAffordableJobBelow24InOneCall()
	{
		DM.sVillagePoint = 1500;
		// With 1500 village points, every job from 0 to 15 opens in this one call.
		Assert.True(CallPrivate("OpenHeroRefresh"));
		for (int i = 0; i < DM.vHeroJobList.Count; i++)
			Assert.Equal(i <= 15, DM.vHeroJobList[i].bIsOpened);	// job i costs 100 * i; 24 and up cost 0 but stay closed
		// A second call returns false once there is nothing left to open.
		Assert.False(CallPrivate("OpenHeroRefresh"));
	}

	[Fact]
	public void TownMenuNotiOnOffAndRefresh()
	{
		UISprite[] noti = DM.GM.TownQuickMenuNotiObjects;
		// The AttributeLab notice leaves slot 1's sprite name unset, while HeroHouse drives slot
		// 0.
		DM.TownMenuNotiOn(TotalBuildingType.AttributeLab);
		Assert.Null(noti[1].spriteName);
		DM.TownMenuNotiOn(TotalBuildingType.HeroHouse);
		Assert.Equal("ui_dungeon_19", noti[0].spriteName);
		Assert.True(noti[0].gameObject.activeSelf);
		DM.TownMenuNotiOff(TotalBuildingType.HeroHouse);
		Assert.False(noti[0].gameObject.activeSelf);

		// The refresh turns the notice on only when a check it runs finds something.
		DM.sVillagePoint = 100;
		// With the flags false then true, the notice stays off.
		DM.TownMenuNotiRefresh(TotalBuildingType.HeroHouse, false, true);
		Assert.False(noti[0].gameObject.activeSelf);
		// With the flags true then false, the refresh opens job 1, which 100 village points
		// afford, and turns the notice on.
		DM.TownMenuNotiRefresh(TotalBuildingType.HeroHouse, true, false);
		Assert.True(noti[0].gameObject.activeSelf);
		Assert.True(DM.vHeroJobList[1].bIsOpened);
	}
}
