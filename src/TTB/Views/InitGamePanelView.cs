using UnityEngine;
using UnityEngine.UI;
using TTB.Models;

namespace TTB.Views
{
    /// <summary>
    /// The first-run setup after the AskForNameDialog tutorial: the player picks a character and
    /// enters a name, then the game starts with the IntroDialog tutorial. ViewManager destroys
    /// the panel at start-up once the game is set up.
    /// </summary>
    public class InitGamePanelView : BasePanelView
    {
        /// <summary>
        /// Player character ids: male characters are in the 100s, female ones in the 200s.
        /// </summary>
        private const int MaleCharacterId = 101;
        private const int FemaleCharacterId = 201;

        /// <summary>
        /// The text the name field shows.
        /// </summary>
        public Text NameText;
        public GameObject MaleSelected;
        public GameObject FemaleSelected;
        public Image ConfirmBackground;

        private string _playerName = string.Empty;
        private int _playerCharacterId = MaleCharacterId;

        public void Init()
        {
            _playerName = string.Empty;
            NameText.text = string.Empty;
            SelectCharacter(UserService.UserPlayer.IsMale() ? MaleCharacterId : FemaleCharacterId);
            UpdateConfirmButton();
            UpdateTranslateText();
        }

        /// <summary>
        /// The name field's end-of-edit event.
        /// </summary>
        public void OnNameInputEndEdit(string playerName)
        {
            _playerName = playerName == null ? string.Empty : playerName.Trim();
            NameText.text = _playerName;
            UpdateConfirmButton();
        }

        public void OnMaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            SelectCharacter(MaleCharacterId);
        }

        public void OnFemaleButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            SelectCharacter(FemaleCharacterId);
        }

        private void SelectCharacter(int playerCharacterId)
        {
            _playerCharacterId = playerCharacterId;
            MaleSelected.SetActive(playerCharacterId == MaleCharacterId);
            FemaleSelected.SetActive(playerCharacterId == FemaleCharacterId);
        }

        private void UpdateConfirmButton()
        {
            ConfirmBackground.sprite = ViewManager.UIAtlas.GetSprite(string.IsNullOrEmpty(_playerName) ? "button_menu_grey" : "button_menu_blue");
        }

        /// <summary>
        /// Needs a name. An easter-egg name shows the trader it gives. No first trader is given
        /// here: the hire tutorial gives it (HireTrader's first hire).
        /// </summary>
        public void OnConfirmButtonClick()
        {
            if (string.IsNullOrEmpty(_playerName))
            {
                SoundManager.PlayButtonNegative();
                return;
            }
            SoundManager.PlayButtonGeneral();

            var userPlayer = UserService.UserPlayer;
            if (userPlayer.PlayerCharacterId != _playerCharacterId)
            {
                userPlayer.PlayerCharacterId = _playerCharacterId;
                UserPlayerDao.Save(userPlayer);
                // The default clothes follow the character's gender.
                UserService.InitDefaultWear(true);
            }

            // Claimed before InitGame, whose own check then finds the trader owned.
            UserService.CheckAndClaimEasterEgg(_playerName, trader =>
            {
                ViewManager.EarnTraderPanelView.Show(true);
                ViewManager.EarnTraderPanelView.Init(trader, false);
            });
            UserService.InitGame(_playerName, 0);
            InvokeCommitDatabase();

            // The back button is blocked while this panel is on top; only this button closes it.
            Close();
            UserService.CheckStartTutorial("IntroDialog");
        }
    }
}
