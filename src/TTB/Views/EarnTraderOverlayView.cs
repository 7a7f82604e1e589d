/*
 * Runs the full-screen sequence for gaining a trader. The trader first appears as a dark
 * silhouette behind a door and knocks until the user taps the door, then it is revealed and a
 * follow-up panel opens. Init stores the trader and any duplicate rewards, turns the music down
 * and starts the knock coroutine. OnDoorTap sets _openDoor, stops that coroutine and starts the
 * enter coroutine. The enter coroutine picks the result panel, restores the music volume saved by
 * Init and closes the overlay, so the volume stays low until the user taps the door.
 */
using System.Collections;
using DG.Tweening;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class EarnTraderOverlayView : BasePanelView
    {
        private Trader _trader;
        public GameObject OverlayContainer;
        public Image Black;
        public GameObject Door1;
        public GameObject Door2;
        public GameObject Door3;
        public GameObject Bubble;
        public Image Glow;
        public Image White;
        public RawImage TraderSprite;
        private int _duplicateLearning;
        private int _duplicateToken;
        private int _duplicateGem;
        private bool _openDoor;
        /// <summary>
        /// Music volume at the time of Init, restored at the end of the enter animation.
        /// </summary>
        private float _originalMusicVolume;

        /// <summary>
        /// Whether the enter animation also opens the trader collection panel for this trader.
        /// </summary>
        private bool _openTraderCollectionPanel;

        public void Init(Trader trader, int duplicateLearning, int duplicateToken = 0, int duplicateGem = 0, bool openTraderCollectionPanel = true)
        {
            _trader = trader;
            _duplicateLearning = duplicateLearning;
            _duplicateToken = duplicateToken;
            _duplicateGem = duplicateGem;
            _openTraderCollectionPanel = openTraderCollectionPanel;

            ViewManager.CharacterListView.ShowRenderTrader(trader.TraderId, trader.Body, "StandStill");

            _openDoor = false;
            _originalMusicVolume = SoundManager.MusicVolume;
            // Music that is already at 0 stays at 0; otherwise it drops to 0.01 while the overlay
            // runs.
            if (SoundManager.MusicVolume > 0)
            {
                SoundManager.MusicVolume = 0.01f;
            }

            Black.gameObject.SetActive(true);
            OverlayContainer.SetActive(true);
            // A black tint at half alpha and a scale of 0.4 make the trader a small silhouette
            // until the enter animation lights it up.
            TraderSprite.color = Color.black;
            TraderSprite.canvasRenderer.SetAlpha(0.5f);
            TraderSprite.transform.localScale = Vector3.one * 0.4f;
            Bubble.SetActive(false);
            Door1.SetActive(true);
            Door2.SetActive(false);
            Door3.SetActive(false);
            Glow.gameObject.SetActive(false);
            White.gameObject.SetActive(false);

            // Stops any sequence still running from an earlier showing before the knock starts
            // again.
            StopAllCoroutines();
            StartCoroutine(PlayKnockAnimation());
            UpdateTranslateText();
        }

        /// <summary>
        /// Grows the silhouette from 0.4 to 1 in steps, then repeats a bubble pulse with a knocking
        /// sound until _openDoor is set. Each round takes about 4.3 seconds: 1.3 s of pulse and a 3
        /// s pause. The outer loop body ends with yield break, so it runs only once.
        /// </summary>
        private IEnumerator PlayKnockAnimation()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);

                ViewManager.EnableGraphicRaycaster(true);
                SoundManager.Play("sfx_hire_trader_footsteps");

                TraderSprite.transform.localScale = Vector3.one * 0.6f;
                yield return new WaitForSeconds(0.3f);
                TraderSprite.transform.localScale = Vector3.one * 0.8f;
                yield return new WaitForSeconds(0.3f);
                TraderSprite.transform.localScale = Vector3.one * 1f;

                yield return new WaitForSeconds(1f);

                while (!_openDoor)
                {
                    SoundManager.Play("sfx_hire_trader_knocking");

                    Bubble.SetActive(true);
                    Bubble.transform.localScale = Vector3.one * 0.8f;
                    yield return new WaitForSeconds(0.2f);
                    Bubble.transform.localScale = Vector3.one * 1f;
                    yield return new WaitForSeconds(0.2f);
                    Bubble.transform.localScale = Vector3.one * 0.8f;
                    yield return new WaitForSeconds(0.2f);
                    Bubble.transform.localScale = Vector3.one * 1f;
                    yield return new WaitForSeconds(0.2f);
                    Bubble.transform.localScale = Vector3.one * 0.8f;
                    yield return new WaitForSeconds(0.5f);
                    Bubble.SetActive(false);

                    if (!_openDoor)
                    {
                        yield return new WaitForSeconds(3f);
                    }
                }
                yield break;
            }
        }

        /// <summary>
        /// Plays the door frames, fades in and grows the glow, brightens the trader from black to
        /// white, then fades a white cover in before opening the result panel. That takes about 4.3
        /// seconds in total: 0.1 + 0.1 + 0.6 + 0.3 + 2 + 1.2. Like the knock, its loop body runs
        /// only once.
        /// </summary>
        private IEnumerator PlayEnterAnimation()
        {
            while (true)
            {
                SoundManager.Play("sfx_acquire_new_trader");
                Bubble.SetActive(false);
                Door1.SetActive(false);
                Door2.SetActive(true);
                yield return new WaitForSeconds(0.1f);

                Door2.SetActive(false);
                Door3.SetActive(true);
                yield return new WaitForSeconds(0.1f);

                Door3.SetActive(false);
                Glow.gameObject.SetActive(true);

                Glow.canvasRenderer.SetAlpha(0.01f);
                Glow.CrossFadeAlpha(1f, 1f, true);
                Glow.transform.DOScale(Vector3.one * 1.8f, 1f);
                yield return new WaitForSeconds(0.6f);

                TraderSprite.transform.localScale = Vector3.one * 1.3f;
                yield return new WaitForSeconds(0.3f);

                TraderSprite.CrossFadeAlpha(1f, 1f, true);
                TraderSprite.DOColor(Color.white, 1f);
                yield return new WaitForSeconds(2);

                White.color = Color.white;
                White.gameObject.SetActive(true);
                White.canvasRenderer.SetAlpha(0.01f);
                White.CrossFadeAlpha(1f, 1f, true);
                yield return new WaitForSeconds(1.2f);

                // The collection panel is shown before the result panel below, so the result panel
                // opens last.
                if (_openTraderCollectionPanel)
                {
                    ViewManager.TraderCollectionPanelView.Show();
                    ViewManager.TraderCollectionPanelView.Init(_trader.TraderId);
                }

                // Only one result panel opens, chosen in the order token, learning, gem, and with
                // no duplicate reward the trader panel opens instead. For example,
                // duplicateLearning 5 with duplicateGem 3 shows only the 5 learning.
                if (_duplicateToken > 0)
                {
                    ViewManager.EarnCurrencyPanelView.Show();
                    ViewManager.EarnCurrencyPanelView.Init("Token", _duplicateToken, EarnType.DuplicatedTrader);
                }
                else if (_duplicateLearning > 0)
                {
                    ViewManager.EarnCurrencyPanelView.Show();
                    ViewManager.EarnCurrencyPanelView.Init("Learning", _duplicateLearning, EarnType.DuplicatedTrader);
                }
                else if (_duplicateGem > 0)
                {
                    ViewManager.EarnCurrencyPanelView.Show();
                    ViewManager.EarnCurrencyPanelView.Init("Gem", _duplicateGem, EarnType.DuplicatedTrader);
                }
                else
                {
                    ViewManager.EarnTraderPanelView.Show();
                    ViewManager.EarnTraderPanelView.Init(_trader);
                }

                // Hides the dark layers and fades the white cover to black and to transparent over
                // 0.3 s, which reveals the panels opened above.
                Black.gameObject.SetActive(false);
                OverlayContainer.SetActive(false);
                White.DOColor(Color.black, 0.3f).SetEase(Ease.Linear);
                White.CrossFadeAlpha(0f, 0.3f, true);
                yield return new WaitForSeconds(0.3f);

                // Restored only after the fade, so the music stays low for the whole sequence.
                SoundManager.MusicVolume = _originalMusicVolume;
                Close();
                yield break;
            }
        }

        public void Update()
        {
            // The glow only turns while it is active, which is from the enter animation on; it
            // turns 1 degree each frame.
            if (Glow.gameObject.activeSelf)
            {
                Glow.transform.localEulerAngles = new Vector3(0f, 0f, Glow.transform.localEulerAngles.z - 1f);
            }
        }

        public void OnDoorTap()
        {
            // Later taps are ignored once the door is open, so the enter animation starts only
            // once per Init.
            if (!_openDoor)
            {
                _openDoor = true;
                StopAllCoroutines();
                StartCoroutine(PlayEnterAnimation());

                TapjoyManager.TrackTutorialEventOnce("tutorial_step_026_tapopendoor", 1);
            }
        }
    }
}
