/*
 * Shows one achievement row. Init stores the UserAchievement before Resubscribe, because the
 * subscription lambdas read that property. Weak subscriptions on Rating and Amount refresh the
 * title, icon and star row. UpdateDisplay then chooses between the reward button, the progress bar
 * and the max-rank marker. Claiming starts a gem effect and marks the reward collected.
 */
using UnityEngine;
using TTB.Business;
using TTB.Services;
using Melsatra;
using System.Collections.Generic;
using UnityEngine.UI;

using TTB.Managers;

namespace TTB.Views
{
	public class AchievementElementView : BaseElementView
	{
		public Image AchievementIcon;
		public Image BackgroundIcon;
		public Text AchievementTitleText;
		
		public List<GameObject> RatingList;
		
		public GameObject RewardContainer;
		public Text RewardAmountText;
		public Button RewardButton;
		
		public GameObject ReachMax;
		
		public GameObject AmountBar;
		public Image AmountProgress;
		public Text AmountText;
		
		
		public UserAchievement UserAchievement {
			get;
			set;
		}
		
		public void Init(UserAchievement userAchievement)
		{
			UpdateScrollRect();
			
			UserAchievement = userAchievement;
			
			Resubscribe ();
			
			UpdateTranslateText();
		}
		
		public void Resubscribe()
		{
			AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, 
	                                                          () => this.UserAchievement.Rating, OnRatingChanged));
	
			AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, 
	                                                          () => this.UserAchievement.Amount, OnAmountChanged));	
	
			// Runs both handlers once, so the row matches the current values without waiting for a
			// change.
			OnRatingChanged ();
			OnAmountChanged ();
		}
		
		public void OnRatingChanged()
		{
			AchievementIcon.sprite		= ViewManager.IconAtlas.GetSprite (UserAchievement.Achievement.Icon);
			AchievementTitleText.text 	= UserService.GetTranslatedNewMessage(UserAchievement.Achievement.AchievementTitleId);
			
			for (int i = 0;i < RatingList.Count; i++)
			{
				// Stars with an index below Rating are lit. For example, Rating 2 lights the first
				// two objects.
				RatingList[i].SetActive(i < UserAchievement.Rating);
			}
			
			UpdateDisplay();

			RewardAmountText.text		= UserAchievement.Achievement.RewardAmount.ToString();
		}
		
		public void OnAmountChanged()
		{
			UpdateDisplay ();
		}
	
		public void OnUserGemChanged()
		{
			UpdateDisplay();
		}
		
		private void UpdateDisplay()
		{
			AmountText.text = Converters.ShortenNumberText(UserAchievement.Amount) + "/" + Converters.ShortenNumberText(UserAchievement.Achievement.Amount);
			// For example, 30 out of 120 fills a quarter of the bar.
			AmountProgress.fillAmount = (float)UserAchievement.Amount / (float)UserAchievement.Achievement.Amount;
						
			bool canCollectReward		= UserService.CanCollectUserAchievementReward(UserAchievement);
			bool isAchievementReachMax	= UserAchievement.Rating == UserAchievement.Achievement.Rating;
			
			// There are three states. At max rank, only ReachMax shows. Otherwise a collectable
			// reward shows the button, and anything else shows the bar. SetActive is called only
			// when the state actually differs.
			if (RewardButton.gameObject.activeSelf != (canCollectReward && !isAchievementReachMax))
				RewardButton.gameObject.SetActive(canCollectReward && !isAchievementReachMax);
				
			if (AmountBar.gameObject.activeSelf != (!canCollectReward && !isAchievementReachMax))
				AmountBar.gameObject.SetActive(!canCollectReward && !isAchievementReachMax);
				
			// RewardContainer is toggled only when ReachMax flips, so the two stay opposite.
			if (ReachMax.gameObject.activeSelf != isAchievementReachMax) {
				ReachMax.gameObject.SetActive(isAchievementReachMax);
				RewardContainer.gameObject.SetActive(!isAchievementReachMax);
			}
			
			BackgroundIcon.sprite		= ViewManager.UIAtlas.GetSprite(UserAchievement.Achievement.BackgroundIcon);
		}
		
		public void OnRewardButtonClick()
		{
			if (UserService.CanCollectUserAchievementReward(UserAchievement)) {
				int rewardAmount = UserAchievement.Achievement.RewardAmount;
				
				// rewardAmount is captured now, but the currency is credited only when the effect
				// finishes. CollectUserAchievementReward runs immediately, before that callback.
				EffectManager.UIPopGemEffect(RewardButton.transform.position, rewardAmount, delegate() {
					UserService.EarnCurrency(UserAchievement.Achievement.RewardType, rewardAmount);
					UserService.UpdateStatsAction("AchievementGems", rewardAmount);
				});
				
				UserService.CollectUserAchievementReward(UserAchievement);
			}
		}
	}
}
