using DG.Tweening;
using UnityEngine;

namespace TTB.Views
{
    /// <summary>
    /// A panel: shown over the game, closed with its subscriptions disposed, its texts taken
    /// from the translations.
    /// </summary>
    public class BasePanelView : BaseView
    {
        public TranslateTextObject[] TranslateTextList;

        /// <summary>
        /// With the transition enabled the panel pops in from a little smaller. An open panel
        /// stands on ViewManager's stack, which the Back key closes from the top.
        /// </summary>
        public virtual void Show(bool enabled = true)
        {
            if (!gameObject.activeSelf)
            {
                ViewManager.AddShowPanelToStack(this);
            }
            gameObject.SetActive(true);
            if (enabled)
            {
                transform.localScale = Vector3.one * 0.9f;
                transform.DOScale(1f, 0.15f);
            }
        }

        public virtual void Close(bool transition = true)
        {
            Dispose(true);
            ViewManager.RemoveShowPanelInStack(this);
            gameObject.SetActive(false);
            StopAllCoroutines();
        }

        public virtual void UpdateTranslateText()
        {
            UpdateTranslateFontSize();
            if (TranslateTextList == null)
            {
                return;
            }
            foreach (var tto in TranslateTextList)
            {
                if (tto.TranslateText != null)
                {
                    tto.TranslateText.text = UserService.GetTranslatedNewMessage(tto.TextValue);
                }
            }
        }

        /// <summary>
        /// Writes what the panel's action changed once the current frame is done.
        /// </summary>
        public void InvokeCommitDatabase()
        {
            Invoke("CommitDatabase", 0f);
        }

        private void CommitDatabase()
        {
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
        }
    }
}
