/*
 * Serializable holders for each platform's plugin keys.
 */
using UnityEngine;

[System.Serializable]
public class FlurryInfo
{
	public string AppKey;
}

[System.Serializable]
public class AdColonyInfo
{
	public string AppId;
	public string SecretKey;
	public string ZoneID;	
}

[System.Serializable]
public class AdjustInfo
{
	public string AppToken;
}

[System.Serializable]
public class OneSignalInfo
{
	public string AppId;
	public string GoogleProjectId;
}

[System.Serializable]
public class PluginInfo
{
	public AdColonyInfo AdColonyInfo;		
	public AdjustInfo AdjustInfo;
	public OneSignalInfo OneSignalInfo;
}

[System.Serializable]
public class TTBApplicationDetails : Melsatra.ApplicationDetails
{
	public string AndroidIapKey;
	public PluginInfo IosPluginInfo;
	public PluginInfo AndroidPluginInfo;
	public PluginInfo AmazonPluginInfo;
	
	/// <summary>
	/// Casts the library's current details, and throws InvalidCastException if they are another
	/// type.
	/// </summary>
	public static TTBApplicationDetails CurrentDetails {
		get {
			return (TTBApplicationDetails)Melsatra.ApplicationDetails.CurrentDetails;
		}
	}
	
	/// <summary>
	/// These three accessors read only AndroidPluginInfo, whichever platform is running.
	/// </summary>
	public AdColonyInfo AdcolonyInfo
	{
		get {
			return AndroidPluginInfo.AdColonyInfo;
		}
	}
		
	public AdjustInfo AdjustInfo
	{
		get {
			return AndroidPluginInfo.AdjustInfo;
		}
	}
	
	public OneSignalInfo OneSignalInfo
	{
		get {
			return AndroidPluginInfo.OneSignalInfo;
		}
	}
}
