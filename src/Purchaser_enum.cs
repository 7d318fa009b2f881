/*
 * Lists every purchasable product as an enum nested in Purchaser, ending with a count sentinel.
 */
using UnityEngine;

public partial class Purchaser : MonoBehaviour {
    /// <summary>
    /// Values are implicit, from GEM_01 = 0 up to PACKAGE_HERO_01 = 48, so inserting a member
    /// renumbers every member after it.
    /// </summary>
    public enum IAPProduct  {
        GEM_01,
        GEM_02,
        GEM_03,
        GEM_04,
        GEM_05,
        GEM_06,
        GEM_07,
        GEM_EVENT_01,
        GEM_EVENT_02,
        GEM_EVENT_03,
        GEM_DAY_01,
        GEM_DAY_02,
        PACKAGE_CHALLENGE_01,			//!< 챌린지 이용권
        PACKAGE_CHALLENGE_02,			//!< 챌린지 이용권
        PACKAGE_CHALLENGE_03,			//!< 챌린지 이용권
        PACKAGE_BUFF_01,				//!< 버프 패키지
        PACKAGE_BUFF_02,				//!< 버프 패키지
        PACKAGE_EQUIPMENT_01,			//!< 장비 패키지
        PACKAGE_EQUIPMENT_02,			//!< 장비 패키지
        PACKAGE_EQUIPMENT_03,			//!< 장비 패키지
        PACKAGE_GROW_01,
        PACKAGE_GROW_02,
        PACKAGE_REPAIR_01,
        PACKAGE_REPAIR_02,
        ITEM_GOLD_01,
        ITEM_GOLD_02,
        ITEM_GOLD_03,
        ITEM_REPAIR_00,
        ITEM_REPAIR_01,
        ITEM_REPAIR_02,
        ITEM_REPAIR_03,
        ITEM_AUTOGET_01,
        ITEM_AUTOGET_02,
        ITEM_AUTO_ITEM,
        ITEM_AUTO_ITEM02,
        PACKAGE_RUNE_01,                //!< 룬 패키지
        PACKAGE_RUNE_02,                //!< 룬 패키지
        PACKAGE_HAMMER_01,				//!< 해머 패키지
        PACKAGE_HAMMER_02,				//!< 해머 패키지
        PACKAGE_TICKET_01,
        PACKAGE_DAY_01,
        PACKAGE_DAY_02,
        PACKAGE_DAY_03,
        PACKAGE_NEWBIE_01,              //!< 초보자 패키지
        /// <summary>
        /// The hero packages are declared in reverse, so PACKAGE_HERO_04 is 45 and PACKAGE_HERO_01
        /// gets the highest value, 48.
        /// </summary>
        PACKAGE_HERO_MASTER,            //!< 히어로 마스터
        PACKAGE_HERO_04,
        PACKAGE_HERO_03,
        PACKAGE_HERO_02,
        PACKAGE_HERO_01,
        /// <summary>
        /// Equals 49, the number of real products, because it follows the last one; it has no entry
        /// in IAPProductDesc's table.
        /// </summary>
        NUMBER_OF_PRODUCTS
    }
}
