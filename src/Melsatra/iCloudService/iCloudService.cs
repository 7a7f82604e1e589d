namespace Melsatra.iCloudService
{
    using System;
    using System.IO;
    using iCloud;

    /// <summary>
    /// Keeps one backup record of the game in the player's iCloud storage; every call answers
    /// through its callback.
    /// </summary>
    public class iCloudService
    {
        private const string RecordName = "ttb_backup";

        private static iCloudService _instance;

        public static iCloudService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new iCloudService();
                }
                return _instance;
            }
        }

        private bool _inited;

        /// <summary>
        /// Succeeds when the cloud storage can be reached.
        /// </summary>
        public void Init(Action<bool> cb)
        {
            _inited = Directory.Exists(iCloudFolder.Path);
            if (cb != null)
            {
                cb(_inited);
            }
        }

        public bool IsInited()
        {
            return _inited;
        }

        /// <summary>
        /// Replaces the stored record with this one.
        /// </summary>
        public void AddDataToCloud(iCloudStoreData data, Action<bool> cb)
        {
            iCloudFolder.Write(RecordName, data.ToBytes());
            if (cb != null)
            {
                cb(true);
            }
        }

        /// <summary>
        /// Gives the stored record, or null when nothing was stored yet.
        /// </summary>
        public void GetFileFromCloud(Action<iCloudStoreData> cb)
        {
            byte[] bytes = iCloudFolder.Read(RecordName);
            if (cb != null)
            {
                cb(bytes == null ? null : iCloudStoreData.FromBytes(bytes));
            }
        }
    }
}
