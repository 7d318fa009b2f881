using System.Collections.Generic;

/// <summary>
/// 인벤토리의 무기 하나: 표의 무기 번호(ItemInfoIndex), 고유 번호(UniversalIndex), 능력치와 스킬 7칸.
/// </summary>
public class UniversalObject
{
	public int UniversalIndex = -1;
	public int ItemInfoIndex = -1;
	public string SpriteName;
	public string UniversalName;

	public UniversalStat stat = new UniversalStat();
	public List<SkillItem> vSkill = new List<SkillItem>();

	/// 스킬 번호별 능력치 합 (InitAbility 가 채운다)
	public Dictionary<int, float> vAbility = new Dictionary<int, float>();

	/// 스킬 칸이 다 채워진 뒤 불러, 빈 칸(-1)을 뺀 스킬 능력치를 스킬 번호별로 더해 둔다.
	public void InitAbility()
	{
		vAbility.Clear();
		for (int i = 0; i < vSkill.Count; i++)
		{
			if (vSkill[i].nSkillIndex == -1)
				continue;
			float value;
			vAbility.TryGetValue(vSkill[i].nSkillIndex, out value);
			vAbility[vSkill[i].nSkillIndex] = value + vSkill[i].mAbility;
		}
	}
}

/// <summary>
/// 무기 능력치. 등급(sGrade)은 HDDefine.Grade 값 + 1 로 저장한다.
/// </summary>
public class UniversalStat
{
	public SecValueInt32 sGrade;
	public SecValueInt32 sTier;
	public SecValueInt32 sLevel;
	public SecValueInt32 sMaxLevel;
	public SecValueInt32 sExp;
	public SecValueInt32 sExpMax;
	public SecValueInt32 sMinAtt;
	public SecValueInt32 sMaxAtt;
	public SecValueFloat sAttSpeed;
	public SecValueFloat sCriticalPercent;
	public SecValueInt32 sCriticalDamage;
	public SecValueInt32 sDurability;
	public SecValueInt32 sDurabilityMax;
	public SecValueInt32 sReinforcement;
	public SecValueInt32 sMaxReinforcement;
	public SecValueInt32 sReinforceAccPercent;
	public SecValueInt32 sSellCost;
	public SecValueInt32 sAttributeStoneMin;
	public SecValueInt32 sAttributeStoneMax;
	public HDDefine.AttributeType mAttributeType;
	public bool mLegendFlag;
}

/// <summary>
/// 무기의 스킬 칸 하나. nSkillIndex -1 은 빈 칸.
/// </summary>
public class SkillItem
{
	public int nSkillIndex = -1;
	public HDStruct.SkillInfo mSkillInfo = new HDStruct.SkillInfo();
	public float mAbility;
	public int mLevel;
}
