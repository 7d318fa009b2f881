/*
 * Drives the dungeon screens through their click handlers: the normal dungeon cell, the deck
 * selection popup and the special-dungeon result popup. Each test starts a fresh screen set
 * through Screens.Start, and Dispose fails the test if the engine recorded any exception before
 * resetting it. Helpers set or read the ticket pool a deck spends from, give a deck a weapon, and
 * open popups. Result joins a special dungeon, runs the view change, lets the test adjust the run,
 * then shows the result popup. Many tests press a button twice to show that a refusal toasts each
 * time and leaves the popup usable.
 */
using System;
using System.Linq;
using HDDefine;
using HDPopup;
using UnityEngine;
using Xunit;

// 던전 화면: NormalDungeonCell, SelectDeckPopup, SpecialDungeonResultPopup
public class DungeonTests : IDisposable
{
	/// <summary>
	/// The manager returned by Screens.Start, which every helper and assertion reads.
	/// </summary>
	readonly DataManager dm;

	public DungeonTests()
	{
		dm = Screens.Start();
		dm.UniqueID = "";  // 기록 전송은 네트워크 테스트 몫
	}

	/// <summary>
	/// Engine exceptions are checked before the reset, so errors raised inside frame updates or
	/// handlers still fail the test that caused them.
	/// </summary>
	public void Dispose()
	{
		Assert.Empty(Engine.Exceptions);
		Engine.Reset();
	}

	static string T(string key) { return Screens.Text(key); }
	/// <summary>
	/// Counts queued toasts whose text equals the localized text of the key. Tests use it to see
	/// that a refusal fires exactly once per attempt.
	/// </summary>
	int Toasts(string key) { return PopupManager.instance.vToastList.Count(t => t == T(key)); }

	/// <summary>
	/// Puts a new weapon into slot 0 of the deck. Without it, joins and auto-start refuse with the
	/// empty-weapon toast.
	/// </summary>
	void ArmDeck(DeckType deck) { dm.vDeckStorage[deck].ItemIndexs[0] = Screens.AddWeapon(dm, 2).UniversalIndex; }

	/// <summary>
	/// World and DragonRaid draw on the same world ticket pool, and every weekly deck falls through
	/// to the special ticket pool.
	/// </summary>
	SecValueInt32 Ticket(DeckType deck)
	{
		switch (deck)
		{
		case DeckType.Gold: return dm.mGoldDungeonTicket;
		case DeckType.Treasure: return dm.mTreasureDungeonTicket;
		case DeckType.World: case DeckType.DragonRaid: return dm.mWorldDungeonTicket;
		default: return dm.mSpecialTicket;
		}
	}

	void SetTicket(DeckType deck, int value)
	{
		// Every pool is set to 40 first, so only the pool of the deck under test can be short.
		dm.mGoldDungeonTicket = dm.mTreasureDungeonTicket = dm.mSpecialTicket = dm.mWorldDungeonTicket = 40;
		switch (deck)
		{
		case DeckType.Gold: dm.mGoldDungeonTicket = value; break;
		case DeckType.Treasure: dm.mTreasureDungeonTicket = value; break;
		case DeckType.World: case DeckType.DragonRaid: dm.mWorldDungeonTicket = value; break;
		default: dm.mSpecialTicket = value; break;
		}
	}

	SelectDeckPopup Deck(DeckType deck, DungeonType type)
	{
		SelectDeckPopup p = Screens.Popup<SelectDeckPopup>(PopupType.SelectDeckPopup);
		// Setting also records the deck as dm.mDeckType, which the deck and item pickers write
		// into.
		p.Setting(deck, type);
		return p;
	}

