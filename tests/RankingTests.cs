/*
 * Tests the ranking screen cells against the local game server host, with the shared Screens
 * helper setting up the scene and the inventory. A RankingCell's info button either opens the
 * popup at once from a ranker already cached in DataManager, or fetches the target's stored info
 * from the server, caches it and then opens the popup, blocking touch while it waits.
 * RankingInfoCell shows one dungeon row of heroes and weapons, opens item popups and sends the
 * player into that dungeon, spending tickets for special ones. Dispose asserts no engine
 * exceptions before resetting, so every test also fails on any error raised while it ran.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using HDDefine;
using HDNetwork;
using HDPopup;
using HDStruct;
using HDTextLanguage;
using UnityEngine;
using Xunit;

// 화면 테스트 공용: 씬은 예제처럼 띄우고, 셀은 프리팹 자리(Engine.Spawn)로 만든다.
static class Screens
{
	public static DataManager Start()
	{
		// It starts from fresh prefs, builds the scene and runs two frames so startup finishes
		// before the DataManager singleton is returned.
		PlayerPrefs.Reset(Path.Combine(Path.GetTempPath(), "screens-tests-prefs.json"));
		Scene.Build();
		Engine.RunFrames(2);
		return DataManager.instance;
	}

	/// <summary>
	/// Popup creates and opens a popup. Open only fetches one that is already open, and the tests
	/// expect it to return null when none is.
	/// </summary>
	public static T Popup<T>(PopupType type) where T : PopupBase { return PopupManager.instance.CreatePopup<T>(type); }
	public static T Open<T>(PopupType type) where T : PopupBase { return PopupManager.instance.GetPopup<T>(type); }
	/// <summary>
	/// This is the most recent toast, or null when no toast has been shown.
	/// </summary>
	public static string Toast { get { return PopupManager.instance.vToastList.LastOrDefault(); } }
	public static string Text(string key) { return TextManager.instance.GetText(key); }

	// 무기 표의 무기를 인벤토리에 넣는다
	public static UniversalObject AddWeapon(DataManager dm, int itemIndex, int level = 1)
	{
		WeaponInfo wi = dm.mWeaponData.GetWeaponInfo(itemIndex);
		// The pre-increment gives every added weapon a new unique index and leaves the counter on
		// the last index used. As in the network tests' Weapon, the grade is one above the table's
		// grade enum value.
		UniversalObject uo = new UniversalObject { ItemInfoIndex = itemIndex, UniversalIndex = ++dm.mUniqueItemIndex, SpriteName = wi.mSpriteName };
		uo.stat.sGrade.Value = (int)wi.mGrade + 1;
		uo.stat.sLevel.Value = level;
		uo.stat.mLegendFlag = wi.mLegendFlag;
		uo.stat.mAttributeType = wi.mAttributeType;
		dm.AddItem(uo);
		return uo;
	}
}

// 랭킹 화면: RankingCell, RankingInfoCell, RankingWeaponObject
public class RankingTests : IDisposable
{
	readonly GameServerHost server = new GameServerHost();
	readonly string oldAddress = WWW.ServerAddress;
	readonly DataManager dm;

	public RankingTests()
	{
		server.Start();
		WWW.ServerAddress = server.Address;
		dm = Screens.Start();
		// Requests now carry the id "me", so the party uploaded here can be fetched back through
		// Cell("me").
		dm.UniqueID = "me";
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Exceptions);
		Engine.Reset();
		WWW.ServerAddress = oldAddress;
		server.Stop();
	}

	RankingCell Cell(string uuid)
	{
		RankingCell cell = Engine.Spawn<RankingCell>();
		// The cell is set as rank index 0 in NormalDungeon1 and not as the player's own row.
		cell.Setting(0, DungeonType.NormalDungeon1, new TopRankingCellData { strUUID = uuid, strNickName = "Nick", nScore = 1234 }, false);
		return cell;
	}

	[Theory]
	[InlineData(true, "ui_history_1")]
	[InlineData(false, "ui_inven_2")]
	public void RankingCell_Setting_ShowsRankNameScoreAndOwnRow(bool me, string background)
	{
		RankingCell cell = Engine.Spawn<RankingCell>();
		cell.Setting(2, DungeonType.GoldDungeon, new TopRankingCellData { strUUID = "u", strNickName = "Nick", nScore = 1234 }, me);
		// Rank index 2 shows as 3, one-based, before the nickname, and the player's own row uses a
		// different background sprite.
		Assert.Equal("3 Nick", cell.mTitleLabel.text);
		Assert.Equal("1234", cell.mScoreLabel.text);
		Assert.Equal(background, cell.mBackgroundSprite.spriteName);
	}

	[Fact]
	public void ClickInfoView_Uncached_FetchesTheStoredInfoCachesItAndOpensThePopup()
	{
		// 내 파티 정보를 서버에 올려 둔다 (첫 던전 1번 자리: 직업 3, 무기 4)
		dm.vHeroList[1].nUseJobIndex = 3;
		dm.vHeroJobList[3].nReinforce = 2;
		UniversalObject uo = Screens.AddWeapon(dm, 4);
		dm.vDungeonDataList[DungeonType.NormalDungeon1].mUseEquipIndex[1] = uo.UniversalIndex;
		dm.mDungeonObjectList[DungeonType.NormalDungeon1].EquipRefresh();
		// The player's party is uploaded with RegistInfo first, so the server holds info for "me"
		// to return.
		Web_RegistInfo regist = new Web_RegistInfo(null);
		NetworkManager.instance.Web_Request(regist, false);
		Assert.True(Engine.RunUntil(() => regist.m_bIsFinished, 60));

		// With nothing cached, touch is blocked while the info is fetched and released once the
		// popup opens.
		Cell("me").ClickInfoView();
		Assert.True(dm.mTouchBlockFlag);
		Assert.True(Engine.RunUntil(() => Screens.Open<RankingInfoPopup>(PopupType.RankingInfoPopup) != null, 60));
		Assert.False(dm.mTouchBlockFlag);

		RankerPool rp = dm.GetRanker("me");
		// The cached ranker holds 16 dungeon rows. Hero slot 1 and weapon slot 1 of NormalDungeon1
		// come back as uploaded: job 3 with reinforce 2, and weapon 4.
		Assert.Equal(16, rp.vRankingList.Count);
		Assert.Equal(3, rp.vRankingList[DungeonType.NormalDungeon1].vHeroInfo[1].nUseJobIndex);
		Assert.Equal(4, rp.vRankingList[DungeonType.NormalDungeon1].vUOs[1].ItemInfoIndex);
		RankingInfoPopup popup = Screens.Open<RankingInfoPopup>(PopupType.RankingInfoPopup);
		Assert.Equal("Nick", popup.NickNameLabel.text);
		Assert.Equal(dm.GetRankHeroJobSpriteName(3, 2), popup.InfoCells[0].HeroSprites[1].spriteName);
		Assert.Equal("weapon_4", popup.InfoCells[0].ItemSprites[1].spriteName);
	}

	[Fact]
	public void ClickInfoView_Cached_OpensAtOnceWithoutARequest()
	{
		// This ranker is cached by hand with only the FireDungeon row, copied from the player's
		// own list.
		RankerPool rp = new RankerPool { strUUID = "other", strNickName = "Other", vRankingList = new Dictionary<DungeonType, RankingData>() };
		rp.vRankingList[DungeonType.FireDungeon] = dm.vRankingList[DungeonType.FireDungeon];
		dm.addRanker(rp);
		RankingCell cell = Engine.Spawn<RankingCell>();
		cell.Setting(0, DungeonType.FireDungeon, new TopRankingCellData { strUUID = "other", strNickName = "Other" }, false);

		cell.ClickInfoView();
		RankingInfoPopup popup = Screens.Open<RankingInfoPopup>(PopupType.RankingInfoPopup);
		Assert.NotNull(popup);
		Assert.False(dm.mTouchBlockFlag);
		// On the cached path the popup opens within the same call, touch is never blocked and no
		// dinfo request reaches the server.
		Assert.False(server.Hits.ContainsKey("/prod/ranking/dinfo"));
		// 스페셜 던전은 그 던전 한 줄만
		Assert.True(popup.InfoCells[0].gameObject.activeSelf);
		Assert.False(popup.InfoCells[1].gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false, "Not User Infomation")]
	[InlineData(true, "Network Error")]
	public void ClickInfoView_UnknownUserOrNetworkFailure_ShowsAToastAndUnblocks(bool serverDown, string toast)
	{
		// An unknown uuid gives "Not User Infomation" and a stopped server gives "Network Error".
		// Both cases unblock touch, cache nothing and open no popup.
		if (serverDown)
			server.Stop();
		Cell("nobody").ClickInfoView();
		Assert.True(Engine.RunUntil(() => Screens.Toast != null, 400));
		Assert.Equal(toast, Screens.Toast);
		Assert.False(dm.mTouchBlockFlag);
		Assert.Null(dm.GetRanker("nobody"));
		Assert.Null(Screens.Open<RankingInfoPopup>(PopupType.RankingInfoPopup));
	}

	// 한 던전의 랭킹 줄: 0 번 자리 기본(직업 0), 1 번 직업 5, 무기는 빈 칸/있는 무기/표에 없는 무기
	RankingData Row(int floor)
	{
		// Weapon indices per slot are -1 for slot 0, i itself for slots 1 to 3, and 9999 for slot
		// 4.
		RankingData rd = new RankingData { nFloor = floor, nPartyLevel = 7, vHeroInfo = new HeroInfo[5], vUOs = new UniversalObject[5] };
		for (int i = 0; i < 5; i++)
		{
			rd.vHeroInfo[i] = new HeroInfo { nUseJobIndex = i == 1 ? 5 : 0, nReinforce = 1, nLevel = 2 };
			rd.vUOs[i] = new UniversalObject { ItemInfoIndex = i == 0 ? -1 : (i == 4 ? 9999 : i) };
		}
		return rd;
	}

	[Fact]
	public void RankingInfoCell_Setting_NullNormalAndSpecialRows()
	{
		RankingInfoCell cell = Engine.Spawn<RankingInfoCell>();
		cell.Setting(DungeonType.NormalDungeon2, null);
		// With null data the label reads "0 0", and both the enter button and the hero sprites are
		// hidden.
		Assert.Equal("0 0", cell.DungeonInfoLabel.text);
		Assert.False(cell.GoDungeonButton.activeSelf);
		Assert.False(cell.HeroSprites[0].gameObject.activeSelf);

		// 일반 던전: 층과 파티 레벨, 열린 던전이면 입장 버튼
		cell.Setting(DungeonType.NormalDungeon1, Row(12));
		Assert.Equal("12 7", cell.DungeonInfoLabel.text);
		Assert.True(cell.GoDungeonButton.activeSelf);
		// A hero with job 0 shows sprite "1", while job 5 uses the rank job sprite for reinforce 1
		// with the "star2" grade.
		Assert.Equal("1", cell.HeroSprites[0].spriteName);
		Assert.True(cell.HeroSprites[0].gameObject.activeSelf);
		Assert.True(cell.HeroGradeSprites[0].gameObject.activeSelf);
		Assert.Equal(dm.GetRankHeroJobSpriteName(5, 1), cell.HeroSprites[1].spriteName);
		Assert.Equal("star2", cell.HeroGradeSprites[1].spriteName);
		Assert.False(cell.ItemSprites[0].gameObject.activeSelf);
		Assert.Equal("weapon_2", cell.ItemSprites[2].spriteName);
		// Slot 0, index -1, hides its item sprite; slot 4's index 9999, absent from the table,
		// shows the none sprite instead.
		Assert.True(cell.mWeaponNoneSprite[4].activeSelf);

		// 스페셜 던전: 층만, 입장은 잠김, 기록 없음(-1)은 0
		cell.Setting(DungeonType.GoldDungeon, Row(-1));
		// A special row shows only the floor, with the -1 floor shown as 0, and hides the enter
		// button and the hero level labels.
		Assert.Equal("0", cell.DungeonInfoLabel.text);
		Assert.False(cell.GoDungeonButton.activeSelf);
		Assert.Equal("1", cell.HeroSprites[0].spriteName);
		Assert.False(cell.HeroLevelLabels[0].gameObject.activeSelf);
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	[InlineData(3, true)]
	[InlineData(4, true)]
	[InlineData(5, true)]
	public void RankingInfoCell_ClickWeapon_OpensTheItemPopupOnlyForAFilledSlot(int slot, bool opens)
	{
		RankingInfoCell cell = Engine.Spawn<RankingInfoCell>();
		RankingData row = Row(3);
		cell.Setting(DungeonType.NormalDungeon1, row);
		// ClickWeapon1 to ClickWeapon5 are called by reflection, and ClickWeaponN reads weapon
		// slot N-1. Slot 1 holds index -1 and opens nothing, slots 2 to 4 show the table name of
		// weapon N-1, and slot 5's 9999 still opens the popup, whose name isn't checked.
		typeof(RankingInfoCell).GetMethod("ClickWeapon" + slot).Invoke(cell, null);
		RankingItemInfoPopup popup = Screens.Open<RankingItemInfoPopup>(PopupType.RankingItemInfoPopup);
		Assert.Equal(opens, popup != null);
		if (opens && slot < 5)
			Assert.Equal(dm.mWeaponData.GetWeaponInfo(slot - 1).mName, popup.NameLabel.text);
	}

	[Fact]
	public void RankingInfoCell_ClickGo_NormalDungeonChangesTheViewAndClosesPopups()
	{
		Screens.Popup<RankingInfoPopup>(PopupType.RankingInfoPopup);
		// The dungeon must be unlocked first. ClickGo then switches the view, sets the play flag
		// and closes the open popup.
		dm.vDungeonDataList[DungeonType.NormalDungeon3].mUnlockFlag = true;
		RankingInfoCell cell = Engine.Spawn<RankingInfoCell>();
		cell.Setting(DungeonType.NormalDungeon3, Row(3));
		cell.ClickGo();
		Assert.Equal(DungeonType.NormalDungeon3, dm.mNowViewDungeon);
		Assert.True(dm.mDungeonObjectList[DungeonType.NormalDungeon3].mPlayFlag);
		Assert.Null(Screens.Open<RankingInfoPopup>(PopupType.RankingInfoPopup));
	}

	[Theory]
	[InlineData(DungeonType.GoldDungeon, 5, "GoldDungeonTicketLack")]
	[InlineData(DungeonType.GoldDungeon, 4, "GoldDungeonTicketLack")]
	[InlineData(DungeonType.TreasureDungeon, 5, "TreasureDungeonTicketLack")]
	[InlineData(DungeonType.TreasureDungeon, 4, "TreasureDungeonTicketLack")]
	[InlineData(DungeonType.WaterDungeon, 5, "SpecialDungeonTicketLack")]
	[InlineData(DungeonType.WaterDungeon, 4, "SpecialDungeonTicketLack")]
	public void RankingInfoCell_ClickGo_SpecialDungeonSpendsFiveTicketsOrShowsTheLack(DungeonType type, int tickets, string lackKey)
	{
		// All three ticket pools get the same count, so the test holds whichever pool a dungeon
		// draws on.
		dm.mGoldDungeonTicket = dm.mTreasureDungeonTicket = dm.mSpecialTicket = tickets;
		int exp = dm.vVillageDataList[BuildingType.AttributeLab].mExp;
		RankingInfoCell cell = Engine.Spawn<RankingInfoCell>();
		cell.Setting(type, Row(3));
		cell.ClickGo();

		// Joining costs five tickets. With 5 tickets the pool ends at 0; with 4 it keeps all four,
		// the view stays on NormalDungeon1 and the lack text for that dungeon type is shown.
		bool joined = tickets >= 5;
		int left = type == DungeonType.GoldDungeon ? dm.mGoldDungeonTicket : type == DungeonType.TreasureDungeon ? dm.mTreasureDungeonTicket : dm.mSpecialTicket;
		Assert.Equal(joined ? 0 : tickets, left);
		Assert.Equal(joined ? type : DungeonType.NormalDungeon1, dm.mNowViewDungeon);
		Assert.Equal(joined ? null : Screens.Text(lackKey), Screens.Toast);
		if (joined)
		{
			// For all three types the object in the GoldDungeon slot takes the joined type. One
			// special-dungeon daily mission is counted, and the attribute lab gains five times
			// SpecialDungeonJoinExp.
			Assert.Equal(type, dm.mDungeonObjectList[DungeonType.GoldDungeon].mDungeonType);
			Assert.Equal(1, dm.vDailyMissionCount[DailyMissionType.SpecialDungeon]);
			Assert.Equal(exp + 5 * Common.SpecialDungeonJoinExp, dm.vVillageDataList[BuildingType.AttributeLab].mExp);
		}
	}

	[Fact]
	public void RankingWeaponObject_ObjectInitRefreshNoneAndClickItem()
	{
		RankingWeaponObject wo = Engine.Spawn<RankingWeaponObject>();
		UniversalObject uo = new UniversalObject();
		uo.stat.sLevel.Value = 33;
		uo.stat.sReinforcement.Value = 4;
		wo.ObjectInit(13, uo);  // 전설 무기, 30 넘은 레벨
		Assert.Equal("weapon_13", wo.UniversalSprite.spriteName);
		Assert.Equal("ui_transcend7", wo.StarSprite.spriteName);
		// Level 33 is past 30, so it shows as Max plus the excess of 3, and the reinforcement
		// shows with a plus sign.
		Assert.Equal("Max+3", wo.LevelLabel.text);
		Assert.Equal("+4", wo.ReinforcementLabel.text);

		wo.ClickItem();
		// ClickItem opens the inventory item popup for weapon index 13.
		Assert.Equal(13, Screens.Open<InventoryItemPopup>(PopupType.InventoryItemPopup).mIndex);
		Assert.Equal("weapon_13", Screens.Open<InventoryItemPopup>(PopupType.InventoryItemPopup).WeaponSprite.spriteName);
		PopupManager.instance.CloseAllPopup();

		uo.stat.sLevel.Value = 5;
		// Refresh with an index switches the weapon and reads the level again, so level 5 now
		// shows as "Lv.5". Refresh without an argument keeps index 2.
		wo.Refresh(2);
		Assert.Equal("weapon_2", wo.UniversalSprite.spriteName);
		Assert.Equal("star2", wo.StarSprite.spriteName);
		Assert.Equal("Lv.5", wo.LevelLabel.text);
		wo.Refresh();
		Assert.Equal(2, wo.mObjectIndex);

		wo.ObjectInit(9999, uo);  // 표에 없는 무기는 빈 칸
		// The index becomes -1 and the sprite is hidden, so the ClickItem below opens nothing.
		Assert.Equal(-1, wo.mObjectIndex);
		Assert.False(wo.UniversalSprite.gameObject.activeSelf);
		wo.ClickItem();
		Assert.Null(Screens.Open<InventoryItemPopup>(PopupType.InventoryItemPopup));

		wo.None();
		// None shows the none sprite and hides the stars.
		Assert.True(wo.mNoneSprite.activeSelf);
		Assert.False(wo.StarParent.activeSelf);

		wo.Refresh(2);  // 빈 칸에 다시 무기
		// After None, Refresh shows the level label again.
		Assert.True(wo.LevelLabel.gameObject.activeSelf);
	}
}
