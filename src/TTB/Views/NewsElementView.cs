/*
 * Fills one news row from a UserNewsRecord: the translated description with its placeholders
 * replaced, an icon chosen from whichever entity the record refers to, and an elapsed game-time
 * label. The owning list calls UpdateLayoutElement after a canvas update, and the go button opens
 * the investment panel for the record's investment.
 */
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using TTB.Business;

namespace TTB.Views
{
	public class NewsElementView : BaseElementView
	{
		public LayoutElement LayoutElement;
		public Image NewsBg;
		public Image NewsImage;
		public Text NewsDescriptionText;
		public Text NewsTimeText;

		public UserNewsRecord UserNewsRecord { get; set; }

		public void Init(UserNewsRecord userNewsRecord)
		{
			UserNewsRecord = userNewsRecord;

			var newsText = UserService.GetTranslatedNewMessage(UserNewsRecord.News.Description);
			// Name placeholders are replaced only when their lookup returns an object, so a
			// missing trader, decoration or investment leaves its token in the text; the amount,
			// index price and future point tokens are always replaced.
			newsText = newsText.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
			var trader = UserService.GetTrader(UserNewsRecord.TraderId);
			if (trader != null)
			{
				newsText = newsText.Replace("[TRADER_NAME]", UserService.GetTranslatedNewMessage(trader.Name));
			}
			var decoration = UserService.GetDecoration(UserNewsRecord.DecorationId);
			if (decoration != null)
			{
				newsText = newsText.Replace("[DECORATION_NAME]", UserService.GetTranslatedNewMessage(decoration.Name));
			}
			var investment = UserService.GetPlayerInvestment(UserNewsRecord.InvestmentId);
			if (investment != null)
			{
				newsText = newsText.Replace("[INVESTMENT_NAME]", UserService.GetTranslatedNewMessage(investment.InvestmentName));
			}
			newsText = newsText.Replace("[INVESTMENT_AMOUNT]", UserNewsRecord.InvestmentAmount.ToString());
			newsText = newsText.Replace("[INDEXPRICE]", UserNewsRecord.IndexPrice.ToString());
			// The future point is (IndexPredictPoint + 1) times IndexChartRefreshInterval; a point
			// of 2 with an interval of 60 passes 180 to UnitTimerText.
			newsText = newsText.Replace("[FUTUREPOINT]", Converters.UnitTimerText((UserNewsRecord.IndexPredictPoint + 1) * UserService.GeneralConfig.IndexChartRefreshInterval, true, 1));
			NewsDescriptionText.text = newsText;

			NewsBg.gameObject.SetActive(false);

			// Icon precedence is trader, then decoration, then investment, then the generic news
			// icon; the background frame shows only for investments, named from the lowercased
			// investment type.
			if (trader != null)
			{
				NewsImage.sprite = ViewManager.MapAtlas.GetSprite("trader_" + trader.TraderId.ToString() + "_head_front_1");
			}
			else if (decoration != null)
			{
				NewsImage.sprite = ViewManager.GetDecorationSprite(decoration);
			}
			else if (investment != null)
			{
				NewsBg.gameObject.SetActive(true);
				NewsBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + investment.InvestmentType.ToLower());
				NewsImage.sprite = ViewManager.IconAtlas.GetSprite(investment.Icon);
			}
			else
			{
				NewsImage.sprite = ViewManager.UIAtlas.GetSprite("icon_newsfeed");
			}

			// Trader and decoration sprites are sized through GetSpriteResize within 24 by 24,
			// while other icons are set to exactly 24 by 24.
			if (trader != null || decoration != null)
			{
				NewsImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(NewsImage.sprite, 24f, 24f));
			}
			else
			{
				NewsImage.GetComponent<RectTransform>().SetSize(Vector2.one * 24f);
			}
			// Elapsed time is CurrentGameTime minus PublishGameTime, truncated to int before
			// formatting.
			NewsTimeText.text = Converters.UnitTimerText((int)(UserService.CurrentGameTime - UserNewsRecord.PublishGameTime), false, 1) + " ago";
		}

		public void UpdateLayoutElement()
		{
			// The description's preferred height is current only after a layout pass, which is why
			// the list forces a canvas update before calling this; 30 is added on top.
			LayoutElement.minHeight = NewsDescriptionText.preferredHeight + 30;
		}

		public void OnGoButtonClick()
		{
			// Does nothing when the user holds no matching investment.
			var userInvestment = UserService.GetUserPlayerInvestment(UserNewsRecord.InvestmentId);
			if (userInvestment != null)
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.PlayerInvestmentPanelView.Show(true);
				ViewManager.PlayerInvestmentPanelView.Init(userInvestment, PlayerInvestmentPanelView.InvestmentDetail.None, true);
			}
		}

		public void OnShareButtonClick()
		{
			SoundManager.PlayButtonGeneral();
		}
	}
}
