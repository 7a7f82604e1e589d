/// <summary>
/// Purchase outcomes with implicit values 0 to 3, Purchased first.
/// </summary>
public enum InAppPurchaseState
{
	Purchased,
	Failed,
	Deferred,
	Restored
}
