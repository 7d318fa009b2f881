/*
 * Drives the shop and its purchases through a running scene. The constructor resets the prefs
 * file, makes billing refuse purchases, builds the scene and waits for it to start. Tests then
 * click shop cells or call Purchaser.BuyProduct directly. Each purchase answer arrives on a later
 * frame, so RunUntilAnswered waits for StoreManager to drop its buy flag. BuyPaid switches billing
 * to paid, removes the saved game first and then checks that the purchase wrote a new one, which
 * Saved decodes. Shared state lives in the DataManager, StoreManager and PopupManager singletons
 * and in the PlayerPrefs file, so Dispose turns the paid switch off again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HDDefine;
using HDPopup;
using HDStore;
using HDStruct;
using LitJson;
using StoreBilling;
using UnityEngine;
using Xunit;
using P = Purchaser.IAPProduct;

// The shop and purchases: the scene started as the example starts it, the
// store stand-in answering unpaid unless a test itself switches it to paid.
public class ShopTests : IDisposable
{
	/// <summary>
	/// Holds the DataManager from the scene built in the constructor. After a second Scene.Build,
	/// the relaunch test reads DataManager.instance again rather than rely on this field.
	/// </summary>
	readonly DataManager DM;

	public ShopTests()
	{
		// Every test points PlayerPrefs at the same temp file and resets it before the scene reads
		// any preference.
		PlayerPrefs.Reset(Path.Combine(Path.GetTempPath(), "shop-tests-prefs.json"));
		// The paid switch is static billing state, so it is set to unpaid before the scene is
		// built and again in Dispose; a test that buys with it on cannot leave it on for the next
		// one.
		BillingService.SetPaidForTests(false);
		Scene.Build();
		// RunUntil reports whether Scene.Started became true within its limit. The assert stops
		// the test instead of running it against a scene that never started.
		Assert.True(Engine.RunUntil(Scene.Started, 600));
		DM = DataManager.instance;
	}

	public void Dispose()
	{
		BillingService.SetPaidForTests(false);
	}

	/// <summary>
	/// Resolves a text key the same way the UI does, so assertions compare against what the labels
	/// should show.
	/// </summary>
	static string Text(string key) => HDTextLanguage.TextManager.instance.GetText(key);
	/// <summary>
	/// Returns "-" until the store has started, as Purchaser_Price_DashBeforeStart_StorePriceAfter
	/// shows.
	/// </summary>
	static string Price(P product) => Purchaser.Instance.Price(product);
	/// <summary>
	/// Returns null when no TextPopup is open, because of the null-conditional access.
	/// </summary>
	static string TopPopupText() => PopupManager.instance.GetPopup<TextPopup>(PopupType.TextPopup)?.TextLabel.text;

	/// <summary>
	/// The cell is spawned on its own, outside any shop grid, and Setting fills its labels from
	/// that row of the magic stone store data.
	/// </summary>
	static MagicStoneCell Cell(int index)
	{
		MagicStoneCell cell = Engine.Spawn<MagicStoneCell>();
		cell.Setting(index);
		return cell;
	}

	// The store answers on a later frame; the answer has gone through StoreManager once the buy flag drops.
	static void RunUntilAnswered()
	{
		// The assert fails the test instead of waiting forever if the buy flag never drops within
		// the frame limit.
		Assert.True(Engine.RunUntil(() => !StoreManager.instance.m_bNowBuyFlag, 10));
	}

	// Buys with the store stand-in switched to paid (this test's own call) and checks the game was saved.
	void BuyPaid(Action buy)
	{
		BillingService.SetPaidForTests(true);
		// With the key deleted first, the HasKey check below can only pass if this purchase saved
		// the game.
		PlayerPrefs.DeleteKey("SaveData");
		buy();
		RunUntilAnswered();
		// misPurchasing is set while a purchase waits, as the refused-purchase test checks, and
		// must be clear once the answer is handled.
		Assert.False(DM.misPurchasing);
		Assert.True(PlayerPrefs.HasKey("SaveData"));
		// Any exception recorded by Engine during the purchase frames fails the test, even when
		// the rewards look right.
		Assert.Empty(Engine.Exceptions);
	}

	static JsonData Saved()
	{
		// SaveData holds Base64 of UTF-8 JSON. It is decoded and parsed with LitJson so tests can
		// read fields such as "Cash" and "Gold".
		return JsonMapper.ToObject(Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("SaveData"))));
	}

	static ShopPopup OpenShopPackages()
	{
		ShopPopup shop = PopupManager.instance.CreatePopup<ShopPopup>(PopupType.ShopPopup);
		// One frame lets the new popup start before ClickPackage fills vPackageDataList and the
		// package grid.
		Engine.Frame();
		shop.ClickPackage();
		return shop;
	}

	static int PackageIndex(ShopPopup shop, int packageNumber, int giveType)
	{
		// Each package is matched on its first row's number and give type. The key it returns is
		// passed to PackageCellAt as the grid child index. First throws when nothing matches,
		// which fails the test.
		return shop.vPackageDataList.First(p => p.Value[0].nPackageNumber == packageNumber && p.Value[0].nGiveType == giveType).Key;
	}

	static PackageCell PackageCellAt(ShopPopup shop, int index) => shop.PackageGrid.GetChild(index).GetComponent<PackageCell>();

	static List<MagicStoneCell> ShownMagicStoneCells(Transform grid)
	{
		List<MagicStoneCell> cells = new List<MagicStoneCell>();
		// Only active children count, because a cell the shop no longer shows stays in the grid
		// but is hidden, as with the event gem after purchase.
		for (int i = 0; i < grid.childCount; i++)
			if (grid.GetChild(i).gameObject.activeSelf)
				cells.Add(grid.GetChild(i).GetComponent<MagicStoneCell>());
		return cells;
	}

	// ---- MagicStoneCell

	[Theory]
	[InlineData(0, P.GEM_EVENT_01)]
	[InlineData(2, P.GEM_EVENT_03)]
	[InlineData(5, P.GEM_01)]
	public void MagicStoneCell_Setting_ShowsThePriceOfItsProduct(int index, P product)
	{
		// Rows 0 and 2 map to event gem products and row 5 to GEM_01, per the inline data.
		MagicStoneCell cell = Cell(index);

		MagicStoneStoreData row = DM.mMagicStoneStoreData.GetData(index);
		Assert.Equal(Text(row.strTitle), cell.mTitleLabel.text);
		Assert.Equal(Text(row.strComment), cell.mCommentLabel.text);
		// A "-" would mean the price was read before the store started, so this is checked apart
		// from the exact price.
		Assert.NotEqual("-", cell.mCostLabel.text);
		Assert.Equal(Price(product), cell.mCostLabel.text);
		Assert.True(cell.mBuyButtonObject.activeSelf);
		Assert.False(cell.mWatchAdButtonObject.activeSelf);
		// Rows below 5 use one background sprite and the other rows use a second one.
		Assert.Equal(index < 5 ? "ui_store_11" : "ui_store_12", cell.mCellBackground.spriteName);
	}

	[Fact]
	public void MagicStoneCell_Cell2_ShowsTheRepeatCommentOnceBought()
	{
		MagicStoneCell cell = Cell(2);
		// The price is kept so the check after the purchase can show that buying changes only the
		// comment.
		string price = cell.mCostLabel.text;
		Assert.Equal(Text("MagicStoneStore_Comment2"), cell.mCommentLabel.text);

		BuyPaid(cell.clickBuy);
		// A paid purchase through the cell counts one purchase of row 2.
		Assert.Equal(1, DM.vMagicStoneBuyCountList[2]);

		// Setting is run again so the cell reads the new buy count; with count 1, row 2 switches
		// to the repeat comment.
		cell.Setting(2);
		Assert.Equal(Text("MagicStoneStore_Comment3_2"), cell.mCommentLabel.text);
		Assert.Equal(price, cell.mCostLabel.text);
	}

	[Fact]
	public void MagicStoneCell_AdCell_ShowsThePowderCountAndBuysNothing()
	{
		// With a powder point of 7, cell 12 shows "7" in its keep count and offers the ad button
		// instead of a buy button.
		DM.sMagicPowderPoint.Value = 7;
		MagicStoneCell cell = Cell(12);

		Assert.Equal("7", cell.mKeepCountLabel.text);
		Assert.True(cell.mKeepCountLabel.gameObject.activeSelf);
		Assert.True(cell.mWatchAdButtonObject.activeSelf);
		Assert.False(cell.mBuyButtonObject.activeSelf);

		// Clicking buy on the ad cell sends nothing to billing and leaves the buy flag down.
		cell.clickBuy();
		Assert.Empty(BillingService.Purchases);
		Assert.False(StoreManager.instance.m_bNowBuyFlag);
	}

	[Theory]
	[InlineData(0, "ps.gem.event.01")]
	[InlineData(5, "ps.gem.01")]
	public void MagicStoneCell_ClickBuy_StoreRefusesUnpaid(int index, string code)
	{
		MagicStoneCell cell = Cell(index);
		// Before any answer, clickBuy puts the row into StoreManager, sends the mapped product
		// code, raises the buy flag and sets misPurchasing.
		cell.clickBuy();

		Assert.Same(DM.mMagicStoneStoreData.GetData(index), StoreManager.instance.mMagicStoneStoreData);
		Assert.Equal(new[] { code }, BillingService.Purchases);
		Assert.True(StoreManager.instance.m_bNowBuyFlag);
		Assert.True(DM.misPurchasing);

		// Once the refusal is handled, the failure popup shows, all three flags are clear and
		// neither cash nor the buy count has changed.
		RunUntilAnswered();
		Assert.Equal(Text("Popup_StorePurchaseFailedText"), TopPopupText());
		Assert.False(DM.misPurchasing);
		Assert.False(DM.mStoreBuyingFlag);
		Assert.False(DM.mTouchBlockFlag);
		Assert.Equal(0, DM.sCash.Value);
		Assert.Equal(0, DM.vMagicStoneBuyCountList[0]);
		Assert.Empty(Engine.Exceptions);
	}

	// ---- PackageCell

	[Fact]
	public void PackageCell_Init_FixedPackage()
	{
		ShopPopup shop = OpenShopPackages();
		// Package number 0 with give type 0 is the fixed challenge package priced as
		// PACKAGE_CHALLENGE_01.
		PackageCell cell = PackageCellAt(shop, PackageIndex(shop, 0, 0));

		Assert.Equal(Text("PackageStore_Title0"), cell.mTitleLabel.text);
		// The comment label joins the package's two comment texts with a newline.
		Assert.Equal(Text("PackageStore_Comment0_0") + "\n" + Text("PackageStore_Comment0_1"), cell.mCommentLabel.text);
		Assert.True(cell.mCommentLabel.gameObject.activeSelf);
		Assert.False(cell.mHeroSprite.gameObject.activeSelf);
		Assert.Equal(Price(P.PACKAGE_CHALLENGE_01), cell.mPaymentLabel.text);
		Assert.Equal("ui_store_36", cell.mProductBack.spriteName);
	}

	// Hero packages: a hero not yet owned sells as the master package (give type 24).
	[Fact]
	public void PackageCell_Init_HeroPackage()
	{
		ShopPopup shop = OpenShopPackages();
		// Package 25 with give type 24 is the master-package row for a hero not yet owned.
		PackageCell cell = PackageCellAt(shop, PackageIndex(shop, 25, 24));

		Assert.False(cell.mCommentLabel.gameObject.activeSelf);
		Assert.True(cell.mHeroPackageLabel1.gameObject.activeSelf);
		Assert.True(cell.mHeroSprite.gameObject.activeSelf);
		// Package 25 sells hero job 5, since the package number is the job plus 20.
		HeroJobLocalData job = DM.mHeroJobData.GetData(5);
		// the ability lines show the 5-star values: 5% and 2% a star
		Assert.Equal(string.Format(Text(job.mAbility1Comment), 25) + "\n" + string.Format(Text(job.mAbility2Comment), 10), cell.mHeroPackageLabel2.text);
		Assert.Equal(Price(P.PACKAGE_HERO_MASTER), cell.mPaymentLabel.text);
		Assert.Equal("ui_store_4", cell.mProductBack.spriteName);
	}

	[Theory]
	[InlineData(0, 0, "ps.package.challenge.01")]
	[InlineData(3, (int)PackageProductType.AttUpBuff, "ps.package.buff.01")]
	[InlineData(17, 0, "ps.package.newbie.01")]
	[InlineData(25, 24, "ps.package.hero.master")]
	public void PackageCell_ClickPaymentMoney_BuysTheMappedProduct_StoreRefuses(int packageNumber, int giveType, string code)
	{
		ShopPopup shop = OpenShopPackages();
		int index = PackageIndex(shop, packageNumber, giveType);
		// The cell is found by package number and give type, so the test does not depend on list
		// order.
		PackageCellAt(shop, index).ClickPaymentMoney();

		Assert.Equal(new[] { code }, BillingService.Purchases);
		Assert.Same(shop.vPackageDataList[index], StoreManager.instance.mPackageStoreData);
		Assert.True(DM.mTouchBlockFlag);
		// Only hero packages (number above 20) are added to vPackageHeroBuyBackupList when the
		// purchase starts; package 25 is added and 0, 3 and 17 are not.
		Assert.Equal(packageNumber > 20, DM.vPackageHeroBuyBackupList.Contains(packageNumber));

		RunUntilAnswered();
		// The touch block raised at the click is released once the refusal is handled.
		Assert.False(DM.mTouchBlockFlag);
		Assert.Equal(Text("Popup_StorePurchaseFailedText"), TopPopupText());
		Assert.Equal(0, DM.sCash.Value);
		// For package 25, vHeroJobList[5] must stay closed after a refused purchase.
		if (packageNumber > 20)
			Assert.False(DM.vHeroJobList[packageNumber - 20].bIsOpened);
		Assert.Empty(Engine.Exceptions);
	}

	// A paid hero package opens its job (package number = job + 20) and leaves the pending hero list.
	[Fact]
	public void Paid_HeroPackage_OpensTheJobAndClearsThePendingEntry()
	{
		ShopPopup shop = OpenShopPackages();
		// This buys the same package 25 as the refused case, but paid.
		BuyPaid(PackageCellAt(shop, PackageIndex(shop, 25, 24)).ClickPaymentMoney);

		Assert.True(DM.vHeroJobList[5].bIsOpened);
		// Once paid, the pending hero entry is removed, so the list that held 25 is empty.
		Assert.Empty(DM.vPackageHeroBuyBackupList);
	}

	// The rune package checks the rune inventory first: with no room no purchase starts and the
	// touch block is released at once.
	[Theory]
	[InlineData(0, false)]
	[InlineData(100, true)]
	public void PackageCell_RunePackage_RefusesWhileTheRuneInventoryIsFull(int plusCount, bool buys)
	{
		ShopPopup shop = OpenShopPackages();
		// A new rune package row is appended at the next free key, so no existing package changes.
		int index = shop.vPackageDataList.Count;
		shop.vPackageDataList.Add(index, new List<PackageStoreData> { new PackageStoreData { nPackageNumber = (int)Purchasing.PackageAction.PACKAGE_PRODUCT.RuneFusion, strTitle = "t", strComment = "c" } });
		PackageCell cell = PackageCellAt(shop, 0);
		// Cell 0 is re-initialised on the appended row. That shows Init alone decides the price
		// and background from the package number.
		cell.Init(index, shop);
		Assert.Equal(Price(P.PACKAGE_RUNE_01), cell.mPaymentLabel.text);
		Assert.Equal("ui_store_63", cell.mProductBack.spriteName);

		// With mRuneInventoryPlusCount 0 the click only shows the inventory-full popup; with 100
		// it sends "ps.package.rune.01", raises the touch block and sets the buy flag.
		DM.mRuneInventoryPlusCount = plusCount;
		cell.ClickPaymentMoney();

		Assert.Equal(buys, BillingService.Purchases.SequenceEqual(new[] { "ps.package.rune.01" }));
		Assert.Equal(buys, DM.mTouchBlockFlag);
		Assert.Equal(buys, StoreManager.instance.m_bNowBuyFlag);
		if (!buys)
			Assert.Equal(Text("RuneInventoryFullText"), TopPopupText());
	}

	// ---- Purchaser

	[Fact]
	public void Purchaser_Price_DashBeforeStart_StorePriceAfter()
	{
		// Building the scene again inside the test gives a Purchaser that has not started, so
		// prices read "-" until a frame has run.
		Scene.Build();
		Assert.Equal("-", Price(P.GEM_01));

		Engine.Frame();
		HashSet<string> prices = new HashSet<string>();
		// Every product from 0 up to NUMBER_OF_PRODUCTS must have a price once started, and no two
		// products may share one.
		for (P p = 0; p < P.NUMBER_OF_PRODUCTS; p++)
		{
			Assert.NotEqual("-", Price(p));
			Assert.True(prices.Add(Price(p)), "each product has its own price");
		}
		// NUMBER_OF_PRODUCTS is past the last product, and asking its price gives "-" rather than
		// throwing.
		Assert.Equal("-", Price(P.NUMBER_OF_PRODUCTS));
	}

	[Fact]
	public void ProductCodeMap_BothWaysForEveryProduct()
	{
		// The Android product description maps products to code strings and back.
		Purchaser.IAPProductDesc desc = new PurchaserUnityAndroid.AndroidProductDesc();
		HashSet<string> codes = new HashSet<string>();
		for (P p = 0; p < P.NUMBER_OF_PRODUCTS; p++)
		{
			string code = desc.GetCode(p);
			Assert.NotNull(code);
			// HashSet.Add returns false on a repeat, so two products sharing a code fail here.
			Assert.True(codes.Add(code));
			Assert.Equal(p, desc.GetCode(code));
		}
		Assert.Equal("ps.auto.item02", desc.GetCode(P.ITEM_AUTO_ITEM02));
		Assert.Equal(P.PACKAGE_HERO_MASTER, desc.GetCode("ps.package.hero.master"));
		// Past the last product there is no code (null), and an unknown code maps back to
		// NUMBER_OF_PRODUCTS.
		Assert.Null(desc.GetCode(P.NUMBER_OF_PRODUCTS));
		Assert.Equal(P.NUMBER_OF_PRODUCTS, desc.GetCode("ps.gem.99"));
	}

	// ---- StoreManager.PurchaseDelegator, paid (this test switches the store stand-in to paid)

	[Fact]
	public void Paid_Gem_AddsTheRowsMagicStones()
	{
		// The expected amount comes from row 5's give value rather than a fixed number.
		int value = DM.mMagicStoneStoreData.GetData(5).nGiveValue;
		BuyPaid(Cell(5).clickBuy);

		Assert.Equal(value, DM.sCash.Value);
		// The purchase adds to both the cash balance and the running total of bought magic stones.
		Assert.Equal(value, DM.sBuyTotalMagicStone.Value);
		Assert.Equal(string.Format(Text("BuyMagicStoneText"), value), TopPopupText());
		// The saved JSON's "Cash" field must match, so the granted stones were written to the
		// save.
		Assert.Equal(value, (int)Saved()["Cash"]);
	}

	[Theory]
	[InlineData(3)]
	[InlineData(4)]
	public void Paid_DailyGem_AddsThirtyDaysAndShowsTheDailyButton(int index)
	{
		// The button is hidden first, so seeing it active afterwards shows that the purchase
		// turned it on.
		GameMain.instance.DailyGetButtonObject.SetActive(false);
		BuyPaid(Cell(index).clickBuy);

		// Row 3 fills sMagicStoneDaily30 and row 4 fills sMagicStoneDaily150, each with 30;
		// neither adds cash at once.
		Assert.Equal(30, (index == 3 ? DM.sMagicStoneDaily30 : DM.sMagicStoneDaily150).Value);
		Assert.True(GameMain.instance.DailyGetButtonObject.activeSelf);
		Assert.Equal(0, DM.sCash.Value);
	}

	[Theory]
	[InlineData(P.PACKAGE_DAY_01)]
	[InlineData(P.PACKAGE_DAY_02)]
	[InlineData(P.PACKAGE_DAY_03)]
	public void Paid_DailyHammer_AddsThirtyDaysAndShowsTheHammerButton(P product)
	{
		GameMain.instance.DailyGetHammerObject.SetActive(false);
		BuyPaid(() => Purchaser.Instance.BuyProduct(product));

		SecValueInt32[] hammers = { DM.sDailyHammer4, DM.sDailyHammer5, DM.sDailyHammer6 };
		for (int i = 0; i < 3; i++)
			Assert.Equal(i == product - P.PACKAGE_DAY_01 ? 30 : 0, hammers[i].Value);
		Assert.True(GameMain.instance.DailyGetHammerObject.activeSelf);
	}

	// An event gem sells once: the open shop drops its cell after the purchase.
	[Fact]
	public void Paid_EventGem_GrantsOnceAndLeavesTheShop()
	{
		ShopPopup shop = PopupManager.instance.CreatePopup<ShopPopup>(PopupType.ShopPopup);
		Engine.Frame();
		// Before the purchase every row of the magic stone data has a visible cell.
		List<MagicStoneCell> shown = ShownMagicStoneCells(shop.MagicStoneGrid);
		Assert.Equal(DM.mMagicStoneStoreData.GetCount(), shown.Count);
		string eventTitle = Text(DM.mMagicStoneStoreData.GetData(0).strTitle);

		// The event row 0 is found by its title, because grid order is not assumed.
		BuyPaid(shown.First(c => c.mTitleLabel.text == eventTitle).clickBuy);

		Assert.Equal(DM.mMagicStoneStoreData.GetData(0).nGiveValue, DM.sCash.Value);
		Assert.Equal(1, DM.vMagicStoneBuyCountList[0]);
		shown = ShownMagicStoneCells(shop.MagicStoneGrid);
		// After one purchase the event cell is hidden, so one fewer cell shows.
		Assert.Equal(DM.mMagicStoneStoreData.GetCount() - 1, shown.Count);
		Assert.DoesNotContain(shown, c => c.mTitleLabel.text == eventTitle);
	}

	[Theory]
	[InlineData(P.ITEM_GOLD_01, 0)]
	[InlineData(P.ITEM_GOLD_03, 2)]
	public void Paid_Gold_AddsTheRowsGold(P product, int row)
	{
		// ITEM_GOLD_01 maps to item row 0 and ITEM_GOLD_03 to row 2, per the inline data.
		int value = DM.mItemStoreData.GetData(row).nGiveValue;
		BuyPaid(() => Purchaser.Instance.BuyProduct(product));

		Assert.Equal(value, DM.sGold.Value);
		Assert.Equal(string.Format(Text("BuyGoldText"), value), TopPopupText());
		// Gold is read from the save as a long, not as an int like Cash.
		Assert.Equal(value, (long)Saved()["Gold"]);
	}

	[Theory]
	[InlineData(P.ITEM_REPAIR_01, "20")]
	[InlineData(P.ITEM_REPAIR_02, "60")]
	[InlineData(P.ITEM_REPAIR_03, "200")]
	[InlineData(P.ITEM_REPAIR_00, "∞")]
	public void Paid_Repair_AddsKitsOrMakesRepairInfinite(P product, string shown)
	{
		// The event banner is opened before buying so the infinite-repair case can show the
		// purchase closing it.
		EventBannerPopup banner = PopupManager.instance.CreatePopup<EventBannerPopup>(PopupType.EventBannerPopup);
		BuyPaid(() => Purchaser.Instance.BuyProduct(product));

		Assert.Equal(product == P.ITEM_REPAIR_00, DM.InfiniteAutoRepairFlag);
		// The infinite product sets the flag and adds no tickets; the label then shows "∞" instead
		// of a count.
		Assert.Equal(product == P.ITEM_REPAIR_00 ? 0 : int.Parse(shown), DM.sAutoRepairTicket.Value);
		Assert.Equal(shown, DM.mDungeonObjectList[DM.mNowViewDungeon].RepairTicketLabel.text);
		// the infinite repair is the event banner's product: buying it closes the banner
		Assert.Equal(product == P.ITEM_REPAIR_00, PopupManager.instance.GetPopup<EventBannerPopup>(PopupType.EventBannerPopup) == null);
	}

	[Theory]
	[InlineData(P.ITEM_AUTOGET_01, 1)]
	[InlineData(P.ITEM_AUTOGET_02, 10)]
	public void Paid_AutoGet_BuysTheAutoGetBuffForEveryNormalDungeon(P product, int times)
	{
		// NormalDungeon2 already holds 60 of the buff, so its result shows that the purchase adds
		// to the remaining time instead of replacing it.
		DM.BuyBuff(DungeonType.NormalDungeon2, BuffType.AutoGetBox, 60);
		BuyPaid(() => Purchaser.Instance.BuyProduct(product));

		for (DungeonType d = DungeonType.NormalDungeon1; d <= DungeonType.MagicDungeon; d++)
			Assert.Equal(Common.ItemAutoGetTime * times + (d == DungeonType.NormalDungeon2 ? 60 : 0), DM.vBuffRemainTimeList[d][BuffType.AutoGetBox]);
		// GoldDungeon gets no entry at all, so the buff stays within the dungeon range above.
		Assert.False(DM.vBuffRemainTimeList.ContainsKey(DungeonType.GoldDungeon));
	}

	[Theory]
	[InlineData(P.ITEM_AUTO_ITEM, "04:00:00")]
	[InlineData(P.ITEM_AUTO_ITEM02, "40:00:00")]
	public void Paid_AutoItem_AddsItemManageTimeAndRefreshesItsPopup(P product, string shown)
	{
		// The popup is open during the purchase, so its label must refresh from "00:00:00" without
		// being opened again.
		ItemManagePopup popup = PopupManager.instance.CreatePopup<ItemManagePopup>(PopupType.ItemManagePopup);
		Assert.Equal("00:00:00", popup.RemainTimeLabel.text);
		BuyPaid(() => Purchaser.Instance.BuyProduct(product));

		Assert.True(DM.ItemManageUseFlag);
		Assert.Equal(shown, popup.RemainTimeLabel.text);
		Assert.True(popup.UseStateObject.activeSelf);
	}

	[Fact]
	public void Paid_ChallengePackage_GrantsItsRowsAndLeavesTheShop()
	{
		ShopPopup shop = OpenShopPackages();
		int count = shop.vPackageDataList.Count;
		// Package 0 is bought through its cell in the open shop, so the shop list can be checked
		// afterwards.
		BuyPaid(PackageCellAt(shop, PackageIndex(shop, 0, 0)).ClickPaymentMoney);

		// The 100 cash and 100000 gold come from package 0's rows in the game data.
		Assert.Equal(100, DM.sCash.Value);
		Assert.Equal(100000, DM.sGold.Value);
		Assert.True(DM.vPackageBuyInfo[0]);
		Assert.False(DM.mTouchBlockFlag);
		// The bought package is removed from the open shop's list, and vPackageBuyInfo[0] records
		// the purchase.
		Assert.Equal(count - 1, shop.vPackageDataList.Count);
		Assert.DoesNotContain(shop.vPackageDataList.Values, p => p[0].nPackageNumber == 0);
		Assert.Equal(100, (int)Saved()["Cash"]);
	}

	// A challenge row with a mission pays only once its condition (a normal dungeon's best level) is met.
	[Fact]
	public void Paid_ChallengePackage_MissionRewardWaitsForTheCondition()
	{
		// Package rows are written straight into StoreManager, and the product is bought directly,
		// so the grant runs on these rows alone.
		StoreManager.instance.mPackageStoreData = new List<PackageStoreData> {
			new PackageStoreData { nPackageNumber = 1, nMissionType = 1, nMissionCondition = 10, nGiveType = (int)PackageProductType.MagicStone, nGiveValue = 500 },
			new PackageStoreData { nPackageNumber = 1, nInNumber = 1, nGiveType = (int)PackageProductType.Gold, nGiveValue = 7 } };
		BuyPaid(() => Purchaser.Instance.BuyProduct(P.PACKAGE_CHALLENGE_02));

		Assert.Equal(0, DM.sCash.Value);
		// The gold row has no mission and is paid at once; the mission row pays nothing yet.
		Assert.Equal(7, DM.sGold.Value);
		Assert.True(DM.vPackageBuyInfo[1]);

		// Mission type 1 checks NormalDungeon3's best level against the condition 10; 9 falls
		// short.
		DM.vDungeonDataList[DungeonType.NormalDungeon3].sDungeonBestLevel.Value = 9;
		DM.PackageConditionCheck();
		Assert.Equal(0, DM.sCash.Value);

		DM.vDungeonDataList[DungeonType.NormalDungeon3].sDungeonBestLevel.Value = 10;
		DM.PackageConditionCheck();
		// A second check after the condition is met does not pay again: cash is 500, not 1000.
		DM.PackageConditionCheck();
		Assert.Equal(500, DM.sCash.Value);
	}

	// A new game lists packages 0-20 once each, in number order and each at its own price (the hero
	// packages follow); the ticket package gives each of its rows' dungeon tickets.
	[Fact]
	public void Paid_TicketPackage_FromTheNewGameList_GrantsItsRows()
	{
		ShopPopup shop = OpenShopPackages();
		// The filter keeps packages numbered 20 or below, leaving the hero packages out, and they
		// must read 0 to 20 in order.
		Assert.Equal(Enumerable.Range(0, 21), shop.vPackageDataList.Values.Select(p => p[0].nPackageNumber).Where(n => n <= 20));
		// The first 21 grid cells must show 21 different prices.
		Assert.Equal(21, Enumerable.Range(0, 21).Select(i => PackageCellAt(shop, i).mPaymentLabel.text).Distinct().Count());
		int[] before = { DM.mGoldDungeonTicket.Value, DM.mSpecialTicket.Value, DM.mTreasureDungeonTicket.Value, DM.mWorldDungeonTicket.Value };
		// Cell 16 is package 16 because of the order checked above; it is the ticket package.
		BuyPaid(PackageCellAt(shop, 16).ClickPaymentMoney);

		// Each of the four dungeon ticket counts goes up by 5.
		Assert.Equal(before.Select(t => t + 5), new[] { DM.mGoldDungeonTicket.Value, DM.mSpecialTicket.Value, DM.mTreasureDungeonTicket.Value, DM.mWorldDungeonTicket.Value });
		Assert.True(DM.vPackageBuyInfo[16]);
	}

	[Fact]
	public void Paid_BuffPackage_BuysEachBuffForTheNormalDungeons()
	{
		StoreManager.instance.mPackageStoreData = new List<PackageStoreData> {
			new PackageStoreData { nPackageNumber = 4, nGiveType = (int)PackageProductType.GoldBuff, nGiveValue = 30 },
			new PackageStoreData { nPackageNumber = 4, nInNumber = 1, nGiveType = (int)PackageProductType.GameSpeedBuff, nGiveValue = 60 },
			new PackageStoreData { nPackageNumber = 4, nInNumber = 2, nGiveType = (int)PackageProductType.MagicStone, nGiveValue = 50 } };
		// The rows above replace package 4's data before PACKAGE_BUFF_02 is bought, so the grant
		// follows them.
		BuyPaid(() => Purchaser.Instance.BuyProduct(P.PACKAGE_BUFF_02));

		for (DungeonType d = DungeonType.NormalDungeon1; d <= DungeonType.MagicDungeon; d++)
		{
			// A buff's give value is multiplied by 60 in every normal dungeon's remaining time: 30
			// becomes 1800 and 60 becomes 3600.
			Assert.Equal(30 * 60, DM.vBuffRemainTimeList[d][BuffType.GoldAcc]);
			Assert.Equal(60 * 60, DM.vBuffRemainTimeList[d][BuffType.GameSpeed]);
		}
		// The magic stone row in a buff package counts as bought stones, just like a gem purchase.
		Assert.Equal(50, DM.sCash.Value);
		Assert.Equal(50, DM.sBuyTotalMagicStone.Value);
		Assert.Equal(50, (int)Saved()["Cash"]);
	}

	// What the purchases gave comes back when the game starts again on the same prefs file.
	[Fact]
	public void Paid_Purchases_OutlastARelaunch()
	{
		ShopPopup shop = OpenShopPackages();
		BuyPaid(PackageCellAt(shop, PackageIndex(shop, 0, 0)).ClickPaymentMoney);
		BuyPaid(() => Purchaser.Instance.BuyProduct(P.GEM_DAY_01));
		// The rune inventory is given room first, or the rune package would be refused as full.
		DM.mRuneInventoryPlusCount = 10;
		BuyPaid(PackageCellAt(shop, PackageIndex(shop, 12, (int)PackageProductType.Rune10)).ClickPaymentMoney);
		DateTime daily30 = DM.mLastDateMagicStoneDaily30;
		string[] runes = DM.vRuneInventory.Select(r => r.eRuneType + "/" + r.nRuneReinforce.Value).ToArray();
		// The Rune10 package gives exactly ten runes; type and reinforce level are recorded in
		// order for the comparison after relaunch.
		Assert.Equal(10, runes.Length);

		// The prefs file is read again and a new scene is built, so everything below comes from
		// the save alone.
		PlayerPrefs.Load();
		Scene.Build();
		Assert.True(Engine.RunUntil(Scene.Started, 600));
		DataManager dm = DataManager.instance;
		// PackageInit rebuilds the package list from the loaded data, and the bought package 0
		// must stay out of it.
		StoreManager.instance.PackageInit();
		Assert.DoesNotContain(StoreManager.instance.vPackageDataList.Values, p => p[0].nPackageNumber == 0);
		Assert.Equal(30, dm.sMagicStoneDaily30.Value);
		Assert.Equal(daily30, dm.mLastDateMagicStoneDaily30);
		// The restored rune inventory must match in both content and order.
		Assert.Equal(runes, dm.vRuneInventory.Select(r => r.eRuneType + "/" + r.nRuneReinforce.Value));
	}
}
