/*
 * Fills one shop entry for a package group and starts its in-app purchase when it is tapped. Init
 * takes a list of package store entries from the parent ShopPopup by index and shows the first
 * entry's title. It joins every entry's comment and picks either the plain comment layout or the
 * hero layout, which adds two ability lines and a hero sprite. A switch on the first entry's
 * package number then sets the localised store price and the background sprite. ClickPaymentMoney
 * reuses the list kept by Init, so Init must run first; it blocks touch input, hands the list to
 * StoreManager and buys the matching product through Purchaser.
 */
using System.Collections.Generic;
using UnityEngine;
using HDStruct;
using HDDefine;
using HDNetwork;
using HDNative;
using Purchasing;
using HDStore;
using HDPopup;
using System.Text;

public class PackageCell : MonoBehaviour {

    public HDLabel mTitleLabel;
    public HDLabel mCommentLabel;
    public HDLabel mPaymentLabel;
    public HDLabel mHeroPackageLabel1;
    public HDLabel mHeroPackageLabel2;

    public UISprite mProductBack;
    public GameObject mBoxSprite;
    public UISprite mHeroSprite;

    public Transform CellTrans;

    /// <summary>
    /// Reused text buffer, created lazily by Setting or Init. It is cleared with Remove(0, Length)
    /// before each new block of text, so no text from an earlier Init carries over.
    /// </summary>
    StringBuilder sb;

    /// <summary>
    /// Owning popup, set by Init; its vPackageDataList is the source of the entries shown here.
    /// </summary>
    ShopPopup mParent;

    /// <summary>
    /// Entries of the package shown by this cell. Element 0 supplies the title, package number and
    /// give type, and the whole list is handed to StoreManager on purchase.
    /// </summary>
    List<PackageStoreData> mPackageStoreData;

    /// <summary>
    /// Only makes sure the text buffer exists.
    /// </summary>
    public void Setting( int index , int heroIndex )
    {
        if (sb == null)
            sb = new StringBuilder();
    }


