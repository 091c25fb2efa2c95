/*
 * Receives a payment verification result: status, data, network error code and reconnector.
 */
using UnityEngine;

public interface PaymentVerifyInterface
{
		void OnPaymentVerify (PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon);
}
