// Stand-in for the store billing wrapper (Stan's Assets Android billing), which is not rebuilt:
// every purchase answers unpaid, unless a test has set the purchase itself with SetPurchase.
using System;
using System.Collections.Generic;
using SA.Android.Vending.Billing;

public class InappManager
{
	public class PurchaseResult
	{
		public AN_Purchase Purchase;
		public object Error;
	}

	const string ERROR_NOT_PAID = "Error: Not Paid";

	private static InappManager m_Inst = new InappManager();
	public static InappManager Inst { get { return m_Inst; } }

	private Dictionary<string, AN_Purchase> m_Purchases = new Dictionary<string, AN_Purchase>();

	/// <summary>
	/// 테스트 전용 : 다음 productID 구매가 이 결제로 끝난 것으로 답한다.
	/// </summary>
	public void SetPurchase(AN_Purchase purchase)
	{
		m_Purchases[purchase.ProductId] = purchase;
	}

	public void Purchase(string productID, Action<bool, PurchaseResult> cb)
	{
		var result = new PurchaseResult();
		AN_Purchase purchase;
		if (m_Purchases.TryGetValue(productID, out purchase))
		{
			result.Purchase = purchase;
			cb(true, result);
		}
		else
		{
			result.Error = ERROR_NOT_PAID;
			cb(false, result);
		}
	}

	// 결제 완료 처리 (소비)
	public void PurchaseComplete(string productID)
	{
		m_Purchases.Remove(productID);
	}

	// 마켓의 통화 코드 (마켓 연결 없음)
	public string GetInappCurrency(string productID)
	{
		return string.Empty;
	}
}
