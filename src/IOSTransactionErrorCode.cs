/*
 * Int-backed transaction error codes where SKErrorNone is 8, so a default zero value reads as
 * SKErrorUnknown.
 */
using UnityEngine;

public enum IOSTransactionErrorCode : int {
	SKErrorUnknown 						= 0,
	SKErrorClientInvalid 				= 1,
	SKErrorPaymentCanceled 				= 2,
	SKErrorPaymentInvalid 				= 3,
	SKErrorPaymentNotAllowed 			= 4,
	SKErrorStoreProductNotAvailable 	= 5,
	SKErrorPaymentNoPurchasesToRestore	= 6,
	SKErrorPaymentServiceNotInitialized = 7,
	SKErrorNone 						= 8
}
