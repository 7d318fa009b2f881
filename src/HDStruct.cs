using System.Collections.Generic;
using HDDefine;

/// <summary>
/// 게임 상태와 표의 한 줄을 담는 자료형들.
/// </summary>
namespace HDStruct
{
	/// 최소~최대 범위
	public struct MiniMax
	{
		public int Min;
		public int Max;
	}

	/// 저장 수치로 된 최소~최대 범위
	public struct SecMiniMax
	{
		public SecValueInt32 Min;
		public SecValueInt32 Max;
	}

	// ---- 게임 상태 ----

	/// 영웅 한 명 (일반 던전 파티 자리, 랭킹 파티 자리)
	public class HeroInfo
	{
		public int nUseJobIndex;
		public int nLevel;
		public int nReinforce;
	}

	/// 영웅 직업 하나의 보유 상태
	public class HeroJobInfo
	{
		public int nIndex;
		public bool bIsOpened;
		public int nReinforce;
	}

	/// 스페셜 던전 덱: 영웅 직업 5 (0 은 빈 자리), 인벤토리 무기 5 (-1 은 빈 자리)
	public class Deck
	{
		public int[] HeroIndexs = new int[5];
		public int[] ItemIndexs = new int[] { -1, -1, -1, -1, -1 };
	}

	/// 던전 하나의 진행 상태
	public class DungeonData
	{
		public string DungeonName;
		public bool mUnlockFlag;
		public SecValueInt32 sDungeonLevel;
		public SecValueInt32 sDungeonBestLevel;
		public SecValueInt32 mPartyLevel;
		public bool[] mOpenEquipFlag = new bool[5];
		public int[] mUseEquipIndex = new int[] { -1, -1, -1, -1, -1 };
	}

	/// 주간/보물 던전 한 층의 클리어 기록
	public class DungeonClearInfo
	{
		public bool bClearFlag;
	}

	/// 월드 던전 한 스테이지의 클리어 기록과 별 수
	public class WorldDungeonClearInfo
	{
		public bool bClearFlag;
		public int nStar;
	}

	/// 한 던전의 랭킹 기록: 최고 층, 파티 레벨, 영웅 5, 무기 5
	public class RankingData
	{
		public SecValueInt32 nFloor;
		public SecValueInt32 nPartyLevel;
		public HeroInfo[] vHeroInfo;
		public UniversalObject[] vUOs;
	}

	/// 마을 능력 하나의 현재 레벨과 비용
	public class VillageAbilityInfo
	{
		public int mLevel;
		public int mCost;
	}

	/// 마을 건물 하나의 레벨과 경험치
	public class VillageInfo
	{
		public int mLevel;
		public int mExp;
	}

	/// 무기 그룹별 획득 횟수
	public class WeaponUseInfo
	{
		public int nGetCount;
	}

	// ---- 표의 한 줄 ----

	public class AchievementLocalData
	{
		public RewardType eRewardType;
		public int nAchievementOrder;
		public int nRewardValue;
		public string strTitle;
		public string strComment;
		public int nRewardCondition;
	}

	public class DragonRaidMonData
	{
		public int nIndex;
		public int nOrder;
		public WorldMapDifficultyType eDifficulty;
		public DragonSkillType eDragonSkillType;
		public MiniMax MonsterIndex;
		public int nMonsterLevel;
		public bool bisBoss;
		public int nLimitTime;
	}

	public class DungeonDropPer
	{
		public int nFloor;
		public int n1Star;
		public int n2Star;
		public int n3Star;
	}

	/// 마을 능력 표의 한 줄: 어느 건물의 어느 능력이며 최대 레벨이 얼마인지
	public class VillageAbilityInfoData
	{
		public VillageAbilityType mVillageAbilityType;
		public int mLevelLimit;
		public int mBaseCost;
		public float mAbilityValue;
	}

	public class HeroJobLocalData
	{
		public int mIndex;
		public string mJobName;
		public int nHeroSpriteIndex;
		public int mNeedVillageCost;
		public string mAbility1Comment;
		public string mAbility2Comment;
		public float[] mAbilityPerStar = new float[2];	// 능력 1, 2 가 별 하나마다 오르는 값 (%)
	}

	public class WeaponInfo
	{
		public int mIndex;
		public int mGroup;
		public string mName;
		public string mSpriteName;
		public Grade mGrade;
		public int mTier;
		public AttributeType mAttributeType;
		public int mSellCost;
		public MiniMax mAttributeStone;
		public bool mLegendFlag;
	}

	public class WeaponLevelInfo
	{
		public int mExp;
	}

	public class SkillInfo
	{
		public int mIndex;
	}

	public class MagicStoneStoreData
	{
		public string strTitle;
		public string strComment;
		public int nGiveValue;
	}

	public class ItemStoreData
	{
		public int nGiveValue;
	}

	public class PackageStoreData
	{
		public int nPackageNumber;
		public int nInNumber;
		public int nProductType;
		public string strTitle;
		public string strComment;
		public int nMissionType;
		public int nMissionCondition;
		public int nGiveType;
		public int nGiveValue;
	}

	public class WorldMapInfoData
	{
		public int nNeedTicket;
		public SecMiniMax nGold;
		public int nTotalRunePer;
		public int[] vRunePerList;
		public int[] vRuneIndexList;
	}

	public class TreasureDungeonMonData
	{
		public int nRewardGold;
		public int nRewardStar3Percent;
		public int nRewardStar4Percent;
		public int nRewardStar5Percent;
	}

	public class MonsterInfoData
	{
		public int nIndex;
		public AttributeType eAttributeType;
		public long nHP;
	}
}
