/*
 * Plays a congratulation popup for reaching a large target, then hands control back through a
 * callback. Init resets the container scales, the glow alpha and the text images, and picks which
 * images to show from the size of the target. It then runs a DOTween sequence that scales the
 * containers in and schedules the animators and the confirm button by name with Invoke. The
 * confirm button plays a key effect, runs the callback and closes the panel.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class EarnKeyPanelView : BasePanelView
    {
        public GameObject Container;
        public GameObject RewardContainer;
        public Image ImageCongraulationBillionText;
        public Image ImageCongraulationTrillionText;
        public Image ImageCongraulation1;
        public Image ImageCongraulation100;
        public Image ImageCongraulation500;
        public ImageAnimator MaleAnimator;
        public ImageAnimator FemaleAnimator;

        public Image Glow;
        public Button ConfirmButton;

        /// <summary>
        /// Callback passed to Init; it runs when the confirm button is tapped and may be null.
        /// </summary>
        private Action _cb;

        public void Init(long meetedTarget, Action cb)
        {
            _cb = cb;

            // The glow starts almost invisible, and CrossFadeAlpha brings it up once the scale
            // sequence ends.
            Glow.canvasRenderer.SetAlpha(0.01f);
            ConfirmButton.gameObject.SetActive(false);
            Container.transform.localScale = Vector3.one * 0.05f;
            RewardContainer.transform.localScale = Vector3.one * 0.8f;

            ImageCongraulationBillionText.gameObject.SetActive(false);
            ImageCongraulationTrillionText.gameObject.SetActive(false);
            ImageCongraulation1.gameObject.SetActive(false);
            ImageCongraulation100.gameObject.SetActive(false);
            ImageCongraulation500.gameObject.SetActive(false);

            // Targets of 10^12 and above are counted in trillions and all smaller ones in
            // billions, and integer division drops the remainder. For example, 2,500,000,000,000
            // gives 2, which shows the trillion text with ImageCongraulation1, while
            // 250,000,000,000 gives 250, which shows the billion text with ImageCongraulation100.
            if (meetedTarget >= 1000000000000)
            {
                ImageCongraulationTrillionText.gameObject.SetActive(true);

                var value = meetedTarget / 1000000000000;

                if (value >= 500)
                {
                    ImageCongraulation500.gameObject.SetActive(true);
                }
                else if (value >= 100)
                {
                    ImageCongraulation100.gameObject.SetActive(true);
                }
                else
                {
                    ImageCongraulation1.gameObject.SetActive(true);
                }
            }
            else
            {
                ImageCongraulationBillionText.gameObject.SetActive(true);

                var value = meetedTarget / 1000000000;

                if (value >= 500)
                {
                    ImageCongraulation500.gameObject.SetActive(true);
                }
                else if (value >= 100)
                {
                    ImageCongraulation100.gameObject.SetActive(true);
                }
                else
                {
                    ImageCongraulation1.gameObject.SetActive(true);
                }
            }

            // The scaling takes about 1.2 seconds: a 0.1 s wait, the container scaling from 0.05
            // to 0.8 and then to 1, a 0.2 s pause, then the reward container scaling from 0.8 to
            // 1. The callback at the end fades the glow in.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.1f);
            sequence.Append(Container.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutBack, 5));
            sequence.Append(Container.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 2));
            sequence.AppendInterval(0.2f);
            sequence.Append(RewardContainer.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 12));
            sequence.AppendCallback(() =>
            {
                Glow.CrossFadeAlpha(1f, 0.6f, true);
                // Invoke finds these methods by name, so renaming EnableAnimator or
                // ShowConfirmButton stops them from being called; the button appears 2 seconds
                // after the animators start.
                Invoke("EnableAnimator", 1.3f);
                Invoke("ShowConfirmButton", 3.3f);
            });
            sequence.Play();

            UpdateTranslateText();
        }

        public void EnableAnimator()
        {
            MaleAnimator.enabled = true;
            FemaleAnimator.enabled = true;
        }

        public void ShowConfirmButton()
        {
            ConfirmButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns the glow by 1 degree each frame.
        /// </summary>
        public void Update()
        {
            Glow.transform.localEulerAngles = new Vector3(0f, 0f, Glow.transform.localEulerAngles.z - 1f);
        }

        public void OnConfirmButtonClick()
        {
            // The key effect appears at the button's position before the callback and Close run.
            EffectManager.PopKeyEffect(ConfirmButton.transform.position, 1);
            SoundManager.PlayButtonGeneral();
            if (_cb != null)
            {
                _cb();
            }
            Close();
        }
    }
}