	[Fact]
	public void NormalDungeonCell_Locked_ShowsTheOpenConditionsAndLocksEverySlot()
	{
		NormalDungeonCell cell = Engine.Spawn<NormalDungeonCell>();
		// Index 2 is a locked cell. Its lock label joins the two open conditions and a closing
		// line with newlines, and every item slot shows its lock.
		cell.Setting(2);
		Assert.True(cell.LockSprite.activeSelf);
		Assert.Equal(string.Format(T("DungeonOpenText1"), T("ItemDungeonTitleText"), 1000) + "\n" + string.Format(T("DungeonOpenText1"), T("ItemDungeonTitleText2"), 500) + "\n" + T("DungeonOpenText2"), cell.LockLabel.text);
		Assert.Equal("11", cell.HeroSprites[0].spriteName);
		Assert.True(cell.ItemLockObject.All(o => o.activeSelf));
		Assert.False(cell.DungeonInfoLabel.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NormalDungeonCell_Unlocked_ShowsLevelsHeroesAndEquippedWeapons(bool withWeapon)
	{
		if (withWeapon)
		{
			// The weapon index is written into the dungeon data, and the dungeon object is
			// refreshed before the cell is set up.
			dm.vDungeonDataList[DungeonType.NormalDungeon1].mUseEquipIndex[0] = Screens.AddWeapon(dm, 13, 33).UniversalIndex;
			dm.mDungeonObjectList[DungeonType.NormalDungeon1].EquipRefresh();
		}
		NormalDungeonCell cell = Engine.Spawn<NormalDungeonCell>();
		// The sprite starts at 50x25. With a weapon it is resized to 90x45, keeping the 2:1 shape;
		// without one it keeps the starting size.
		cell.ItemSprites[0].width = 50;
		cell.ItemSprites[0].height = 25;
		cell.Setting(0);
		Assert.False(cell.LockSprite.activeSelf);
		// The unlocked cell opens only the first item slot; slot 1 stays locked.
		Assert.Equal("1 1", cell.DungeonInfoLabel.text);
		Assert.False(cell.ItemLockObject[0].activeSelf);
		Assert.True(cell.ItemLockObject[1].activeSelf);
		Assert.Equal(withWeapon, cell.ItemSprites[0].gameObject.activeSelf);
		// 무기 그림은 100x100 등급 틀 안에 모양 그대로 맞춘다
		Assert.Equal(withWeapon ? (90, 45) : (50, 25), (cell.ItemSprites[0].width, cell.ItemSprites[0].height));
		if (withWeapon)
		{
			Assert.Equal("weapon_13", cell.ItemSprites[0].spriteName);
			Assert.Equal("ui_main_47", cell.AttributeSprites[0].spriteName);
			Assert.Equal("ui_transcend7", cell.GradeSprites[0].spriteName);
			Assert.Equal("ui_transcend1", cell.ItemBackgroundSprites[0].spriteName);
		}
	}

	[Theory]
	[InlineData(DeckType.Gold, DungeonType.GoldDungeon, "BottomGoldDungeon", "GoldTicketSprite", "-5")]
	[InlineData(DeckType.Week_Fire, DungeonType.FireDungeon, "BottomWeeklyDungeon", "WeeklyTicketSprite", "-5")]
	[InlineData(DeckType.Treasure, DungeonType.TreasureDungeon, "BottomTreasureDungeon", "TreasureTicketSprite", "-5")]
	[InlineData(DeckType.World, DungeonType.WorldDungeon, "BottomWorldDungeon", "WorldTicketSprite", "-2")]
	[InlineData(DeckType.DragonRaid, DungeonType.DragonRaid, "DragonRaidParent", "WorldTicketSprite", "-5")]
	public void SelectDeck_Setting_ShowsThatDungeonsPartsAndCost(DeckType deck, DungeonType type, string part, string ticket, string cost)
	{
		SelectDeckPopup p = Deck(deck, type);
		Assert.Equal(deck, dm.mDeckType);
		// Looks up the popup's public field by the given name. A renamed field makes GetField
		// return null, and this line throws.
		Assert.True(((GameObject)typeof(SelectDeckPopup).GetField(part).GetValue(p)).activeSelf);
		Assert.True(((GameObject)typeof(SelectDeckPopup).GetField(ticket).GetValue(p)).activeSelf);
		// The cost label shows -2 for the world dungeon and -5 for the others. Only the raid shows
		// NextBlockObject.
		Assert.Equal(cost, p.TicketCountLabel.text);
		Assert.True(p.HeroPlusSprites.All(o => o.activeSelf));
		Assert.Equal(type == DungeonType.DragonRaid, p.NextBlockObject.activeSelf);
	}

	[Fact]
	public void SelectDeck_HeroAndWeaponPicks_WriteTheSlotAndRefresh()
	{
		dm.vHeroJobList[3].bIsOpened = true;
		UniversalObject uo = Screens.AddWeapon(dm, 4);
		SelectDeckPopup p = Deck(DeckType.Week_Water, DungeonType.WaterDungeon);

		// The job list holds only opened jobs, so index 0 is job 3. Hero button 2 writes slot 1.
		p.ClickSelectHero2();
		SelectJobPopup jobs = Screens.Open<SelectJobPopup>(PopupType.SelectJobPopup);
		Assert.Equal(new[] { 3 }, jobs.vJobList);
		jobs.ClickJob(0);
		Assert.Equal(3, dm.vDeckStorage[DeckType.Week_Water].HeroIndexs[1]);
		Assert.False(p.HeroPlusSprites[1].activeSelf);
		Assert.Equal(dm.GetRankHeroJobSpriteName(3, 0), p.HeroSprites[1].spriteName);

		// Weapon button 3 writes slot 2. The item list offers the one weapon in the inventory.
		p.ClickSelectWeapon3();
		SelectItemPopup items = Screens.Open<SelectItemPopup>(PopupType.SelectItemPopup);
		Assert.Equal(new[] { uo.UniversalIndex }, items.vItemList);
		items.ClickItem(0);
		Assert.Equal(uo.UniversalIndex, dm.vDeckStorage[DeckType.Week_Water].ItemIndexs[2]);
		Assert.False(p.WeaponPlusSprites[2].activeSelf);
		Assert.Equal(uo.UniversalIndex, p.UseWeaponObjects[2].mInventoryIndex);

		// 인벤토리에서 빠진 무기는 Refresh 에서 덱에서도 지워진다
		dm.vInventoryList.Clear();
		p.Refresh();
		Assert.Equal(-1, dm.vDeckStorage[DeckType.Week_Water].ItemIndexs[2]);
		Assert.True(p.WeaponPlusSprites[2].activeSelf);
	}

	[Fact]
	public void SelectDeck_DragonRaid_HpUpSkillReadsHpUp()
	{
		dm.mTodayDragonSkillType[0] = DragonSkillType.HpUp;
		Assert.Equal("체력 증가", Deck(DeckType.DragonRaid, DungeonType.DragonRaid).DragonRaidSkillLabel.text);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void SelectDeck_HeroIndexAtTheJobCount_FallsBackToTheEmptySlot(int slot)
	{
		// An index equal to the job count is one past the last job. Setting resets it to 0 and
		// shows the empty sprite without throwing.
		dm.vDeckStorage[DeckType.Gold].HeroIndexs[slot] = dm.vHeroJobList.Count;
		SelectDeckPopup p = Deck(DeckType.Gold, DungeonType.GoldDungeon);
		Assert.Equal("1", p.HeroSprites[slot].spriteName);
		Assert.Equal(0, dm.vDeckStorage[DeckType.Gold].HeroIndexs[slot]);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(DeckType.Gold, DungeonType.GoldDungeon, 35, 2500)]
	[InlineData(DeckType.Week_Fire, DungeonType.FireDungeon, 40, 2500)]
	[InlineData(DeckType.Treasure, DungeonType.TreasureDungeon, 40, 2500)]
	[InlineData(DeckType.World, DungeonType.WorldDungeon, 40, 1000)]
	[InlineData(DeckType.DragonRaid, DungeonType.DragonRaid, 35, 0)]
	public void SelectDeck_YesButton_JoinsChargesAndCloses(DeckType deck, DungeonType type, int ticketsLeft, int labExp)
	{
		SetTicket(deck, 40);
		ArmDeck(deck);
		int exp = dm.vVillageDataList[BuildingType.AttributeLab].mExp;
		// Joining charges the deck's pool: 5 tickets for most dungeons. The world row expects its
		// pool unchanged at 40, and the raid takes 5 from the world pool and adds no lab exp.
		Deck(deck, type).ClickYesButton();
		Assert.Equal(ticketsLeft, Ticket(deck).Value);
		Assert.Equal(labExp, dm.vVillageDataList[BuildingType.AttributeLab].mExp - exp);
		Assert.Equal(type, dm.mNowViewDungeon);
		// For every type, the deck's first weapon ends up in the GoldDungeon object's first equip
		// slot.
		Assert.Equal(dm.vDeckStorage[deck].ItemIndexs[0], dm.mDungeonObjectList[DungeonType.GoldDungeon].mDungeonEquipObjects[0].mUO.UniversalIndex);
		Assert.Null(Screens.Open<SelectDeckPopup>(PopupType.SelectDeckPopup));
		// Only a raid join counts toward today's raid plays.
		Assert.Equal(type == DungeonType.DragonRaid ? 1 : 0, dm.mDragonTodayPlayCount[0]);
	}

	[Theory]
	[InlineData(DeckType.Gold, DungeonType.GoldDungeon, 4, "GoldDungeonTicketLack")]
	[InlineData(DeckType.Week_Dark, DungeonType.DarkDungeon, 4, "SpecialDungeonTicketLack")]
	[InlineData(DeckType.Treasure, DungeonType.TreasureDungeon, 4, "TreasureDungeonTicketLack")]
	[InlineData(DeckType.World, DungeonType.WorldDungeon, 1, "WorldDungeonTicketLack")]
	[InlineData(DeckType.DragonRaid, DungeonType.DragonRaid, 4, "WorldDungeonTicketLack")]
	[InlineData(DeckType.DragonRaid, DungeonType.DragonRaid, 40, "SDP_ClearRaidDungeonText")]
	[InlineData(DeckType.Gold, DungeonType.GoldDungeon, 40, "SpecialDungeonEmptyWeaponText")]
	public void SelectDeck_YesButton_RefusesWithAToastAndCanBePressedAgain(DeckType deck, DungeonType type, int tickets, string toast)
	{
		SetTicket(deck, tickets);
		// Every row except the empty-weapon one gets a weapon, so the intended check is what
		// refuses.
		if (toast != "SpecialDungeonEmptyWeaponText")
			ArmDeck(deck);
		dm.mDragonRaidClearFlag[0] = toast == "SDP_ClearRaidDungeonText";
		SelectDeckPopup p = Deck(deck, type);
		// Set after Setting so the test sees the refusal clear it.
		dm.mDungeonAutoStartFlag = true;
		p.ClickYesButton();
		Assert.False(dm.mDungeonAutoStartFlag);
		// The second press refuses again with the same toast, charges nothing and leaves the popup
		// open.
		p.ClickYesButton();
		Assert.Equal(2, Toasts(toast));
		Assert.Equal(tickets, Ticket(deck).Value);
		Assert.Same(p, Screens.Open<SelectDeckPopup>(PopupType.SelectDeckPopup));
		Engine.RunFrames(3);  // 카운트다운도 다시 부르지 않는다
		Assert.Equal(2, Toasts(toast));
	}

	[Fact]
	public void SelectDeck_AutoStartAndNext_ToggleAndExcludeEachOther()
	{
		SelectDeckPopup p = Deck(DeckType.Week_Fire, DungeonType.FireDungeon);
		// Auto-start is refused with the empty-weapon toast while the deck has no weapon.
		p.ClickAutoStart();  // 무기 없이는 켜지지 않는다
		Assert.False(dm.mDungeonAutoStartFlag);
		Assert.Equal(1, Toasts("SpecialDungeonEmptyWeaponText"));

		ArmDeck(DeckType.Week_Fire);
		p.ClickAutoStart();
		Assert.True(dm.mDungeonAutoStartFlag && p.AutoStartTR.enabled && p.AutoTimeBackground.activeSelf);
		// Auto-next and auto-start are exclusive: turning next on switches start off, and turning
		// next off again hides the timer.
		p.ClickAutoNext();
		Assert.True(dm.mDungeonAutoNextFlag && p.AutoNextTP.enabled);
		Assert.False(dm.mDungeonAutoStartFlag || p.AutoStartTR.enabled);
		p.ClickAutoNext();
		Assert.False(dm.mDungeonAutoNextFlag || p.AutoTimeBackground.activeSelf);

		SelectDeckPopup gold = Deck(DeckType.Gold, DungeonType.GoldDungeon);
		// The gold deck refuses auto-next.
		gold.ClickAutoNext();
		Assert.False(dm.mDungeonAutoNextFlag);
	}

	[Fact]
	public void SelectDeck_Countdown_JoinsByItselfAfterTheWaitTime()
	{
		ArmDeck(DeckType.Gold);
		SelectDeckPopup p = Deck(DeckType.Gold, DungeonType.GoldDungeon);
		p.ClickAutoStart();
		// The wait is counted at 30 frames a second. Ten frames short of the wait, the label reads
		// 1 and the popup is still open.
		Engine.RunFrames(Common.AutoPlayWaitTime * 30 - 10);
		Assert.Same(p, Screens.Open<SelectDeckPopup>(PopupType.SelectDeckPopup));
		Assert.Equal("1", p.AutoTimeCountLabel.text);
		// Within 15 more frames the popup closes by itself and the gold join spends 5 tickets,
		// leaving 35.
		Assert.True(Engine.RunUntil(() => Screens.Open<SelectDeckPopup>(PopupType.SelectDeckPopup) == null, 15));
		Assert.Equal(DungeonType.GoldDungeon, dm.mNowViewDungeon);
		Assert.Equal(35, dm.mGoldDungeonTicket.Value);
	}

	// 스페셜 던전 한 판을 끝낸 상태로 결과 팝업을 띄운다
	SpecialDungeonResultPopup Result(DungeonType type, bool failed, Action<DungeonObject> run = null)
	{
		// Uses the same offset of five between dungeon type and deck.
		DeckType deck = (DeckType)((int)type - 5);
		ArmDeck(deck);
		DungeonObject DO = dm.JoinSpecialDungeon(type);
		// The view change runs the dungeon's load and finish methods. The hook then lets the test
		// set run results before Setting reads them.
		HDSceneManager.instance.ChangeView(DO.LoadMethod, DO.FinishedMethod);
		if (run != null)
			run(DO);
		// Set after the run and before the popup's Setting, which reads it.
		dm.mSpecialDungeonMissionFailed = failed;
		SpecialDungeonResultPopup p = Screens.Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
		p.Setting();
		return p;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Result_Weekly_ClearsTheFloorSpendsTicketsAndGrantsStones(bool failed)
	{
		dm.mWeeklySelectFloor = 2;
		// Ability level 2 gives +10%, so 100 stones become 110, and they are granted even on
		// failure.
		dm.vVillageAbilityDataList[VillageAbilityType.FireDungeonUp].mLevel = 2;  // +10%
		dm.mDungeonAutoStartFlag = true;
		SpecialDungeonResultPopup p = Result(DungeonType.FireDungeon, failed, d => d.SpecialDungeonStone = 100);
		Assert.Equal(!failed, dm.vWeeklyDungeonInfo[DungeonType.FireDungeon][1].bClearFlag);
		// Tickets are spent only on a clear, 40 to 35, and only a clear records floor 2 as sent.
		Assert.Equal(failed ? 40 : 35, dm.mSpecialTicket.Value);
		Assert.Equal(110, dm.sAttributeStones[(int)AttributeType.Fire].Value);
		Assert.Equal(failed ? "2-1" : string.Format(T("WeeklyResultPopupClearText"), 2), p.mBestStageLabel.text);
		Assert.Equal(failed ? 0 : 2, dm.vSentdInfo[DungeonType.FireDungeon]);
		Assert.Equal(!failed, dm.mDungeonAutoStartFlag);
		Assert.True(dm.mIsDungeonResultFlag);
	}

	[Fact]
	public void Result_Treasure_ClearsTheFloorAndGrantsOneProduct()
	{
		SpecialDungeonResultPopup p = Result(DungeonType.TreasureDungeon, false);
		Assert.True(dm.vTreasureDungeonInfo[0].bClearFlag);
		Assert.Equal(35, dm.mTreasureDungeonTicket.Value);
		// Exactly one reward kind must have come in. Gold counts as one when it is exactly 1000.
		int gained = (dm.sGold.Value == 1000 ? 1 : 0) + dm.sReinforceHammer3 + dm.sReinforceHammer4 + dm.sReinforceHammer5
			+ dm.sGambleDefines[2] + dm.sGambleDefines[3] + dm.sGambleDefines[4];
		Assert.Equal(1, gained);
	}

	[Fact]
	public void Result_Gold_GrantsGoldAndRecordsTheBestLevel()
	{
		SpecialDungeonResultPopup p = Result(DungeonType.GoldDungeon, false, d => { d.mDungeonData.sDungeonLevel = 7; d.SpecialDungeonGold = 500; d.SpecialDungeonStone = 20; });
		// The run's 500 gold and 20 stones both show up in sGold, giving 520.
		Assert.Equal(520, dm.sGold.Value);
		Assert.Equal(7, dm.vDungeonDataList[DungeonType.GoldDungeon].sDungeonBestLevel.Value);
		// The best level of 7 is sent and shown times five, as 35.
		Assert.Equal(35, dm.vSentdInfo[DungeonType.GoldDungeon]);
		Assert.Equal("35", p.mBestStageLabel.text);
		Assert.True(p.NextBlockObject.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Result_World_StarsFirstClearRuneAndGold(bool failed)
	{
		// An end time of 25 gives three stars on a clear, along with the first-clear rune.
		SpecialDungeonResultPopup p = Result(DungeonType.WorldDungeon, failed, d => d.SpecialDungeonEndTime = 25f);
		Assert.Equal(!failed, dm.GetClearStageFlag(WorldMapDifficultyType.Normal, 0, 0));
		Assert.Equal(failed ? 0 : 3, dm.mWorldTotalClearStarCount);
		Assert.Equal(failed ? 0 : 1, dm.vRuneInventory.Count);
		Assert.Equal(!failed, p.FirstClearFlag);
		// A clear spends 2 world tickets, 200 to 198. The gold reward lands between 100 and 149.
		Assert.Equal(failed ? 200 : 198, dm.mWorldDungeonTicket.Value);
		Assert.InRange((int)dm.sGold.Value, failed ? 0 : 100, failed ? 0 : 149);
	}

	[Fact]
	public void Result_World_FirstClearOnALaterWorldGrantsTheLevelItShows()
	{
		dm.mWorldMapNowWorldIndex = 4;
		SpecialDungeonResultPopup p = Result(DungeonType.WorldDungeon, false);
		// On a later world, the label shows the granted rune's reinforce plus one.
		Assert.Equal(string.Format(T("WorldRewardRuneText2"), dm.vRuneInventory[0].nRuneReinforce + 1), p.WorldRuneLabel.text);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Result_DragonRaid_GoldAlwaysRuneAndClearOnlyOnSuccess(bool failed)
	{
		// Raid gold is granted whether or not the raid succeeds. The dragon's remaining 250 HP is
		// stored, and the rune and clear flag come only with success.
		SpecialDungeonResultPopup p = Result(DungeonType.DragonRaid, failed, d => d.mMonsterData.HP = 250);
		Assert.Equal(!failed, dm.mDragonRaidClearFlag[0]);
		Assert.Equal(Common.DragonRaidRewardGold[0], dm.sGold.Value);
		Assert.Equal(failed ? 0 : 1, dm.vRuneInventory.Count);
		Assert.Equal(250, dm.sDragonsNowHp[0].Value);
		if (!failed)
			Assert.Equal(dm.mDragonRaidRuneType[0], dm.vRuneInventory[0].eRuneType);
	}

	[Theory]
	[InlineData(DungeonType.FireDungeon)]
	[InlineData(DungeonType.WorldDungeon)]
	public void Result_ClickOkay_LeavesToTheNormalViewOrTheWorldMap(DungeonType type)
	{
		dm.GM.WorldMapObject.SetActive(false);
		// Okay closes the popup and clears the result flag. It returns to the world map for the
		// world dungeon and to NormalDungeon1 otherwise.
		Result(type, false).ClickOkay();
		Assert.Null(Screens.Open<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup));
		Assert.False(dm.mIsDungeonResultFlag);
		Assert.Equal(type, dm.mBackupDungeonType);
		bool world = type == DungeonType.WorldDungeon;
		Assert.Equal(world, dm.GM.WorldMapObject.activeSelf && dm.GM.ComebackWorldMap);
		Assert.Equal(world ? type : DungeonType.NormalDungeon1, dm.mNowViewDungeon);
		Assert.False(HDSceneManager.instance.LoadingWallObject.activeSelf);
	}

	[Theory]
	[InlineData(20)]
	[InlineData(10)]
	public void Result_Click2X_GrantsAgainForCashOrOffersTheShop(int cash)
	{
		dm.sCash = cash;
		SpecialDungeonResultPopup p = Result(DungeonType.GoldDungeon, false, d => d.SpecialDungeonGold = 500);
		p.Click2X();
		// 20 cash covers the doubling cost and 10 does not. Paying doubles 500 gold to 1000 and
		// closes the popup.
		bool paid = cash >= Common.SpecialDungeonReward2XCost;
		Assert.Equal(paid ? 1000 : 500, dm.sGold.Value);
		Assert.Equal(paid ? cash - Common.SpecialDungeonReward2XCost : cash, dm.sCash.Value);
		Assert.Equal(paid, Screens.Open<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup) == null);
		SelectPopup ask = Screens.Open<SelectPopup>(PopupType.SelectPopup);
		Assert.Equal(!paid, ask != null);
		// Without enough cash, a select popup offers the shop, and its yes button opens the shop
		// and closes itself.
		if (!paid)
		{
			Assert.Equal(T("MagicStoneLackTitleText"), ask.TitleLabel.text);
			ask.ClickYesButton();
			Assert.NotNull(Screens.Open<ShopPopup>(PopupType.ShopPopup));
			Assert.Null(Screens.Open<SelectPopup>(PopupType.SelectPopup));
		}
	}

	[Theory]
	[InlineData(DungeonType.GoldDungeon, false, 2500)]
	[InlineData(DungeonType.EarthDungeon, false, 2500)]
	[InlineData(DungeonType.TreasureDungeon, false, 2500)]
	[InlineData(DungeonType.WorldDungeon, false, 1000)]
	[InlineData(DungeonType.DragonRaid, true, 0)]
	public void Result_JoinDungeon_AutoNextJoinsTheNextRun(DungeonType type, bool failed, int labExp)
	{
		// With auto-next on, Okay joins the next run at once instead of leaving.
		dm.mDungeonAutoNextFlag = true;
		SpecialDungeonResultPopup p = Result(type, failed);
		int gold = dm.mGoldDungeonTicket, world = dm.mWorldDungeonTicket, exp = dm.vVillageDataList[BuildingType.AttributeLab].mExp;
		p.ClickOkay();  // 자동 모드에서는 바로 다음 판
		Assert.Equal(labExp, dm.vVillageDataList[BuildingType.AttributeLab].mExp - exp);
		Assert.Null(Screens.Open<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup));
		Assert.Equal(type, dm.mNowViewDungeon);
		// Gold spends 5 gold tickets and the raid 5 world tickets. Weekly and treasure move to
		// floor 2, and the world to stage index 1.
		Assert.Equal(type == DungeonType.GoldDungeon ? gold - 5 : gold, dm.mGoldDungeonTicket.Value);
		Assert.Equal(type == DungeonType.DragonRaid ? world - 5 : world, dm.mWorldDungeonTicket.Value);
		Assert.Equal(type == DungeonType.EarthDungeon ? 2 : 1, dm.mWeeklySelectFloor);
		Assert.Equal(type == DungeonType.TreasureDungeon ? 2 : 1, dm.mTreasureSelectFloor);
		Assert.Equal(type == DungeonType.WorldDungeon ? 1 : 0, dm.mWorldMapNowStageIndex);
	}

	[Theory]
	[InlineData("SpecialDungeonEmptyWeaponText")]
	[InlineData("GoldDungeonTicketLack")]
	[InlineData("SDP_ClearRaidDungeonText")]
	[InlineData("AllClearStageText")]
	public void Result_JoinDungeon_RefusesStopsTheAutoModeAndCanTryAgain(string toast)
	{
		// The all-clear case runs with auto-next and the others with auto-start, so each flag is
		// shown being cleared.
		dm.mDungeonAutoStartFlag = toast != "AllClearStageText";
		dm.mDungeonAutoNextFlag = !dm.mDungeonAutoStartFlag;
		DungeonType type = toast == "SDP_ClearRaidDungeonText" ? DungeonType.DragonRaid : toast == "AllClearStageText" ? DungeonType.TreasureDungeon : DungeonType.GoldDungeon;
		// Every case marks all treasure floors cleared, but only the treasure case depends on it.
		SpecialDungeonResultPopup p = Result(type, false, d => dm.vTreasureDungeonInfo.ForEach(c => c.bClearFlag = true));
		// Changed after the popup is set up, so only the join attempt sees the missing weapon or
		// short tickets.
		if (toast == "SpecialDungeonEmptyWeaponText")
			dm.vDeckStorage[DeckType.Gold].ItemIndexs[0] = -1;
		if (toast == "GoldDungeonTicketLack")
			dm.mGoldDungeonTicket = 4;
		p.JoinDungeon();
		Assert.False(dm.mDungeonAutoStartFlag || dm.mDungeonAutoNextFlag);
		p.JoinDungeon();
		Assert.Equal(2, Toasts(toast));
		Assert.Same(p, Screens.Open<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup));
		Engine.RunFrames(3);  // 카운트다운도 다시 부르지 않는다
		Assert.Equal(2, Toasts(toast));
	}

	[Fact]
	public void Result_JoinDungeon_NoWeaponCountdownEndsOnExitWithTheTimerHidden()
	{
		dm.mDungeonAutoStartFlag = true;
		SpecialDungeonResultPopup p = Result(DungeonType.GoldDungeon, false);
		// The weapon is taken away after the popup opens. The countdown runs out, toasts once,
		// then shows Exit and hides its timer.
		dm.vDeckStorage[DeckType.Gold].ItemIndexs[0] = -1;
		Assert.True(Engine.RunUntil(() => Toasts("SpecialDungeonEmptyWeaponText") == 1, Common.AutoPlayWaitTime * 30 + 15));
		Assert.Equal(T("Common_Exit"), p.EnterLabel.text);
		Assert.False(p.AutoTimeBackground.activeSelf);
	}

	[Fact]
	public void Result_AutoToggles_AndClose()
	{
		SpecialDungeonResultPopup p = Result(DungeonType.WaterDungeon, false);
		// Reads Exit while no auto mode is on, and the go text while auto-start is on.
		Assert.Equal(T("Common_Exit"), p.EnterLabel.text);
		p.ClickAutoStart();
		Assert.True(dm.mDungeonAutoStartFlag && p.AutoTimeBackground.activeSelf);
		Assert.Equal(T("DungeonCellGoText"), p.EnterLabel.text);
		p.ClickAutoNext();
		Assert.True(dm.mDungeonAutoNextFlag && !dm.mDungeonAutoStartFlag);
		p.ClickAutoNext();
		Assert.False(dm.mDungeonAutoNextFlag || p.AutoTimeBackground.activeSelf);
		Assert.Equal(T("Common_Exit"), p.EnterLabel.text);

		p.ClickClosePopup();
		Assert.False(dm.mIsDungeonResultFlag);
		Assert.Null(Screens.Open<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup));

		// A failed raid result refuses auto-next.
		Result(DungeonType.DragonRaid, true).ClickAutoNext();  // 레이드는 자동 다음이 없다
		Assert.False(dm.mDungeonAutoNextFlag);
	}
}
