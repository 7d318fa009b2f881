/// <summary>
/// Every field is static readonly, not const. For the arrays this fixes only the reference: their
/// elements can still be written at run time, and every reader of that array sees the write.
/// </summary>
public class Common 
{
    public static readonly int Version = 50;
    public static readonly int RankNetworkVersion =  3; //랭킹 테이블 버전(레거시 서버 혹은 신규 서버 선처리)
    
    public static readonly string DeviceOS = "and"; 

    /// <summary>
    /// 공용 SERVER URL 초기 1.2.9 버전까지
    /// </summary>
    public static readonly string commonURL  = "https://api.game-server.example/prod/";

    /// <summary>
    /// 랭킹서버 URL 1.3.0 버전 업데이트하면서 추가.
    /// </summary>
    public static readonly string rURL = "https://api.game-server.example/prod/ranking";
    
    
    public static readonly int DefaultInventoryCount = 4; //기본 인벤토리 칸 수
    public static readonly int DefaultRuneInventoryCount = 4; //룬 기본 인벤토리 칸 수
    public static readonly int DungeonCreateMaxValue = 5; //던전 입장 제한
    
    /// <summary>
    /// 1234567 prints as "1,234,567", with the group separator taken from the current culture.
    /// </summary>
    public static readonly string numberFormat = "{0:#,##0}"; //숫자 출력 포멧
    /// <summary>
    /// The d2 specifier takes only integral arguments; a float or double throws FormatException.
    /// Values under 10 get a leading zero, so 5 and 7 print "05:07", and 100 or more prints every
    /// digit.
    /// </summary>
    public static readonly string TimeFormat = "{0:d2}:{1:d2}"; // 시간 출력 포멧 (분:초)
    public static readonly string HourTimeFormat = "{0:d2}:{1:d2}:{2:d2}";  //시간 출력 포멧 (시:분:초)
    /// <summary>
    /// 1234.5 prints as "1,234.50".
    /// </summary>
    public static readonly string DPSFormat = "{0:#,##0.00}";
    /// <summary>
    /// The percent sign is outside the format item, so it is a literal and the value is not scaled
    /// by 100: 12.5 prints "12.50%".
    /// </summary>
    public static readonly string PercentFormat = "{0:#,##0.00}%";
    public static readonly string PercentIntFormat = "{0}%";
    /// <summary>
    /// {0} is the rank with group separators and {1} is the size of the change.
    /// </summary>
    public static readonly string RankingUpFormat = "{0:#,##0}[FF0000] (▲{1})[-]";  //랭킹 UP
    public static readonly string RankingDownFormat = "{0:#,##0}[0000FF] (▼{1})[-]";//랭킹 DOWN
    public static readonly string DPSUpFormat = "DPS {0:#,##0}  [00FF00]▲{1:#,##0}[-]";  //DPS 상승
    public static readonly string DPSDownFormat = "DPS {0:#,##0}  [2b2bff]▼{1:#,##0}[-]";   //DPS 하락
    /// <summary>
    /// Shows used over total, e.g. "4/10(+)".
    /// </summary>
    public static readonly string InvenUseFormat = "{0}/{1}(+)";   //인벤토리 보여줄 형식
    

    /// <summary>
    /// Row i starts at i * 500 and each later column is 500 lower, down to 0; e.g. row 3 is 1500,
    /// 1000, 500, 0, 0.
    /// </summary>
    public static readonly int [,] DungeonOpenCondition = { { 0, 0, 0, 0, 0}, { 500, 0, 0, 0, 0 }, { 1000, 500, 0, 0, 0 }, { 1500, 1000, 500, 0, 0 }, { 2000, 1500, 1000, 500, 0} }; //던전 오픈 조건 데이터
	public static readonly int[] WeaponOpenLevel = { 0, 50, 150, 250, 400 }; // 던전별 무기 해금 데이터
	/// <summary>
	/// Entries total 1000 (650 + 250 + 100). BestGamblePer, Gamble1Per, Gamble2Per and Gamble3Per
	/// also total 1000.
	/// </summary>
	public static readonly int[] NormalGamblePer = { 650, 250, 100 }; //일반 뽑기

