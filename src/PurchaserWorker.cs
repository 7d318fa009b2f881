using UnityEngine;

/// <summary>
/// 스토어별 결제 처리기. Purchaser가 만들고 매 LateUpdate 마다 Update를 부른다.
/// </summary>
public abstract class PurchaserWorker
{
	protected Purchaser.PurchaseResultDelegator mPurchaseCallback;

	public void SetPurchaseCallback(Purchaser.PurchaseResultDelegator callback)
	{
		mPurchaseCallback = callback;
	}

	// 스토어의 응답을 받아 결과 콜백을 부른다
	public abstract void Update();

	// 스토어가 알려준 가격, 아직 모르면 "-"
	public abstract string Price(Purchaser.IAPProduct product);

	public abstract void BuyProduct(Purchaser.IAPProduct product);

	protected void NotifyResult(Purchaser.IAPProduct product, bool succeed)
	{
		Debug.Log("Purchase " + product + " : " + (succeed ? "succeeded" : "failed"));
		if (mPurchaseCallback != null)
		{
			mPurchaseCallback(product, succeed);
		}
	}
}
