/*
 * Turns the result of an in-app purchase into in-game rewards, then clears the buying state and
 * saves the game. PurchaseDelegator is the entry point: it switches on the product and either
 * credits currency, tickets, timers and buffs directly, or grants a package. For a package it
 * rebuilds the catalogue with PackageInit, picks the product's rows with PackageLoad and
 * packageSetting, and hands each row to PackageGiveProduct. Almost all state lives on the
 * DataManager singleton, reached both through the cached DM field and through
 * DataManager.instance. After the switch the method always clears the purchase flags, unblocks
 * touch, writes the save and sends a cloud save, whether the purchase succeeded or not.
 */
using System.Collections.Generic;
using UnityEngine;

using HDStruct;
using HDDefine;
using HDPopup;
using HDTextLanguage;
using HDModel;

using System;

namespace HDStore
{
    /// <summary>
    /// MonoBehaviour singleton that handles purchase results; the instance getter makes sure one
    /// exists, and any instance the getter creates survives scene loads.
    /// </summary>
    public class StoreManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for the instance getter; it stays null until the getter first finds or
        /// creates a StoreManager.
        /// </summary>
        private static StoreManager _instance = null;


        /// <summary>
        /// Cached DataManager singleton, set in Awake; the purchase code reads it interchangeably
        /// with DataManager.instance.
        /// </summary>
        public DataManager DM;
        /// <summary>
        /// Only ever cleared here, at the end of PurchaseDelegator; whatever sets it to true marks
        /// a purchase as in progress.
        /// </summary>
        public bool m_bNowBuyFlag = false;
        /// <summary>
        /// When this is true as a purchase result arrives, every popup is closed before any reward
        /// is given, and the flag is reset so it acts only once.
        /// </summary>
        public bool mPackageFlag = false;

        /// <summary>
        /// Rows of the package currently being granted, taken from vPackageDataList by
        /// packageSetting. The purchase code calls PackageLoad only while this is null, so once it
        /// is set the next package purchase reuses it.
        /// </summary>
        public List<PackageStoreData> mPackageStoreData;
        public ItemStoreData mItemStoreData;
        public MagicStoneStoreData mMagicStoneStoreData;


        /// <summary>
        /// Package catalogue rebuilt by PackageInit, keyed 0, 1, 2 and so on in insertion order;
        /// each value is the list of reward rows for one package.
        /// </summary>
        public Dictionary<int, List<PackageStoreData>> vPackageDataList; 

        /// <summary>
        /// Lazy singleton accessor: it reuses the cached instance, otherwise it searches the loaded
        /// scene, and only if that fails creates a new GameObject.
        /// </summary>
        public static StoreManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // FindObjectOfType finds a StoreManager already placed in a scene, so a scene
                    // copy wins over creating a new one.
                    _instance = FindObjectOfType<StoreManager>();

