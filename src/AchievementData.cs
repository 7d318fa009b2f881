/*
 * Three table loaders build in-memory lookups from rows of named data tables: achievements, dragon
 * raid monsters and dungeon drop percentages. Each readRow override reads one row's columns in a
 * fixed order with getInt and getString, so that order must match the table layout. It then files
 * the row into a dictionary keyed by an enum. The getters index those dictionaries directly, so a
 * key with no loaded rows throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 업적 로컬 DB
/// </summary>
public class AchievementData : HDDataFile
{
    private Dictionary<HDDefine.AchievementType, List<HDStruct.AchievementLocalData>> mData;

    public AchievementData() : base("Achievement")
    {
        mData = new Dictionary<HDDefine.AchievementType, List<HDStruct.AchievementLocalData>>();
    }

    /// <summary>
    /// order is the 0-based position of the row within its type's list, in the order rows were
    /// read; it is not matched against nAchievementOrder.
    /// </summary>
    public HDStruct.AchievementLocalData GetData(HDDefine.AchievementType eType, int order)
    {
        return mData[eType][order];
    }

    public int GetCount()
    {
        // Counts distinct achievement types that have rows, not individual achievements.
        return mData.Count;
    }

	public int GetAchievementCount(HDDefine.AchievementType type)
    {
        return mData[type].Count;
    }
    protected override void readRow()
    {
        HDStruct.AchievementLocalData data = new HDStruct.AchievementLocalData();

        // Read only to move past the index column; the value is not stored.
        int nIndex = getInt();
        HDDefine.AchievementType eType = (HDDefine.AchievementType)getInt();

        data.eRewardType = (HDDefine.RewardType)getInt();
        data.nAchievementOrder = getInt();
        data.nRewardValue = getInt();
        data.strTitle = getString();
        data.strComment = getString();
		data.nRewardCondition = getInt();

		// The first row of a type creates its list, and later rows are appended in read order.
		if (!mData.ContainsKey(eType))
        {
            List<HDStruct.AchievementLocalData> localData = new List<HDStruct.AchievementLocalData>();
            localData.Add(data);

            mData.Add(eType, localData);
        }
        else
        {
            mData[eType].Add(data);
        }
    }
}

/// <summary>
/// 용섬 레이드 몬스터 데이터
/// </summary>
public class DragonRaidData : HDDataFile
{
    private Dictionary<HDDefine.WorldMapDifficultyType, Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>> mData;

    public DragonRaidData() : base("DragonRaid")
    {
        mData = new Dictionary<HDDefine.WorldMapDifficultyType, Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>>();
    }

    public HDStruct.DragonRaidMonData GetData(HDDefine.WorldMapDifficultyType dType, HDDefine.DragonSkillType skillType)
    {
        return mData[dType][skillType];
    }

    public int GetCount()
    {
        // Counts difficulties that have rows, not monster entries.
        return mData.Count;
    }

    private int order;

    protected override void readRow()
    {
        HDStruct.DragonRaidMonData data = new HDStruct.DragonRaidMonData();
        data.nIndex = getInt();
        data.nOrder = getInt();
        data.eDifficulty = (HDDefine.WorldMapDifficultyType)getInt();
        data.eDragonSkillType = (HDDefine.DragonSkillType)getInt();
        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();
        data.nMonsterLevel = getInt();
        // Only a column value of exactly 1 marks a boss; any other value gives false.
        data.bisBoss = getInt() == 1;
        data.nLimitTime = getInt();

        if(!mData.ContainsKey(data.eDifficulty))
        {
            Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData> monData = new Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>();
            monData.Add(data.eDragonSkillType, data);
            mData.Add(data.eDifficulty, monData);
        }
        else
        {
            // Dictionary.Add throws ArgumentException if the same skill type appears twice under
            // one difficulty, so each pair must occur once.
            mData[data.eDifficulty].Add(data.eDragonSkillType, data);
        }
    }
}

/// <summary>
/// 던전 별 드랍 퍼센테이지 정보
/// </summary>
public class DungeonDropPerData : HDDataFile
{
	private Dictionary<HDDefine.DungeonType, List<HDStruct.DungeonDropPer>> mData;

	public DungeonDropPerData() : base("DungeonDropPer")
	{
        mData = new Dictionary<HDDefine.DungeonType, List<HDStruct.DungeonDropPer>>();
	}

	/// <summary>
	/// Scans rows in read order and returns the star values of the first row whose nFloor is at
	/// least floor. With rows for floors 10, 20 and 30, floor 15 gets the floor-20 row. If no row
	/// reaches floor, it returns {0, 0, 0}.
	/// </summary>
	public int[] GetDungeonDropPer(HDDefine.DungeonType dType, int floor)
	{
		int[] temp = new int[3];

        for(int i=0;i<mData[dType].Count;i++)
		{
			if (mData[dType][i].nFloor >= floor)
			{
				temp[0] = mData[dType][i].n1Star;
				temp[1] = mData[dType][i].n2Star;
				temp[2] = mData[dType][i].n3Star;

				return temp;
			}
		}

		return temp;
	}

	protected override void readRow()
	{
		HDStruct.DungeonDropPer data = new HDStruct.DungeonDropPer();

		// Read only to keep the following columns aligned; not stored.
		int nIndex = getInt();
		HDDefine.DungeonType eType = (HDDefine.DungeonType)getInt();
		data.nFloor = getInt();
		data.n1Star = getInt();
		data.n2Star = getInt();
		data.n3Star = getInt();

		if (mData.ContainsKey(eType))
		{
            mData[eType].Add(data);
		}
		else
		{
			List<HDStruct.DungeonDropPer> temp = new List<HDStruct.DungeonDropPer>();
			temp.Add(data);
            mData.Add(eType, temp);
		}
	}
}
