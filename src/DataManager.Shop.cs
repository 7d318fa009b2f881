using System.Collections.Generic;
using HDDefine;
using HDStruct;

/// <summary>
/// DataManager 의 상점 쪽: 버프 구매, 챌린지 패키지 조건 보상, 영웅 직업 능력치, 마법 가루.
/// </summary>
public partial class DataManager
{
	// 던전별 버프 남은 시간 (초)
	public Dictionary<DungeonType, Dictionary<BuffType, int>> vBuffRemainTimeList = new Dictionary<DungeonType, Dictionary<BuffType, int>>();

	// 챌린지 패키지로 산, 아직 받지 않은 조건 보상
	public class PackageCondition
	{
		public PackageConditionType eType;
		public int nCondition;
		public RewardType eRewardType;
		public int nRewardValue;
	}
	public List<PackageCondition> vPackageConditionList = new List<PackageCondition>();

	// 직업별 능력치 (직업 번호 -> 능력 1, 2 의 % 값)
	public List<float[]> vJobAbilityValueList = new List<float[]>();

	/// 버프 시간을 더한다 (이미 남은 시간 위에 쌓인다)
	public void BuyBuff(DungeonType dType, BuffType bType, int time)
	{
		if (!vBuffRemainTimeList.ContainsKey(dType))
		{
			vBuffRemainTimeList.Add(dType, new Dictionary<BuffType, int>());
		}
		int remain;
		vBuffRemainTimeList[dType].TryGetValue(bType, out remain);
		vBuffRemainTimeList[dType][bType] = remain + time;
	}

	public void addPackageCondition(PackageConditionType type, int condition, RewardType rewardType, int value)
	{
		vPackageConditionList.Add(new PackageCondition() { eType = type, nCondition = condition, eRewardType = rewardType, nRewardValue = value });
	}

	/// 조건을 채운 패키지 보상을 주고 목록에서 뺀다
	public void PackageConditionCheck()
	{
		for (int i = vPackageConditionList.Count - 1; i >= 0; i--)
		{
			PackageCondition condition = vPackageConditionList[i];
			if (!IsPackageConditionDone(condition))
			{
				continue;
			}
			switch (condition.eRewardType)
			{
			case RewardType.Cash:
				addCash(condition.nRewardValue);
				break;
			case RewardType.Gold:
				addGold(condition.nRewardValue);
				break;
			case RewardType.Define5Ticket:
				addGambleTicket(ItemGambleType.Define5, condition.nRewardValue);
				break;
			}
			vPackageConditionList.RemoveAt(i);
		}
	}

	bool IsPackageConditionDone(PackageCondition condition)
	{
		switch (condition.eType)
		{
		case PackageConditionType.NormalDungeonBestLevel:
			// 일반 던전 중 하나라도 최고 층이 조건 이상
			for (int d = (int)DungeonType.NormalDungeon1; d <= (int)DungeonType.MagicDungeon; d++)
			{
				if (vDungeonDataList[(DungeonType)d].sDungeonBestLevel.Value >= condition.nCondition)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// 직업 능력치를 강화 단계에 맞춰 다시 계산한다. all 이면 모든 직업, 아니면 jobIndex 하나
	public void JobAbilityRefresh(int jobIndex, bool all)
	{
		while (vJobAbilityValueList.Count < vHeroJobList.Count)
		{
			vJobAbilityValueList.Add(new float[2]);
		}
		for (int i = 0; i < vHeroJobList.Count; i++)
		{
			if (all || i == jobIndex)
			{
				vJobAbilityValueList[i][0] = GetJobAbilityValueByReinforce(i, 0, vHeroJobList[i].nReinforce);
				vJobAbilityValueList[i][1] = GetJobAbilityValueByReinforce(i, 1, vHeroJobList[i].nReinforce);
			}
		}
	}

	/// 직업 목록을 직업 표에 맞춘다: 없는 직업을 더하고, 0 번(기본)은 열고, 강화는 최대까지. 능력치를 다시 계산한다
	public void JobInitialize()
	{
		for (int i = vHeroJobList.Count; i < mHeroJobData.GetCount(); i++)
		{
			vHeroJobList.Add(new HeroJobInfo() { nIndex = i, bIsOpened = i == 0 });
		}
		vHeroJobList[0].bIsOpened = true;
		for (int i = 0; i < vHeroJobList.Count; i++)
		{
			vHeroJobList[i].nReinforce = System.Math.Clamp(vHeroJobList[i].nReinforce, 0, Common.HeroJobMaxReinforce);
		}
		JobAbilityRefresh(0, true);
	}

	/// 영웅 패키지 화면에 보일 능력치: 패키지를 사면 되는 5성(최대 강화)의 값
	public float GetPackageUIJobAbilityValue(int jobIndex, int abilitySlot)
	{
		return GetJobAbilityValueByReinforce(jobIndex, abilitySlot, Common.HeroJobMaxReinforce);
	}

	// 직업 표의 별 하나당 값 x 별(강화 + 1)
	float GetJobAbilityValueByReinforce(int jobIndex, int abilitySlot, int reinforce)
	{
		return mHeroJobData.GetData(jobIndex).mAbilityPerStar[abilitySlot] * (reinforce + 1);
	}

	public void addMagicPowderPoint(int value)
	{
		sMagicPowderPoint.Value += value;
	}
}
