// Stand-in for the Tapjoy Unity plug-in (namespace TapjoyUnity): events are logged; the offerwall
// placement loads, is shown and dismissed, and the currency answers come, each on a later frame as
// the SDK answers from its own thread; no offer is completed here, so the virtual
// currency balance stays 0 unless a test's own Credit call adds to it; the failure events never
// fire. The internals that src/TapjoyUnity/*.cs use (TapjoyRuntimeCallbacks,
// Internal.ApiBindingAndroid) are here too.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public sealed class Tapjoy
	{
		const string CurrencyName = "Gems";

		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure { add { } remove { } }
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		static int _balance;

		/// <summary>For tests only: adds to the currency balance, as offers done on the offerwall would.</summary>
		public static void Credit(int amount)
		{
			_balance += amount;
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Debug.Log("Tapjoy stand-in: event " + category + "/" + name + " " + parameter1 + " " + parameter2 + " " + value);
		}

		public static void GetCurrencyBalance()
		{
			PlayerLoop.Later(() => {
				if (OnGetCurrencyBalanceResponse != null)
					OnGetCurrencyBalanceResponse(CurrencyName, _balance);
			});
		}

		public static void SpendCurrency(int amount)
		{
			PlayerLoop.Later(() => {
				if (amount > _balance) {
					if (OnSpendCurrencyResponseFailure != null)
						OnSpendCurrencyResponseFailure("Balance too low");
					return;
				}
				_balance -= amount;
				if (OnSpendCurrencyResponse != null)
					OnSpendCurrencyResponse(CurrencyName, _balance);
			});
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure { add { } remove { } }
		public static event Action<TJPlacement> OnContentDismiss;

		readonly string _name;

		TJPlacement(string name)
		{
			_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public void RequestContent()
		{
			PlayerLoop.Later(() => {
				if (OnRequestSuccess != null)
					OnRequestSuccess(this);
			});
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy stand-in: " + _name + " shown, no offer completed");
			PlayerLoop.Later(() => {
				if (OnContentDismiss != null)
					OnContentDismiss(this);
			});
		}
	}

	/// <summary>The callbacks object that a game subclasses to answer the plug-in.</summary>
	public abstract class TapjoyRuntimeCallbacks
	{
		protected TapjoyRuntimeCallbacks()
		{
		}

		public virtual string GetFyberUserId()
		{
			return null;
		}
	}
}

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static void Install()
		{
			Debug.Log("Tapjoy stand-in: Android binding installed");
		}
	}
}
