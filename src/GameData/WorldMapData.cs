/*
 * Table readers for world map, weekly dungeon, treasure dungeon and monster data, each filled row
 * by row through HDDataFile's readRow. A row's position comes from its own columns: difficulty,
 * world and stage; type and floor; floor and order; or monster index. The getters index these
 * structures directly, so an unknown key or an out-of-range position throws. NewGameState sizes
 * its clear records from the count methods.
 */
using System.Collections.Generic;
using HDDefine;
using HDStruct;

/// <summary>
/// 월드맵 표: 난이도 / 월드 / 스테이지별 입장 티켓, 골드 보상, 룬 보상 확률.
/// </summary>
public class WorldMapData : HDDataFile
{
	private Dictionary<WorldMapDifficultyType, List<List<WorldMapInfoData>>> mData = new Dictionary<WorldMapDifficultyType, List<List<WorldMapInfoData>>>();

	public WorldMapData() : base("WorldMap") { }

	public WorldMapInfoData GetStageData(WorldMapDifficultyType dType, int world, int stage)
	{
		return mData[dType][world][stage];
	}

	public int GetWorldCount(WorldMapDifficultyType dType)
	{
		return mData[dType].Count;
	}

	public int GetStageCount(WorldMapDifficultyType dType, int world)
	{
		return mData[dType][world].Count;
	}

	protected override void readRow()
	{
		WorldMapInfoData data = new WorldMapInfoData();
		WorldMapDifficultyType dType = (WorldMapDifficultyType)getInt();
		int world = getInt();
		int stage = getInt();
		data.nNeedTicket = getInt();
		data.nGold.Min = getInt();
		data.nGold.Max = getInt();
		data.nTotalRunePer = getInt();
		// 룬 확률과 룬 번호는 "a,b,c" 로 같은 수만큼
		data.vRunePerList = ParseList(getString());
		data.vRuneIndexList = ParseList(getString());

		// 스테이지는 월드마다 번호 순서대로 나온다
		if (!mData.ContainsKey(dType))
			mData.Add(dType, new List<List<WorldMapInfoData>>());
		List<List<WorldMapInfoData>> worlds = mData[dType];
		// Grows the world list up to the row's world index; world 2 arriving on an empty list adds
		// three lists.
		while (worlds.Count <= world)
			worlds.Add(new List<WorldMapInfoData>());
		// List.Insert needs stage to be at most the current count. Stage 0 and then 1 works, but
		// stage 2 arriving first on an empty list throws.
		worlds[world].Insert(stage, data);
	}

	static int[] ParseList(string s)
	{
		string[] parts = s.Split(',');
		int[] list = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			list[i] = int.Parse(parts[i]);
		return list;
	}
}

/// <summary>
/// 주간(속성) 던전 표: 던전 종류별 층마다 속성석 보상 범위.
/// </summary>
public class WeeklyDungeonData : HDDataFile
{
	private Dictionary<DungeonType, List<MiniMax>> mData = new Dictionary<DungeonType, List<MiniMax>>();

	public WeeklyDungeonData() : base("WeeklyDungeon") { }

	/// floorIndex 는 0 부터 (선택 층 - 1)
	public MiniMax GetRewardCount(DungeonType dType, int floorIndex)
	{
		return mData[dType][floorIndex];
	}

	public int GetFloorCount(DungeonType dType)
	{
		return mData[dType].Count;
	}

	protected override void readRow()
	{
		DungeonType dType = (DungeonType)getInt();
		int floor = getInt();
		MiniMax reward;
		reward.Min = getInt();
		reward.Max = getInt();
		// 층은 1 부터 순서대로 나온다
		if (!mData.ContainsKey(dType))
			mData.Add(dType, new List<MiniMax>());
		// Floor 1 goes to index 0. Floors must come in order for the same reason as the world map
		// stages.
		mData[dType].Insert(floor - 1, reward);
	}
}

/// <summary>
/// 보물 던전 표: 층마다 몬스터 순서별 보상.
/// </summary>
public class TreasureDungeonData : HDDataFile
{
	private List<List<TreasureDungeonMonData>> mData = new List<List<TreasureDungeonMonData>>();

	public TreasureDungeonData() : base("TreasureDungeon") { }

	/// floorIndex 는 0 부터 (선택 층 - 1)
	public TreasureDungeonMonData GetMonsterInfo(int floorIndex, int order)
	{
		return mData[floorIndex][order];
	}

	public int GetFloorCount()
	{
		return mData.Count;
	}

	protected override void readRow()
	{
		TreasureDungeonMonData data = new TreasureDungeonMonData();
		int floor = getInt();
		int order = getInt();
		data.nRewardGold = getInt();
		data.nRewardStar3Percent = getInt();
		data.nRewardStar4Percent = getInt();
		data.nRewardStar5Percent = getInt();
		// Pads the outer list up to floor; floor 3 on an empty list adds three lists, and the row
		// goes into index 2.
		while (mData.Count < floor)
			mData.Add(new List<TreasureDungeonMonData>());
		mData[floor - 1].Insert(order, data);
	}
}

/// <summary>
/// 몬스터 표: 몬스터 번호로 찾는다.
/// </summary>
public class MonsterData : HDDataFile
{
	private Dictionary<int, MonsterInfoData> mData = new Dictionary<int, MonsterInfoData>();

	public MonsterData() : base("Monster") { }

	public MonsterInfoData GetData(int index)
	{
		return mData[index];
	}

	protected override void readRow()
	{
		MonsterInfoData data = new MonsterInfoData();
		data.nIndex = getInt();
		data.eAttributeType = (AttributeType)getInt();
		// HP is parsed as a long from a string, so values above the int range fit. A repeated
		// monster index makes Add throw.
		data.nHP = long.Parse(getString());
		mData.Add(data.nIndex, data);
	}
}
