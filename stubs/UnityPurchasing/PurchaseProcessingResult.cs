// Stand-in for Unity IAP (UnityEngine.Purchasing): what a purchase handler answers the store.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}
}
