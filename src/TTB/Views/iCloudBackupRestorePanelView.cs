using System;

namespace TTB.Views
{
    /// <summary>
    /// On a first install that finds a cloud backup: asks whether to restore it or start anew.
    /// It shows before the services exist, so it uses none of them and its texts are the
    /// prefab's own.
    /// </summary>
    public class iCloudBackupRestorePanelView : BasePanelView
    {
        private Action<bool> _restore;

        /// <summary>
        /// restore gets true to restore the backup, false to start a new game; it is called once.
        /// </summary>
        public void Init(Action<bool> restore)
        {
            _restore = restore;
        }

        public void OnRestoreButtonClick()
        {
            Answer(true);
        }

        public void OnNewGameButtonClick()
        {
            Answer(false);
        }

        private void Answer(bool restore)
        {
            var cb = _restore;
            _restore = null;
            if (cb != null)
            {
                cb(restore);
            }
        }
    }
}
