/*
 * Reads the HeroJob table through HDDataFile's readRow, taking columns in order. Rows are appended
 * as they are read, so GetData(index) returns the row at that position and does not match on
 * mIndex.
 */
using System.Collections.Generic;
using HDStruct;

/// <summary>
/// 영웅 직업 표: 직업 번호 순서대로.
/// </summary>
public class HeroJobData : HDDataFile
{
	private List<HeroJobLocalData> mData = new List<HeroJobLocalData>();

	public HeroJobData() : base("HeroJob") { }

	public HeroJobLocalData GetData(int index)
	{
		return mData[index];
	}

	public int GetCount()
	{
		return mData.Count;
	}

	protected override void readRow()
	{
		HeroJobLocalData data = new HeroJobLocalData();
		data.mIndex = getInt();
		data.mJobName = getString();
		data.nHeroSpriteIndex = getInt();
		data.mNeedVillageCost = getInt();
		data.mAbility1Comment = getString();
		data.mAbility2Comment = getString();
		data.mAbilityPerStar[0] = getInt();
		data.mAbilityPerStar[1] = getInt();
		mData.Add(data);
	}
}
