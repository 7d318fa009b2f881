/*
 * Holds the whole game state as fields of the DataManager partial class: the data tables,
 * currencies, tickets, daily purchases, inventory, dungeon records and dragon raid arrays.
 * DataInitialize sets things up in a fixed order. It loads every table, then NewGameState builds
 * default state whose sizes come from those tables, and only then does LoadDataFile overwrite the
 * parts that were saved. SaveDataFile and LoadDataFile must stay in step, because they share key
 * names, the ticket order and the flat triple layouts for skills and buffs. The add functions
 * change a value and then refresh labels through GM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HDDefine;
using HDStruct;
using LitJson;

/// <summary>
/// DataManager 의 게임 상태: 표, 재화, 티켓, 영웅, 덱, 던전 기록과 그것을 바꾸는 add/refresh 함수.
/// DataInitialize 가 표를 읽고 새 게임 값으로 채운 뒤, 저장이 있으면 그것을 읽어 덮는다 (GameMain.Awake 에서 부른다).
/// </summary>
public partial class DataManager
{
	// ---- 표 ----
	public AchievementData mAchievementData;
	public DragonRaidData mDragonRaidData;
	public DungeonDropPerData mDungeonDropPerData;
	public WeaponData mWeaponData;
	public WeaponLevelData mWeaponeLevelData;
	public SkillData mSkillData;
	public WorldMapData mWorldMapData;
	public WeeklyDungeonData mWeeklyDungeonData;
	public TreasureDungeonData mTreasureDungeonData;
	public MonsterData mMonsterData;
	public MagicStoneStoreTable mMagicStoneStoreData;
	public ItemStoreTable mItemStoreData;
	public PackageStoreTable mPackageStoreData;

	// ---- 재화 ----
	public SecValueInt64 sGold;
	public SecValueInt32 sCash;
	/// <summary>
	/// Raised by every addCash call, whatever the source; the bought and used totals are never
	/// changed here.
	/// </summary>
	public SecValueInt32 sGetTotalMagicStone;
	public SecValueInt32 sUseTotalMagicStone;
	public SecValueInt32 sBuyTotalMagicStone;
	public SecValueInt32 sMagicPowderPoint;
	public SecValueInt32[] sAttributeStones;	// AttributeType 순
	public SecValueInt32 sGambleNormal;
	public SecValueInt32 sGambleBest;
	public SecValueInt32[] sGambleDefines;		// 등급 확정권, 등급 - 1 순 (Define5 = 4)
	public SecValueInt32 sBestRuneGamble;
	public SecValueInt32 sReinforceHammer3;
	public SecValueInt32 sReinforceHammer4;
	public SecValueInt32 sReinforceHammer5;
	public SecValueInt32 sReinforceHammer6;
	public SecValueInt32 sAutoRepairTicket;
	public bool InfiniteAutoRepairFlag;

	// ---- 티켓 ----
	public SecValueInt32 mSpecialTicket;
	public SecValueInt32 mGoldDungeonTicket;
	public SecValueInt32 mTreasureDungeonTicket;
	public SecValueInt32 mWorldDungeonTicket;
	public bool FirstUpdateTicketFreeFlag;

	// ---- 매일 보상 (구매한 일일 상품: 남은 일수와 마지막 받은 날) ----
	public SecValueInt32 sDailyHammer4;
	public SecValueInt32 sDailyHammer5;
	public SecValueInt32 sDailyHammer6;
	public DateTime mLastDatesDailyHammer4;
	public DateTime mLastDatesDailyHammer5;
	public DateTime mLastDatesDailyHammer6;
	public SecValueInt32 sMagicStoneDaily30;
	public SecValueInt32 sMagicStoneDaily150;
	public DateTime mLastDateMagicStoneDaily30;
	public DateTime mLastDateMagicStoneDaily150;
	public DateTime mAttend7RewardLastGotDate;
	public int mAttend7RewardGetCount;
	public bool mTodayRewardFlag;
	public bool mCouponPopupTodayRewardUseFlag;

	// ---- 인벤토리 ----
	public List<UniversalObject> vInventoryList;
	public int mUniqueItemIndex;
	public List<WeaponUseInfo> vWeaponUseInfo;		// 무기 그룹 순
	/// <summary>
	/// A 64-bit value, saved and read back as a long.
	/// </summary>
	public SecValueInt64 ItemManageRemainingLongTime;
	public bool ItemManageUseFlag;

	// ---- 상점 ----
	public int[] vMagicStoneBuyCountList;			// 마석 상품 칸 순
	public Dictionary<int, bool> vPackageBuyInfo;	// 한 번만 사는 패키지 번호 -> 샀는지
	public List<int> vPackageHeroBuyBackupList;	// 결제 중인 영웅 패키지 번호
	public bool mPurchaseFlag;
	public bool misPurchasing;
	public bool mStoreBuyingFlag;
	public float mAdPlayTime;
	public bool mAdPlayFlag;

	// ---- 던전 진행 ----
	public DungeonType mNowViewDungeon;
	public DungeonType mBackupDungeonType;
	public DeckType mDeckType;
	public bool mTownView;
	public bool mDungeonAutoStartFlag;
	public bool mDungeonAutoNextFlag;
	public bool mSpecialDungeonMissionFailed;
	public bool mIsDungeonResultFlag;
	public int mWeeklySelectFloor;
	public int mTreasureSelectFloor;
	public WorldMapDifficultyType mDifficultyType;
	public int mWorldMapNowWorldIndex;
	public int mWorldMapNowStageIndex;
	/// <summary>
	/// Indexed as [difficulty][world][stage]. NewGameState gives it the same shape as WorldMapData,
	/// and GetClearStageFlag reads it.
	/// </summary>
	public Dictionary<WorldMapDifficultyType, List<List<WorldDungeonClearInfo>>> vWorldDungeonInfo;
	public Dictionary<DungeonType, int> vSentdInfo;	// 랭킹에 보낸 최고 기록
	public int mSelectHeroOrder;
	public int mSelectItemOrder;

	// ---- 드래곤 레이드 (난이도 순 배열) ----
	public DragonSkillType[] mTodayDragonSkillType;
	public AttributeType[] mTodayDragonAttributeType;
	public AttributeType[] mDragonInvincibilityType;
	public int[] mTodayDragonMonsterIndex;
	public SecValueInt64[] sDragonsMaxHp;
	public SecValueInt64[] sDragonsNowHp;
	public int[] mDragonTodayPlayCount;
	public bool[] mDragonRaidClearFlag;
	public RuneType[] mDragonRaidRuneType;
	public int[] mDragonRaidRewardIndex;

	// ---- 계정, 설정, 튜토리얼 ----
	public string mNickName;
	public string mCountryCode;
	public string mServerConfirmToken;
	public SecValueInt32 sActionCount;
	public SecValueInt32 sAbusingCount;
	public SecValueInt64 sTotalPlayLongTime;
	public bool mSoundFlag;
	public bool mBGMFlag;
	public bool mRankingInfoRefresh;
	public int mTutorialMainProgressIndex;
	public bool mTutorialCompleteFlag;
	public bool mTutorialJobCompleteFlag;
	public bool mTutorialTownCompleteFlag;

	// 터치 막기 (결제, 광고, 통신 중)
	public bool mTouchBlockFlag;
	/// <summary>
	/// TouchBlock keeps this false whenever mTouchBlockFlag is false.
	/// </summary>
	public bool mTouchBlockLoadingFlag;

	/// <summary>
	/// 표를 모두 읽고 새 게임 상태를 만든다.
	/// </summary>
	public void DataInitialize()
	{
		// Every table must be loaded before NewGameState, which sizes lists from the weapon,
		// package, hero job, weekly, treasure, world map, village ability, dragon raid and monster
		// tables.
		mAchievementData = new AchievementData(); mAchievementData.Load();
		mDragonRaidData = new DragonRaidData(); mDragonRaidData.Load();
		mDungeonDropPerData = new DungeonDropPerData(); mDungeonDropPerData.Load();
		mWeaponData = new WeaponData(); mWeaponData.Load();
		mWeaponeLevelData = new WeaponLevelData(); mWeaponeLevelData.Load();
		mSkillData = new SkillData(); mSkillData.Load();
		mHeroJobData = new HeroJobData(); mHeroJobData.Load();
		mVillageAbilityData = new VillageAbilityData(); mVillageAbilityData.Load();
		mWorldMapData = new WorldMapData(); mWorldMapData.Load();
		mWeeklyDungeonData = new WeeklyDungeonData(); mWeeklyDungeonData.Load();
		mTreasureDungeonData = new TreasureDungeonData(); mTreasureDungeonData.Load();
		mMonsterData = new MonsterData(); mMonsterData.Load();
		mMagicStoneStoreData = new MagicStoneStoreTable(); mMagicStoneStoreData.Load();
		mItemStoreData = new ItemStoreTable(); mItemStoreData.Load();
		mPackageStoreData = new PackageStoreTable(); mPackageStoreData.Load();

		// Default state is built first so that every array and dictionary exists. LoadDataFile
		// then writes into it and replaces only what the save holds, so anything a save lacks
		// keeps its default.
		NewGameState();
		if (PlayerPrefs.HasKey("SaveData"))
			LoadDataFile();
		// Runes are stored under their own PlayerPrefs key and are read separately from SaveData.
		if (PlayerPrefs.HasKey("RuneData"))
			LoadRuneItem();
	}

	void NewGameState()
	{
		// Every last-received date starts one day before HDTime.Time.
		DateTime yesterday = HDTime.Time.AddDays(-1);

		UniqueID = Util.instance.GetUniqueID();
		IsAbusingUser = false;
		mNickName = "";
		mCountryCode = "KR";
		mServerConfirmToken = "";
		mSoundFlag = mBGMFlag = true;

		sGold = 0;
		sCash = 0;
		sGetTotalMagicStone = sUseTotalMagicStone = sBuyTotalMagicStone = 0;
		sMagicPowderPoint = 0;
		// Seven slots, one for each AttributeType from Fire (0) to Neutral (6). addAttributeGoods
		// indexes this array by (int)attribute.
		sAttributeStones = new SecValueInt32[7];
		sGambleNormal = sGambleBest = 0;
		// Six slots indexed by grade minus 1. addGambleTicket fills only index 4 (Define5) and
		// index 5 (Define6).
		sGambleDefines = new SecValueInt32[6];
		sBestRuneGamble = 0;
		sReinforceHammer3 = sReinforceHammer4 = sReinforceHammer5 = sReinforceHammer6 = 0;
		sAutoRepairTicket = 0;
		sRebirthPoint = 0;
		sVillagePoint = 0;
		sActionCount = sAbusingCount = 0;
		sTotalPlayLongTime = 0;

		// 티켓은 가득 찬 채로 시작
		mSpecialTicket = Common.SpecialTicketMax;
		mGoldDungeonTicket = Common.GoldTicketMax;
		mTreasureDungeonTicket = Common.TreasureTicketMax;
		mWorldDungeonTicket = Common.WorldTicketMax;

		sDailyHammer4 = sDailyHammer5 = sDailyHammer6 = 0;
		sMagicStoneDaily30 = sMagicStoneDaily150 = 0;
		mLastDatesDailyHammer4 = mLastDatesDailyHammer5 = mLastDatesDailyHammer6 = yesterday;
		mLastDateMagicStoneDaily30 = mLastDateMagicStoneDaily150 = yesterday;
		mAttend7RewardLastGotDate = yesterday;
		mAttend7RewardGetCount = 0;

		vInventoryList = new List<UniversalObject>();
		mUniqueItemIndex = 0;
		vWeaponUseInfo = new List<WeaponUseInfo>();
		// One usage record for each weapon group, in group order.
		for (int i = 0; i < mWeaponData.GetGroupCount(); i++)
			vWeaponUseInfo.Add(new WeaponUseInfo());
		ItemManageRemainingLongTime = 0;

		vMagicStoneBuyCountList = new int[Common.MagicStoneProductCount];
		vPackageBuyInfo = new Dictionary<int, bool>();
		// Each package is a list of rows, and only its first row is checked. Packages with product
		// type 0 get a not-bought entry keyed by package number; the indexer makes a repeated
		// number overwrite instead of throwing.
		foreach (List<PackageStoreData> package in mPackageStoreData.GetOriginalData().Values)
			if (package[0].nProductType == 0)
				vPackageBuyInfo[package[0].nPackageNumber] = false;
		vPackageHeroBuyBackupList = new List<int>();
		// 시작하자마자 광고를 볼 수 있게 5초 대기는 지난 것으로 둔다
		mAdPlayTime = -5f;

		mNowViewDungeon = mBackupDungeonType = DungeonType.NormalDungeon1;
		mDeckType = DeckType.Gold;
		mTownView = true;
		mWeeklySelectFloor = mTreasureSelectFloor = 1;
		mDifficultyType = WorldMapDifficultyType.Normal;
		mWorldMapNowWorldIndex = mWorldMapNowStageIndex = 0;

		mDungeonObjectList = new Dictionary<DungeonType, DungeonObject>();
		vDungeonDataList = new Dictionary<DungeonType, DungeonData>();
		vRankingList = new Dictionary<DungeonType, RankingData>();
		vSentdInfo = new Dictionary<DungeonType, int>();
		// Runs t from 0 to 15, because ShadowDungeon_10f (16) is the exclusive bound. That gives
		// 16 records, from NormalDungeon1 to DragonRaid, in each of the three dictionaries.
		for (int t = 0; t < (int)DungeonType.ShadowDungeon_10f; t++)
		{
			DungeonType dType = (DungeonType)t;
			DungeonData data = new DungeonData();
			// The text key is the enum name plus "TitleText", for example "GoldDungeonTitleText".
			data.DungeonName = HDTextLanguage.TextManager.instance.GetText(dType + "TitleText");
			// 일반 던전은 첫 던전만 열려 있고, 스페셜 던전은 모두 열려 있다
			data.mUnlockFlag = t == 0 || t >= (int)DungeonType.GoldDungeon;
			data.sDungeonLevel = 1;
			data.sDungeonBestLevel = 1;
			data.mPartyLevel = 1;
			// A dungeon has five equip slots. A slot starts open only when its opening level is at
			// most the starting level of 1.
			for (int i = 0; i < 5; i++)
				data.mOpenEquipFlag[i] = Common.WeaponOpenLevel[i] <= 1;
			vDungeonDataList.Add(dType, data);

			RankingData rd = new RankingData();
			rd.vHeroInfo = new HeroInfo[5];
			rd.vUOs = new UniversalObject[5];
			for (int i = 0; i < 5; i++)
			{
				// A job index of -1 marks a ranking slot with no hero.
				rd.vHeroInfo[i] = new HeroInfo() { nUseJobIndex = -1 };
				rd.vUOs[i] = new UniversalObject();
			}
			vRankingList.Add(dType, rd);
			vSentdInfo.Add(dType, 0);
		}

		vHeroList = new List<HeroInfo>();
		for (int i = 0; i < Common.HeroMaxCount; i++)
			vHeroList.Add(new HeroInfo());

		// 0 번 직업(기본)만 열려 있다
		vHeroJobList = new List<HeroJobInfo>();
		for (int i = 0; i < mHeroJobData.GetCount(); i++)
			vHeroJobList.Add(new HeroJobInfo() { nIndex = i, bIsOpened = i == 0 });

		vDeckStorage = new Dictionary<DeckType, Deck>();
		foreach (DeckType deck in Enum.GetValues(typeof(DeckType)))
			vDeckStorage.Add(deck, new Deck());

		vWeeklyDungeonInfo = new Dictionary<DungeonType, List<DungeonClearInfo>>();
		// Covers FireDungeon (6) through NoneDungeon (12), which is seven weekly dungeons. Each
		// clear list is as long as that type's floor count. The weekly table must have rows for
		// every one of these types, since GetFloorCount indexes its dictionary directly.
		for (int t = (int)DungeonType.FireDungeon; t <= (int)DungeonType.NoneDungeon; t++)
			vWeeklyDungeonInfo.Add((DungeonType)t, NewClearList(mWeeklyDungeonData.GetFloorCount((DungeonType)t)));
		vTreasureDungeonInfo = NewClearList(mTreasureDungeonData.GetFloorCount());

		vWorldDungeonInfo = new Dictionary<WorldMapDifficultyType, List<List<WorldDungeonClearInfo>>>();
		// Mirrors the world map table: for each difficulty, one list per world, and within it one
		// clear record per stage.
		foreach (WorldMapDifficultyType diff in Enum.GetValues(typeof(WorldMapDifficultyType)))
		{
			List<List<WorldDungeonClearInfo>> worlds = new List<List<WorldDungeonClearInfo>>();
			for (int w = 0; w < mWorldMapData.GetWorldCount(diff); w++)
			{
				List<WorldDungeonClearInfo> stages = new List<WorldDungeonClearInfo>();
				for (int s = 0; s < mWorldMapData.GetStageCount(diff, w); s++)
					stages.Add(new WorldDungeonClearInfo());
				worlds.Add(stages);
			}
			vWorldDungeonInfo.Add(diff, worlds);
		}

		vVillageDataList = new Dictionary<BuildingType, VillageInfo>();
		vVillageAbilityDataList = new Dictionary<VillageAbilityType, VillageAbilityInfo>();
		// Every building starts at level 1 and each of its abilities at level 0 with the table's
		// base cost. Dictionary.Add throws if one ability type appears under two buildings.
		foreach (BuildingType building in Enum.GetValues(typeof(BuildingType)))
		{
			vVillageDataList.Add(building, new VillageInfo() { mLevel = 1 });
			foreach (VillageAbilityInfoData ability in mVillageAbilityData.GetData(building))
				vVillageAbilityDataList.Add(ability.mVillageAbilityType, new VillageAbilityInfo() { mLevel = 0, mCost = ability.mBaseCost });
		}

		// 오늘의 드래곤: 난이도마다 표의 첫 줄
		mTodayDragonSkillType = new DragonSkillType[3];
		mTodayDragonAttributeType = new AttributeType[3];
		mDragonInvincibilityType = new AttributeType[3];
		mTodayDragonMonsterIndex = new int[3];
		sDragonsMaxHp = new SecValueInt64[3];
		sDragonsNowHp = new SecValueInt64[3];
		mDragonTodayPlayCount = new int[3];
		mDragonRaidClearFlag = new bool[3];
		mDragonRaidRuneType = new RuneType[3];
		mDragonRaidRewardIndex = new int[3];
		// For each difficulty d, this takes the HpUp row and that row's minimum monster index,
		// then copies the monster's attribute into both attribute arrays and its HP into both HP
		// arrays. The reward index is d itself; play counts, clear flags and rune types stay at
		// their defaults.
		for (int d = 0; d < 3; d++)
		{
			DragonRaidMonData dragon = mDragonRaidData.GetData((WorldMapDifficultyType)d, DragonSkillType.HpUp);
			MonsterInfoData monster = mMonsterData.GetData(dragon.MonsterIndex.Min);
			mTodayDragonSkillType[d] = dragon.eDragonSkillType;
			mTodayDragonMonsterIndex[d] = monster.nIndex;
			mTodayDragonAttributeType[d] = monster.eAttributeType;
			mDragonInvincibilityType[d] = monster.eAttributeType;
			sDragonsMaxHp[d] = monster.nHP;
			sDragonsNowHp[d] = monster.nHP;
			mDragonRaidRewardIndex[d] = d;
		}
	}

	/// <summary>
	/// Returns count fresh records; a count of 0 gives an empty list.
	/// </summary>
	static List<DungeonClearInfo> NewClearList(int count)
	{
		List<DungeonClearInfo> list = new List<DungeonClearInfo>();
		for (int i = 0; i < count; i++)
			list.Add(new DungeonClearInfo());
		return list;
	}

	/// 무기를 인벤토리에 넣는다
	public void AddItem(UniversalObject uo)
	{
		// Nothing checks for a duplicate UniversalIndex, and GetInventoryItem returns the first
		// match.
		vInventoryList.Add(uo);
	}

	/// 인벤토리 번호(무기의 UniversalIndex)로 찾는다. 없으면 null
	public UniversalObject GetInventoryItem(int index)
	{
		// -1 stands for no item and returns null without a scan; any other index is found by a
		// linear search.
		if (index == -1)
			return null;
		for (int i = 0; i < vInventoryList.Count; i++)
		{
			if (vInventoryList[i].UniversalIndex == index)
				return vInventoryList[i];
		}
		return null;
	}

	/// 던전 입장 티켓을 더한다 (상품, 보상은 최대치를 넘을 수 있다)
	public void AddTicket(int value, SelectDungeonType type)
	{
		// Nothing limits the total to the maximum. Only the world ticket updates a label, so after
		// a reward that label can show a count above the maximum.
		switch (type)
		{
		case SelectDungeonType.GoldDungeon: mGoldDungeonTicket.Value += value; break;
		case SelectDungeonType.SpecialDungeon: mSpecialTicket.Value += value; break;
		case SelectDungeonType.TreasureDungeon: mTreasureDungeonTicket.Value += value; break;
		case SelectDungeonType.WorldDungeon:
			mWorldDungeonTicket.Value += value;
			if (GM != null && GM.WorldTicketLabel != null)
				GM.WorldTicketLabel.text = string.Format("{0} / {1}", mWorldDungeonTicket.Value, Common.WorldTicketMax);
			break;
		}
	}

	/// 속성 재화를 더한다 (지금은 속성석 하나뿐)
	public void addAttributeGoods(AttributeGoodsType goodsType, AttributeType attribute, int value)
	{
		switch (goodsType)
		{
		// Stone is the only goods type, so any other value does nothing.
		case AttributeGoodsType.Stone: sAttributeStones[(int)attribute].Value += value; break;
		}
	}

	/// 마석을 더하고 얻은 총량에 센다
	public void addCash(int value)
	{
		sCash.Value += value;
		sGetTotalMagicStone.Value += value;
		RefreshMagicStoneUI();
	}

	/// 뽑기권을 더한다. Best 와 Gamble3 은 같은 레어 뽑기권, Define5/6 은 등급 확정권
	public void addGambleTicket(ItemGambleType type, int value)
	{
		// Legend and Mix have no counter. They hit the default branch, which logs a warning and
		// returns before the notification check.
		switch (type)
		{
		case ItemGambleType.Normal: sGambleNormal.Value += value; break;
		case ItemGambleType.Best:
		case ItemGambleType.Gamble3: sGambleBest.Value += value; break;
		case ItemGambleType.Define5: sGambleDefines[4].Value += value; break;
		case ItemGambleType.Define6: sGambleDefines[5].Value += value; break;
		default: Debug.LogWarning("addGambleTicket: no ticket for " + type); return;
		}
		// GM is null-checked here, unlike in RefreshGoldUI and RefreshMagicStoneUI.
		if (GM != null)
			GM.MainTabNotiCheck();
	}

	/// <summary>
	/// Takes an int and adds it to the 64-bit gold balance.
	/// </summary>
	public void addGold(int value)
	{
		sGold.Value += value;
		RefreshGoldUI();
	}

	// 재화 표시
	public void RefreshGoldUI()
	{
		// GM and its label are used without a null check, so addGold and addCash need GM to be set
		// first.
		GM.GoldLabel.ForceText(string.Format(Common.numberFormat, sGold.Value));
	}

	public void RefreshMagicStoneUI()
	{
		GM.MagicStoneLabel.ForceText(string.Format(Common.numberFormat, sCash.Value));
	}

	/// 터치를 막거나 푼다. loading 이면 막는 동안 로딩 표시도 켠다
	public void TouchBlock(bool block, bool loading)
	{
		mTouchBlockFlag = block;
		// Example: TouchBlock(false, true) clears both flags, because loading only matters while
		// the block is on.
		mTouchBlockLoadingFlag = block && loading;
	}

	/// <summary>
	/// 건물 알림을 다시 계산한다. openCheck 면 열 수 있는 영웅 직업을 열고, upgradeCheck 면 올릴 수
	/// 있는 능력이 있는지 본다. 어느 하나라도 있으면 알림을 켠다. 둘 다 false 면 아무것도 켜지 않는다.
	/// </summary>
	public void TownMenuNotiRefresh(TotalBuildingType type, bool openCheck, bool upgradeCheck)
	{
		bool noti = false;
		// OpenHeroRefresh runs only when openCheck is true and the type is HeroHouse, because &&
		// stops early. When its result is true, jobs may have been opened as a side effect.
		if (openCheck && type == TotalBuildingType.HeroHouse && OpenHeroRefresh())
			noti = true;
		// The cast works because TotalBuildingType and BuildingType share values (HeroHouse 0,
		// AttributeLab 1).
		if (upgradeCheck && UpgradePossibleAbility((BuildingType)type))
			noti = true;
		// This method can only turn a notification on; it never turns one off.
		if (noti)
			TownMenuNotiOn(type);
	}

	/// 월드 던전 스테이지를 깼는지
	public bool GetClearStageFlag(WorldMapDifficultyType dType, int world, int stage)
	{
		// A difficulty missing from the dictionary, or a world or stage out of range, throws
		// instead of returning false.
		return vWorldDungeonInfo[dType][world][stage].bClearFlag;
	}

	/// <summary>
	/// 게임 상태를 JSON 으로 만들어 base64 로 PlayerPrefs "SaveData" 에 둔다.
	/// </summary>
	public void SaveDataFile()
	{
		// Only the fields written here are saved. World, weekly and treasure clear records,
		// village levels, dragon raid arrays and settings are not part of this save.
		JsonData save = new JsonData();
		save["UniqueID"] = UniqueID;
		save["NickName"] = mNickName;
		save["Gold"] = sGold.Value;
		save["Cash"] = sCash.Value;
		save["GetTotalMagicStone"] = sGetTotalMagicStone.Value;
		save["UseTotalMagicStone"] = sUseTotalMagicStone.Value;
		save["BuyTotalMagicStone"] = sBuyTotalMagicStone.Value;
		save["MagicPowderPoint"] = sMagicPowderPoint.Value;
		save["RebirthPoint"] = sRebirthPoint.Value;
		save["VillagePoint"] = sVillagePoint.Value;
		save["AttributeStones"] = IntArray(sAttributeStones);
		save["GambleNormal"] = sGambleNormal.Value;
		save["GambleBest"] = sGambleBest.Value;
		save["GambleDefines"] = IntArray(sGambleDefines);
		save["AutoRepairTicket"] = sAutoRepairTicket.Value;
		// Tickets are saved in the order special, gold, treasure, world, and LoadDataFile reads
		// them back by index 0 to 3 in that same order.
		save["Tickets"] = IntArray(new SecValueInt32[] { mSpecialTicket, mGoldDungeonTicket, mTreasureDungeonTicket, mWorldDungeonTicket });
		save["Attend7RewardGetCount"] = mAttend7RewardGetCount;
		// The "o" format keeps the full date and its kind, and ReadDate parses it back with
		// RoundtripKind.
		save["Attend7RewardLastGotDate"] = mAttend7RewardLastGotDate.ToString("o");
		save["UniqueItemIndex"] = mUniqueItemIndex;

		JsonData heroes = NewArray();
		foreach (HeroInfo hero in vHeroList)
			heroes.Add(JsonMapper.ToObject(JsonMapper.ToJson(hero)));
		save["Heroes"] = heroes;
		JsonData jobs = NewArray();
		foreach (HeroJobInfo job in vHeroJobList)
			jobs.Add(JsonMapper.ToObject(JsonMapper.ToJson(job)));
		save["Jobs"] = jobs;
		JsonData decks = new JsonData();
		foreach (KeyValuePair<DeckType, Deck> deck in vDeckStorage)
			decks[deck.Key.ToString()] = JsonMapper.ToObject(JsonMapper.ToJson(deck.Value));
		save["Decks"] = decks;
		JsonData inventory = NewArray();
		foreach (UniversalObject uo in vInventoryList)
		{
			JsonData item = new JsonData();
			item["UniversalIndex"] = uo.UniversalIndex;
			item["ItemInfoIndex"] = uo.ItemInfoIndex;
			item["stat"] = JsonMapper.ToObject(JsonMapper.ToJson(uo.stat));
			JsonData skills = NewArray();
			// Skills are stored flat as triples of skill index, ability and level, so two skills
			// give six entries; LoadDataFile reads them back in steps of 3.
			foreach (SkillItem skill in uo.vSkill)
			{
				skills.Add(skill.nSkillIndex);
				// The float ability is widened to double because JsonData holds doubles, not
				// floats.
				skills.Add((double)skill.mAbility);
				skills.Add(skill.mLevel);
			}
			item["skills"] = skills;
			inventory.Add(item);
		}
		save["Inventory"] = inventory;
		JsonData dungeons = new JsonData();
		foreach (KeyValuePair<DungeonType, DungeonData> dungeon in vDungeonDataList)
			dungeons[dungeon.Key.ToString()] = JsonMapper.ToObject(JsonMapper.ToJson(dungeon.Value));
		save["Dungeons"] = dungeons;
		JsonData ranking = new JsonData();
		foreach (KeyValuePair<DungeonType, RankingData> rank in vRankingList)
			ranking[rank.Key.ToString()] = rank.Value.nFloor.Value;
		save["RankingFloors"] = ranking;
		JsonData packages = new JsonData();
		foreach (KeyValuePair<int, bool> package in vPackageBuyInfo)
			packages[package.Key.ToString()] = package.Value;
		save["PackageBuyInfo"] = packages;
		save["MagicStoneBuyCountList"] = JsonMapper.ToObject(JsonMapper.ToJson(vMagicStoneBuyCountList));
		save["MagicStoneDaily30"] = sMagicStoneDaily30.Value;
		save["MagicStoneDaily150"] = sMagicStoneDaily150.Value;
		save["LastDateMagicStoneDaily30"] = mLastDateMagicStoneDaily30.ToString("o");
		save["LastDateMagicStoneDaily150"] = mLastDateMagicStoneDaily150.ToString("o");
		save["DailyHammer4"] = sDailyHammer4.Value;
		save["DailyHammer5"] = sDailyHammer5.Value;
		save["DailyHammer6"] = sDailyHammer6.Value;
		save["LastDatesDailyHammer4"] = mLastDatesDailyHammer4.ToString("o");
		save["LastDatesDailyHammer5"] = mLastDatesDailyHammer5.ToString("o");
		save["LastDatesDailyHammer6"] = mLastDatesDailyHammer6.ToString("o");
		save["InfiniteAutoRepairFlag"] = InfiniteAutoRepairFlag;
		save["ItemManageUseFlag"] = ItemManageUseFlag;
		save["ItemManageRemainingLongTime"] = ItemManageRemainingLongTime.Value;
		save["BestRuneGamble"] = sBestRuneGamble.Value;
		save["ReinforceHammer3"] = sReinforceHammer3.Value;
		save["ReinforceHammer4"] = sReinforceHammer4.Value;
		save["ReinforceHammer5"] = sReinforceHammer5.Value;
		save["ReinforceHammer6"] = sReinforceHammer6.Value;
		JsonData buffs = NewArray();
		// Buffs are flattened to triples of dungeon, buff type and remaining time, so one buff in
		// each of two dungeons gives six entries.
		foreach (KeyValuePair<DungeonType, Dictionary<BuffType, int>> dungeon in vBuffRemainTimeList)
			foreach (KeyValuePair<BuffType, int> buff in dungeon.Value)
			{
				buffs.Add((int)dungeon.Key);
				buffs.Add((int)buff.Key);
				buffs.Add(buff.Value);
			}
		save["BuffRemainTimeList"] = buffs;

		string json = save.ToJson();
		// The JSON text is encoded as UTF-8 and then base64. PlayerPrefs.Save writes the result
		// out at once.
		PlayerPrefs.SetString("SaveData", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// SaveDataFile 의 반대: PlayerPrefs "SaveData" 에 쓴 값만 읽어 새 게임 상태 위에 덮는다.
	/// </summary>
	void LoadDataFile()
	{
		// NewGameState must have run first. ReadIntArray writes into arrays that already exist,
		// and the deck, dungeon and ranking loops index dictionaries that NewGameState filled.
		JsonData save = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("SaveData"))));
		UniqueID = (string)save["UniqueID"];
		mNickName = (string)save["NickName"];
		sGold = (long)save["Gold"];
		sCash = (int)save["Cash"];
		sGetTotalMagicStone = (int)save["GetTotalMagicStone"];
		sUseTotalMagicStone = (int)save["UseTotalMagicStone"];
		sBuyTotalMagicStone = (int)save["BuyTotalMagicStone"];
		sMagicPowderPoint = (int)save["MagicPowderPoint"];
		sRebirthPoint = (int)save["RebirthPoint"];
		sVillagePoint = (int)save["VillagePoint"];
		ReadIntArray(save["AttributeStones"], sAttributeStones);
		sGambleNormal = (int)save["GambleNormal"];
		sGambleBest = (int)save["GambleBest"];
		ReadIntArray(save["GambleDefines"], sGambleDefines);
		sAutoRepairTicket = (int)save["AutoRepairTicket"];
		SecValueInt32[] tickets = new SecValueInt32[4];
		ReadIntArray(save["Tickets"], tickets);
		mSpecialTicket = tickets[0];
		mGoldDungeonTicket = tickets[1];
		mTreasureDungeonTicket = tickets[2];
		mWorldDungeonTicket = tickets[3];
		mAttend7RewardGetCount = (int)save["Attend7RewardGetCount"];
		mAttend7RewardLastGotDate = ReadDate(save["Attend7RewardLastGotDate"]);
		mUniqueItemIndex = (int)save["UniqueItemIndex"];

		// Heroes and jobs are replaced whole, so their lengths come from the save rather than from
		// HeroMaxCount or the job table.
		vHeroList = JsonMapper.ToObject<List<HeroInfo>>(save["Heroes"].ToJson());
		vHeroJobList = JsonMapper.ToObject<List<HeroJobInfo>>(save["Jobs"].ToJson());
		foreach (string key in save["Decks"].Keys)
			vDeckStorage[(DeckType)Enum.Parse(typeof(DeckType), key)] = JsonMapper.ToObject<Deck>(save["Decks"][key].ToJson());
		vInventoryList = new List<UniversalObject>();
		foreach (JsonData item in save["Inventory"])
		{
			UniversalObject uo = new UniversalObject();
			uo.UniversalIndex = (int)item["UniversalIndex"];
			uo.ItemInfoIndex = (int)item["ItemInfoIndex"];
			// Sprite and name are not saved; they are filled in again from the weapon table by
			// item index.
			WeaponInfo info = mWeaponData.GetWeaponInfo(uo.ItemInfoIndex);
			uo.SpriteName = info.mSpriteName;
			uo.UniversalName = info.mName;
			uo.stat = JsonMapper.ToObject<UniversalStat>(item["stat"].ToJson());
			JsonData skills = item["skills"];
			for (int i = 0; i < skills.Count; i += 3)
			{
				SkillItem skill = new SkillItem();
				skill.nSkillIndex = (int)skills[i];
				// The ability was stored as a double, so it is cast back through double to float.
				skill.mAbility = (float)(double)skills[i + 1];
				skill.mLevel = (int)skills[i + 2];
				// 스킬 정보는 표에서 다시 찾는다 (0 번 칸은 사용 종류 0, 나머지는 1)
				if (skill.nSkillIndex != -1)
					skill.mSkillInfo = mSkillData.GetData((Grade)uo.stat.sGrade.Value - 1, uo.stat.sTier.Value, i == 0 ? SkillUseType.Passive : SkillUseType.Active, skill.nSkillIndex);
				uo.vSkill.Add(skill);
			}
			// Runs after all of the item's skills have been added.
			uo.InitAbility();
			vInventoryList.Add(uo);
		}
		foreach (string key in save["Dungeons"].Keys)
			vDungeonDataList[(DungeonType)Enum.Parse(typeof(DungeonType), key)] = JsonMapper.ToObject<DungeonData>(save["Dungeons"][key].ToJson());
		foreach (string key in save["RankingFloors"].Keys)
			vRankingList[(DungeonType)Enum.Parse(typeof(DungeonType), key)].nFloor = (int)save["RankingFloors"][key];
		foreach (string key in save["PackageBuyInfo"].Keys)
			vPackageBuyInfo[int.Parse(key)] = (bool)save["PackageBuyInfo"][key];
		vMagicStoneBuyCountList = JsonMapper.ToObject<int[]>(save["MagicStoneBuyCountList"].ToJson());
		sMagicStoneDaily30 = (int)save["MagicStoneDaily30"];
		sMagicStoneDaily150 = (int)save["MagicStoneDaily150"];
		mLastDateMagicStoneDaily30 = ReadDate(save["LastDateMagicStoneDaily30"]);
		mLastDateMagicStoneDaily150 = ReadDate(save["LastDateMagicStoneDaily150"]);
		sDailyHammer4 = (int)save["DailyHammer4"];
		sDailyHammer5 = (int)save["DailyHammer5"];
		sDailyHammer6 = (int)save["DailyHammer6"];
		mLastDatesDailyHammer4 = ReadDate(save["LastDatesDailyHammer4"]);
		mLastDatesDailyHammer5 = ReadDate(save["LastDatesDailyHammer5"]);
		mLastDatesDailyHammer6 = ReadDate(save["LastDatesDailyHammer6"]);
		InfiniteAutoRepairFlag = (bool)save["InfiniteAutoRepairFlag"];
		ItemManageUseFlag = (bool)save["ItemManageUseFlag"];
		ItemManageRemainingLongTime = (long)save["ItemManageRemainingLongTime"];
		sBestRuneGamble = (int)save["BestRuneGamble"];
		sReinforceHammer3 = (int)save["ReinforceHammer3"];
		sReinforceHammer4 = (int)save["ReinforceHammer4"];
		sReinforceHammer5 = (int)save["ReinforceHammer5"];
		sReinforceHammer6 = (int)save["ReinforceHammer6"];
		JsonData buffs = save["BuffRemainTimeList"];
		for (int i = 0; i < buffs.Count; i += 3)
			BuyBuff((DungeonType)(int)buffs[i], (BuffType)(int)buffs[i + 1], (int)buffs[i + 2]);
	}

	static DateTime ReadDate(JsonData data)
	{
		// RoundtripKind restores the DateTimeKind that the "o" format recorded.
		return DateTime.Parse((string)data, null, System.Globalization.DateTimeStyles.RoundtripKind);
	}

	static void ReadIntArray(JsonData data, SecValueInt32[] values)
	{
		// Writes only as many values as the JSON array holds. A shorter array leaves the rest of
		// values unchanged; a longer one than values throws IndexOutOfRangeException.
		for (int i = 0; i < data.Count; i++)
			values[i] = (int)data[i];
	}

	static JsonData NewArray()
	{
		JsonData data = new JsonData();
		// Marked as an array up front, so it stays a JSON array even when nothing is added.
		data.SetJsonType(JsonType.Array);
		return data;
	}

	static JsonData IntArray(SecValueInt32[] values)
	{
		JsonData data = NewArray();
		foreach (SecValueInt32 v in values)
			data.Add(v.Value);
		return data;
	}
}
