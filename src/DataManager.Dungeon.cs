using System.Collections.Generic;
using UnityEngine;
using HDDefine;
using HDStruct;
using HDPopup;
using LitJson;

/// <summary>
/// DataManager 의 던전 쪽: 던전 화면(DungeonObject), 입장과 티켓, 클리어 기록, 룬, 업적/일일 미션 수,
/// 영웅/룬 그림 이름, 랭커 캐시.
/// </summary>
public partial class DataManager
{
	// 룬 인벤토리와 늘린 칸 수
	public List<RuneItem> vRuneInventory = new List<RuneItem>();
	public int mRuneInventoryPlusCount;

	// 오늘의 일일 미션 수 (날짜가 바뀌면 0 부터)
	public Dictionary<DailyMissionType, int> vDailyMissionCount = new Dictionary<DailyMissionType, int>();
	public System.DateTime mDailyMissionDate;

	// 업적 진행 수
	public Dictionary<AchievementType, int> vAchievementCount = new Dictionary<AchievementType, int>();

	// 월드 던전에서 얻은 별의 합
	public int mWorldTotalClearStarCount;

	// 정보를 받아 온 랭커 (uuid -> 파티)
	Dictionary<string, RankerPool> vRankerPool = new Dictionary<string, RankerPool>();

	/// <summary>
	/// 던전 화면을 만든다: 일반 던전 0~4 에 하나씩, 스페셜 던전이 같이 쓰는 하나는 GoldDungeon 아래.
	/// DataInitialize 다음에 부른다.
	/// </summary>
	public void DungeonObjectInitialize()
	{
		mDungeonObjectList.Clear();
		for (int i = 0; i <= (int)DungeonType.GoldDungeon; i++)
		{
			GameObject go = new GameObject(((DungeonType)i).ToString());
			go.SetActive(false);
			go.transform.parent = transform;
			DungeonObject DO = go.AddComponent<DungeonObject>();
			PopupManager.FillPrefabFields(DO, 1);
			DO.mDungeonType = (DungeonType)i;
			DO.mDungeonData = vDungeonDataList[DO.mDungeonType];
			mDungeonObjectList.Add(DO.mDungeonType, DO);
			go.SetActive(DO.mDungeonType == mNowViewDungeon);
			DO.EquipRefresh();
		}
	}

	/// <summary>
	/// 같이 쓰는 스페셜 던전 화면을 고른 던전으로 맞춘다: 그 던전의 기록, 덱의 무기, 제한 시간, 새 판 상태.
	/// </summary>
	public DungeonObject JoinSpecialDungeon(DungeonType type)
	{
		DungeonObject DO = mDungeonObjectList[DungeonType.GoldDungeon];
		mDeckType = (DeckType)((int)type - (int)DungeonType.GoldDungeon);
		DO.mDungeonType = type;
		DO.mDungeonData = vDungeonDataList[type];
		DO.mDungeonData.sDungeonLevel = 1;
		for (int i = 0; i < 5; i++)
			DO.mDungeonData.mUseEquipIndex[i] = vDeckStorage[mDeckType].ItemIndexs[i];
		DO.EquipRefresh();

		switch (type)
		{
		case DungeonType.GoldDungeon: DO.SpecialDungeonEndTime = Common.GoldDungeonEndTime; break;
		case DungeonType.TreasureDungeon: DO.SpecialDungeonEndTime = Common.TreasureDungeonEndTime; break;
		case DungeonType.WorldDungeon: DO.SpecialDungeonEndTime = Common.WorldDungeonEndTime; break;
		case DungeonType.DragonRaid: DO.SpecialDungeonEndTime = Common.DragonDungeonEndTime; break;
		default: DO.SpecialDungeonEndTime = Common.SpecialDungeonEndTime; break;
		}
		DO.SpecialDungeonStone = 0;
		DO.SpecialDungeonGold = 0;
		DO.mMonsterData.HP = type == DungeonType.DragonRaid ? sDragonsNowHp[(int)mDifficultyType].Value : 0;
		mSpecialDungeonMissionFailed = false;
		return DO;
	}

	public void UseTicket(int value, SelectDungeonType type)
	{
		AddTicket(-value, type);
	}

	/// 건물 경험치. TownStructurePoint 의 누적 경험치를 넘을 때마다 레벨이 오른다.
	public void BuidingExpUp(BuildingType type, int exp)
	{
		VillageInfo info = vVillageDataList[type];
		info.mExp = System.Math.Min(info.mExp + exp, Common.TownStructureMaxPoint);
		while (info.mLevel <= Common.TownStructurePoint.Length && info.mExp >= Common.TownStructurePoint[info.mLevel - 1])
			info.mLevel++;
	}

