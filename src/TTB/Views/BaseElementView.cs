using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// An element of a panel's list.
    /// </summary>
    public class BaseElementView : BaseView
    {
        /// <summary>
        /// The scroll list the element sits in, found by UpdateScrollRect.
        /// </summary>
        public ScrollRect ScrollRect { get; private set; }

        public void UpdateScrollRect()
        {
            ScrollRect = GetComponentInParent<ScrollRect>();
        }

        public virtual void UpdateTranslateText()
        {
            UpdateTranslateFontSize();
        }
    }
}
