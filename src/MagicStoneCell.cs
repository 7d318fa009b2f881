/*
 * Drives one row of the magic stone store. Setting loads the row's store data by index, fills in
 * the title and comment, and picks a layout: a paid product whose price comes from Purchaser, or,
 * at index 12, an ad row showing the magic powder count. clickBuy turns the same index into a
 * Purchaser product and starts the purchase. clickAdView starts an ad and stamps the time, so
 * OnAdsShowResultCallBack can reject results that come back too soon. Both click handlers use
 * mCellIndex and mMagicStoneStoreData, which Setting fills, so Setting must run before either of
 * them.
 */
using System.Text;
using HDPopup;
using HDTextLanguage;
using HDStore;
using UnityEngine;

public class MagicStoneCell : MonoBehaviour
{
	public UISprite mCellBackground;

	public UISprite mProductSprite;

	public UIWidget mProductBackground;

	public UISprite mBuyButtonSprite;

	public UIButton mBuyButton;

	public GameObject mWatchAdButtonObject;

	public GameObject mBuyButtonObject;

	public HDLabel mTitleLabel;

	public HDLabel mCommentLabel;

	public HDLabel mCostLabel;

	// 보유 가능 개수 또는 광고 보기 관련 라벨
	public HDLabel mKeepCountLabel;

	private StringBuilder sb;

	private HDStruct.MagicStoneStoreData mMagicStoneStoreData;

	/// <summary>
	/// Set by Setting. clickBuy maps it to a product with the same offsets Setting used for the
	/// price, so the price shown and the product bought agree.
	/// </summary>
	private int mCellIndex;

	public void Setting(int index)
	{
		if (sb == null)
		{
			sb = new StringBuilder();
		}
		mCellIndex = index;
		mMagicStoneStoreData = DataManager.instance.mMagicStoneStoreData.GetData(mCellIndex);
		mTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mMagicStoneStoreData.strTitle));
		mCommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mMagicStoneStoreData.strComment));
		// The index picks the layout. Indexes 0 to 4 are products at index + 7 (0 gives 7, 4 gives
		// 11), 12 is the ad row, and any other index is a product at index − 5 (6 gives 1).
		switch (index)
		{
		case 2:
		{
			// Both branches set the same layout. A nonzero purchase count for slot 2 only swaps
			// the comment for a second text.
			if (DataManager.instance.vMagicStoneBuyCountList[2] == 0)
			{
				mCellBackground.spriteName = "ui_store_11";
				mKeepCountLabel.gameObject.SetActive(false);
				mWatchAdButtonObject.SetActive(false);
				mBuyButtonObject.SetActive(true);
				mCostLabel.ForceText(Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex + 7)).ToString());
			}
			else
			{
				mCellBackground.spriteName = "ui_store_11";
				mKeepCountLabel.gameObject.SetActive(false);
				mWatchAdButtonObject.SetActive(false);
				mBuyButtonObject.SetActive(true);
				mCommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("MagicStoneStore_Comment3_2"));
				mCostLabel.ForceText(Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex + 7)).ToString());
			}
			break;
		}
		case 0:
		case 1:
		case 3:
		case 4:
			mCellBackground.spriteName = "ui_store_11";
			mKeepCountLabel.gameObject.SetActive(false);
			mWatchAdButtonObject.SetActive(false);
			mBuyButtonObject.SetActive(true);
			mCostLabel.ForceText(Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex + 7)).ToString());
			break;
		// The ad row hides the buy button, shows the watch-ad button and puts the current magic
		// powder count in mKeepCountLabel, which the ad callback updates later.
		case 12:
			mCellBackground.spriteName = "ui_store_12";
			mProductSprite.spriteName = "ui_store_26";
			Util.PerfectRect(mProductBackground.width, mProductSprite, 0.1f);
			mKeepCountLabel.gameObject.SetActive(true);
			mWatchAdButtonObject.SetActive(true);
			mBuyButtonObject.SetActive(false);
			mKeepCountLabel.SetText(DataManager.instance.sMagicPowderPoint.Value.ToString());
			break;
		default:
			mCellBackground.spriteName = "ui_store_12";
			mBuyButtonSprite.spriteName = "ui_store_9";
			mBuyButton.normalSprite = "ui_store_9";
			mKeepCountLabel.gameObject.SetActive(false);
			mWatchAdButtonObject.SetActive(false);
			mBuyButtonObject.SetActive(true);
			mCostLabel.ForceText(Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex - 5)).ToString());
			break;
		}
	}

	public void Refresh(int heroIndex)
	{
	}

	public void clickAdView()
	{
		AdsManager.Instance.ShowAd(OnAdsShowResultCallBack);
		// Stamped after ShowAd is called; OnAdsShowResultCallBack measures the elapsed time from
		// this value.
		DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
	}

	public void clickBuy()
	{
		switch (mCellIndex)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			// The row's store data is placed on StoreManager before the purchase starts.
			StoreManager.instance.mMagicStoneStoreData = mMagicStoneStoreData;
			Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)(mCellIndex + 7));
			break;
		case 12: // 광고보기
			break;
		default:
			StoreManager.instance.mMagicStoneStoreData = mMagicStoneStoreData;
			Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)(mCellIndex - 5));
			break;
		}
	}

	// 광고 시청 결과 - 광고 시청 값과 함께 확인
	private void OnAdsShowResultCallBack(bool finished)
	{
		// A result that arrives less than 5 seconds after clickAdView stamped mAdPlayTime counts
		// as not finished. At 3.2 seconds the player gets the failure popup and no powder.
		if (Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 5f)
		{
			Debug.Log("TelviNo Ad Abusing");
			finished = false;
		}
		if (finished)
		{
			PopupManager.instance.CreateTextPopup(
				string.Format(TextManager.instance.GetText("GetMagicPowderText"), 1),
				false, HDDefine.PopupAddType.Overlap);
			// A finished ad grants one magic powder and refreshes the count label on this row.
			DataManager.instance.addMagicPowderPoint(1);
			mKeepCountLabel.SetText(DataManager.instance.sMagicPowderPoint.Value.ToString());
		}
		else
		{
			PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
		}
	}
}