	public static readonly int[] BestGamblePer = { 0, 0, 0, 650, 300, 50 }; //레어 뽑기
	public static readonly int[] Gamble1Per = { 900, 100 };
    public static readonly int[] Gamble2Per = { 500, 300, 200 };
    public static readonly int[] Gamble3Per = { 0, 0, 0, 550, 300, 150 };
    public static readonly int[] BossDropPer1 = { 945, 0, 0 }; //보스 드랍 확률
    /// <summary>
    /// Each array from here through BossDropPer3_5 totals 1000, e.g. 890 + 100 + 10 and 816 + 165 +
    /// 19.
    /// </summary>
    public static readonly int[] BossDropPer2 = { 890, 100, 10 };
    public static readonly int[] BossDropPer3 = { 835, 150, 15 };
    public static readonly int[] BossDropPer1_2 = { 939, 55, 6 };
    public static readonly int[] BossDropPer2_2 = { 878, 110, 12 };
    public static readonly int[] BossDropPer3_2 = { 816, 165, 19 };
    public static readonly int[] BossDropPer1_3 = { 790, 200, 10 };
    public static readonly int[] BossDropPer2_3 = { 730, 250, 20 };
    public static readonly int[] BossDropPer3_3 = { 670, 300, 30 };
    public static readonly int[] BossDropPer1_4 = { 945, 50, 5 };
    public static readonly int[] BossDropPer2_4 = { 890, 100, 10 };
    public static readonly int[] BossDropPer3_4 = { 835, 150, 15 };
    public static readonly int[] BossDropPer1_5 = { 800, 100, 100 };
    public static readonly int[] BossDropPer2_5 = { 600, 200, 200 };
    public static readonly int[] BossDropPer3_5 = { 400, 300, 300 };
    public static readonly int[] ReClearItemDropPercent = { 80, 70, 20, 40, 15 }; //재클리어 보스 드랍
	/// <summary>
	/// Totals 1000 (350 + 350 + 150 + 100 + 50), as does FreeGambleRewardTier (600 + 240 + 100 + 50
	/// + 10).
	/// </summary>
	public static readonly int[] BestGambleTier = { 350, 350, 150, 100, 50 };
    public static readonly int[] FreeGambleRewardTier = { 600, 240, 100, 50, 10 };
    public static readonly int[] ReinforceSucccessPercent = { 100, 50, 25, 10, 3, 0, 0 };
    public static readonly int[] ReinforceFailedExp = { 0, 13, 6, 3, 1, 0 };
    public static readonly int[] ReinforceSuccess7GradePercent = { 100, 50, 10, 0, 0, 0, 0 };
    public static readonly int[] ReinforceFailed7Exp = { 0, 13, 3, 0, 0, 0, 0 };
    /// <summary>
    /// MaxLevel, MaxReinforceValue, ReinforceAbilityValue and ChangeAbilityCost each have seven
    /// entries, matching the seven rows of WeaponReinforceCost.
    /// </summary>
    public static readonly int[] MaxLevel = { 30, 30, 30, 30, 30, 30, 30 };
    public static readonly int[] MaxReinforceValue = { 3, 4, 5, 6, 7, 8, 9 };
    public static readonly int[] ReinforceAbilityValue = { 10, 15, 20, 25, 30, 35, 40 };
    /// <summary>
    /// Seven rows of eleven columns. Row r has MaxReinforceValue[r] non-zero steps, from 3 in row 0
    /// to 9 in row 6, and the rest of the row is zero. Each step is the first cost times its
    /// position, e.g. 750, 1500, 2250 and 201600 x 9 = 1814400.
    /// </summary>
    public static readonly int[,] WeaponReinforceCost = { {750,1500,2250,0,0,0,0,0,0,0,0}, {1650,3300,4950,6600,0,0,0,0,0,0,0}, { 3600,7200,10800,14400,18000,0,0,0,0,0,0},
                                { 8400,16800,25200,33600,42000,50400,0,0,0,0,0},{ 21600,43200,64800,86400,108000,129600,151200,0,0,0,0},
                                { 62400,124800,187200,249600,312000,374400,436800,499200,0,0,0},{201600,403200,604800,806400,1008000,1209600,1411200,1612800,1814400,0,0 } };
    public static readonly int[] CombinationCost = { 5000, 16500, 54000, 189000, 729000 };
    public static readonly int[] ChangeAbilityCost= { 5, 25, 50, 75, 100, 125, 150 };
    public static readonly int[] AbilityLockCost= { 3, 13, 25, 35, 50, 65, 75 };

