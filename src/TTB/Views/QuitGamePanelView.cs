/*
 * Asks whether to quit: one button plays a sound and closes the panel, the other plays a sound and
 * quits the application.
 */
using UnityEngine.UI;

namespace TTB.Views
{
    public class QuitGamePanelView : BasePanelView
    {
        public void onCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void OnYesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UnityEngine.Application.Quit();
        }
    }
}
