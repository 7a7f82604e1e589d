/*
 * Tests that boot a game scene, drive its panels by calling the same handlers a wired button
 * calls, then check the user service's state or the on-screen result. Each of the five tests ends
 * with GameScene.Quit, pairing with the boot in the field initializer. The last two tests check
 * sprite sizing and animator playback, and do not use the booted view manager.
 */
using System;
using System.Linq;
using Player;
using TTB.Business;
using TTB.Managers;
using TTB.Views;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    /// <summary>
    /// The panels' buttons on a booted game, called as an editor-wired button calls them.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so every test runs on a freshly
        /// booted scene.
        /// </summary>
        private readonly ViewManager _viewManager = GameScene.Boot();

        [Fact]
        public void TraderLevelUpShowsTheNewLevelAndTakesTheCoins()
        {
            var userService = _viewManager.UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            // Hiring at a price of 0 spends no coins, and the coins earned next cover the upgrade.
            userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            userService.EarnCoin(100000);
            _viewManager.MenuButtonView.OnTraderButtonClick();
            // The trader button fills the menu first; the first element holding an owned trader is
            // the one being upgraded.
            var element = _viewManager.TraderMenuPanelView.GetComponentsInChildren<TraderElementView>().First(x => x.UserTrader != null && x.UserTrader.IsOwned);
            var coin = userService.GetCurrentCoin();
            // Coins and cost are read before the click so the exact deduction can be checked. For
            // example, 100000 coins and a cost of 500 must leave 99500.
            var cost = userService.GetTraderNextUpgradeCost(element.UserTrader);

            element.OnUpgradeButtonClick();

            // A newly hired trader starts at level 1, so one upgrade must show level 2.
            Assert.EndsWith(" 2", element.TraderLevelText.text);
            Assert.Equal(coin - cost, userService.GetCurrentCoin());
            GameScene.Quit();
        }

        [Fact]
        public void DailyBonusClaimAddsTheRewardOnceADay()
        {
            var userService = _viewManager.UserService;
            var bonus = userService.GetNextClaimableDailyBonus();
            var gem = userService.UserData.UserGem;
            var panel = _viewManager.DailyBonusPanelView;
            panel.Show();
            panel.Init(bonus, true);

            panel.OnClaimButtonClick();

            Assert.Equal(gem + bonus.RewardAmount, userService.UserData.UserGem);
            // Once today's bonus is claimed, nothing more can be claimed until the timestamp moves
            // on.
            Assert.Null(userService.GetNextClaimableDailyBonus());
            // 24 * 3600 = 86400 seconds puts the last collect a full day later, which should
            // unlock the following day's bonus.
            userService.InitDailyBonusTimestamp(userService.UserData.DailyBonusLastCollectTimestamp + 24 * 3600);
            Assert.Equal(bonus.Day + 1, userService.GetNextClaimableDailyBonus().Day);
            GameScene.Quit();
        }

        [Fact]
        public void OneBottomPanelIsOpenAtATime()
        {
            // Opening the store while the trader menu is open must close the trader menu.
            _viewManager.ToggleShow(_viewManager.TraderMenuPanelView);
            _viewManager.ToggleShow(_viewManager.StorePanelView);
            Assert.False(_viewManager.TraderMenuPanelView.gameObject.activeSelf);
            Assert.True(_viewManager.StorePanelView.gameObject.activeSelf);

            GameScene.Quit();
        }

        [Fact]
        public void ASpriteResizedIntoABoxKeepsItsAspectRatio()
        {
            // A 200x100 sprite in a 50x80 box is limited by width: the scale is 50/200 = 0.25,
            // giving 50x25. The second case swaps the limit to height.
            Assert.Equal(new Vector2(50, 25), new Sprite { rect = new Rect(0, 0, 200, 100) }.GetSpriteResize(50, 80));
            Assert.Equal(new Vector2(25, 50), new Sprite { rect = new Rect(0, 0, 100, 200) }.GetSpriteResize(80, 50));
            GameScene.Quit();
        }

        [Fact]
        public void AnAnimationPlayedAgainStartsOnTheFrameAsked()
        {
            // With three frames played once, playback stops on the last sprite, index 2.
            var sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
            Func<AnimationInfo[]> animations = () => new[] { new AnimationInfo { Name = "wave", Infos = new[] { new AnimationInfo.Info {
                Name = "body", FPS = 2, Details = new[] { new AnimationInfo.Info.Detail { Name = "body", Sprites = sprites } } } } } };
            var player = new GameObject("PlayerAnimatorTest");
            // In Unity, a component added to an inactive object runs Awake and OnEnable only on
            // activation, so the animations are assigned first.
            player.SetActive(false);
            var playerAnimator = player.AddComponent<PlayerAnimator>();
            playerAnimator.Animations = animations();
            player.SetActive(true);
            var image = new GameObject("ImageAnimatorTest");
            image.SetActive(false);
            var imageAnimator = image.AddComponent<ImageCharaterAnimator>();
            imageAnimator.AnimationInfos = animations();
            image.SetActive(true);

            playerAnimator.Play("wave", false);
            imageAnimator.Play("wave", false);
            Assert.True(GameScene.RunUntil(() => playerAnimator.CurrentAnimation == null && imageAnimator.CurrentAnimation == null));
            Assert.Same(sprites[2], playerAnimator.BodySprite.sprite);

            // ForcePlay restarts the same clip at frame 1, so both animators show sprites[1].
            playerAnimator.ForcePlay("wave", false, 1);
            imageAnimator.ForcePlay("wave", false, 1);
            Assert.Equal((true, true), (playerAnimator.IsPlaying("wave"), imageAnimator.IsPlaying("wave")));
            Assert.Equal((sprites[1], sprites[1]), (playerAnimator.BodySprite.sprite, imageAnimator.BodySprite.sprite));
            GameScene.Quit();
        }
    }
}