    public static readonly int SkillReinforceCost = 50;


    public static readonly int SellWeapon2XCost = 5;
    public static readonly int Disassemble2XCost = 5;

    public static readonly int SpecialTicketMax = 40;   //스페셜 던전 티켓 최대 개수
    public static readonly int GoldTicketMax = 40;  //골드 던전 티켓 최대 개수
    public static readonly int TreasureTicketMax = 40; //보물 던전 티켓 최대 개수
	public static readonly int WorldTicketMax = 200;
    public static readonly int WorldTicketUseCost = 2;

    /// <summary>
    /// At one ticket per 600 seconds, 40 tickets take 24000 seconds to refill from zero.
    /// </summary>
    public static readonly float SpecialTicketCreateTime = 600f; //스페셜 던전 티켓 시간
    public static readonly float GoldTicketCreateTime = 600f; //골드 던전 티켓 시간
    public static readonly float TreasureTicketCreateTime = 900f; //보물 던전 티켓 시간
	public static readonly float WorldTicketCreateTime = 60f; // 월드맵 티켓 생성 시간

	public static readonly int TownUpgradeStructureCount = 62;
    public static readonly int BuildFastUpgradeCost = 100;

    public static readonly int HeroMaxCount = 25;
    public static readonly int HeroJobMaxCount = 29;
    public static readonly int HeroJobMaxReinforce = 4;

    public static readonly int RebirthCost = 200;			//환생 비용
    public static readonly int RebirthStageMinValue = 100;	//환생이 가능한 최소 스테이지 층
    public static readonly int Rebirth7GradePoint = 100;	// 월드맵 7성 보스 포인트 양

    public static readonly int[] RebirthStagePoint = { 25, 25, 20, 6, 10 }; // 최고 도달 지역별 점수 양
    public static readonly int RebirthLabBonusPoint = 10;       //라벱으로 얻는 환생 점수
    public static readonly int RebirthVillageBonusPoint = 30000; //마을 환생 점수
    public static readonly int[] WeaponReinforceBlessCost = { 0, 10, 20, 40, 60, 80, 120 };  //환생 강화 비용 소모
    
    public static readonly int RebirthPointPerExp = 1;  //환생 포인트 보유시 보너스 끝판왕 경험치

    public static readonly int WeaponLevelUpPerExp = 1; //무기 레벨업 경험치
    public static readonly int WeaponReinforcePerExp = 1;   //무기 강화 경험치
    public static readonly int WeaponCombinationPerExp = 5; //무기 진급 경험치
    public static readonly int WeaponRepairPerExp = 1;      //무기 수리 경험치

    public static readonly int SpecialDungeonJoinExp = 500; //별의 유적 입장시 얻는 경험치

    //144차 개발 파티 추가 ------------------------

    public static readonly int PartyExpFirstValue = 1500;
    public static readonly int PartyExpAccValue = 1500;
    public static readonly int HeroHouseExpUpValue = 1000;
    public static readonly int PartyLevelPerAttValue = 1;
    public static readonly int WeaponSellPerExp = 2;
    public static readonly int WeaponSkillUpPerExp = 20;

    //145차 레전드 수정 ----------------------------

    public static readonly int LegendForeHouseAccPoint = 5; //모루에 포인트 올라가는거
    /// <summary>
    /// Each step multiplies the one before: 5000 x 2 = 10000, x 4 = 40000, x 8 = 320000.
    /// </summary>
    public static readonly int[] LegendForgeHouseAccPointForGrade = { 5000, 10000, 40000, 320000 }; //레전드 등급 포인트 증가
    public static readonly int LegendLabPoint_Gamble1 = 100;
    public static readonly int LegendLabPoint_Gamble2 = 2000;
    public static readonly int LegendLabPoint_Gamble3 = 30000;
    public static readonly int LegendLabPoint_Gamble3x10 = 450000;
    
    /// <summary>
    /// 아이템 상점 분당 강화석 구매 횟수 데이터
    /// </summary>
    public static readonly int[] BuyReinforceItem = { 5, 25, 75, 150, 9999, 9999 };
	
    /// <summary>
    /// 신비한 돋보기 강화석 시작 인덱스
    /// </summary>
	public static readonly int ReinforceItemStartIndex = 1956;

