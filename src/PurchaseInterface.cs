/*
 * Receives purchase request results, each with a Purchase status enum: age-limit lookup (with year
 * and month) and update, product list, failed-payment check, transaction, and SCTL URL. All but
 * the transaction also carry a network error code.
 */
using UnityEngine;

public interface PurchaseInterface
{
		void OnFindAgeLimitRequest (Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code);

		void OnUpdateAgeLimitRequest (Purchase.AGE_LIMIT_UPDATE status, int neterr_code);

		void OnProductsListRequest (Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code);

		void OnCouldBuyPaymentFailed (Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code);

		void OnPaymentTransaction (Purchase.PAYMENT_TRANSACTION status);

		void OnGetSCTL (Purchase.SCTL_REQUEST status, string url, int neterr_code);
}
