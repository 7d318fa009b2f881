/*
 * Groups VillageAbility rows by the building given in their second column, keeping file order
 * within each building. GetData never returns null: a building with no rows gets a fresh empty
 * list, so NewGameState can loop over every building.
 */
using System.Collections.Generic;
using HDDefine;
using HDStruct;

/// <summary>
/// 마을 능력 표: 건물별 능력 목록.
/// </summary>
public class VillageAbilityData : HDDataFile
{
	private Dictionary<BuildingType, List<VillageAbilityInfoData>> mData = new Dictionary<BuildingType, List<VillageAbilityInfoData>>();

	public VillageAbilityData() : base("VillageAbility") { }

	/// 능력이 없는 건물은 빈 목록
	public List<VillageAbilityInfoData> GetData(BuildingType bType)
	{
		List<VillageAbilityInfoData> list;
		return mData.TryGetValue(bType, out list) ? list : new List<VillageAbilityInfoData>();
	}

	protected override void readRow()
	{
		VillageAbilityInfoData data = new VillageAbilityInfoData();
		// The first column is read only to move on to the next one; it is not stored.
		int nIndex = getInt();
		BuildingType bType = (BuildingType)getInt();
		data.mVillageAbilityType = (VillageAbilityType)getInt();
		data.mLevelLimit = getInt();
		data.mBaseCost = getInt();
		data.mAbilityValue = getFloat();
		if (!mData.ContainsKey(bType))
			mData.Add(bType, new List<VillageAbilityInfoData>());
		mData[bType].Add(data);
	}
}