    /// <summary>
    /// 아이템상점 마석잔 개수
    /// </summary>
    public static readonly int MagicStoneProductCount = 13;

    public static readonly int[] AttributeAccValues = { 50, -50 };

    //2차 로컬푸쉬 추가
    public static readonly int[] LocalPushIndex = { 0, 1, 2, 3, 4, 5, 6 };  //Index
    /// <summary>
    /// LocalPushIndex, LocalPushTitles and LocalPushComments are parallel. Position i in each
    /// belongs to the same notification, so add or remove entries in all three together.
    /// </summary>
    public static readonly string[] LocalPushTitles = { "LocalRebirthTitle", "LocalLegendTitle", "LocalAttributeTitle", "LocalSpiritTitle", "LocalForgeTitle", "LocalMarketTitle", "LocalHeroTitle" }; //타이틀
    public static readonly string[] LocalPushComments = { "LocalRebirthComment", "LocalLegendComment", "LocalAttributeComment", "LocalSpiritComment", "LocalForgeComment", "LocalMarketComment", "LocalHeroComment" }; //내용

    //커먼 버프 추가
    public static readonly float CommonBuffAcc = 1.2f;

    public static readonly int GoldDungeonEndTime = 150;//황금 던전 끝나는 시간
    public static readonly int SpecialDungeonEndTime = 60; //별의유적 던전 끝나는 시간
    public static readonly int TreasureDungeonEndTime = 45; //보물 던전 끝나는 시간
    public static readonly int WorldDungeonEndTime = 60; //엘프 던전 끝나는 시간
    public static readonly int DragonDungeonEndTime = 60;//드래곤 던전 끝나는 시간

    public static readonly int SpecialDungeonRewardCount = 100; //별의유적 보상
    public static readonly int SpecialDungeonReward2XCost = 15; 

    public static readonly int ItemStoreBuyGoldN = 100;
    public static readonly int ItemAutoGetTime = 18000;

    /// <summary>
    /// Each step grows by 100 more than the one before (+200, +300, ... +1200) and ends at 7800.
    /// </summary>
    public static readonly int[] TownStructurePoint = { 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500, 5500, 6600, 7800 };
    /// <summary>
    /// Equals the last entry of TownStructurePoint.
    /// </summary>
    public static readonly int TownStructureMaxPoint = 7800; //마을건물 포인트 최대값

    public static readonly int VillagePointMax = 10000000; // 마을 환생 포인트 최대 값
    public static readonly int DungeonInfomationRefreshTime = 1800; //던전인포매이션 레퍼레쉬
    public static readonly int RankingRefreshLimitTime = 30;  //랭킹 레퍼레쉬
    public static readonly int TotalRankingRefreshTime = 1800; //토탈 랭킹 레퍼레쉬
    public static readonly int[] WeaponRepairCost = { 50, 100, 160, 230, 310, 400, 500 }; //무기수리 고정 코스트
    public static readonly int WeaponRepairMagicStoneCost = 8;//무기수리 마석

    public static readonly int DungeonAccFloor = 10; 
    public static readonly int DungeonFloorGold = 100; 
    public static readonly int DungeonFloorExp = 1; 

	public static readonly int MagicDungeonMagicStonePercent = 0;
    public static readonly int MagicDungeonRewardTime = 99999;
    public static readonly int MagicDungeonRewardCount = 0;

    /// <summary>
    /// 선물상자 데이터 추가
    /// </summary>
    public static readonly int GiftBoxPercent = 100;
    public static readonly int[] GiftBoxGiveCount = { 1, 4 };
    /// <summary>
    /// Entries total 100 (65 + 15 + 20).
    /// </summary>
    public static readonly int[] GiftBoxProduct = { 65, 15, 20 };
    public static readonly int[] GiftBoxGoldN = { 3, 6 };
    public static readonly int[] GiftBoxAttributeN = { 5, 10 };
    public static readonly int[] GiftBoxMagicStone = { 2, 8 };
    public static readonly int GiftWaitTime = 10;
    public static readonly int GiftLimitTime = 90;
    public static readonly int GiftMagicStoneLimitTime = 90;
    public static readonly int GiftBoxN = 3;

    public static readonly int InventoryPlusMax = 190;
    public static readonly int RuneInventoryPlusMax = 190; //룬 인벤토리 최대 확장

