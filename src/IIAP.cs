/*
 * Contract for in-app purchases: checks for readiness and enablement, events for successful and
 * refunded purchases, and three IEnumerator operations that report results through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;

interface IIAP
{
	event Action<string,string,object> purchaseSuccessfulEvent;
	event Action<string,string> purchaseRefundedEvent;

	bool IsInitialized();
	bool InAppPurchasesEnabled();

	IEnumerator			RequestProductData( List<InAppProduct> productsToRequest, Action<object> callback );
	IEnumerator			RestoreTransactions( Action<object> callback );
	/// <summary>
	/// The callback also gets an InAppPurchaseStatus for the outcome.
	/// </summary>
	IEnumerator			Purchase( InAppProduct product, Action<object, string, InAppPurchaseStatus> callback );
}
