/*
 * Runs the bottom panel that lists the player's upgradable skills, one PlayerSkillElementView per
 * qualifying UserSkill, and shows the coins earned per tap. The first Init creates the rows. Close
 * clears each row's subscriptions, and later Init calls resubscribe the same rows instead of
 * rebuilding them. OnWorldMapChanged destroys the rows when more skills qualify than there are
 * rows, so the next Init builds them again. While the panel is open, a coroutine polls the per-tap
 * earnings, and scrolling stays off until the skill-upgrade tutorial is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;
using Melsatra;
using DG.Tweening;

namespace TTB.Views
{
    public class PlayerSkillMenuPanelView : BaseBottomPanelView
    {
        /// <summary>
        /// Rows in SkillId order; each row is parented to the grid as it is created, so the list
        /// order matches the grid's child order.
        /// </summary>
        public List<PlayerSkillElementView> List = new List<PlayerSkillElementView>();
        public LayoutGroup SkillElementGrid;
        public GameObject SkillElementPrefab;                        
        public Text CoinTapText;
        public GameObject PlayerCustomButton;
        public Image TextSprite;
        public Text TextTitle;

        /// <summary>
        /// -1 means no earnings value has been shown yet, so UpdateTranslateText skips reformatting
        /// the label until the coroutine has written it once.
        /// </summary>
        private int _lastCoin = -1;
        private ToggleScrollRect _scrollRect;        
        /// <summary>
        /// Guards the one-time row creation; OnWorldMapChanged resets it to force a rebuild.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// Cached translated format string; UpdateTranslateText clears it so a language switch
        /// fetches it again.
        /// </summary>
        private string _earnText;

        public RectTransform PlayerContainer1;
        public RectTransform PlayerContainer2;
        public Image PlayerHead1, PlayerBody1, PlayerAccessory1;
        public Image PlayerHead2, PlayerBody2, PlayerAccessory2;

        public void Init()
        {            
            if (!_inited)
            {
                _inited = true;

                // A skill qualifies if it is displayed in the menu and is not id 102, 103 or 104.
                // OnWorldMapChanged uses the same filter to decide when to rebuild.
                var userSkillList = UserService.UserSkillDictionary.Values
                        .Where(x => (x.SkillId != 102 && x.SkillId != 104 && x.SkillId != 103 && x.Skill.DisplayLocation == "Menu"))
                        .OrderBy(x => x.SkillId);
                
                List = userSkillList.Select(x => CreateElementView(x)).ToList();
                _scrollRect = GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                foreach (var item in List)
                {
                    // Close cleared the subscriptions of reused rows, so they are registered again
                    // here.
                    item.Resubscribe();
                }
            }

            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].UserSkill != null)
                {
                    // Each row is shown or hidden by IsMatchWorldMap on its skill's world map id;
                    // hidden rows stay in the list.
                    List[i].gameObject.SetActive(UserService.IsMatchWorldMap(List[i].UserSkill.WorldMapId, 0));
                }
            }

            AddDisposable(UserService.UserData.Subscribe(() => UserService.UserData.TriggerCurrentLearning, OnUserLearningChanged));
            // Stopping the old coroutine first means repeated Init calls do not run several
            // polling loops at once.
            StopAllCoroutines();
            StartCoroutine(UpdateCoinTapText());
            var skillScroller = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
                      
            // Scrolls the list back to the top each time the panel opens.
            skillScroller.anchoredPosition = new Vector2(skillScroller.anchoredPosition.x, 0);

            // Scrolling is switched on or off 0.2 s later, based on tutorial state. The element
            // view calls the same method after the tutorial upgrade.
            Invoke("UpdateEnableScrollRect", 0.2f);
            UpdateTranslateText();
            PlayerCustomButton.SetActive(UserService.IsTutorialFinished("FinishDialog"));
            if (PlayerCustomButton.activeSelf)
            {
                AnimatedPlayerCustomButton();
            }
        }

        public void OnWorldMapChanged()
        {
            List<UserSkill> userSkillList = UserService.UserSkillDictionary.Values
                        .Where(x => (x.SkillId != 102 && x.SkillId != 104 && x.SkillId != 103 && x.Skill.DisplayLocation == "Menu")).ToList();
            // Only a rise in the number of qualifying skills triggers a rebuild. For example, 6
            // rows and 7 qualifying skills destroys all 6 rows, while an equal or smaller count
            // leaves the rows in place.
            if (List != null && List.Count < userSkillList.Count)
            {
                _inited = false;
                for (int i = 0; i < List.Count; i++)
                {
                    List[i].ClearDisposables();
                    // Detaching first takes the row out of the grid at once, because Destroy
                    // removes the object only at the end of the frame.
                    List[i].gameObject.transform.SetParent(null);
                    Destroy(List[i].gameObject);
                }
                List.Clear();
            }
        }

        private void AnimatedPlayerCustomButton()
        {
            // Slot 2 gets male parts and slot 1 female parts; a part with no name keeps its
            // previous sprite.
            AssignSprite(PlayerHead2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Head"));
            AssignSprite(PlayerBody2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Body"));
            AssignSprite(PlayerAccessory2, UserService.GetRandomPlayerCustomDisplayImageName("Male", "Accessory"));
            AssignSprite(PlayerHead1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Head"));
            AssignSprite(PlayerBody1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Body"));
            AssignSprite(PlayerAccessory1, UserService.GetRandomPlayerCustomDisplayImageName("Female", "Accessory"));

            //Male Anim
            PlayerContainer2.anchoredPosition = new Vector2(PlayerContainer2.anchoredPosition.x, PlayerContainer2.anchoredPosition.y - 50f);
            // The male container is moved down 50 units and tweened back over 0.2 s; the target is
            // computed after the offset, so +50 lands on the starting point.
            PlayerContainer2.DOAnchorPos(new Vector2(PlayerContainer2.anchoredPosition.x, PlayerContainer2.anchoredPosition.y + 50f), 0.2f);

            //Female Anim
            PlayerContainer1.anchoredPosition = new Vector2(PlayerContainer1.anchoredPosition.x + 6f, PlayerContainer1.anchoredPosition.y - 50f);
            // The female container also starts 6 units to the right and tweens back to its
            // starting point 0.1 s after the male one.
            PlayerContainer1.DOAnchorPos(new Vector2(PlayerContainer1.anchoredPosition.x - 6f, PlayerContainer1.anchoredPosition.y + 50f), 0.2f).SetDelay(0.1f);
        }

        void AssignSprite(Image img, string imgName)
        {            
            // A null name leaves the image as it was, while a name with no sprite in the atlas
            // hides the image.
            if (imgName == null)
            {                
                return;
            }

            var position = img.rectTransform.anchoredPosition;

            var sprite = ViewManager.MapAtlas.GetSprite(imgName);
            if (sprite == null)
            {
                img.gameObject.SetActive(false);
                return;
            }
            else
            {
                img.gameObject.SetActive(true);
            }
            
            img.sprite = sprite;
            var bounds = sprite.bounds;

            // Turns the sprite's own pivot into a normalised RectTransform pivot. The bounds are
            // in local units around the sprite pivot, so center.x 0.5 and extents.x 1 (spanning
            // -0.5 to 1.5) give 0.25, the pivot's fraction of the width from the left edge.
            var sx = -bounds.center.x / bounds.extents.x / 2 + 0.5f;
            var sy = -bounds.center.y / bounds.extents.y / 2 + 0.5f;

            // The image is resized and re-pivoted before the saved anchored position is written
            // back, so the sprite's pivot sits where the image was anchored before.
            img.SetNativeSize();

            img.rectTransform.pivot = new Vector2(sx, sy);
            img.rectTransform.anchoredPosition = position;
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            for (int i = 0, iLen = List.Count; i < iLen; i++)
            {
                List[i].UpdateTranslateText();
            }

            // Clearing the cache makes EarnText fetch the format in the current language; the
            // label is then reformatted with the last known amount.
            _earnText = null;            
            if (_lastCoin > -1)
            {
                CoinTapText.text = string.Format(EarnText, _lastCoin);
            }
            
            // English shows the image title; other languages show the translated text title.
            TextTitle.gameObject.SetActive(!UserService.IsEnglish());
            TextSprite.gameObject.SetActive(UserService.IsEnglish());
        }

        public void UpdateEnableScrollRect()
        {
            if (_scrollRect != null)
            {
                // Scrolling stays locked until the PlayerSkillUpgrade tutorial is finished.
                _scrollRect.enabled = UserService.IsTutorialFinished("PlayerSkillUpgrade");
            }
        }

        public PlayerSkillElementView CreateElementView(UserSkill userSkill)
        {
            GameObject skillElementViewGameObject = Instantiate(SkillElementPrefab);
            // The callback is set after Init because Init clears it.
            skillElementViewGameObject.transform.SetParent(SkillElementGrid.transform);
            skillElementViewGameObject.transform.localScale = Vector3.one;
            PlayerSkillElementView skillElementView = skillElementViewGameObject.GetComponent<PlayerSkillElementView>();
            skillElementView.Init(userSkill);
            skillElementView.SetUpgradeCallBack(UpgradeSkillCB);
            return skillElementView;
        }

        public void UpgradeSkillCB(PlayerSkillElementView psev)
        {
            // Upgrading skill 105 closes the panel while the KatchingMomentButton tutorial has
            // neither started nor finished.
            if (psev != null && psev.UserSkill.SkillId == 105)
            {
                if (!UserService.IsTutorialFinished("KatchingMomentButton") && !UserService.IsTutorialStarted("KatchingMomentButton"))
                {
                    OnCloseButtonClick();
                }
            }
        }

        public void OnUserLearningChanged()
        {
            foreach (PlayerSkillElementView item in List)
            {
                // Hidden rows, those not matching the world map, are skipped.
                if (item.gameObject.activeSelf)
                {
                    item.OnUserLearningChanged();
                }
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_016_tapcloseplayerskill", 1);
        }

        public override void Close(bool transition = true)
        {
            foreach (PlayerSkillElementView item in List)
            {
                // Drops every row's subscriptions while the panel is closed; Init restores them
                // through Resubscribe.
                item.ClearDisposables();
            }
            base.Close(transition);            
        }

        public void OnPlayerCustomButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.PlayerCustomPanelView.Show(true);
            ViewManager.PlayerCustomPanelView.Init();
        }

        private string EarnText
        {
            get
            {
                if (_earnText == null)
                {
                    _earnText = UserService.GetTranslatedNewMessage("UI_Skill_EarnPerTap");
                }
                return _earnText;
            }
        }

        private IEnumerator UpdateCoinTapText()
        {
            while (true)
            {
                // Per-tap earnings are the current coin-tap upgrade amount times the tap buff,
                // truncated: 7 × 1.5 = 10.5 shows 10. The label is rewritten only when that
                // integer changes, checked every 0.2 s.
                int coin = (int)(UserService.CoinTap.CurrentSkillUpgrade.Amount * UserService.CoinTapBuff);
                if (_lastCoin != coin)
                {                    
                    CoinTapText.text = string.Format(EarnText, coin);
                    _lastCoin = coin;
                }
                yield return new WaitForSeconds(0.2f);
            }
        }        
    }
}
