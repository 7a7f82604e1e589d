/*
 * Shows one player custom item as a selectable tile: Init picks and fits the icon and sets the
 * starting layout, and SetElementLayout switches between a plain tile with price or status text
 * and a highlighted tile with a spinning effect. The owner drives Select and Deselect and is told
 * of clicks through the callback passed to Init. The effect tween lives in _effectTweener only
 * while a highlighted layout is shown.
 */
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using TTB.Business;

namespace TTB.Views
{
    public class PlayerCustomElementView : BaseElementView
    {
        /// <summary>
        /// Filled with the item's SkillAmount, so 5 becomes +5%.
        /// </summary>
        private const string TopInfoMessage = "+{0}%";

        public Image ImageOwnedOrWearBg;
        public Image ImageEffect;

        public GameObject BottomInfo;
        public GameObject TopInfo;
        public GameObject CurrencyInfo;
        public Image ImageCurrency;
        public Text TextCurrency;
        public GameObject OtherInfo;
        public Text TextOtherInfo;
        public Text TextTopInfo;

        public Image ImageIcon;
        public RectTransform RectImageSize;

        public Image ImageBorder;

        public Button BtnClick;

        public Sprite SpriteDefaultBorder;
        public Sprite SpriteSelectedOwnedBorder;
        public Sprite SpriteOwnedBg;
        public Sprite SpriteClaimBg;

        public Color ColorOwnedEffect;
        public Color ColorClaimEffect;

        /// <summary>
        /// Set by Init; when null, clicks are ignored.
        /// </summary>
        private Action<PlayerCustomElementView> _cb;
        private UserPlayerCustom _upc; //cache variable
        /// <summary>
        /// Non-null only while a highlighted layout is shown; the None layout kills it and clears
        /// the field.
        /// </summary>
        private Tweener _effectTweener;

        public void Init(UserPlayerCustom upc, Action<PlayerCustomElementView> cb)
        {
            // Stored first because SetElementLayout and the text updates read it.
            _upc = upc;

            // The starting layout follows Wear, while Select uses IsOwned, so an owned item that
            // is not worn starts plain.
            if (_upc.Wear)
            {
                SetElementLayout(SelectedIndex.Owned);
            }
            else
            {
                SetElementLayout(SelectedIndex.None);
            }

            const string kPlayerHeadMan = "player_101_head_front_3";
            const string kPlayerHeadWoman = "player_201_head_front_3";

            ImageIcon.transform.localScale = Vector3.one;

            if (_upc.PlayerCustom.Type == "Accessory" && String.IsNullOrEmpty(_upc.PlayerCustom.ImageName))
            {
                // An accessory with no image name shows a head sprite instead, the first name when
                // IsMale() returns true and the second otherwise.
                var spriteName = (UserService.UserPlayer.IsMale() == true) ? String.Format(kPlayerHeadMan, 101) : String.Format(kPlayerHeadWoman, 201);
                ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(spriteName);
            }
            else
            {
                ImageIcon.sprite = ViewManager.MapAtlas.GetSprite(_upc.PlayerCustom.GetDisplaySpriteName());
            }
            // After native sizing, the icon is scaled so its longer side matches RectImageSize's
            // width; a 200 by 100 sprite with a width of 50 gets a factor of 0.25 and shows at 50
            // by 25.
            ImageIcon.SetNativeSize();
            float scaleFactor = 1.0f;
            var expectedSize = RectImageSize.GetWidth();
            if (ImageIcon.rectTransform.GetWidth() > ImageIcon.rectTransform.GetHeight())
            {
                scaleFactor = expectedSize / ImageIcon.rectTransform.GetWidth();
            }
            else
            {
                scaleFactor = expectedSize / ImageIcon.rectTransform.GetHeight();
            }

            ImageIcon.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);

            // Hidden even though the None layout fills TextTopInfo.
            TopInfo.SetActive(false);

            _cb = cb;

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateOtherInfoText();
        }

