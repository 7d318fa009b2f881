/*
 * Enums shared across the game. Several of them are used as array indexes or cast into one
 * another, so their numeric values matter as well as their names.
 */
namespace HDDefine
{
	/// 던전 종류. 일반 던전 0~4, 스페셜 던전 5~15 (DeckType = DungeonType - 5)
	public enum DungeonType
	{
		NormalDungeon1 = 0, NormalDungeon2, NormalDungeon3, RebirthDungeon, MagicDungeon,
		GoldDungeon = 5,
		FireDungeon = 6, WaterDungeon, ThunderDungeon, EarthDungeon, DarkDungeon, LightDungeon, NoneDungeon,
		TreasureDungeon = 13,
		WorldDungeon = 14,
		DragonRaid = 15,
		/// <summary>
		/// Serves as the exclusive loop bound in NewGameState: 16 dungeon records, from 0 to 15.
		/// </summary>
		ShadowDungeon_10f = 16, //랭킹 버전 3 던전 수
		LegendForest_5f = 14,   //랭킹 버전 1,2 던전 수 (이전)
	}

	/// 스페셜 던전 덱 종류 (DungeonType - 5)
	public enum DeckType
	{
		/// <summary>
		/// Works out as DungeonType minus 5: TreasureDungeon 13 gives Treasure 8, and DragonRaid 15
		/// gives DragonRaid 10.
		/// </summary>
		Gold = 0, Week_Fire, Week_Water, Week_Thunder, Week_Earth, Week_Dark, Week_Light, Week_Neutral, Treasure, World, DragonRaid
	}

	public enum SelectDungeonType { GoldDungeon, SpecialDungeon, TreasureDungeon, WorldDungeon }
	/// <summary>
	/// Values 0 to 2 index the three-slot dragon raid arrays.
	/// </summary>
	public enum WorldMapDifficultyType { Normal = 0, Hard, Hell }
	/// <summary>
	/// Seven values, matching the length of sAttributeStones.
	/// </summary>
	public enum AttributeType { Fire = 0, Water, Thunder, Earth, Dark, Light, Neutral }
	public enum AttributeGoodsType { Stone = 0 }
	public enum RuneType { Circle = 0, Triangle, Rectangle, Pentagon, Hexagon, Star }
	public enum BuffType { AttUp = 0, GoldAcc, PartyExpAcc, GameSpeed, AutoSkill, AutoGetBox }
	public enum DragonSkillType { None = 0, HpUp, DefUp, DexUp, DoubleTriple, ImpossibleAttack, ImpossibleSkill, AttributeInvincibility }
	public enum Grade { Normal = 0, Magic, Rare, Unique, Epic, Legend, Ancient }
	public enum LimitGradeType { None = 0 }
	public enum SkillUseType { Passive = 0, Active }
	/// <summary>
	/// In addGambleTicket, Best and Gamble3 add to one counter, and Legend and Mix have no counter.
	/// </summary>
	public enum ItemGambleType { Normal = 0, Best, Legend, Mix, Gamble3, Define5, Define6 }
	public enum RewardType { Cash = 0, Gold, Define5Ticket }
	public enum AchievementType { WorldStageClear = 0, RuneGet, RuneReinforce }
	public enum DailyMissionType { SpecialDungeon = 0 }
	/// <summary>
	/// Must keep the same values as TotalBuildingType, because TownMenuNotiRefresh casts one into
	/// the other.
	/// </summary>
	public enum BuildingType { HeroHouse = 0, AttributeLab }
	public enum TotalBuildingType { HeroHouse = 0, AttributeLab }
	public enum VillageAbilityType { FireDungeonUp = 0, WaterDungeonUp, ThunderDungeonUp, EarthDungeonUp, DarkDungeonUp, LightDungeonUp, NeurtalDungeonUp }
	public enum HeroJobAbilityType { WorldDungeonRuneGetPerUp = 0 }
	public enum SocialType { GooglePlay = 0, GameCenter, Facebook, Kakao }
	public enum AdsType { Admob = 0, UnityAds }
	public enum AdsResultType { None = 0, Loading, LoadingFailed, Ready, Play, Playing, Success, Failed }
	public enum PopupType { ShopPopup = 0, MagicStoneShopPopup, EventBannerPopup, ItemManagePopup, RankingInfoPopup, RankingItemInfoPopup, InventoryItemPopup, SelectJobPopup, SelectItemPopup, SelectPopup, TextPopup, SelectDeckPopup, SpecialDungeonResultPopup }
	public enum PopupAddType { Overlap = 0 }
	public enum PopupAnimationType { Scale2 = 0 }
	public enum PACKAGE_GIVE_TYPE { HERO_QUEEN = 28 } // 영웅 패키지 nGiveType 24(미보유)..28 중 마지막; PackageCell의 28과 같다
	public enum PackageProductType
	{
		MagicStone = 0, Gold, GoldBuff, PartyExpBuff, AttUpBuff, GameSpeedBuff, AutoSkillBuff, AutoGetBuff, RepairKit,
		GoldDungeonTicket, SpecialDungeonTicket, TreasureDungeonTicket, WorldDungeonTicket,
		Hammer5, Hammer6, Gamble1, Gamble2, Define1, Define2, Define3, Define4, Define5, Define6,
		HeroMaster = 24, Hero1, Hero2, Hero3, Hero4, // StoreManager.PackageInit: 미보유 24, 보유 24 + 강화 + 1
		BestRune, Rune10
	}
	public enum PackageConditionType { NormalDungeonBestLevel = 0 } // 패키지 nMissionType - 1
}
