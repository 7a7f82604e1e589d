/// <summary>
/// How an offerwall visit ended, as TapjoyManager.ShowOfferwall reports it.
/// </summary>
public enum TapjoyOfferwallResult
{
	Success,
	LoadWallFail,
	GetCurrencyFail,
	SpendCurrencyFail
}
