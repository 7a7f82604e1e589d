/*
 * Plays a two-part police dialog over a randomly chosen screen and background, typing the text out
 * while the music is turned down. Init picks the screen and starts AnimateDialog, which reveals
 * both parts, restores the volume and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DG.Tweening;
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class PoliceOverlayView : BasePanelView
    {
        public List<GameObject> ScreenList;
        public Text IntroText;
        public Text ResultText;
        public Image Background;
        public string NpcText { get; set; }

        public void Init(string npcText, int policeId)
        {
            NpcText = npcText;
            IntroText.text = string.Empty;
            ResultText.text = string.Empty;
            // Orders the screens by random keys, takes the first, and then activates only the
            // screens whose name matches it.
            GameObject toActive = ScreenList.OrderBy(x => UnityEngine.Random.value).First();
            foreach (GameObject item in ScreenList)
            {
                item.SetActive(item.name == toActive.name);
            }

            // The volume is saved only when no dialog is running, so a second Init mid-dialog does
            // not store the lowered 0.01 as the volume to restore.
            if (!_isDialogRunning)
            {
                _originalMusicVolume = SoundManager.MusicVolume;
            }
            _isDialogRunning = true;
            if (SoundManager.MusicVolume > 0)
            {
                SoundManager.MusicVolume = 0.01f;
            }

            // policeId 3 gives police_bg_03.
            string name = string.Format("police_bg_0{0}", policeId);            
            Background.sprite = ViewManager.OverlayAtlas.GetSprite(name);

            StopAllCoroutines();
            StartCoroutine(AnimateDialog());
        }

        private float _originalMusicVolume;
        private bool _isDialogRunning;

        /// <summary>
        /// A dialog closed before it ends, by the back button, puts the saved volume back.
        /// </summary>
        public override void Close(bool transition = true)
        {
            if (_isDialogRunning)
            {
                SoundManager.MusicVolume = _originalMusicVolume;
                _isDialogRunning = false;
            }
            base.Close(transition);
        }

        private IEnumerator AnimateDialog()
        {
            while (true)
            {
                var lineBreak = new[] { "[BREAK]" };
                var msg = NpcText;
                // [NEW_LINE] becomes a line break and [BREAK] separates the intro from the result;
                // only the first two parts are shown.
                string[] dialog = msg.Replace("[NEW_LINE]", "\n").Split(lineBreak, StringSplitOptions.None);

                // Text types at 40 characters per second: an 80-character intro takes 2 s and then
                // holds for 2 s before the result starts.
                float duration1 = dialog[0].Length / 40f;
                float duration2 = dialog[1].Length / 40f;

                yield return new WaitForSeconds(0.5f);
                IntroText.DOText(dialog[0], duration1).SetEase(Ease.Linear);
                yield return new WaitForSeconds(duration1 + 2f);

                // Places the result just below the intro's rendered height.
                ResultText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -IntroText.preferredHeight);
                ResultText.DOText(dialog[1], duration2).SetEase(Ease.Linear);
                yield return new WaitForSeconds(duration2 + 3f);

                // Restoring the volume and clearing the flag here stops Close from restoring it
                // again. The loop body runs once.
                SoundManager.MusicVolume = _originalMusicVolume;
                _isDialogRunning = false;

                Close(true);

                break;
            }            
        }
    }
}
