using TTB.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Services
{
    public class SoundManagerTests
    {
        [Fact]
        public void InitPlaysTheMusicAtTheSavedVolumes()
        {
            GameDatabase.NewSaveFolder();
            PlayerLoop.LoadScene();
            PlayerPrefs.SetFloat("music_volume", 0f);
            PlayerPrefs.SetFloat("sound_volume", 0.5f);

            var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
            sound.Init();

            Assert.True(sound.IsPlaying(MusicId.MainBg));
            Assert.Equal((0f, 0.5f), (sound.MusicVolume, sound.SoundVolume));
            sound.StopMusic();
            Assert.False(sound.IsPlaying(MusicId.MainBg));
        }
    }
}
