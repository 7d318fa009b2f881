/*
 * Wraps an in-app purchase backend in a scene singleton that the rest of the game reaches through
 * Instance. Awake publishes the component, Start creates the Android worker and routes its
 * purchase results to the store manager's delegate, and LateUpdate pumps the worker every frame.
 * Price and BuyProduct forward to the worker once it exists. The nested IAPProductDesc holds one
 * shared table pairing each product enum value with its store code string, for subclasses to
 * translate in both directions.
 */
using UnityEngine;
using Model;
using HDModel;


public partial class Purchaser : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it stays null until this component has awoken; if several instances awake,
    /// the last one to do so wins.
    /// </summary>
    public static Purchaser s_instance = null;

    public static Purchaser Instance {
        get {
            return s_instance;
        }
    }

    /// <summary>
    /// Runs before any Start, so other components can reach Instance from their own Start even
    /// though the worker is only created in this Start.
    /// </summary>
    void Awake() {
        s_instance = this;
    }

    /// <summary>
    /// Signature for reporting a purchase outcome: which product was bought and whether it
    /// succeeded.
    /// </summary>
    public delegate void PurchaseResultDelegator(IAPProduct product, bool succeed);

    void Start() {
        // The worker is created here rather than in Awake, so between Awake and Start Price
        // returns the placeholder and BuyProduct only sets flags.
        m_worker = new PurchaserUnityAndroid();
        // Needs StoreManager.instance to exist by the time this Start runs, since the worker's
        // results are handed to the store's delegate.
        m_worker.SetPurchaseCallback(HDStore.StoreManager.instance.PurchaseDelegator);
    }

    PurchaserWorker m_worker;

    /// <summary>
    /// Polls the worker once per frame, after every Update call has run.
    /// </summary>
    void LateUpdate() {
        if (m_worker != null) {
            m_worker.Update();
        }
    }

    public string Price(IAPProduct item) {
        if (m_worker != null) {
            return m_worker.Price(item);
        }
        // Placeholder text shown while no worker exists yet.
        return "-";
    }

    public void BuyProduct(IAPProduct product) {
        // Both busy flags are raised before the null check, so they are set even when no worker
        // exists and no purchase is started.
        HDStore.StoreManager.instance.m_bNowBuyFlag = true;
		DataManager.instance.misPurchasing = true;
        if (m_worker != null) {
            m_worker.BuyProduct(product);
        }
    }

    /**
     *  Product 코드를 코드화 하기 위한 class 
     */
    public abstract class IAPProductDesc {
        /// <summary>
        /// Shared by all subclasses; holds one pair per product, from enum value to store code
        /// string.
        /// </summary>
        protected static PairSet<IAPProduct, string>    pairSet;

        /// <summary>
        /// Two-way lookup: a product to its code string, and a code string back to its product.
        /// </summary>
        public abstract string GetCode(IAPProduct product);
        public abstract IAPProduct GetCode(string product);

        /// <summary>
        /// A static constructor runs once, before the type is first used, so the table is filled
        /// before any subclass instance exists.
        /// </summary>
        static IAPProductDesc() {
            pairSet = new PairSet<IAPProduct, string>();
            // The entries cover all 49 products but follow a different order from the enum; for
            // example, ITEM_REPAIR_00 comes after the hero packages here.
            pairSet.Add(IAPProduct.GEM_01,                  "ps.gem.01");
            pairSet.Add(IAPProduct.GEM_02,                  "ps.gem.02");
            pairSet.Add(IAPProduct.GEM_03,                  "ps.gem.03");
            pairSet.Add(IAPProduct.GEM_04,                  "ps.gem.04");
            pairSet.Add(IAPProduct.GEM_05,                  "ps.gem.05");
            pairSet.Add(IAPProduct.GEM_06,                  "ps.gem.06");
            pairSet.Add(IAPProduct.GEM_07,                  "ps.gem.07");
            pairSet.Add(IAPProduct.GEM_EVENT_01,            "ps.gem.event.01");
            pairSet.Add(IAPProduct.GEM_EVENT_02,            "ps.gem.event.02");
            pairSet.Add(IAPProduct.GEM_EVENT_03,            "ps.gem.event.03");
            pairSet.Add(IAPProduct.GEM_DAY_01,              "ps.gem.day.01");
            pairSet.Add(IAPProduct.GEM_DAY_02,              "ps.gem.day.02");
            pairSet.Add(IAPProduct.PACKAGE_CHALLENGE_01,    "ps.package.challenge.01");
            pairSet.Add(IAPProduct.PACKAGE_CHALLENGE_02,    "ps.package.challenge.02");
            pairSet.Add(IAPProduct.PACKAGE_CHALLENGE_03,    "ps.package.challenge.03");
            pairSet.Add(IAPProduct.PACKAGE_BUFF_01,         "ps.package.buff.01");
            pairSet.Add(IAPProduct.PACKAGE_BUFF_02,			"ps.package.buff.02");
            pairSet.Add(IAPProduct.PACKAGE_EQUIPMENT_01,    "ps.package.equipment.01");
            pairSet.Add(IAPProduct.PACKAGE_EQUIPMENT_02,    "ps.package.equipment.02");
            pairSet.Add(IAPProduct.PACKAGE_EQUIPMENT_03,    "ps.package.equipment.03");
            pairSet.Add(IAPProduct.PACKAGE_GROW_01,         "ps.package.grow.01");
            pairSet.Add(IAPProduct.PACKAGE_GROW_02,         "ps.package.grow.02");
            pairSet.Add(IAPProduct.PACKAGE_REPAIR_01,       "ps.package.repair.01");
            pairSet.Add(IAPProduct.PACKAGE_REPAIR_02,       "ps.package.repair.02");
            pairSet.Add(IAPProduct.ITEM_GOLD_01,            "ps.item.gold.01");
            pairSet.Add(IAPProduct.ITEM_GOLD_02,            "ps.item.gold.02");
            pairSet.Add(IAPProduct.ITEM_GOLD_03,            "ps.item.gold.03");
            pairSet.Add(IAPProduct.ITEM_REPAIR_01,          "ps.item.repair.01");
            pairSet.Add(IAPProduct.ITEM_REPAIR_02,          "ps.item.repair.02");
            pairSet.Add(IAPProduct.ITEM_REPAIR_03,          "ps.item.repair.03");
            pairSet.Add(IAPProduct.ITEM_AUTOGET_01,         "ps.item.autoget.01");
            pairSet.Add(IAPProduct.ITEM_AUTOGET_02,         "ps.item.autoget.02");
            pairSet.Add(IAPProduct.ITEM_AUTO_ITEM,          "ps.auto.item");
            pairSet.Add(IAPProduct.ITEM_AUTO_ITEM02,        "ps.auto.item02");
            pairSet.Add(IAPProduct.PACKAGE_HERO_01,			"ps.package.hero.01");
            pairSet.Add(IAPProduct.PACKAGE_HERO_02,			"ps.package.hero.02");
            pairSet.Add(IAPProduct.PACKAGE_HERO_03,			"ps.package.hero.03");
            pairSet.Add(IAPProduct.PACKAGE_HERO_04,			"ps.package.hero.04");
            pairSet.Add(IAPProduct.PACKAGE_HERO_MASTER,		"ps.package.hero.master");
            pairSet.Add(IAPProduct.ITEM_REPAIR_00,			"ps.item.repair.00");
            pairSet.Add(IAPProduct.PACKAGE_RUNE_01,			"ps.package.rune.01");
            pairSet.Add(IAPProduct.PACKAGE_RUNE_02,			"ps.package.rune.02");
            pairSet.Add(IAPProduct.PACKAGE_HAMMER_01,       "ps.package.hammer.01");
            pairSet.Add(IAPProduct.PACKAGE_HAMMER_02,       "ps.package.hammer.02");
            pairSet.Add(IAPProduct.PACKAGE_TICKET_01,       "ps.package.ticket.01");
            pairSet.Add(IAPProduct.PACKAGE_DAY_01,          "ps.package.day.01");
            pairSet.Add(IAPProduct.PACKAGE_DAY_02,          "ps.package.day.02");
            pairSet.Add(IAPProduct.PACKAGE_DAY_03,          "ps.package.day.03");
            // Last entry. A new enum member needs a line here too, or it has no store code.
            pairSet.Add(IAPProduct.PACKAGE_NEWBIE_01,       "ps.package.newbie.01");
        }
    }
}
