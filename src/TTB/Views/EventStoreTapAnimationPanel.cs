using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// Cover played over the event store after a draw: the prize box pops in and shakes, then a
    /// tap hint shows and a tap takes the cover away, uncovering the prize panel under it. The
    /// store waits for it to be gone before it closes on the event's end.
    /// </summary>
    public class EventStoreTapAnimationPanel : BaseView
    {
        public Image ImagePrizeBox;
        public Image ImageTap;

        private Sequence _animation;
        private bool _canTap;

        /// <summary>
        /// Stops any animation left from an earlier opening of the store and hides the cover.
        /// </summary>
        public void Init()
        {
            KillAnimation();
            _canTap = false;
            ImageTap.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        public void StartAnimation()
        {
            KillAnimation();
            _canTap = false;
            gameObject.SetActive(true);
            ImageTap.gameObject.SetActive(false);

            var box = ImagePrizeBox.rectTransform;
            box.localScale = Vector3.zero;
            box.localRotation = Quaternion.identity;
            _animation = DOTween.Sequence();
            _animation.Append(box.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            // Four swings of 10 degrees, back and forth, before the box settles.
            _animation.Append(box.DOLocalRotate(new Vector3(0, 0, 10), 0.1f).SetLoops(4, LoopType.Yoyo));
            _animation.AppendCallback(OnAnimationFinished);
        }

        private void OnAnimationFinished()
        {
            _animation = null;
            ImagePrizeBox.rectTransform.localRotation = Quaternion.identity;
            ImageTap.gameObject.SetActive(true);
            _canTap = true;
        }

        /// <summary>
        /// Taps during the animation are ignored, so the prize is not uncovered before it lands.
        /// </summary>
        public void OnTapClick()
        {
            if (!_canTap)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            Init();
        }

        private void KillAnimation()
        {
            if (_animation != null)
            {
                _animation.Kill(false);
                _animation = null;
            }
        }
    }
}
