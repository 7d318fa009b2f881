using System.Collections.Generic;
using HDDefine;
using HDStruct;

/// <summary>
/// 무기 표: 무기 번호로 찾는다.
/// </summary>
public class WeaponData : HDDataFile
{
	private Dictionary<int, WeaponInfo> mData = new Dictionary<int, WeaponInfo>();

	public WeaponData() : base("Weapon") { }

	/// 그 번호의 무기가 표에 있는지
	public bool GetExistWeapon(int index)
	{
		return mData.ContainsKey(index);
	}

	/// 없는 번호는 KeyNotFoundException
	public WeaponInfo GetWeaponInfo(int index)
	{
		return mData[index];
	}

	/// 무기 그룹 수 (가장 큰 그룹 번호 + 1)
	public int GetGroupCount()
	{
		int count = 0;
		foreach (WeaponInfo info in mData.Values)
			if (info.mGroup + 1 > count) count = info.mGroup + 1;
		return count;
	}

	protected override void readRow()
	{
		WeaponInfo data = new WeaponInfo();
		data.mIndex = getInt();
		data.mGroup = getInt();
		data.mName = getString();
		data.mSpriteName = getString();
		data.mGrade = (Grade)getInt();
		data.mTier = getInt();
		data.mAttributeType = (AttributeType)getInt();
		data.mSellCost = getInt();
		data.mAttributeStone.Min = getInt();
		data.mAttributeStone.Max = getInt();
		data.mLegendFlag = getInt() == 1;
		mData.Add(data.mIndex, data);
	}
}

/// <summary>
/// 무기 레벨 표: 등급과 레벨로 그 레벨의 필요 경험치를 찾는다.
/// </summary>
public class WeaponLevelData : HDDataFile
{
	private Dictionary<Grade, Dictionary<int, WeaponLevelInfo>> mData = new Dictionary<Grade, Dictionary<int, WeaponLevelInfo>>();

	public WeaponLevelData() : base("WeaponLevel") { }

	public WeaponLevelInfo GetWeaponInfo(Grade grade, int level)
	{
		return mData[grade][level];
	}

	protected override void readRow()
	{
		WeaponLevelInfo data = new WeaponLevelInfo();
		Grade grade = (Grade)getInt();
		int level = getInt();
		data.mExp = getInt();
		if (!mData.ContainsKey(grade))
			mData.Add(grade, new Dictionary<int, WeaponLevelInfo>());
		mData[grade].Add(level, data);
	}
}

/// <summary>
/// 무기 스킬 표: 등급, 티어, 사용 종류(0 번 칸은 Passive, 나머지는 Active), 스킬 번호로 찾는다.
/// </summary>
public class SkillData : HDDataFile
{
	private Dictionary<long, SkillInfo> mData = new Dictionary<long, SkillInfo>();

	public SkillData() : base("Skill") { }

	static long Key(Grade grade, int tier, SkillUseType useType, int skillIndex)
	{
		return (((long)grade * 100 + tier) * 10 + (long)useType) * 100000 + skillIndex;
	}

	/// 없는 조합은 KeyNotFoundException
	public SkillInfo GetData(Grade grade, int tier, SkillUseType useType, int skillIndex)
	{
		return mData[Key(grade, tier, useType, skillIndex)];
	}

	protected override void readRow()
	{
		SkillInfo data = new SkillInfo();
		data.mIndex = getInt();
		Grade grade = (Grade)getInt();
		int tier = getInt();
		SkillUseType useType = (SkillUseType)getInt();
		int skillIndex = getInt();
		mData.Add(Key(grade, tier, useType, skillIndex), data);
	}
}
