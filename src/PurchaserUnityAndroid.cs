using System.Collections.Generic;
using StoreBilling;

/// <summary>
/// 안드로이드 스토어 결제 처리기. 모든 상품 코드를 스토어에 등록하고, 스토어의 응답을 Update에서 받아 결과를 알린다.
/// </summary>
public class PurchaserUnityAndroid : PurchaserWorker
{
	// 이 스토어의 상품 코드 (IAPProductDesc의 코드를 그대로 쓴다)
	public class AndroidProductDesc : Purchaser.IAPProductDesc
	{
		// 코드가 없는 값(NUMBER_OF_PRODUCTS)은 null
		public override string GetCode(Purchaser.IAPProduct product)
		{
			string code;
			return pairSet.TryGetSecond(product, out code) ? code : null;
		}

		// 모르는 코드는 NUMBER_OF_PRODUCTS
		public override Purchaser.IAPProduct GetCode(string product)
		{
			Purchaser.IAPProduct item;
			return product != null && pairSet.TryGetFirst(product, out item) ? item : Purchaser.IAPProduct.NUMBER_OF_PRODUCTS;
		}
	}

	AndroidProductDesc mDesc = new AndroidProductDesc();

	public PurchaserUnityAndroid()
	{
		List<string> codes = new List<string>();
		for (int i = 0; i < (int)Purchaser.IAPProduct.NUMBER_OF_PRODUCTS; i++)
		{
			codes.Add(mDesc.GetCode((Purchaser.IAPProduct)i));
		}
		BillingService.Connect(codes);
	}

	public override void Update()
	{
		BillingEvent e;
		while ((e = BillingService.Poll()) != null)
		{
			switch (e.Type)
			{
			case BillingEventType.Connected:
				UnityEngine.Debug.Log("Purchaser : store ready");
				break;
			case BillingEventType.Purchased:
				NotifyResult(mDesc.GetCode(e.ProductId), true);
				break;
			case BillingEventType.PurchaseFailed:
				NotifyResult(mDesc.GetCode(e.ProductId), false);
				break;
			}
		}
	}

	public override string Price(Purchaser.IAPProduct product)
	{
		StoreProduct storeProduct = BillingService.GetProduct(mDesc.GetCode(product));
		return storeProduct != null ? storeProduct.Price : "-";
	}

	public override void BuyProduct(Purchaser.IAPProduct product)
	{
		string code = mDesc.GetCode(product);
		if (code == null)
		{
			// 스토어에 없는 상품은 바로 실패
			NotifyResult(product, false);
			return;
		}
		BillingService.Purchase(code);
	}
}