    /// <summary>
    /// Binds this cell to one entry of the parent's package list and fills every label and sprite.
    /// The list at that index must hold at least one element, because element 0 is read
    /// unconditionally.
    /// </summary>
    public void Init (int index, ShopPopup parent) {
        mParent = parent;
        if (sb == null)
            sb = new StringBuilder();

        // The index must be valid in the parent's vPackageDataList.
        mPackageStoreData = mParent.vPackageDataList[index];

        // Clears text left from a previous Init of this cell.
        sb.Remove(0, sb.Length);

        // The title comes only from the first entry's text key, looked up through the text
        // manager.
        mTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mPackageStoreData[0].strTitle));

        // Comments of all entries are joined with a newline between them and none after the last.
        // Three entries give A, B and C on three lines with no trailing line break.
        for (int i = 0; i < mPackageStoreData.Count; ++i)
        {
            sb.Append(HDTextLanguage.TextManager.instance.GetText(mPackageStoreData[i].strComment));
            if (i != mPackageStoreData.Count - 1)
            {
                sb.Append("\n");
            }
        }
        // Hidden first, so a cell initialised again for a non-hero package does not keep the hero
        // sprite from an earlier call; only the hero branch turns it back on.
        mHeroSprite.gameObject.SetActive(false);

        // Package numbers above 20 use the hero layout. The joined comments go to the first hero
        // label instead of the comment label, and the second hero label gets the ability text.
        if (mPackageStoreData[0].nPackageNumber > 20)   // 영웅
        {
            mCommentLabel.gameObject.SetActive(false);
            mHeroPackageLabel1.gameObject.SetActive(true);
            mHeroPackageLabel2.gameObject.SetActive(true);
            mHeroSprite.gameObject.SetActive(true);

            // The hero job entry is found by subtracting 20 from the package number, so package
            // number 23 reads job data 3.
            HeroJobLocalData hjData = DataManager.instance.mHeroJobData.GetData(mPackageStoreData[0].nPackageNumber - 20);
            mHeroPackageLabel1.ForceText(sb.ToString());

            // Emptied after its joined comments were copied into the first label, then reused for
            // the two ability lines.
            sb.Remove(0, sb.Length);

            // Each ability comment is a localised format string. Its placeholder is filled with
            // the value GetPackageUIJobAbilityValue returns for slot 0 or slot 1 of this job.
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(hjData.mAbility1Comment),
                DataManager.instance.GetPackageUIJobAbilityValue(hjData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(hjData.mAbility2Comment),
                DataManager.instance.GetPackageUIJobAbilityValue(hjData.mIndex, 1)));

            // The sprite name is a number derived from the job's sprite index. One formula is used
            // for job indices below 24 and another from 24 on.
            if (hjData.mIndex < 24)
            {
                // Example: sprite index 3 gives 21 + (2 * 5) + 4 = 35, so the sprite named "35" is
                // shown.
                mHeroSprite.spriteName = (21 + ((hjData.nHeroSpriteIndex - 1) * 5) + 4).ToString();
            }
            else
            {
                // Example: sprite index 2 gives 116 + 2 = 118.
                mHeroSprite.spriteName = (116 + (hjData.nHeroSpriteIndex)).ToString();
            }
            mHeroPackageLabel2.text = sb.ToString();
        }
        else
        {
            // Non-hero layout: all joined comments go in one label and both hero labels are
            // hidden.
            mCommentLabel.ForceText(sb.ToString());
            mCommentLabel.gameObject.SetActive(true);
            mHeroPackageLabel1.gameObject.SetActive(false);
            mHeroPackageLabel2.gameObject.SetActive(false);
        }
             
        // Each listed package number maps to one Purchaser product for the price text and to one
        // background sprite, and every branch hides mBoxSprite. Prefixing an empty string turns
        // the value Price returns into text for ForceText.
        switch(mPackageStoreData[0].nPackageNumber)
        {
            case (int)PackageAction.PACKAGE_PRODUCT.EncounterBonus:  //이벤트부스트
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_CHALLENGE_01));
                    mProductBack.spriteName = "ui_store_36";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.RareEncounterBonus:  //레벨보너스
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_CHALLENGE_02));
                    mProductBack.spriteName = "ui_store_36";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.EquipmentBonus:  //장비제작
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_CHALLENGE_03));
                    mProductBack.spriteName = "ui_store_36";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.EquipmentChanceUP: //강화돌패키지
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BUFF_01));
                    mProductBack.spriteName = "ui_store_37";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.EquipmentChance_1800: //강화돌패키지2
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BUFF_02));
                    mProductBack.spriteName = "ui_store_37";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.PriceDownFor100G: //장비강화
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_01));
                    mProductBack.spriteName = "ui_store_40";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.PriceDownFor500G: //장비강화2
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_02));
                    mProductBack.spriteName = "ui_store_40";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.EquipmentInitialCost: //장비강화3
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_03));
                    mProductBack.spriteName = "ui_store_40";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.HeroLevelUp10: //10레벨
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_GROW_01));
                    mProductBack.spriteName = "ui_store_39";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.HeroLevelUp_AddCost: //파워레벨
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_GROW_02));
                    mProductBack.spriteName = "ui_store_39";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.NoEquipmentDownWhenReinforceFail_0G: //승급팩
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_REPAIR_01));
                    mProductBack.spriteName = "ui_store_38";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.NoEquipmentDownWhenReinforceFail_300G: //승급팩2
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_REPAIR_02));
                    mProductBack.spriteName = "ui_store_38";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.RuneFusion: // 티어업
                mPaymentLabel.ForceText(""+Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_RUNE_01));
                mProductBack.spriteName = "ui_store_63";
                mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.RuneCombination: // 조합
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_RUNE_02));
                    mProductBack.spriteName = "ui_store_64";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.RuneFusionImprovement: // 강화돌
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_HAMMER_01));
                    mProductBack.spriteName = "ui_store_65";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.RuneFusionImprovementWow: // 강화돌 대박
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_HAMMER_02));
                    mProductBack.spriteName = "ui_store_65";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.Reset_Ticket_5000: // 초기화
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_TICKET_01));
                    mProductBack.spriteName = "ui_store_66";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.New_Account:
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_NEWBIE_01));
                    mProductBack.spriteName = "ui_store_69";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.Day_1:
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_DAY_01));
                    mProductBack.spriteName = "ui_store_70";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.Day_2:
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_DAY_02));
                    mProductBack.spriteName = "ui_store_71";
                    mBoxSprite.SetActive(false);
                    break;
            case (int)PackageAction.PACKAGE_PRODUCT.Day_3:
                    mPaymentLabel.ForceText("" + Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_DAY_03));
                    mProductBack.spriteName = "ui_store_72";
                    mBoxSprite.SetActive(false);
                    break;
            default: //영웅
           // Any package number not listed above is priced as a hero product: the enum value
           // (nGiveType - 28) past PACKAGE_HERO_01, so give type 30 selects the value two past it.
           // ClickPaymentMoney computes its product from PACKAGE_GIVE_TYPE.HERO_QUEEN instead of
           // 28, so the price shown and the product bought line up only while those two offsets
           // agree.
           mPaymentLabel.ForceText("" + Purchaser.Instance.Price( (Purchaser.IAPProduct)((int)Purchaser.IAPProduct.PACKAGE_HERO_01  + (mPackageStoreData[0].nGiveType - 28)) ));
                    mProductBack.spriteName = "ui_store_4";
                    mBoxSprite.SetActive(false);
                    break;

        }

	}

    public void Refresh(int heroIndex)
    {
    }

    //결제할 때
    public void ClickPaymentMoney()
    {
        // Blocks touch input before the purchase begins. Only the rune fusion early return below
        // releases it inside this method; the purchase paths leave it set.
        DataManager.instance.TouchBlock(true, true);

        // 결제할 패키지 준비
        StoreManager.instance.mPackageStoreData = mPackageStoreData;


        // The package list is already stored on StoreManager at this point, before any BuyProduct
        // call. This switch mirrors the one in Init, so a package number added there needs the
        // same product here.
        switch(mPackageStoreData[0].nPackageNumber)
        {
                case (int)PackageAction.PACKAGE_PRODUCT.EncounterBonus:  //이벤트부스트
                        Purchaser.Instance.BuyProduct (Purchaser.IAPProduct.PACKAGE_CHALLENGE_01);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.RareEncounterBonus:  //레벨보너스
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_CHALLENGE_02);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.EquipmentBonus:  //장비제작
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_CHALLENGE_03);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.EquipmentChanceUP: //강화돌패키지
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BUFF_01);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.EquipmentChance_1800: //강화돌패키지2
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BUFF_02);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.PriceDownFor100G: //장비강화
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_01);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.PriceDownFor500G: //장비강화2
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_02);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.EquipmentInitialCost: //장비강화3
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_EQUIPMENT_03);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.HeroLevelUp10: //10레벨
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_GROW_01);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.HeroLevelUp_AddCost: //파워레벨
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_GROW_02);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.NoEquipmentDownWhenReinforceFail_0G: //승급팩
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_REPAIR_01);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.NoEquipmentDownWhenReinforceFail_300G: //승급팩2
                        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_REPAIR_02);
                        break;
                case (int)PackageAction.PACKAGE_PRODUCT.RuneFusion: // 티어업
                // A rune fusion package is not bought when isRuneInventoryFullAndAdvice(9) returns
                // true. Touch input is released again and the method returns before BuyProduct.
                if (DataManager.instance.isRuneInventoryFullAndAdvice(9))
                    {
                        DataManager.instance.TouchBlock(false, false);
                        return;
                    }

                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_RUNE_01);
                    break;
                case (int)PackageAction.PACKAGE_PRODUCT.RuneCombination: // 조합
                       Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_RUNE_02);
                       break;
                case (int)PackageAction.PACKAGE_PRODUCT.RuneFusionImprovement: // 강화돌
                       Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_HAMMER_01);
                       break;
                case (int)PackageAction.PACKAGE_PRODUCT.RuneFusionImprovementWow: // 강화돌 대박
                       Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_HAMMER_02);
                       break;
                case (int)PackageAction.PACKAGE_PRODUCT.Reset_Ticket_5000: 
                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_TICKET_01);
                    break;
                case (int)PackageAction.PACKAGE_PRODUCT.New_Account: 
                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_NEWBIE_01);
                    break;
                case (int)PackageAction.PACKAGE_PRODUCT.Day_1:
                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_DAY_01);
                    break;
                case (int)PackageAction.PACKAGE_PRODUCT.Day_2:
                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_DAY_02);
                    break;
                case (int)PackageAction.PACKAGE_PRODUCT.Day_3:
                    Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_DAY_03);
                    break;
                default:
                    // Hero purchases record the package number in vPackageHeroBuyBackupList before
                    // buying.
                    DataManager.instance.vPackageHeroBuyBackupList.Add(mPackageStoreData[0].nPackageNumber);
                    // Uses the same offset scheme as the price in Init, but relative to
                    // HERO_QUEEN: a give type one above HERO_QUEEN buys the value one past
                    // PACKAGE_HERO_01.
                    Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)((int)Purchaser.IAPProduct.PACKAGE_HERO_01 + (mPackageStoreData[0].nGiveType - (int)HDDefine.PACKAGE_GIVE_TYPE.HERO_QUEEN)));
                    break;
        }

    }
}
