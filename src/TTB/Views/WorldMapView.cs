using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// The world map: a pin per world map selects it; the selected map can be moved to when
    /// owned, unlocked with a key and its coin price, or shown in WorldInfoPanelView.
    /// </summary>
    public class WorldMapView : BasePanelView
    {
        public Text WorldNameText;
        public Image ImageFlag;
        public Text OfficeValueText;
        public Image OfficeValueCoinIcon;

        /// <summary>
        /// Shown for the map the player is in.
        /// </summary>
        public GameObject CurrentContainer;
        public GameObject GoButton;

        public GameObject UnlockContainer;
        public Text UnlockKeyText;
        public Text UnlockCostText;
        public Image UnlockCoinIcon;
        public Image UnlockBackground;

        /// <summary>
        /// Shown for a map that cannot be unlocked yet (requirement "Locked").
        /// </summary>
        public GameObject LockedContainer;

        private UserWorldMap _selected;

        public void Init()
        {
            Select(UserService.GetCurrentWorldMapId());
        }

        /// <summary>
        /// A map pin, with the map's id; hidden or unknown maps are ignored.
        /// </summary>
        public void OnWorldButtonClick(int worldMapId)
        {
            SoundManager.PlayButtonGeneral();
            Select(worldMapId);
        }

        private void Select(int worldMapId)
        {
            var userWorldMap = UserService.GetUserWorldMap(worldMapId);
            if (userWorldMap == null || userWorldMap.WorldMap == null || userWorldMap.WorldMap.IsHidden)
            {
                return;
            }
            _selected = userWorldMap;
            var worldMap = userWorldMap.WorldMap;

            ImageFlag.sprite = ViewManager.UIAtlas.GetSprite(worldMap.WorldIconSpriteName);
            var isCurrent = worldMap.WorldMapId == UserService.GetCurrentWorldMapId();
            CurrentContainer.SetActive(isCurrent);
            GoButton.SetActive(userWorldMap.IsOwned && !isCurrent);
            OfficeValueText.gameObject.SetActive(userWorldMap.IsOwned);
            OfficeValueText.text = Converters.ShortenNumberText(UserService.GetOfficeValue(worldMap.WorldMapId));
            OfficeValueCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(worldMap.WorldMapId));

            var locked = worldMap.UnlockRequirement == WorldMapUnlockType.Locked;
            LockedContainer.SetActive(!userWorldMap.IsOwned && locked);
            UnlockContainer.SetActive(!userWorldMap.IsOwned && !locked);
            if (!userWorldMap.IsOwned && !locked)
            {
                // The price is paid in the coin of the map named by UnlockByWorldMapIdCurrency.
                UnlockKeyText.text = WorldMap.UnlockWorldKeyAmount.ToString();
                UnlockCostText.text = Converters.ShortenNumberText(worldMap.UnlockAmount);
                UnlockCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(worldMap.UnlockByWorldMapIdCurrency));
                UnlockBackground.sprite = ViewManager.UIAtlas.GetSprite(UserService.CanUnlockWorldMap(worldMap.WorldMapId) ? "button_menu_blue" : "button_menu_grey");
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_selected != null)
            {
                WorldNameText.text = UserService.GetTranslatedNewMessage(_selected.WorldMap.LocationName);
            }
        }

        /// <summary>
        /// Moves to the selected owned map: every world view is redrawn and the panels close.
        /// The first visit of a map with its own storyline starts it.
        /// </summary>
        public void OnGoButtonClick()
        {
            if (_selected == null || !_selected.IsOwned || _selected.WorldMapId == UserService.GetCurrentWorldMapId())
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            var worldMapId = _selected.WorldMapId;
            UserService.SwitchWorldMap(worldMapId);
            InvokeCommitDatabase();
            ViewManager.ChangeWorldMap();
            switch (worldMapId)
            {
                case WorldMap.Japan:
                    UserService.CheckStartTutorial("JapanStartDialog");
                    break;
                case WorldMap.Spooky:
                    UserService.CheckStartTutorial("SpookyStartDialog");
                    break;
                case WorldMap.England:
                    UserService.CheckStartTutorial("EnglandStartDialog");
                    break;
            }
        }

        public void OnUnlockButtonClick()
        {
            if (_selected == null || _selected.IsOwned)
            {
                return;
            }
            if (UserService.CanUnlockWorldMap(_selected.WorldMapId))
            {
                SoundManager.PlayButtonBuy();
                UserService.UnlockWorldMap(_selected.WorldMapId);
                InvokeCommitDatabase();
                Select(_selected.WorldMapId);
            }
            else
            {
                SoundManager.PlayButtonNegative();
            }
        }

        public void OnInfoButtonClick()
        {
            if (_selected == null)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.WorldInfoPanelView.Show(true);
            ViewManager.WorldInfoPanelView.Init(_selected);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
