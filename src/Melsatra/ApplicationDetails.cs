/*
 * Holds per-build settings (platform info, leaderboards, version, company) and a static registry
 * of presets keyed by arbitrary skin objects. CurrentSkin chooses which preset CurrentDetails
 * returns, so callers Add presets first and set CurrentSkin before reading CurrentDetails. The
 * platform-level properties all read the Android fields, whatever the Ios and Amazon fields hold.
 */
namespace Melsatra
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ApplicationDetails
    {
        /// <summary>
        /// Keys use the default equality of the key object. Add throws on a duplicate skin, Get
        /// throws KeyNotFoundException for an unknown one, and a null CurrentSkin throws
        /// ArgumentNullException.
        /// </summary>
        private static Dictionary<object, ApplicationDetails> Presets = new Dictionary<object, ApplicationDetails>();

        /// <summary>
        /// Skins of other builds of the game, which the code compares CurrentSkin with. This
        /// build's skins are ApplicationSkin values, so CurrentSkin is never one of these.
        /// </summary>
        public static class Skin
        {
            public const string ZYTTBMobile = "ZYTTBMobile";
            public const string Naver = "Naver";
            public const string JapanBull = "JapanBull";
        }

        public bool EnableCheat;

        public IosPlatformInfo IosInfo;

        public AndroidPlatformInfo AndroidInfo;

        public AmazonPlatformInfo AmazonInfo;

        public LeaderboardInfo IosLeaderboardInfo;

        public LeaderboardInfo AndroidLeaderboardInfo;

        public LeaderboardInfo AmazonLeaderboardInfo;

        public LeaderboardInfo LeaderboardInfo
        {
            get { return this.AndroidLeaderboardInfo; }
        }

        public PlatformInfo PlatformInfo
        {
            get { return this.AndroidInfo; }
        }

        public string ProductName
        {
            get { return this.PlatformInfo.ProductName; }
        }

        public string ApplicationName
        {
            get { return this.PlatformInfo.ApplicationName; }
        }

        public string ApplicationFullName
        {
            // For example, name "Game" and version "1.2.0" give "Game-1.2.0".
            get { return this.ApplicationName + "-" + this.ApplicationVersion; }
        }

        public string BundleIdentifier
        {
            get { return this.PlatformInfo.BundleIdentifier; }
        }

        public string FolderName
        {
            get { return this.PlatformInfo.FolderName; }
        }

        public string SkinName = string.Empty;

        public string ApplicationVersion = string.Empty;

        public int BundleVersionCode = 1;

        public string CompanyName = string.Empty;

        public IList<int> GetApplicationVersion()
        {
            return GetApplicationVersion(this.ApplicationVersion);
        }

        public static bool Has(object skin)
        {
            return Presets.ContainsKey(skin);
        }

        public static void Add(object skin, ApplicationDetails details)
        {
            Presets.Add(skin, details);
        }

        public static ApplicationDetails Get(object skin)
        {
            return Presets[skin];
        }

        public static object CurrentSkin { get; set; }

        public static ApplicationDetails CurrentDetails
        {
            get { return Get(CurrentSkin); }
        }

        public static IList<int> GetApplicationVersion(string version)
        {
            // in case of error
            if(string.IsNullOrEmpty(version))
                version = "0.0.0";

            List<int> versions = new List<int>();
            foreach(string v in version.Split('.')){
                versions.Add(int.Parse(v));
            }

            for(int i = versions.Count; i < 3; ++i)
            {
                versions.Add(0);
            }

            return versions;
        }
    }
}