                    if (_instance == null)
                    {
                        // The new container is marked DontDestroyOnLoad, so a manager created by
                        // the getter persists across scene changes; a manager found in a scene is
                        // not given that call here.
                        GameObject container = new GameObject("StoreManager");
                        DontDestroyOnLoad(container);

                        // Unity runs Awake during AddComponent on an active object, so DM is
                        // already filled in by the time the getter returns the new instance.
                        _instance = container.AddComponent<StoreManager>();
                    }
                }

                return _instance;
            }
        }
        void Awake()
        {
            // DM must be set before any purchase callback runs, because nearly every branch of
            // PurchaseDelegator reads through it.
            DM = DataManager.instance;
        }
        void Update()
        {

        }

        /// <summary>
        /// Callback for one finished purchase. On success it grants the product's rewards. On
        /// failure it shows a failure popup. Either way it then runs the shared tail that clears
        /// flags, saves locally and sends a cloud save.
        /// </summary>
        public void PurchaseDelegator(Purchaser.IAPProduct product, bool succeed)
        {
            // Set before anything else, so the purchase is flagged even if a reward branch throws
            // part way through.
            DataManager.instance.mPurchaseFlag = true;

            // Closing every popup here drops any package popup that may still be open, before the
            // reward popups below are stacked with PopupAddType.Overlap.
            if(mPackageFlag == true)
            {
                PopupManager.instance.CloseAllPopup();
                mPackageFlag = false;
            }

            if (succeed)
            {
                // Each case grants the rewards for one product. Products with no case still reach
                // the shared tail below, which saves and clears flags.
                switch (product)
                {
                    case Purchaser.IAPProduct.GEM_01:
                    case Purchaser.IAPProduct.GEM_02:
                    case Purchaser.IAPProduct.GEM_03:
                    case Purchaser.IAPProduct.GEM_04:
                    case Purchaser.IAPProduct.GEM_05:
                    case Purchaser.IAPProduct.GEM_06:
                    case Purchaser.IAPProduct.GEM_07:
                        // The magic stone table row is the product's enum value plus 5, so the
                        // GEM_01 to GEM_07 enum values and the table rows must stay in step. The
                        // same row's nGiveValue is credited, shown in the popup and added to the
                        // lifetime total.
                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData((int)product + 5).nGiveValue);
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData((int)product + 5).nGiveValue), false, PopupAddType.Overlap);
                        DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData((int)product + 5).nGiveValue;
                        break;

                    // Daily magic stone pass: adds 30 to the remaining count, then sets the last
                    // claim date to yesterday so a claim is available today.
                    case Purchaser.IAPProduct.GEM_DAY_01:
                        DataManager.instance.sMagicStoneDaily30.Value += 30;
                        // Backdating by one day makes the Day comparison below differ from
                        // today's. For example, if today is the 15th, the last date becomes the
                        // 14th; the test 14 != 15 passes and the count is at least 30, so the
                        // daily button turns on.
                        DM.mLastDateMagicStoneDaily30 = HDTime.Time.AddDays(-1);

                        // The button stays on if either daily pass still has a count left and has
                        // not been claimed today. The check is skipped when DM.GM is null, for
                        // example when the main game object is not loaded.
                        if ((DM.mLastDateMagicStoneDaily30.Day != HDTime.Time.Day && DM.sMagicStoneDaily30.Value > 0) || (DM.mLastDateMagicStoneDaily150.Day != HDTime.Time.Day && DM.sMagicStoneDaily150.Value > 0))
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetButtonObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetButtonObject.SetActive(false);
                            }
                        }
                        break;
                    // Same as GEM_DAY_01, but for the second daily pass: it also adds 30 to its
                    // own count and backdates its own date, then runs the same shared button
                    // check.
                    case Purchaser.IAPProduct.GEM_DAY_02:
                        DataManager.instance.sMagicStoneDaily150.Value += 30;
                        DM.mLastDateMagicStoneDaily150 = HDTime.Time.AddDays(-1);

                        if ((DM.mLastDateMagicStoneDaily30.Day != HDTime.Time.Day && DM.sMagicStoneDaily30.Value > 0) || (DM.mLastDateMagicStoneDaily150.Day != HDTime.Time.Day && DM.sMagicStoneDaily150.Value > 0))
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetButtonObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetButtonObject.SetActive(false);
                            }
                        }
                        break;

                    // The daily hammer passes follow the same pattern as the daily magic stone
                    // passes: add 30 to this pass's count, backdate its last date by one day, and
                    // then light the hammer claim button if any of the three hammer passes can be
                    // claimed today.
                    case Purchaser.IAPProduct.PACKAGE_DAY_01:
                        DataManager.instance.sDailyHammer4.Value += 30;
                        DM.mLastDatesDailyHammer4 = HDTime.Time.AddDays(-1);

                        if ((DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && DM.sDailyHammer4.Value > 0) || (DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && DM.sDailyHammer5.Value > 0) || (DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && DM.sDailyHammer6.Value > 0))
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(false);
                            }
                        }
                        break;
                    case Purchaser.IAPProduct.PACKAGE_DAY_02:
                        DataManager.instance.sDailyHammer5.Value += 30;
                        DM.mLastDatesDailyHammer5 = HDTime.Time.AddDays(-1);

                        if ((DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && DM.sDailyHammer4.Value > 0) || (DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && DM.sDailyHammer5.Value > 0) || (DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && DM.sDailyHammer6.Value > 0))
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(false);
                            }
                        }
                        break;
                    case Purchaser.IAPProduct.PACKAGE_DAY_03:
                        DataManager.instance.sDailyHammer6.Value += 30;
                        DM.mLastDatesDailyHammer6 = HDTime.Time.AddDays(-1);

                        if ((DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && DM.sDailyHammer4.Value > 0) || (DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && DM.sDailyHammer5.Value > 0) || (DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && DM.sDailyHammer6.Value > 0))
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (DM.GM != null)
                            {
                                DM.GM.DailyGetHammerObject.SetActive(false);
                            }
                        }
                        break;

                    // Event magic stone pack 1 grants table row 0 and records the buy in slot 0 of
                    // vMagicStoneBuyCountList.
                    case Purchaser.IAPProduct.GEM_EVENT_01:

                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData(0).nGiveValue);
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData(0).nGiveValue), false, PopupAddType.Overlap);

                        // Setting the slot to 1 before the shop popups refresh lets the refreshed
                        // magic stone tab see this pack as bought.
                        DataManager.instance.vMagicStoneBuyCountList[0] = 1;

                        // The shop and magic stone shop popups are refreshed only if they are
                        // open; GetPopup returns null otherwise and the refresh is skipped.
                        var shopPopup = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                        if (shopPopup != null)
                        {
                            shopPopup.ClickMagicStone();
                        }

                        // MagicStoneInitialize rebuilds the magic stone shop list so it reflects
                        // the buy count just written.
                        var magicstonepopup = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                        if (magicstonepopup != null)
                        {
                            magicstonepopup.MagicStoneInitialize();
                        }

                        DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData(0).nGiveValue;
                        break;

                    case Purchaser.IAPProduct.GEM_EVENT_02:

                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData(1).nGiveValue);
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData(1).nGiveValue), false, PopupAddType.Overlap);

                        DataManager.instance.vMagicStoneBuyCountList[1] = 1;
                        shopPopup = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                        if (shopPopup != null)
                        {
                            shopPopup.ClickMagicStone();
                        }

                        magicstonepopup = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                        if(magicstonepopup!=null)
                        {
                            magicstonepopup.MagicStoneInitialize();
                        }

                         DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData(1).nGiveValue;
                        break;

                    case Purchaser.IAPProduct.GEM_EVENT_03:
                        // Event pack 3 alternates on its buy count. With a count of 1 it gives
                        // Common.Event3RewardValue and sets the count to 2. With any other count
                        // (0 at first, or 2 after a second buy) it gives table row 2 and sets the
                        // count to 1. So the sequence of buys gives row 2, then the event value,
                        // then row 2 again.
                        if (DataManager.instance.vMagicStoneBuyCountList[2] == 1)
                        {
                            DataManager.instance.addCash(Common.Event3RewardValue);
                            PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyMagicStoneText"), Common.Event3RewardValue), false, PopupAddType.Overlap);

                            // The count moves to 2 before the popups refresh, so the shop shows
                            // the pack in its second-buy state.
                            DataManager.instance.vMagicStoneBuyCountList[2] = 2;
                            shopPopup = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                            if (shopPopup != null)
                            {
                                shopPopup.ClickMagicStone();
                            }
                            magicstonepopup = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                            if (magicstonepopup != null)
                            {
                                magicstonepopup.MagicStoneInitialize();
                            }

                            DataManager.instance.sBuyTotalMagicStone.Value += Common.Event3RewardValue;

                            // After the second-tier grant, a notice is pushed to the server
                            // channel through Model.Slack; the message text is fixed.
                            Model.Slack slackEvent = new Model.Slack();
                            slackEvent.addParam("email", "Good Boy");
                            slackEvent.Push(Model.Slack.Channel.Server, "마법석 패키지3_2 를 구매했습니다.");
                        }
                        else
                        {
                            // First-tier grant: table row 2 is credited, shown and counted, and
                            // the buy count becomes 1 so that the next purchase takes the other
                            // branch.
                            DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData(2).nGiveValue);
                            PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData(2).nGiveValue), false, PopupAddType.Overlap);

                            DataManager.instance.vMagicStoneBuyCountList[2] = 1;
                            shopPopup = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                            if (shopPopup != null)
                            {
                                shopPopup.ClickMagicStone();
                            }
                            magicstonepopup = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                            if (magicstonepopup != null)
                            {
                                magicstonepopup.MagicStoneInitialize();
                            }

                            DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData(2).nGiveValue;
                        }
                        break;


                    // Gold packs use item store rows 0 to 2; the popup is created first and the
                    // gold is added after it.
                    case Purchaser.IAPProduct.ITEM_GOLD_01:
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), DM.mItemStoreData.GetData(0).nGiveValue), false, PopupAddType.Overlap);
                        DataManager.instance.addGold(DM.mItemStoreData.GetData(0).nGiveValue);
                        break;
                    case Purchaser.IAPProduct.ITEM_GOLD_02:
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), DM.mItemStoreData.GetData(1).nGiveValue), false, PopupAddType.Overlap);
                        DataManager.instance.addGold(DM.mItemStoreData.GetData(1).nGiveValue);
                        break;
                    case Purchaser.IAPProduct.ITEM_GOLD_03:
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), DM.mItemStoreData.GetData(2).nGiveValue), false, PopupAddType.Overlap);
                        DataManager.instance.addGold(DM.mItemStoreData.GetData(2).nGiveValue);
                        break;
                    // The permanent auto-repair product sets a flag instead of adding tickets,
                    // then refreshes the visible dungeon's UI and closes the event banner if it is
                    // open.
                    case Purchaser.IAPProduct.ITEM_REPAIR_00:
                        DataManager.instance.InfiniteAutoRepairFlag = true;

                        // The refresh runs only if the dungeon being viewed has an object in
                        // mDungeonObjectList, so the town view and unloaded dungeons are skipped
                        // without error.
                        if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                        {
                            DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                        }

                        var bannerpopup = PopupManager.instance.GetPopup<EventBannerPopup>(PopupType.EventBannerPopup);
                        if (bannerpopup != null)
                        {
                            bannerpopup.ClosePopup();
                        }
                        break;
                    case Purchaser.IAPProduct.ITEM_REPAIR_01:
                        // The repair ticket packs add 20, 60 or 200 tickets, then refresh the
                        // visible dungeon so the new count shows.
                        DataManager.instance.sAutoRepairTicket.Value += 20;

                        if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                        {
                            DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                        }
                        break;
                    case Purchaser.IAPProduct.ITEM_REPAIR_02:
                        DataManager.instance.sAutoRepairTicket.Value += 60;

                        if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                        {
                            DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                        }
                        break;
                    case Purchaser.IAPProduct.ITEM_REPAIR_03:
                        DataManager.instance.sAutoRepairTicket.Value += 200;
                        if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                        {
                            DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                        }
                        break;
                    // Grants the auto-get-box buff for Common.ItemAutoGetTime to each of the five
                    // named dungeons, one BuyBuff call per dungeon.
                    case Purchaser.IAPProduct.ITEM_AUTOGET_01:

                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.AutoGetBox, Common.ItemAutoGetTime);
                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.AutoGetBox, Common.ItemAutoGetTime);
                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.AutoGetBox, Common.ItemAutoGetTime);
                        DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.AutoGetBox, Common.ItemAutoGetTime);
                        DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.AutoGetBox, Common.ItemAutoGetTime);
                        break;

                    case Purchaser.IAPProduct.ITEM_AUTOGET_02:

                        // Same five dungeons as ITEM_AUTOGET_01, but the duration is ten times
                        // Common.ItemAutoGetTime.
                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.AutoGetBox, Common.ItemAutoGetTime * 10);
                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.AutoGetBox, Common.ItemAutoGetTime * 10);
                        DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.AutoGetBox, Common.ItemAutoGetTime * 10);
                        DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.AutoGetBox, Common.ItemAutoGetTime * 10);
                        DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.AutoGetBox, Common.ItemAutoGetTime * 10);
                        break;

                    // Turns on item management and adds Common.ItemManageTime3 to the remaining
                    // time; the second product adds Common.ItemManageTime4. The item manage popup
                    // is refreshed only if it is open.
                    case Purchaser.IAPProduct.ITEM_AUTO_ITEM:
                        DM.ItemManageUseFlag = true;
                        DM.ItemManageRemainingLongTime.Value += Common.ItemManageTime3;

                        var itemmanage = PopupManager.instance.GetPopup<ItemManagePopup>(PopupType.ItemManagePopup);
                        if (itemmanage != null)
                        {
                            itemmanage.Refresh();
                        }
                        
                        break;

                    case Purchaser.IAPProduct.ITEM_AUTO_ITEM02:
                        DM.ItemManageUseFlag = true;
                        DM.ItemManageRemainingLongTime.Value += Common.ItemManageTime4;

                        var itemmanage2 = PopupManager.instance.GetPopup<ItemManagePopup>(PopupType.ItemManagePopup);
                        if (itemmanage2 != null)
                        {
                            itemmanage2.Refresh();
                        }
                        break;
                    // Challenge packages differ from the other packages: some rows are rewards
                    // locked behind a mission condition rather than given now.
                    case Purchaser.IAPProduct.PACKAGE_CHALLENGE_01:
                    case Purchaser.IAPProduct.PACKAGE_CHALLENGE_02:
                    case Purchaser.IAPProduct.PACKAGE_CHALLENGE_03:

                        // The catalogue is rebuilt first so that PackageLoad searches the current
                        // list of available packages.
                        PackageInit();

                        // Package rows are looked up only while mPackageStoreData is null. The
                        // product's package number is mapped by PackageLoad, and packageSetting
                        // leaves the field unchanged when no catalogue entry has that number.
                        if (mPackageStoreData == null)
                        {
                            PackageLoad(product);
                        }

                        if (mPackageStoreData != null)
                        {
                            for (int i = 0; i < mPackageStoreData.Count; i++)
                            {
                                // A row with nMissionType 0 is granted at once. Any other value
                                // registers a pending condition whose type is nMissionType minus
                                // 1. For example, nMissionType 3 becomes PackageConditionType
                                // value 2, with the row's nMissionCondition as the target and
                                // nGiveValue as a cash reward.
                                if (mPackageStoreData[i].nMissionType != 0)
                                {
                                    DataManager.instance.addPackageCondition((PackageConditionType)(mPackageStoreData[i].nMissionType - 1), mPackageStoreData[i].nMissionCondition, RewardType.Cash, mPackageStoreData[i].nGiveValue);
                                }
                                else
                                {
                                    PackageGiveProduct(mPackageStoreData[i].nGiveType, mPackageStoreData[i].nGiveValue);
                                }
                            }
                        }

                        // The purchase is recorded under the first row's nPackageNumber, but only
                        // if that key already exists in vPackageBuyInfo; this dictionary is not
                        // given new keys here.
                        if (DataManager.instance.vPackageBuyInfo.ContainsKey(mPackageStoreData[0].nPackageNumber))
                        {
                            DataManager.instance.vPackageBuyInfo[mPackageStoreData[0].nPackageNumber] = true;
                        }

                        // Runs after the conditions are added, so any condition that is already
                        // met can be checked immediately.
                        DataManager.instance.PackageConditionCheck();

                        // The dungeon UI is refreshed only when a dungeon view is open (not the
                        // town), and only for dungeon enum values below 5.
                        if (DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon) && DM.mTownView == false && (int)DM.mNowViewDungeon < 5)
                        {
                            DM.mDungeonObjectList[DM.mNowViewDungeon].CommonUIRefresh();
                        }

                        // The confirmation popup shows the give value of the package's first row
                        // only.
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("PackageConditionReward2Text"), mPackageStoreData[0].nGiveValue), false, PopupAddType.Overlap);

                        // An open shop popup is moved to its package tab, so the bought package
                        // appears with its new state.
                        if (PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup) != null)
                        {
                            PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup).ClickPackage();
                        }
                        break;
                    case Purchaser.IAPProduct.PACKAGE_BUFF_01:
                    case Purchaser.IAPProduct.PACKAGE_BUFF_02:
                    case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_01:
                    case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_02:
                    case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_03:
                    case Purchaser.IAPProduct.PACKAGE_GROW_01:
                    case Purchaser.IAPProduct.PACKAGE_GROW_02:
                    case Purchaser.IAPProduct.PACKAGE_REPAIR_01:
                    case Purchaser.IAPProduct.PACKAGE_REPAIR_02:
                    case Purchaser.IAPProduct.PACKAGE_RUNE_01:
                    case Purchaser.IAPProduct.PACKAGE_RUNE_02:
                    case Purchaser.IAPProduct.PACKAGE_HAMMER_01:
                    case Purchaser.IAPProduct.PACKAGE_HAMMER_02:
                    case Purchaser.IAPProduct.PACKAGE_TICKET_01:
                    case Purchaser.IAPProduct.PACKAGE_NEWBIE_01:
                    case Purchaser.IAPProduct.PACKAGE_HERO_MASTER:
                    case Purchaser.IAPProduct.PACKAGE_HERO_04:
                    case Purchaser.IAPProduct.PACKAGE_HERO_03:
                    case Purchaser.IAPProduct.PACKAGE_HERO_02:
                    case Purchaser.IAPProduct.PACKAGE_HERO_01:
                        // Plain packages go through the same rebuild-and-load path as challenge
                        // packages, but every row is granted immediately with no mission
                        // conditions.
                        PackageInit();

                        if (mPackageStoreData == null)
                        {
                            PackageLoad(product);
                        }

                        if (mPackageStoreData != null)
                        {
                            for (int i = 0; i < mPackageStoreData.Count; i++)
                            {
                                // Each row is handed to PackageGiveProduct, which switches on
                                // nGiveType; a value with no matching case grants nothing.
                                PackageGiveProduct(mPackageStoreData[i].nGiveType, mPackageStoreData[i].nGiveValue);
                            }

                            // As with challenge packages, the bought flag is set only for a
                            // package number that already has a key in vPackageBuyInfo.
                            if (DataManager.instance.vPackageBuyInfo.ContainsKey(mPackageStoreData[0].nPackageNumber))
                            {
                                DataManager.instance.vPackageBuyInfo[mPackageStoreData[0].nPackageNumber] = true;
                            }

                            if (PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup) != null)
                            {
                                PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup).ClickPackage();
                            }

                            // Closing the event banner covers the case where the purchase was
                            // started from the banner.
                            var bannerpopup1 = PopupManager.instance.GetPopup<EventBannerPopup>(PopupType.EventBannerPopup);
                            if (bannerpopup1 != null)
                            {
                                bannerpopup1.ClosePopup();
                            }
                        }
                        break;
                }
            }
            else
            {
                // A failed purchase only shows this popup; the shared tail below still runs.
                PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("Popup_StorePurchaseFailedText"), false, PopupAddType.Overlap);
            }

            // This toast is created on both the success and the failure path.
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_CashBuyComplete"), false);

            // From here on the purchase state is unwound: the ad flag, the touch block and the
            // buying flags are all reset, so the UI accepts input again.
            DataManager.instance.mAdPlayFlag = false;

            DataManager.instance.TouchBlock(false, false);
            m_bNowBuyFlag = false;
            // The local save is written before the cloud request. The request then reads the
            // base64 string stored under the SaveData key in PlayerPrefs and sends the decoded
            // bytes.
            DataManager.instance.SaveDataFile();
            CloudSaveManager.SaveRequest(System.Convert.FromBase64String(PlayerPrefs.GetString("SaveData")));



            // The store-buying flag is cleared only after the save calls return.
            DataManager.instance.mStoreBuyingFlag = false;

            // The gamble tab of an open shop popup is refreshed last, after every reward and flag
            // change is in place.
            var shopPopup1 = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
            if (shopPopup1 != null)
            {
                shopPopup1.GambleTabRefresh();
            }

            // misPurchasing is cleared as the very last step.
            DataManager.instance.misPurchasing = false;
        }

        /// <summary>
        /// Grants one package row. productType is cast to PackageProductType, and value is an
        /// amount, a duration in minutes for buffs, or a hero job index, depending on the type.
        /// </summary>
        private void PackageGiveProduct(int productType, int value)
        {
            switch ((PackageProductType)productType)
            {
                case PackageProductType.MagicStone:
                    DataManager.instance.addCash(value);
                    DataManager.instance.sBuyTotalMagicStone.Value += value;
                    break;
                case PackageProductType.Gold:
                    DataManager.instance.addGold(value);
                    break;
                // Each buff type loops over DungeonType values 0 to 4, so the buff goes to the
                // first five dungeon types.
                case PackageProductType.GoldBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        // The duration passed to BuyBuff is value times 60. For example, a row
                        // value of 30 becomes 1800.
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.GoldAcc, value * 60);
                    }
                    break;
                case PackageProductType.PartyExpBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.PartyExpAcc, value * 60);
                    }
                    break;
                case PackageProductType.AutoSkillBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AutoSkill, value * 60);
                    }
                    break;
                case PackageProductType.AutoGetBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AutoGetBox, value * 60);
                    }
                    break;
                case PackageProductType.AttUpBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AttUp, value * 60);
                    }
                    break;
                case PackageProductType.GameSpeedBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.GameSpeed, value * 60);
                    }
                    break;
                case PackageProductType.Gamble1:
                    DataManager.instance.addGambleTicket(ItemGambleType.Normal, value);
                    break;
                case PackageProductType.Gamble2:
                    DataManager.instance.addGambleTicket(ItemGambleType.Best, value);
                    break;
                // Define1 to Define6 each add value to one slot of sGambleDefines (slots 0 to 5),
                // then call GM.MainTabNotiCheck. That call needs DataManager.instance.GM to be
                // set.
                case PackageProductType.Define1:
                    DataManager.instance.sGambleDefines[0] += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.Define2:
                    DataManager.instance.sGambleDefines[1] += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.Define3:
                    DataManager.instance.sGambleDefines[2] += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.Define4:
                    DataManager.instance.sGambleDefines[3] += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.Define5:
                    DataManager.instance.sGambleDefines[4] += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.Define6:
                    DataManager.instance.sGambleDefines[5].Value += value;
                    DataManager.instance.GM.MainTabNotiCheck();
                    break;
                case PackageProductType.SpecialDungeonTicket:
                    // Each dungeon ticket type calls AddTicket with the amount and the matching
                    // SelectDungeonType.
                    DataManager.instance.AddTicket(value, SelectDungeonType.SpecialDungeon);
                    break;
                // Repair kits add to the shared auto-repair ticket count, then refresh dungeon
                // types 0 to 4. The dictionary indexer needs all five entries to exist in
                // mDungeonObjectList.
                case PackageProductType.RepairKit:
                    DataManager.instance.sAutoRepairTicket.Value += value;

                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.mDungeonObjectList[(DungeonType)i].RepairRefresh();
                    }
                    break;
                // value is the number of runes: each pass buys one rune with argument 9, adds it,
                // updates the reinforce and get achievements, and synchronises the rune items.
                case PackageProductType.Rune10:
                    for (int i = 0; i < value; i++)
                    {
                        // The achievement count is the new rune's reinforce level plus one. For
                        // example, a rune at reinforce 2 adds 3 directly.
                        var item = DM.BuyRuneItem(9, false);

                        DataManager.instance.AddRuneItem(item);

                        DM.AddAchievementCountDirect(AchievementType.RuneReinforce, item.nRuneReinforce.Value + 1);
                        DM.AddAchievementCount(AchievementType.RuneGet, 1);
                        DM.SynchronizationRuneItem();
                    }
                    break;
                case PackageProductType.BestRune:
                    DataManager.instance.sBestRuneGamble.Value += value;
                    break;
                case PackageProductType.Hammer6:
                    DataManager.instance.sReinforceHammer6.Value += value;
                    break;
                case PackageProductType.GoldDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.GoldDungeon);
                    break;
                case PackageProductType.TreasureDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.TreasureDungeon);
                    break;
                case PackageProductType.WorldDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.WorldDungeon);

                    // WorldTicketLabel is read through DM.GM without a null check on GM; only the
                    // label itself is checked. The text has the form current / maximum, for
                    // example "3 / 5".
                    if (DM.GM.WorldTicketLabel != null)
                    {
                        DM.GM.WorldTicketLabel.text = string.Format("{0} / {1}", DM.mWorldDungeonTicket.Value, Common.WorldTicketMax);
                    }
                    break;
                case PackageProductType.Hammer5:
                    DataManager.instance.sReinforceHammer5.Value += value;
                    break;

                // The hero cases all do the same steps for job index value. They mark the job
                // tutorial complete, open the job, set its reinforce to 4, remove the matching
                // backup entry, refresh job abilities and push a notice. They differ only in the
                // notice text.
                case PackageProductType.HeroMaster:
                    // The main tutorial progress index is set to 65 only when the town tutorial is
                    // also complete.
                    DM.mTutorialJobCompleteFlag = true;
                    if(DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }


                    // vHeroJobList is indexed directly by the row's value, which PackageInit
                    // filled from the job's nIndex.
                    HeroJobInfo packageHeroInfo = DataManager.instance.vHeroJobList[value];

                    packageHeroInfo.bIsOpened = true;
                    // Reinforce 4 is the cap PackageInit checks for: jobs at 4 or above no longer
                    // get a hero package in the catalogue.
                    packageHeroInfo.nReinforce = 4;

                    // The backup list holds hero package numbers, each equal to the job index plus
                    // 20. The first match is removed, and the loop stops at once, which keeps the
                    // index valid after the removal.
                    for (int i =0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if(DM.vPackageHeroBuyBackupList[i] == value + 20) // 영웅 패키지 번호 = 직업 번호 + 20
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }

                    // Job abilities are recalculated after the job is opened and its reinforce is
                    // raised, so that the new stats take effect.
                    DataManager.instance.JobAbilityRefresh(0, true);

                    // The job's display name is read from the job data table and then run through
                    // TextManager, to build the notice message.
                    var heroinfo5 = DataManager.instance.mHeroJobData.GetData(value);

                    Model.Slack slack5 = new Model.Slack();
                    slack5.addParam("email", "Good Boy");
                    slack5.Push(Model.Slack.Channel.Server, TextManager.instance.GetText(heroinfo5.mJobName) + "를 미보유 상태에서 구매하였습니다");
                    break;
                // Same steps as HeroMaster; only the notice message differs.
                case PackageProductType.Hero1:
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo packageHeroInfo1 = DataManager.instance.vHeroJobList[value];

                    packageHeroInfo1.bIsOpened = true;
                    packageHeroInfo1.nReinforce = 4;

                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value + 20)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }

                    DataManager.instance.JobAbilityRefresh(0, true);

                    var heroinfo1 = DataManager.instance.mHeroJobData.GetData(value);

                    Model.Slack slack4 = new Model.Slack();
                    slack4.addParam("email", "Good Boy");
                    slack4.Push(Model.Slack.Channel.Server, TextManager.instance.GetText(heroinfo1.mJobName) + "를 1성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero2:
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo packageHeroInfo2 = DataManager.instance.vHeroJobList[value];

                    packageHeroInfo2.bIsOpened = true;
                    packageHeroInfo2.nReinforce = 4;

                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value + 20)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }

                    DataManager.instance.JobAbilityRefresh(0, true);

                    var heroinfo2 = DataManager.instance.mHeroJobData.GetData(value);

                    Model.Slack slack1 = new Model.Slack();
                    slack1.addParam("email", "Good Boy");
                    slack1.Push(Model.Slack.Channel.Server, TextManager.instance.GetText(heroinfo2.mJobName) + "를 2성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero3:
                    DM.mTutorialJobCompleteFlag = true;
                    // In this case the tutorial progress index is set to 65 without checking
                    // mTutorialTownCompleteFlag.
                    DM.mTutorialMainProgressIndex = 65;

                    HeroJobInfo packageHeroInfo3 = DataManager.instance.vHeroJobList[value];

                    packageHeroInfo3.bIsOpened = true;
                    packageHeroInfo3.nReinforce = 4;

                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value + 20)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }

                    DataManager.instance.JobAbilityRefresh(0, true);

                    var heroinfo3 = DataManager.instance.mHeroJobData.GetData(value);

                    Model.Slack slack6 = new Model.Slack();
                    slack6.addParam("email", "Good Boy");
                    slack6.Push(Model.Slack.Channel.Server, TextManager.instance.GetText(heroinfo3.mJobName) + "를 3성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero4:
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo packageHeroInfo4 = DataManager.instance.vHeroJobList[value];

                    packageHeroInfo4.bIsOpened = true;
                    packageHeroInfo4.nReinforce = 4;

                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value + 20)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }

                    DataManager.instance.JobAbilityRefresh(0, true);

                    var heroinfo4 = DataManager.instance.mHeroJobData.GetData(value);

                    Model.Slack slack7 = new Model.Slack();
                    slack7.addParam("email", "Good Boy");
                    slack7.Push(Model.Slack.Channel.Server, TextManager.instance.GetText(heroinfo4.mJobName) + "를 4성에서 구매하였습니다");
                    break;
            }
        }

        private void PakageBuy(int ProductIndex, bool FullLevelUp = false)
        {

        }

        /// <summary>
        /// Rebuilds vPackageDataList from scratch. It adds the table packages first, then one
        /// generated hero package for each job that is still below reinforce 4, plus one for each
        /// job at index 24 or above that is not yet opened. Keys run from 0 upward in the order the
        /// packages are added.
        /// </summary>
        public void PackageInit()
        {
            if (vPackageDataList == null)
            {
                vPackageDataList = new Dictionary<int, List<PackageStoreData>>();
            }

            // The list is cleared on every call, so each key matches its position, which
            // packageSetting relies on when it loops from 0 to Count minus 1.
            vPackageDataList.Clear();

            // Each element of the original data is one package's list of rows; only the first
            // row's nProductType decides whether the package is listed.
            var temppackagedata = DM.mPackageStoreData.GetOriginalData();

            for (int i = 0; i < temppackagedata.Count; i++)
            {
                // A type-0 package is listed only while vPackageBuyInfo at its table position is
                // false. A type-1 package is always listed. Packages of any other type are left
                // out.
                if (temppackagedata[i][0].nProductType == 0 && DM.vPackageBuyInfo[i] == false)
                {
                    vPackageDataList.Add(vPackageDataList.Count, temppackagedata[i]);
                }
                else if (temppackagedata[i][0].nProductType == 1)
                {
                    vPackageDataList.Add(vPackageDataList.Count, temppackagedata[i]);
                }
            }

            // Job index 0 is skipped; generated hero packages start from job 1.
            for (int i = 1; i < DM.vHeroJobList.Count; i++)
            {
                var jobinfo = DM.vHeroJobList[i];
                var jobdata = DM.mHeroJobData.GetData(i);

                // A job below reinforce 4 gets a one-row package. Its package number is 20 plus
                // the job index, the same numbering the backup list and the removal in
                // PackageGiveProduct use.
                if (jobinfo.nReinforce < 4)
                {
                    PackageStoreData tempData;
                    tempData = new PackageStoreData();

                    tempData.nPackageNumber = 20 + i;
                    tempData.nInNumber = 0;
                    tempData.nProductType = 1;
                    tempData.strTitle = "PacakgeStore_HeroTitle";
                    // An opened job is offered the next reinforce level, and an unopened job is
                    // offered level 0. For example, an opened job at reinforce 2 gets the text for
                    // level 3.
                    tempData.strComment = jobinfo.bIsOpened ? GetHeroPackageComment(jobinfo.nReinforce + 1, TextManager.instance.GetText(jobdata.mJobName)) : GetHeroPackageComment(0, TextManager.instance.GetText(jobdata.mJobName));

                    tempData.nMissionType = 0;
                    tempData.nMissionCondition = 0;
                    // Give type 24 is used for an unopened job. An opened job gets 24 plus
                    // reinforce plus 1, so an opened job at reinforce 2 gets give type 27.
                    // PackageGiveProduct casts this number to PackageProductType.
                    tempData.nGiveType = jobinfo.bIsOpened ? 24 + jobinfo.nReinforce + 1 : 24;
                    tempData.nGiveValue = jobinfo.nIndex;

                    var temppackagedatalist = new List<PackageStoreData>();
                    temppackagedatalist.Add(tempData);

                    vPackageDataList.Add(vPackageDataList.Count, temppackagedatalist);
                }

                // Jobs at index 24 or above that are not opened get a package with give type 24.
                // If such a job is also below reinforce 4, it now has two entries with the same
                // package number, and packageSetting keeps the later one.
                if (i >= 24 && jobinfo.bIsOpened == false)
                {
                    PackageStoreData tempData;
                    tempData = new PackageStoreData();

                    tempData.nPackageNumber = 20 + i;
                    tempData.nInNumber = 0;
                    tempData.nProductType = 1;
                    tempData.strTitle = "PacakgeStore_HeroTitle";
                    tempData.strComment = jobinfo.bIsOpened ? GetHeroPackageComment(jobinfo.nReinforce + 1, TextManager.instance.GetText(jobdata.mJobName)) : GetHeroPackageComment(0, TextManager.instance.GetText(jobdata.mJobName));

                    tempData.nMissionType = 0;
                    tempData.nMissionCondition = 0;
                    tempData.nGiveType = 24;
                    tempData.nGiveValue = jobinfo.nIndex;

                    var temppackagedatalist = new List<PackageStoreData>();
                    temppackagedatalist.Add(tempData);

                    vPackageDataList.Add(vPackageDataList.Count, temppackagedatalist); 
                }

                // JobInitialize runs once for every job index in the loop, after that job's
                // entries have been added.
                DataManager.instance.JobInitialize();
            }
        }

        /// <summary>
        /// Builds the hero package description from the reinforce level, 0 to 4, and the job name.
        /// Any other level returns an empty string.
        /// </summary>
        private string GetHeroPackageComment(int reinforce, string name)
        {
            switch (reinforce)
            {
                case 0:
                    return string.Format(TextManager.instance.GetText("PacakgeStore_Hero0_5"), name);
                case 1:
                    return string.Format(TextManager.instance.GetText("PacakgeStore_Hero1_5"), name);
                case 2:
                    return string.Format(TextManager.instance.GetText("PacakgeStore_Hero2_5"), name);
                case 3:
                    return string.Format(TextManager.instance.GetText("PacakgeStore_Hero3_5"), name);
                case 4:
                    return string.Format(TextManager.instance.GetText("PacakgeStore_Hero4_5"), name);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Linear search of vPackageDataList by the first row's package number. The last match
        /// wins, and if nothing matches, mPackageStoreData keeps its previous value.
        /// </summary>
        private void packageSetting(int index)
        {
            for (int i = 0; i < vPackageDataList.Count; i++)
            {
                if (vPackageDataList[i][0].nPackageNumber == index)
                {
                    mPackageStoreData = vPackageDataList[i];
                }
            }
        }

        /// <summary>
        /// Maps a product to the package number it grants: the challenge, buff, equipment, grow,
        /// repair, rune, hammer, ticket, newbie and daily products map to 0 to 20.
        /// </summary>
        private void PackageLoad(Purchaser.IAPProduct product)
        {
            switch (product)
            {
                case Purchaser.IAPProduct.PACKAGE_CHALLENGE_01:
                    packageSetting(0);
                    break;
                case Purchaser.IAPProduct.PACKAGE_CHALLENGE_02:
                    packageSetting(1);
                    break;
                case Purchaser.IAPProduct.PACKAGE_CHALLENGE_03:
                    packageSetting(2);
                    break;
                case Purchaser.IAPProduct.PACKAGE_BUFF_01:
                    packageSetting(3);
                    break;
                case Purchaser.IAPProduct.PACKAGE_BUFF_02:
                    packageSetting(4);
                    break;
                case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_01:
                    packageSetting(5);
                    break;
                case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_02:
                    packageSetting(6);
                    break;
                case Purchaser.IAPProduct.PACKAGE_EQUIPMENT_03:
                    packageSetting(7);
                    break;
                case Purchaser.IAPProduct.PACKAGE_GROW_01:
                    packageSetting(8);
                    break;
                case Purchaser.IAPProduct.PACKAGE_GROW_02:
                    packageSetting(9);
                    break;
                case Purchaser.IAPProduct.PACKAGE_REPAIR_01:
                    packageSetting(10);
                    break;
                case Purchaser.IAPProduct.PACKAGE_REPAIR_02:
                    packageSetting(11);
                    break;
                case Purchaser.IAPProduct.PACKAGE_RUNE_01:
                    packageSetting(12);
                    break;
                case Purchaser.IAPProduct.PACKAGE_RUNE_02:
                    packageSetting(13);
                    break;
                case Purchaser.IAPProduct.PACKAGE_HAMMER_01:
                    packageSetting(14);
                    break;
                case Purchaser.IAPProduct.PACKAGE_HAMMER_02:
                    packageSetting(15);
                    break;
                case Purchaser.IAPProduct.PACKAGE_TICKET_01:
                    packageSetting(16);
                    break;
                case Purchaser.IAPProduct.PACKAGE_NEWBIE_01:
                    packageSetting(17);
                    break;
                case Purchaser.IAPProduct.PACKAGE_DAY_01:
                    packageSetting(18);
                    break;
                case Purchaser.IAPProduct.PACKAGE_DAY_02:
                    packageSetting(19);
                    break;
                case Purchaser.IAPProduct.PACKAGE_DAY_03:
                    packageSetting(20);
                    break;
                default:
                    // Every product without a case here, including the hero packages, takes the
                    // first pending entry of vPackageHeroBuyBackupList as its package number. If
                    // that list is empty, nothing is selected.
                    if (DM.vPackageHeroBuyBackupList.Count > 0)
                    {
                        packageSetting(DM.vPackageHeroBuyBackupList[0]);
                    }
                    break;
            }
        }
    }
}