	public void addDailyMission(DailyMissionType type, int value)
	{
		if (mDailyMissionDate.Date != HDTime.Time.Date)
		{
			mDailyMissionDate = HDTime.Time;
			vDailyMissionCount.Clear();
		}
		int count;
		vDailyMissionCount.TryGetValue(type, out count);
		vDailyMissionCount[type] = count + value;
	}

	/// 고른 층(1 부터)을 클리어로 표시
	public void WeeklyStageClear(DungeonType type)
	{
		vWeeklyDungeonInfo[type][mWeeklySelectFloor - 1].bClearFlag = true;
	}

	public void TreasureStageClear()
	{
		vTreasureDungeonInfo[mTreasureSelectFloor - 1].bClearFlag = true;
	}

	public void WorldTotalClearStarCountRefresh()
	{
		int total = 0;
		foreach (List<List<WorldDungeonClearInfo>> worlds in vWorldDungeonInfo.Values)
			foreach (List<WorldDungeonClearInfo> stages in worlds)
				foreach (WorldDungeonClearInfo stage in stages)
					total += stage.nStar;
		mWorldTotalClearStarCount = total;
	}

	public bool isAllClearTreasureStage()
	{
		return vTreasureDungeonInfo.TrueForAll(c => c.bClearFlag);
	}

	public bool isAllClearWeeklyStage(DungeonType type)
	{
		return vWeeklyDungeonInfo[type].TrueForAll(c => c.bClearFlag);
	}

	public bool isAllClearWorldStage()
	{
		foreach (List<List<WorldDungeonClearInfo>> worlds in vWorldDungeonInfo.Values)
			foreach (List<WorldDungeonClearInfo> stages in worlds)
				if (!stages.TrueForAll(c => c.bClearFlag))
					return false;
		return true;
	}

	/// 확률 목록에서 하나를 고른다 (값이 클수록 잘 나온다). 합이 0 이면 0.
	public int GetGambleIndex(int[] perList)
	{
		int total = 0;
		foreach (int per in perList)
			total += per;
		if (total <= 0)
			return 0;
		int rand = Random.Range(0, total);
		for (int i = 0; i < perList.Length; i++)
		{
			if (rand < perList[i])
				return i;
			rand -= perList[i];
		}
		return perList.Length - 1;
	}

	/// 가이드 미션 UI 는 메인 튜토리얼이 끝나기 전까지만 보인다
	public void GuideMissionRefresh()
	{
		GM.GuideUIObject.SetActive(!mTutorialCompleteFlag);
	}

	/// 마을 능력의 현재 값 (레벨 × 레벨당 값, 퍼센트)
	public float GetBuildingAbilityValue(VillageAbilityType type)
	{
		VillageAbilityInfo info;
		if (!vVillageAbilityDataList.TryGetValue(type, out info))
			return 0f;
		foreach (BuildingType building in System.Enum.GetValues(typeof(BuildingType)))
			foreach (VillageAbilityInfoData data in mVillageAbilityData.GetData(building))
				if (data.mVillageAbilityType == type)
					return info.mLevel * data.mAbilityValue;
		return 0f;
	}

	/// <summary>
	/// 덱 자리의 직업(0 은 빈 자리)이 그 던전에서 갖는 능력 값(%). 직업 표의 능력 글 키로 능력 칸을 찾고,
	/// 값은 JobAbilityRefresh 가 강화 단계로 계산해 둔 것.
	/// </summary>
	public float GetJobAbilityValue(int jobIndex, HeroJobAbilityType type, DungeonType dType)
	{
		if (jobIndex <= 0 || jobIndex >= vJobAbilityValueList.Count)
			return 0f;
		string key = null;
		switch (type)
		{
		case HeroJobAbilityType.WorldDungeonRuneGetPerUp: key = dType == DungeonType.WorldDungeon ? "JobAbility_Rune" : null; break;
		}
		HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
		if (key != null && key == data.mAbility1Comment)
			return vJobAbilityValueList[jobIndex][0];
		if (key != null && key == data.mAbility2Comment)
			return vJobAbilityValueList[jobIndex][1];
		return 0f;
	}

	/// 레이드 보상 룬: 오늘 난이도의 룬 모양과 보상 단계
	public RuneItem DragonRaidBuyRuneItem()
	{
		RuneItem item = new RuneItem();
		item.eRuneType = mDragonRaidRuneType[(int)mDifficultyType];
		item.nRuneReinforce = mDragonRaidRewardIndex[(int)mDifficultyType];
		return item;
	}

	/// 그 강화 단계(0 부터)의 룬 하나, 모양은 무작위. addFlag 면 바로 인벤토리에 넣는다.
	public RuneItem BuyRuneItem(int reinforce, bool addFlag)
	{
		RuneItem item = new RuneItem();
		item.eRuneType = (RuneType)Random.Range(0, System.Enum.GetValues(typeof(RuneType)).Length);
		item.nRuneReinforce = reinforce;
		if (addFlag)
			AddRuneItem(item);
		return item;
	}

