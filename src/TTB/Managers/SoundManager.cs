/*
 * Thin wrapper over AudioController: it starts the background track, restores music and sound
 * volumes from PlayerPrefs, forwards play, stop and volume calls by audio id or category, and maps
 * UI events to fixed clip ids.
 */
using System;
using UnityEngine;
using Melsatra.Data;
using TTB.Models;

namespace TTB.Managers
{
    /// <summary>
    /// Holds audio ids for music tracks passed to PlayMusic.
    /// </summary>
    public class MusicId
    {
        public const string MainBg = "background_music";
    }

    public class SoundManager : MonoBehaviour, IDisposable
    {
        public void Init()
        {
            // Both default to full volume 1 when nothing has been saved; the values are only read
            // here, never written back.
            var music_vol = PlayerPrefs.GetFloat("music_volume", 1f);
            var sound_vol = PlayerPrefs.GetFloat("sound_volume", 1f);

            // Music starts before the saved volumes are applied.
            PlayMusic(MusicId.MainBg);
            MusicVolume = music_vol;
            SoundVolume = sound_vol;
        }

        public void PlayMusicPlaylist()
        {
            AudioController.PlayMusicPlaylist(null);
        }
        public void PlayMusic(string audioID)
        {
            AudioController.PlayMusic(audioID, 1f, 0f, 0f);
        }
        public void StopMusic()
        {
            AudioController.StopMusic();
        }

        public void Play(string audioID)
        {
            AudioController.Play(audioID);
        }
        public void Stop(string audioID)
        {
            AudioController.Stop(audioID);
        }
        public bool IsPlaying(string audioID)
        {
            return AudioController.IsPlaying(audioID);
        }

        /// <summary>
        /// Reads and writes the volume of the "Sound" category in AudioController; setting it does
        /// not save to PlayerPrefs.
        /// </summary>
        public float SoundVolume
        {
            get { 				
                return AudioController.GetCategoryVolume("Sound"); 
            }
            set { 				
                AudioController.SetCategoryVolume("Sound", value);
            }
        }
        /// <summary>
        /// Same as SoundVolume, for the "Music" category.
        /// </summary>
        public float MusicVolume
        {
            get { 			
                return AudioController.GetCategoryVolume("Music"); 
            }
            set { 				
                AudioController.SetCategoryVolume("Music", value);
            }
        }

        public void PlayButtonGeneral()
        {
            Play("sfx_ui_button_press_general");
        }
        public void PlayButtonNegative()
        {
            Play("sfx_ui_button_press_negative");
        }
        public void PlayButtonBuy()
        {
            Play("sfx_ui_button_press_buy");
        }
        public void PlayButtonSell()
        {
            Play("sfx_ui_button_press_sell");
        }
        public void PlayButtonGem()
        {
            Play("sfx_ui_button_press_gem");
        }
        public void PlayTapCoin()
        {

            // The integer Random.Range excludes its upper bound, so qt is 1 to 9, and the format
            // pads it to two digits, giving ids from sfx_player_tap_earn_coin_01 to
            // sfx_player_tap_earn_coin_09.
            int qt = UnityEngine.Random.Range(1, 10);
            Play(string.Format("sfx_player_tap_earn_coin_{0:00}", qt));
        }

        /// <summary>
        /// Finalization is suppressed once Dispose has run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (!isDisposing)
            {
                return;
            }
        }
    }
}