    public static readonly int[] GambleCost  = { 50, 300, 3000, 1 }; //뽑기 비용

    //133차 개발 환생 세대 연속 뽑기 버프 카운팅
    public static readonly int RebirthMacroRewardCount = 2; //최고 세대 갯수보너스

    //135차 개발 뽑기 할인 관련 컨스턴스값
    public static readonly float NormalGambleDiscount = 0.9f; //일반 뽑기 할인 비율
    public static readonly float BestGambleDiscount = 0.9f; //레어 뽑기 할인 비율

    public static readonly int RuneNormalGambleCost = 50; //룬 일반 뽑기 비용
    public static readonly int RuneBestGambleCost = 100; //룬 레어 뽑기 비용
    
    /// <summary>
    /// At 6 per second this cap is reached after 50000 seconds (300000 / 6).
    /// </summary>
    public static readonly int OfflineGoldMaxReward = 300000; //오프라인 최대치 보상
    public static readonly int OfflineGoldSec = 6;//오프라인 초당 획득량

    public static readonly float TutorialCommentTextSpeed = 0.001f; //튜토리얼 텍스트 출현 읽는 속도
    public static readonly int WaitADTime = 300; //보상형 광고 기다리는 시간

    public static readonly int WaitingADButtonTime = 600; //몇 초 뒤에 다시 켜지는지

    public static readonly int ADRewardPercent = 30;

    public static readonly string GambleBestKeyword = "BestTicket";
    public static readonly string Mix5Keyword = "Mix5Ticket";
    public static readonly string Mix6Keyword = "Mix6Ticket";
    public static readonly string [] GambleDefineKeyword = { "Define5Ticket", "Define6Ticket" };
    public static readonly int InventoryMaxCost = 200; //140차 개발 인벤토리 최대 확장 비용

    public static readonly string[] LeaderBoardKeyword = { "LEADERBOARD_ID_1", "LEADERBOARD_ID_2", "LEADERBOARD_ID_3" }; //리더 보드 ID

    public static readonly int Junior1RewardValue = 200000;
    public static readonly int Junior2RewardValue = 200;

    public static readonly int[] AttendRewardValue = { 40, 10, 200000, 1, 100, 500, 2 }; //148차 출석부
    public static readonly int DailyMissionLastValue = 5;
    public static readonly HDDefine.RewardType DailyMissionLastRewardType = HDDefine.RewardType.Define5Ticket;
    public static readonly int DailyMissionLastRewardValue = 1;

    public static readonly int ItemManageTimeBuyMagicStone = 100;
    public static readonly int ItemManageTimeBuyMagicPowder = 1;
    public static readonly int ItemManageTime1 = 600; //item관리 시간
    public static readonly int ItemManageTime2 = 7200;
    public static readonly int ItemManageTime3 = 14400;
    public static readonly int ItemManageTime4 = 144000;

    public static readonly int DungeonLastStage = 6001;

    public static readonly int AutoPlayWaitTime = 5;

    public static readonly float[] WeelyDPSPlus = { 0.5f, 1f, 1.3f };

    public static readonly int[] TreasureOpenStage = { 0, 50, 100 };
    public static readonly int TreasureGoldPercent = 70;

    //151차 개발 던전 난이도 증가시 몬스터 체력 증가
    public static readonly int TreeasureDungeonInabilityPercent = 50;
    public static readonly float[] TreasureDungeonHPPercent = { 0.8f, 0.4f };

    //151차 개발 던전 난이도 증가시 몬스터 스킬 시전
    public static readonly int TreasureDungeonMonsterSkillPer = 90;
    public static readonly float TreasureDungeonSkillTime = 3f;
	public static readonly int TreasureRewardHammerPercent = 70;

    //152차 개발 오늘 출석 보상
    public static readonly int AttendOpenStage = 300;

    //156차 개발 월드맵 좌표
    public static readonly float[,] WorldMapDefualtPos = { { 55f, 350f }, { -125f, 431f }, { 55f, 585f }, { -125f, 671f }, { 56f, 771 }, { 87f, 975 }, { -65f, 1097 }, { 180f, 1180 }, { -40f, 1239 } }; 
    public static readonly float[] WorldMapClearTime = { 0f, 10f, 20f };