	public void AddRuneItem(RuneItem item)
	{
		vRuneInventory.Add(item);
	}

	/// 룬 addCount + 1 개가 들어갈 자리가 없으면 알림 팝업을 띄우고 true
	public bool isRuneInventoryFullAndAdvice(int addCount)
	{
		bool full = vRuneInventory.Count + addCount >= Common.DefaultRuneInventoryCount + mRuneInventoryPlusCount;
		if (full)
			PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("RuneInventoryFullText"), false, PopupAddType.Overlap);
		return full;
	}

	/// 룬 인벤토리를 저장소(PlayerPrefs "RuneData")와 맞춘다
	public void SynchronizationRuneItem()
	{
		JsonData runes = new JsonData();
		runes.SetJsonType(JsonType.Array);
		foreach (RuneItem item in vRuneInventory)
		{
			runes.Add((int)item.eRuneType);
			runes.Add(item.nRuneReinforce.Value);
		}
		PlayerPrefs.SetString("RuneData", runes.ToJson());
		PlayerPrefs.Save();
	}

	/// SynchronizationRuneItem 의 반대: 저장소(PlayerPrefs "RuneData")의 룬으로 인벤토리를 채운다
	void LoadRuneItem()
	{
		JsonData runes = JsonMapper.ToObject(PlayerPrefs.GetString("RuneData"));
		vRuneInventory = new List<RuneItem>();
		for (int i = 0; i < runes.Count; i += 2)
			vRuneInventory.Add(new RuneItem() { eRuneType = (RuneType)(int)runes[i], nRuneReinforce = (int)runes[i + 1] });
	}

	public string GetRuneSpriteName(RuneType type, int reinforce)
	{
		return string.Format("ui_rune_{0}_{1}", (int)type + 1, reinforce + 1);
	}

	/// 일반 던전 영웅(vHeroList 번호)의 그림. 직업이 없으면 자리 기본 그림, reinforceAdd 는 더 보여줄 강화 단계.
	public string GetHeroJobSpriteName(int heroIndex, int reinforceAdd)
	{
		int job = vHeroList[heroIndex].nUseJobIndex;
		if (job == 0)
			return (heroIndex + 1).ToString();
		return GetRankHeroJobSpriteName(job, vHeroJobList[job].nReinforce + reinforceAdd);
	}

	public string GetHeroJobGradeSpriteName(int heroIndex, int reinforceAdd)
	{
		int job = vHeroList[heroIndex].nUseJobIndex;
		return GetRankHeroJobGradeSpriteName(job == 0 ? 0 : vHeroJobList[job].nReinforce + reinforceAdd);
	}

	/// 직업 그림 이름: 0 은 "1", 24 미만은 21 + (그림 번호 - 1) × 5 + 강화, 그 위는 116 + 그림 번호
	public string GetRankHeroJobSpriteName(int jobIndex, int reinforce)
	{
		if (jobIndex == 0)
			return "1";
		HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
		if (jobIndex < 24)
			return (21 + (data.nHeroSpriteIndex - 1) * 5 + System.Math.Clamp(reinforce, 0, Common.HeroJobMaxReinforce)).ToString();
		return (4 * 29 + data.nHeroSpriteIndex).ToString();
	}

	/// 강화 0~4 는 별 1~5, 그 밖은 별 1
	public string GetRankHeroJobGradeSpriteName(int reinforce)
	{
		if (reinforce < 0 || reinforce > Common.HeroJobMaxReinforce)
			return "star1";
		return "star" + (reinforce + 1);
	}

	public RankerPool GetRanker(string uuid)
	{
		RankerPool rp;
		vRankerPool.TryGetValue(uuid ?? "", out rp);
		return rp;
	}

	public void addRanker(RankerPool rp)
	{
		vRankerPool[rp.strUUID] = rp;
	}

	/// 마석 부족: 상점의 마석 탭을 연다
	public void MagicStoneLackGotoShop()
	{
		ShopPopup shop = PopupManager.instance.CreatePopup<ShopPopup>(PopupType.ShopPopup);
		shop.ClickMagicStone();
	}

	public void AddAchievementCount(AchievementType type, int value)
	{
		int count;
		vAchievementCount.TryGetValue(type, out count);
		vAchievementCount[type] = count + value;
	}

	/// 누적이 아닌 도달 값(예: 최고 룬 강화)을 바로 기록한다. 더 낮은 값은 무시.
	public void AddAchievementCountDirect(AchievementType type, int value)
	{
		int count;
		vAchievementCount.TryGetValue(type, out count);
		vAchievementCount[type] = System.Math.Max(count, value);
	}

	/// 마석을 쓰고 쓴 총량에 센다
	public void useCash(int value)
	{
		sCash.Value -= value;
		sUseTotalMagicStone.Value += value;
		RefreshMagicStoneUI();
	}
}
