/*
 * Shared helpers for three jobs: placing trader head and body images by their sprite's pivot,
 * building paths under Application.persistentDataPath, and moving a save file and selected
 * PlayerPrefs values to and from an iCloudStoreData. GetiCloudData packs the database file path,
 * whichever of the listed preferences exist, and the current time, all under the key names in
 * CommonString. RestoreDataFromCloud writes the stored file back over the local one, copies those
 * values into PlayerPrefs and then saves them.
 */
using System;
using System.Text;

using System.IO;
using Melsatra;
using Melsatra.iCloudService;

using UnityEngine;
using UnityEngine.UI;

using TTB;



public class CommonUIFunction
{
	/// <summary>
	/// Green made of RGB 11, 169, 11 out of 255, with the default alpha of 1.
	/// </summary>
	public static UnityEngine.Color ColorGreen = new UnityEngine.Color(11.0f / 255f, 169f / 255f, 11.0f / 255f);
	/// <summary>
	/// 	Adjust the trader head image.
	/// </summary>
	/// <param name="traderHead">Trader head (type: Image).</param>
	public static void AdjustTraderHeadImage(Image traderHead, float offsetY = 0f) {
		
		// SetNativeSize first sizes the rect to the sprite's pixel size. The offset then moves it
		// by half that size minus the sprite pivot, plus 8 units up. Example: a 64 by 64 sprite
		// pivoted at (32, 0) lands at (0, 40) before offsetY is added.
		if (traderHead != null && traderHead.sprite != null) {
			traderHead.SetNativeSize();
			traderHead.rectTransform.anchoredPosition = new Vector2 (traderHead.sprite.textureRect.width / 2f - traderHead.sprite.pivot.x, traderHead.sprite.textureRect.height / 2f - traderHead.sprite.pivot.y + 8f + offsetY);
		}
	}

	/// <summary>
	/// 	Adjust the trader body image.
	/// </summary>
	/// <param name="traderBody">Trader body (type: Image).</param>
	public static void AdjustTraderBodyImage(Image traderBody, float offsetY = 0f) {

		if (traderBody != null && traderBody.sprite != null) {
			traderBody.SetNativeSize();
			// Same placement as the head image, but 4 units down instead of 8 up.
			traderBody.rectTransform.anchoredPosition = new Vector2 (traderBody.sprite.textureRect.width / 2f - traderBody.sprite.pivot.x, traderBody.sprite.textureRect.height / 2f - traderBody.sprite.pivot.y - 4f + offsetY);
		}
	}

	/// <summary>
	/// 	Gets the file path.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public static string GetFilePath (string fileName)
	{
		// Get the file path to that file
		string filePath = string.Format ("{0}/{1}", Application.persistentDataPath, fileName);

		// Example: "save.db" becomes persistentDataPath followed by "/save.db".
		return filePath;
	}
}

public class CommonString {
	public const string CloudDB = "cloud_db";
	public const string AppVersion_1_6_0 = "app_version";
	public const string AppVersion       = "ttb_app_version";
	public const string HasCheatedKey = "has_cheated";
	public const string IsOldUserBefore1_3_0Key = "old_user_before_1_3_0";
	public const string DontShowMarginalAlertKey = "dont_show_marginal_alert_key";
	public const string StorePanelFacebookShareKey = "store_panel_facebook_share_completed";
	public const string LANGUAGE_SETTING = "language_setting";
	public const string LastiCloudDate = "last_icloud_date";
	public const string NewUser = "new_user";
}


