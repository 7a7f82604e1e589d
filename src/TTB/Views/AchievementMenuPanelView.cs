/*
 * Holds the achievement list. The first Init builds an element view for each achievement flagged
 * NewPlayerOnly. Later Inits resubscribe the existing elements instead of rebuilding them. Each
 * Init subscribes to gem changes and forwards them to every element. Close clears each element's
 * subscriptions before the base close, which pairs with the Resubscribe on the next Init.
 */
using UnityEngine;
using System.Linq;
using TTB.Business;
using TTB.Services;
using Melsatra;
using System.Collections.Generic;
using UnityEngine.UI;

using TTB.Managers;

namespace TTB.Views
{
	public class AchievementMenuPanelView : BasePanelView
	{
		public LayoutGroup AchievementElementGrid;
		public GameObject AchievementElementPrefab;
		public Button SocialAchievementButton;
		public Text SocialAchievementText;
			
		public List<AchievementElementView> List = new List<AchievementElementView>();
		public List<UserAchievement> UserAchievementList {
			get;
			set;
		}
		
		bool _inited;
		public void Init()
		{
			// The social achievements button is hidden when SocialService has not initialised.
			if (!SC.Resolve<SocialService> ().Inited) {
				SocialAchievementButton.gameObject.SetActive(false);
			}
			
			if (!_inited) {
				_inited = true;
				UserAchievementList = UserService.UserAchievementList;
				// Only NewPlayerOnly achievements get rows, and List is replaced by the built
				// views.
				List = UserAchievementList.Where(x => x.Achievement.NewPlayerOnly).Select(x => CreateElementView(x)).ToList();
			}
			else
			{
				foreach(AchievementElementView element in List)
				{
					element.Resubscribe();
				}
			}
						
			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData,
                                                          		() => this.UserService.UserData.UserGem, OnUserGemChanged));
			
			UpdateTranslateText();
		}
		
		public override void UpdateTranslateText ()
		{
			base.UpdateTranslateText ();
			SocialAchievementText.text = UserService.GetTranslatedNewMessage("UI_Achievement_AndroidAchievement");

			for (int i = 0, len = List.Count; i < len; i++)
			{
				List[i].UpdateTranslateText();
			}
		}
		
		public AchievementElementView CreateElementView(UserAchievement userAchievement)
		{
			GameObject achievementElementObject			= (GameObject) GameObject.Instantiate(AchievementElementPrefab);
			achievementElementObject.transform.SetParent(AchievementElementGrid.transform);
			// The scale is reset after reparenting so the grid shows the row at its native size.
			achievementElementObject.transform.localScale = Vector3.one;
			
			AchievementElementView achievementElementView	= achievementElementObject.GetComponent<AchievementElementView>();
			achievementElementView.Init(userAchievement);
			return achievementElementView;
		}
		
		public void OnUserGemChanged()
		{
			foreach(AchievementElementView achievementElementView in List)
			{
				achievementElementView.OnUserGemChanged();
			}
		}
		
		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			Close();
		}
		
		public void OnSocialAchievementButtonClick()
		{
			Debug.Log("open game center achievement");
			SC.Resolve<SocialService> ().ShowAchievements ();
		}
		
		public override void Close (bool transition = true)
		{
			foreach(AchievementElementView achievementElementView in List)
			{
				achievementElementView.ClearDisposables();	
			}
			
			base.Close(transition);
		}
	}
}