        private void UpdateOtherInfoText()
        {
            // Skipped before Init, when no item is cached.
            if (_upc != null)
            {
                if (_upc.CanClaim())
                {
                    TextOtherInfo.text = UserService.GetTranslatedNewMessage("UI_Btn_NormalClaim");
                }
                else
                {
                    // Items that cannot be claimed show the event lock text when they are event
                    // items, otherwise the plain locked text.
                    TextOtherInfo.text = UserService.GetTranslatedNewMessage(UserService.IsEventItem("PlayerCustom", _upc.PlayerCustomId) ? "UI_Decoration_LockedByEvent" : "UI_Btn_Locked");
                }
            }
        }

        enum SelectedIndex
        {
            None,
            SelectButNotOwned,
            Owned
        }

        private void SetElementLayout(SelectedIndex index)
        {
            // The click button is active in every layout.
            BtnClick.gameObject.SetActive(true);

            if (index == SelectedIndex.None)
            {
                ImageOwnedOrWearBg.gameObject.SetActive(false);
                ImageBorder.sprite = SpriteDefaultBorder;

                if (_effectTweener != null)
                {
                    // Killing the loop stops the spin on a deselected tile, and clearing the field
                    // lets the next highlight start a fresh one.
                    _effectTweener.Kill();
                    _effectTweener = null;
                }

                if (_upc.PlayerCustom.SkillAmount > 0)
                {
                    TextTopInfo.text = String.Format(TopInfoMessage, _upc.PlayerCustom.SkillAmount);
                }
                else
                {
                    TextTopInfo.text = string.Empty;
                }
                
                // Owned tiles hide price and claim info; unowned claim and event items show Claim,
                // Locked or Locked by event text instead of a currency price.
                if (_upc.IsOwned())
                {
                    BottomInfo.SetActive(false);
                }
                else
                {
                    BottomInfo.SetActive(true);
                    // Claim and event items replace the price with status text; others show the
                    // unlock currency icon and the shortened unlock value.
                    if (_upc.PlayerCustom.IsClaimCustom() || UserService.IsEventItem("PlayerCustom", _upc.PlayerCustomId))
                    {
                        CurrencyInfo.SetActive(false);
                        OtherInfo.SetActive(true);
                        UpdateOtherInfoText();
                    }
                    else
                    {
                        CurrencyInfo.SetActive(true);
                        OtherInfo.SetActive(false);
                        ImageCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_upc.PlayerCustom.UnlockType));
                        TextCurrency.text = Converters.ShortenNumberText(_upc.PlayerCustom.GetIntUnlockValue());
                    }
                }
            }
            else
            {//Highlighted Frame

                ImageOwnedOrWearBg.gameObject.SetActive(true);

                // Both highlighted states show the background; they differ only in border,
                // background sprite and effect color.
                if (index == SelectedIndex.SelectButNotOwned)
                {
                    ImageBorder.sprite = SpriteDefaultBorder;
                    ImageOwnedOrWearBg.sprite = SpriteClaimBg;
                    ImageEffect.color = ColorClaimEffect;
                }
                else if (index == SelectedIndex.Owned)
                {
                    ImageBorder.sprite = SpriteSelectedOwnedBorder;
                    ImageOwnedOrWearBg.sprite = SpriteOwnedBg;
                    ImageEffect.color = ColorOwnedEffect;
                }

                BottomInfo.SetActive(false);
                // Created once per highlight, so switching between the two highlighted states only
                // recolors. Rotation restarts from identity, and incremental 90-degree steps of 2
                // seconds loop forever, a steady 45 degrees per second.
                if (_effectTweener == null)
                {
                    ImageEffect.rectTransform.localRotation = Quaternion.identity;
                    _effectTweener = ImageEffect.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 90f), 2f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                }
            }
        }

        public void Deselect()
        {
            SetElementLayout(SelectedIndex.None);
        }

        public void Select()
        {
            if (_upc.IsOwned())
            {
                SetElementLayout(SelectedIndex.Owned);
            }
            else
            {
                SetElementLayout(SelectedIndex.SelectButNotOwned);
            }
        }

        public UserPlayerCustom GetUserPlayerCustom()
        {
            return _upc;
        }

        public void OnBtnClick()
        {
            if (_cb != null)
            {
                // Hands this tile to the owner, which can read the item through
                // GetUserPlayerCustom.
                _cb(this);
            }
        }
    }
}
