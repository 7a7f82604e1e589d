/*
 * String settings shared by each platform; the three subclasses add nothing and differ only by
 * type, which gives ApplicationDetails one field per platform.
 */
namespace Melsatra
{
    using System;

    [Serializable]
    public abstract class PlatformInfo
    {
        public string ProductName = string.Empty;

        public string ApplicationName = string.Empty;

        public string BundleIdentifier = string.Empty;

        public string FolderName = string.Empty;

        public string LeaderboardId = string.Empty;
    }

    [Serializable]
    public class AndroidPlatformInfo : PlatformInfo
    {
    }

    [Serializable]
    public class IosPlatformInfo : PlatformInfo
    {
    }

    [Serializable]
    public class AmazonPlatformInfo : PlatformInfo
    {
    }
}