public class CommonCloudFunction
{
	public static iCloudStoreData GetiCloudData (string dbFileName)
	{
		string filepath = CommonUIFunction.GetFilePath (dbFileName);
		iCloudStoreData data = new iCloudStoreData ();
		data.AddFileValue (CommonString.CloudDB, filepath);

        // The version is always stored under AppVersion. The older AppVersion_1_6_0 preference is
        // read only when the newer key is missing.
        if( PlayerPrefs.HasKey(CommonString.AppVersion)) 
        {
            data.AddStringValue (CommonString.AppVersion, PlayerPrefs.GetString (CommonString.AppVersion));
        }
        else if( PlayerPrefs.HasKey(CommonString.AppVersion_1_6_0) ) 
        {
            data.AddStringValue (CommonString.AppVersion, PlayerPrefs.GetString (CommonString.AppVersion_1_6_0));
        }

		// Each of these preferences is added only when it exists in PlayerPrefs, so missing keys
		// are left out rather than stored as defaults.
		if (PlayerPrefs.HasKey (CommonString.HasCheatedKey)) {
			data.AddIntValue (CommonString.HasCheatedKey, PlayerPrefs.GetInt(CommonString.HasCheatedKey));
		}

		if (PlayerPrefs.HasKey (CommonString.IsOldUserBefore1_3_0Key)) {
			data.AddIntValue (CommonString.IsOldUserBefore1_3_0Key, PlayerPrefs.GetInt (CommonString.IsOldUserBefore1_3_0Key));
		}

		if (PlayerPrefs.HasKey (CommonString.StorePanelFacebookShareKey)) {
			data.AddIntValue (CommonString.StorePanelFacebookShareKey, PlayerPrefs.GetInt (CommonString.StorePanelFacebookShareKey));
		}

        if (PlayerPrefs.HasKey (CommonString.LANGUAGE_SETTING)) {
			data.AddIntValue (CommonString.LANGUAGE_SETTING, PlayerPrefs.GetInt (CommonString.LANGUAGE_SETTING));
		}

        // Local time in the current culture's default format, stored as a string.
        string now = System.DateTime.Now.ToString();
        data.AddStringValue (CommonString.LastiCloudDate, now);

		return data;
	}

	public static void RestoreDataFromCloud (iCloudStoreData data, string dbFileName)
	{
		string filepath = CommonUIFunction.GetFilePath (dbFileName);

		// replace the cloud_db file to device
		byte[] fileBytes = data.GetFileByKey (CommonString.CloudDB);
		// The local file is overwritten before any preference is touched. If this write throws,
		// PlayerPrefs stay unchanged.
		File.WriteAllBytes (filepath, fileBytes);

		// Either version key from the cloud is written back under AppVersion, and the newer key
		// wins when both exist.
		if (data.HasAttKey (CommonString.AppVersion)) 
		{
			PlayerPrefs.SetString (CommonString.AppVersion, data.GetStringByKey (CommonString.AppVersion));
		}
        else if( data.HasAttKey (CommonString.AppVersion_1_6_0) ) 
        {
			PlayerPrefs.SetString (CommonString.AppVersion, data.GetStringByKey (CommonString.AppVersion_1_6_0));
		}

		if (data.HasAttKey (CommonString.HasCheatedKey)) {
			PlayerPrefs.SetInt (CommonString.HasCheatedKey, data.GetIntByKey (CommonString.HasCheatedKey));
		}

		if (data.HasAttKey (CommonString.IsOldUserBefore1_3_0Key)) {
			PlayerPrefs.SetInt (CommonString.IsOldUserBefore1_3_0Key, data.GetIntByKey (CommonString.IsOldUserBefore1_3_0Key));
		}

		if (data.HasAttKey (CommonString.StorePanelFacebookShareKey)) {
			PlayerPrefs.SetInt (CommonString.StorePanelFacebookShareKey, data.GetIntByKey (CommonString.StorePanelFacebookShareKey));
		}

        if (data.HasAttKey (CommonString.LANGUAGE_SETTING)) {
			PlayerPrefs.SetInt (CommonString.LANGUAGE_SETTING, data.GetIntByKey (CommonString.LANGUAGE_SETTING));
		}

		if (data.HasAttKey (CommonString.LastiCloudDate)) {
			PlayerPrefs.SetString (CommonString.LastiCloudDate, data.GetStringByKey (CommonString.LastiCloudDate));
		}

		// Writes the changed preferences to disk now instead of at application quit.
		PlayerPrefs.Save ();
	}
}
