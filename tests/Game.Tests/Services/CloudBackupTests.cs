using System.IO;
using Melsatra.iCloudService;
using UnityEngine;
using Xunit;

namespace Game.Tests.Services
{
    public class CloudBackupTests
    {
        [Fact]
        public void BackupRestoresTheSaveFileAndSettings()
        {
            GameDatabase.NewSaveFolder();
            var save = CommonUIFunction.GetFilePath("user.gamedata");
            File.WriteAllBytes(save, new byte[] { 1, 2, 3 });
            PlayerPrefs.SetString(CommonString.AppVersion, "1.2.0");
            PlayerPrefs.SetInt(CommonString.LANGUAGE_SETTING, 2);

            bool? inited = null;
            iCloudService.Instance.Init(x => inited = x);
            iCloudService.Instance.AddDataToCloud(CommonCloudFunction.GetiCloudData("user.gamedata"), null);
            File.WriteAllBytes(save, new byte[] { 9 });
            PlayerPrefs.SetInt(CommonString.LANGUAGE_SETTING, 0);

            iCloudStoreData stored = null;
            iCloudService.Instance.GetFileFromCloud(x => stored = x);
            CommonCloudFunction.RestoreDataFromCloud(stored, "user.gamedata");

            Assert.True(inited);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(save));
            Assert.Equal(("1.2.0", 2), (PlayerPrefs.GetString(CommonString.AppVersion), PlayerPrefs.GetInt(CommonString.LANGUAGE_SETTING)));
            Assert.True(PlayerPrefs.HasKey(CommonString.LastiCloudDate));
        }
    }
}
