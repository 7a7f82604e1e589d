using System;
using TapjoyUnity;
using TTB.Business;
using TTB.Services;
using UnityEngine;

/// <summary>
/// The game's Tapjoy side on the "TapjoyUnity" object: tracks game events, tutorial steps once
/// per install, and shows the offerwall, turning the currency earned there into gems.
/// </summary>
public class TapjoyManager : MonoBehaviour
{
	private const string OfferwallPlacement = "Offerwall";
	private const string TutorialEventKeyPrefix = "tapjoy_once_";

	private Action<TapjoyOfferwallResult, int> _offerwallCB;

	/// <summary>
	/// Lets the user service report its events through this manager.
	/// </summary>
	public void Init(UserService userService)
	{
		userService.TapjoyTrackEventCB = TrackEvent;
		userService.TapjoyTrackEventOnceCB = TrackTutorialEventOnce;

		TJPlacement.OnRequestSuccess += OnOfferwallLoaded;
		TJPlacement.OnRequestFailure += OnOfferwallLoadFailed;
		TJPlacement.OnContentDismiss += OnOfferwallClosed;
		Tapjoy.OnGetCurrencyBalanceResponse += OnCurrencyBalance;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += OnCurrencyBalanceFailed;
		Tapjoy.OnSpendCurrencyResponse += OnCurrencySpent;
		Tapjoy.OnSpendCurrencyResponseFailure += OnCurrencySpendFailed;
	}

	public void TrackEvent(string name, long value = 1)
	{
		Tapjoy.TrackEvent(null, name, null, null, value);
	}

	public void TrackEventDetail(string category, string name, string parameter, long value)
	{
		Tapjoy.TrackEvent(category, name, parameter, null, value);
	}

	/// <summary>
	/// Each tutorial step is sent only the first time it is reached on this install.
	/// </summary>
	public void TrackTutorialEventOnce(string name, int value = 1)
	{
		string key = TutorialEventKeyPrefix + name;
		if (PlayerPrefs.HasKey(key))
		{
			return;
		}
		PlayerPrefs.SetInt(key, 1);
		TrackEvent(name, value);
	}

	/// <summary>
	/// Only the mail kinds of MailType are tracked.
	/// </summary>
	public bool TrackMailType(Mail mail)
	{
		return mail != null && (mail.MailType == MailType.CoinDrop || mail.MailType == MailType.GemDrop
			|| mail.MailType == MailType.MajorTrade || mail.MailType == MailType.AutomatedTrading);
	}

	/// <summary>
	/// For example a CoinDrop mail gives "mail_coindrop_".
	/// </summary>
	public string GetMailEventPrefix(Mail mail)
	{
		return string.Format("mail_{0}_", mail.MailType.ToLowerInvariant());
	}

	public void TrackPremiumUniqueTraderEvent()
	{
		TrackEvent("get_premium_unique_trader", 1);
	}

	public void LogGetDecoration(Decoration decoration)
	{
		TrackEventDetail("decoration", "get_decoration", decoration.DecorationId.ToString(), 1);
	}

	/// <summary>
	/// Loads and shows the offerwall; once it closes, the whole currency balance earned there is
	/// spent and reported as the gems earned.
	/// </summary>
	public void ShowOfferwall(Action<TapjoyOfferwallResult, int> cb)
	{
		_offerwallCB = cb;
		TJPlacement.CreatePlacement(OfferwallPlacement).RequestContent();
	}

	private void OnOfferwallLoaded(TJPlacement placement)
	{
		placement.ShowContent();
	}

	private void OnOfferwallLoadFailed(TJPlacement placement, string error)
	{
		Debug.Log("offerwall load fail: " + error);
		FinishOfferwall(TapjoyOfferwallResult.LoadWallFail, 0);
	}

	private void OnOfferwallClosed(TJPlacement placement)
	{
		Tapjoy.GetCurrencyBalance();
	}

	private void OnCurrencyBalance(string currencyName, int balance)
	{
		if (balance > 0)
		{
			_earned = balance;
			Tapjoy.SpendCurrency(balance);
		}
		else
		{
			FinishOfferwall(TapjoyOfferwallResult.Success, 0);
		}
	}

	private void OnCurrencyBalanceFailed(string error)
	{
		FinishOfferwall(TapjoyOfferwallResult.GetCurrencyFail, 0);
	}

	private int _earned;

	private void OnCurrencySpent(string currencyName, int balance)
	{
		FinishOfferwall(TapjoyOfferwallResult.Success, _earned);
	}

	private void OnCurrencySpendFailed(string error)
	{
		FinishOfferwall(TapjoyOfferwallResult.SpendCurrencyFail, 0);
	}

	/// <summary>
	/// Answers the caller of ShowOfferwall once.
	/// </summary>
	private void FinishOfferwall(TapjoyOfferwallResult result, int earned)
	{
		var cb = _offerwallCB;
		_offerwallCB = null;
		_earned = 0;
		if (cb != null)
		{
			cb(result, earned);
		}
	}
}
