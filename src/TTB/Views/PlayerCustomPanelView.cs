/*
 * Shows the player's wearable items for one slot at a time and lets the player wear, claim or buy
 * them. ChangeTab rebuilds the tile list from UserService for the chosen slot and gender, and
 * starts with the worn item selected. Tile clicks and the buy button change the items through
 * UserService, commit the database, then call RefreshElements, which redraws every tile and the
 * info area. The fields List, _selected and _tabIndex are shared by all these methods, and
 * _selected always points at a tile in List or is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// The player's wardrobe, a tab per slot: tapping an owned item wears it; an item not owned
    /// is selected and its buy or claim button shows below.
    /// </summary>
    public class PlayerCustomPanelView : BasePanelView
    {
        /// <summary>
        /// The slot of each tab index, as OnBtnTapClick takes it.
        /// </summary>
        private static readonly string[] TabTypes = { PlayerCustomType.Accessory, PlayerCustomType.Head, PlayerCustomType.Body, PlayerCustomType.Fire };

        /// <summary>
        /// Tab highlights; ChangeTab turns on only the one matching _tabIndex.
        /// </summary>
        public GameObject AccessoryTabSelected;
        public GameObject HeadTabSelected;
        public GameObject BodyTabSelected;
        public GameObject FireTabSelected;

        public LayoutGroup PlayerCustomElementGrid;
        public GameObject PlayerCustomElementPrefab;
        /// <summary>
        /// Tiles of the current tab only; ChangeTab destroys and rebuilds them on every tab change.
        /// </summary>
        public List<PlayerCustomElementView> List = new List<PlayerCustomElementView>();

        public Text NameText;
        public Text SkillText;
        public GameObject BuyContainer;
        public Text BuyText;
        public Text BuyCostText;
        public Image BuyCurrencyIcon;
        public Image BuyBackground;

        /// <summary>
        /// Kept across Close, so Init reopens the last tab viewed; it starts at 0, the Accessory
        /// tab.
        /// </summary>
        private int _tabIndex;
        /// <summary>
        /// The tile whose name, skill and buy button are shown. It may be an item the player does
        /// not own, and it is null when the tab has no worn item.
        /// </summary>
        private PlayerCustomElementView _selected;

        public void Init()
        {
            // A full rebuild, so reopening shows current ownership and wear.
            ChangeTab(_tabIndex);
        }

        /// <summary>
        /// Tab indexes: 0 Accessory, 1 Head, 2 Body, 3 Fire.
        /// </summary>
        public void OnBtnTapClick(int tabIndex)
        {
            SoundManager.PlayButtonGeneral();
            ChangeTab(tabIndex);
        }

        /// <summary>
        /// Lists the slot's items for the player's gender; the worn one starts selected.
        /// </summary>
        private void ChangeTab(int tabIndex)
        {
            // Clamps a bad index into TabTypes: -1 becomes 0 and 7 becomes 3.
            _tabIndex = tabIndex < 0 ? 0 : (tabIndex >= TabTypes.Length ? TabTypes.Length - 1 : tabIndex);
            AccessoryTabSelected.SetActive(_tabIndex == 0);
            HeadTabSelected.SetActive(_tabIndex == 1);
            BodyTabSelected.SetActive(_tabIndex == 2);
            FireTabSelected.SetActive(_tabIndex == 3);

            foreach (var e in List)
            {
                // Each old tile is disposed before its object is destroyed.
                e.Dispose();
                Destroy(e.gameObject);
            }
            List.Clear();
            // Cleared so the selection never refers to a destroyed tile.
            _selected = null;

            var gender = UserService.UserPlayer.IsMale() ? "Male" : "Female";
            var idList = UserService.GetPlayerCustomIdListByType(TabTypes[_tabIndex], gender);
            // A null id list leaves the tab empty, and ids with no user record are skipped.
            if (idList != null)
            {
                foreach (var id in idList)
                {
                    var upc = UserService.GetUserPlayerCustom(id);
                    if (upc != null)
                    {
                        var elementView = CreateElementView(upc);
                        List.Add(elementView);
                        if (upc.Wear)
                        {
                            // If several listed items are worn, the last one wins.
                            _selected = elementView;
                        }
                    }
                }
            }
            UpdateSelectedInfo();
            UpdateTranslateText();
        }

        public PlayerCustomElementView CreateElementView(UserPlayerCustom upc)
        {
            var go = Instantiate(PlayerCustomElementPrefab);
            go.transform.SetParent(PlayerCustomElementGrid.transform);
            // Resets the scale that SetParent may have changed while keeping world scale.
            go.transform.localScale = Vector3.one;
            var elementView = go.GetComponent<PlayerCustomElementView>();
            elementView.Init(upc, OnElementClick);
            return elementView;
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            foreach (var e in List)
            {
                e.UpdateTranslateText();
            }
            // Re-run so the name and skill texts follow the new language.
            UpdateSelectedInfo();
        }

        public void OnElementClick(PlayerCustomElementView elementView)
        {
            SoundManager.PlayButtonGeneral();
            // Any tapped tile becomes selected, but only an owned item is worn and saved.
            _selected = elementView;
            var upc = elementView.GetUserPlayerCustom();
            if (upc.IsOwned())
            {
                UserService.EquipPlayerCustom(upc.PlayerCustomId);
                InvokeCommitDatabase();
            }
            // Every tile is redrawn, because wearing one item changes which tile shows as worn.
            RefreshElements();
        }

        /// <summary>
        /// A claimable item is claimed, a bought one is paid in its unlock currency (too few gems
        /// opens the gem store); either is worn at once. Event items come only from the event.
        /// </summary>
        public void OnBuyButtonClick()
        {
            if (_selected == null)
            {
                return;
            }
            var upc = _selected.GetUserPlayerCustom();
            var pc = upc.PlayerCustom;
            if (upc.IsOwned())
            {
                return;
            }
            // An item is for sale when it is neither claim-only nor an event item.
            var forSale = !pc.IsClaimCustom() && !UserService.IsEventItem("PlayerCustom", upc.PlayerCustomId);
            // The checks run in order: claim, buy if affordable, gem store, refusal. For example,
            // an item priced at 50 gems with 30 gems held opens the store with 50.
            if (upc.CanClaim())
            {
                SoundManager.PlayButtonBuy();
                UserService.ClaimPlayerCustom(upc.PlayerCustomId);
            }
            else if (forSale && UserService.CanSpendCurrency(pc.UnlockType, pc.GetIntUnlockValue()))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyPlayerCustom(upc.PlayerCustomId);
            }
            else if (forSale && pc.UnlockType == CurrencyType.Gem)
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init(CurrencyType.Gem, pc.GetIntUnlockValue());
                // Leaves without a commit or refresh because nothing changed.
                return;
            }
            else
            {
                SoundManager.PlayButtonNegative();
                return;
            }
            // Reached only after a claim or a buy.
            InvokeCommitDatabase();
            RefreshElements();
        }

        /// <summary>
        /// Redraws every tile from its item (worn, owned, price), then highlights the selected
        /// one.
        /// </summary>
        private void RefreshElements()
        {
            foreach (var e in List)
            {
                e.Init(e.GetUserPlayerCustom(), OnElementClick);
            }
            if (_selected != null)
            {
                _selected.Select();
            }
            UpdateSelectedInfo();
        }

        private void UpdateSelectedInfo()
        {
            var upc = _selected != null ? _selected.GetUserPlayerCustom() : null;
            if (upc == null)
            {
                NameText.text = string.Empty;
                SkillText.text = string.Empty;
                BuyContainer.SetActive(false);
                return;
            }

            var pc = upc.PlayerCustom;
            NameText.text = UserService.GetTranslatedNewMessage(pc.ItemName);
            // The key is "SkillDescription" plus the id, so SkillId 3 gives "SkillDescription3"
            // with [AMOUNT] filled in. A SkillId of 0 or less shows no skill.
            SkillText.text = pc.SkillId > 0 ? UserService.GetTranslatedNewMessage("SkillDescription" + pc.SkillId).Replace("[AMOUNT]", pc.SkillAmount.ToString()) : string.Empty;

            BuyContainer.SetActive(!upc.IsOwned());
            if (upc.IsOwned())
            {
                return;
            }
            var eventItem = UserService.IsEventItem("PlayerCustom", upc.PlayerCustomId);
            if (pc.IsClaimCustom() || eventItem)
            {
                // The label is claim when the item can be claimed, otherwise locked-by-event for
                // an event item, otherwise locked.
                BuyText.text = UserService.GetTranslatedNewMessage(upc.CanClaim() ? "UI_Btn_NormalClaim" : eventItem ? "UI_Decoration_LockedByEvent" : "UI_Btn_Locked");
                BuyCostText.text = string.Empty;
                BuyCurrencyIcon.gameObject.SetActive(false);
                BuyBackground.sprite = ViewManager.UIAtlas.GetSprite(upc.CanClaim() ? "button_menu_blue" : "button_menu_grey");
            }
            else
            {
                BuyText.text = UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
                BuyCostText.text = Converters.ShortenNumberText(pc.GetIntUnlockValue());
                BuyCurrencyIcon.gameObject.SetActive(true);
                BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(pc.UnlockType));
                // Grey only marks the item as unaffordable. The button still works and may open
                // the gem store.
                BuyBackground.sprite = ViewManager.UIAtlas.GetSprite(UserService.CanSpendCurrency(pc.UnlockType, pc.GetIntUnlockValue()) ? "button_menu_blue" : "button_menu_grey");
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
