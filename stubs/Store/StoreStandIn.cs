// Stand-in for the in-app purchase store (built into the game assembly, as IIAP is internal to it): no store is reached, so every purchase answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

public class StoreStandIn : IIAP
{
	/// <summary>Only a test sets this, to see the game's paid path: purchases then succeed.</summary>
	public static bool AnswerPaid;

	int transactions;

	public event Action<string, string, object> purchaseSuccessfulEvent;

	// Nothing is ever refunded here.
	public event Action<string, string> purchaseRefundedEvent { add { } remove { } }

	public bool IsInitialized () { return true; }

	public bool InAppPurchasesEnabled () { return true; }

	public IEnumerator RequestProductData (List<InAppProduct> productsToRequest, Action<object> callback)
	{
		callback(null);
		yield break;
	}

	public IEnumerator RestoreTransactions (Action<object> callback)
	{
		callback(null);
		yield break;
	}

	/// <summary>Calls back (error, transaction id, status): Failed, unpaid, unless a test set AnswerPaid.</summary>
	public IEnumerator Purchase (InAppProduct product, Action<object, string, InAppPurchaseStatus> callback)
	{
		yield return null;
		if (!AnswerPaid)
		{
			callback("purchase not paid: no store here", null, InAppPurchaseStatus.Failed);
			yield break;
		}
		string transactionId = product.Identifier + "." + (++transactions);
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(product.Identifier, transactionId, product);
		callback(null, transactionId, InAppPurchaseStatus.Succeeded);
	}
}