	public static readonly int RuneFastCompleteCost = 20;
	public static readonly float WorldDungeonTouchRandomTime = 3f;

    public static readonly int NormalRuneRange = 0;
    public static readonly int BestRuneRange = 5;
    public static readonly int PowderRuneRange = 0;

    /// <summary>
    /// Totals 1000 (445 + 300 + 150 + 75 + 30). BestRuneTier (ten times 100) and PowderRuneTier
    /// (900 + 90 + 10) also total 1000.
    /// </summary>
    public static readonly int[] NormalRuneTier = { 445, 300, 150, 75, 30 };
    public static readonly int[] BestRuneTier = { 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
    public static readonly int[] PowderRuneTier = { 900, 90, 10 };

    public static readonly int RuneBasicCost = 20;
    public static readonly int RuneInventoryMaxCost = 100;

	public static readonly float WorldMapBoundaryY = -39.921875f;

    //163차 개발 용섬 레이드
    public static readonly int[] DragonRaidConditionCount = { 600, 600, 600 };
	public static readonly int[] DragonRaidRewardLevel = { 10, 15, 20};
	public static readonly int[] DragonRaidRewardGold = { 10000, 20000, 40000 };
	public static readonly int DragonRaidStartTicketCount = 5;
	public static readonly int DragonRaidAccTicketCount = 1;

	public static readonly int DragonRaidInabilityCount = 3;
	public static readonly float[] DragonRaidTimePercent = { 0.8f, 0.4f };
	public static readonly int DragonRaidMonsterSkillPer = 90;
	public static readonly float DragonRaidSkillTime = 3f;

    //164차 개발 이벤트 3
    public static readonly int Event3RewardValue = 22000;

    //167차 개발
    public static readonly int TranscendMaxLevel = 9;

    //171차 개발 무료 병합, 뽑기, 강화 공장 관련
    public static readonly int FreeMagicStoneFactoryRemainTime = 10;
    public static readonly int FreeMagicStoneFactoryDailyMaxCount = 50;
    public static readonly int FreeMagicStoneFactoryRewardValue = 20;
    /// <summary>
    /// Totals 10000 (9000 + 950 + 40 + 9 + 1) and has one entry per FreeMagicRewardValue entry, in
    /// the same order.
    /// </summary>
    public static readonly int[] FreeMagicLottery = { 9000, 950, 40, 9, 1 };
    public static readonly int[] FreeMagicRewardValue = { 999999,999999, 999999, 999999,999999 };

    public static readonly int FreeGambleFactoryRemainTime = 60;
    public static readonly int FreeGambleFactoryDailyMaxCount = 20;
    public static readonly int FreeGambleFactoryRewardValue = 5;
    /// <summary>
    /// Totals 10000 (2000 + 3000 + 2000 + 2000 + 990 + 9 + 1) and pairs position by position with
    /// the seven entries of FreeGambleRewardValue.
    /// </summary>
    public static readonly int[] FreeGambleLottery = { 2000, 3000, 2000, 2000, 990, 9, 1};
    public static readonly int[] FreeGambleRewardValue = { 1, 3, 5, 10, 1, 3, 5};

    public static readonly int FreeGoldADRemainTime = 10;
    public static readonly int FreeGoldADDailyMaxCount = 20;
    public static readonly int FreeGoldADRewardValue = 99999999;

    public static readonly int FreeMagicStoneVideoADRemainTime = 120;
    public static readonly int FreeMagicStoneVideoADDailyMaxCount = 20;
    public static readonly int FreeMagicStoneVideoADRewardValue = 5;
    public static readonly int FreeHammerADRemainTime = 50;
    public static readonly int FreeHammerADDailyMaxCount = 3;
    public static readonly int FreeHammerADFinishCount = 5;

    public static readonly int FreeTicketADRemainTime = 120;
    public static readonly int FreeTicketADDailyMaxCount = 20;

    //180차 개발 애드몹
    public static readonly string MobileAdsInitKey = "ADMOB_APP_ID";
    public static readonly string[] InterstitialAdKey = { "ADMOB_INTERSTITIAL_ID_1", "ADMOB_INTERSTITIAL_ID_2"
                                                            ,"ADMOB_INTERSTITIAL_ID_3" ,"ADMOB_INTERSTITIAL_ID_4" };
    public static readonly string BannerAdKey = "ADMOB_BANNER_ID";
}
