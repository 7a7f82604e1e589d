/*
 * Shows an index trade panel in one of two modes. Init with a trader investment enters forecast
 * mode: it draws recent chart points plus a predicted continuation, which depends on a random roll
 * against the trader's base accuracy, and closing the panel then rejects the investment. Init with
 * an index company enters result mode: it computes the bonus, draws the recorded price path
 * against the target line, updates persisted trade counters and tracking events, and claims the
 * result. A lost trade can be recovered for gems. In forecast mode the trader visuals stay hidden
 * until any unfinished forecast tutorial reports a change.
 */
using System.Collections.Generic;
using System.Linq;
using TTB;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class IndexForcastPanelView : BasePanelView
    {
        /// <summary>
        /// Set by whichever Init overload runs; OnCloseButtonClick and OnRecoverButtonClick branch
        /// on it.
        /// </summary>
        public enum PanelMode
        {
            None,
            Forcast,
            Result,
        }

        /// <summary>
        /// PlayerPrefs keys; the counts persist across sessions and are read back on each result.
        /// </summary>
        const string IndexResultCountKey = "IndexResultCountKey";
        const string IndexWinResultCountKey = "IndexWinResultCountKey";
        /// <summary>
        /// Result count at which the win rate is sent; only the result that brings the stored total
        /// to exactly this value sends it.
        /// </summary>
        const int SubmitWinRateCount = 10;

        public IndexChart IndexChart;

        public Image TraderBubbleArrow;
        public Image TraderBubble;
        public Text TraderDialogText;

        public GameObject ForcastContainer;
        public Text ForcastTargetPriceText;
        public Image ForcastTargetPriceCurrencyIcon;
        public Text ForcastTargetTimeText;
        public Text ForcastAccuracyText;
        public RawImage TraderSprite;

        public GameObject ResultContainer;
        public Text ResultTitleMessageText;
        public Text ResultBuyPriceText;
        public Image ResultBuyPriceCurrencyIcon;
        public Text ResultTargetHighLowText;
        public Text ResultTargetPriceText;
        public Image ResultTargetPriceCurrencyIcon;
        public Text ResultBonusTypeText;
        public Text ResultBonusText;
        public Image ResultBonusCurrencyIcon;
        public GameObject BonusContainer;
        public Button RecoverButton;
        public Text RecoverGemText;
        public GameObject RecoverContainer;
        public GameObject OkayContainer;

        /// <summary>
        /// Result-mode values computed in Init and UpdateIndexResultChart; the summary texts and
        /// OnRecoverButtonClick read them.
        /// </summary>
        int _recoverGemAmount;
        long _investedAmount;
        long _totalClaimCoin;
        long _bonusAmount;
        float _bonusPercent;

        public Text InvestText;
        public Text BonusText;
        public Image BonusCurrencyIcon;
        public Text NowText;
        public Text NowTitleText;
        public Text BonusTitleText;

        public UserIndexChart UserIndexChart
        {
            get;
            set;
        }
        public UserIndexCompany UserIndexCompany
        {
            get;
            set;
        }

        public UserTrader UserTrader
        {
            get;
            set;
        }

        public UserTraderInvestment UserTraderInvestment
        {
            get;
            set;
        }

        public PanelMode Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Forecast entry point; the investment's Spot selects the trader whose skill drives
        /// UpdateForcastChart.
        /// </summary>
        public void Init(UserTraderInvestment userTraderInvestment)
        {
            Mode = PanelMode.Forcast;
            UserIndexChart = UserService.GetUserIndexChart(0);
            this.UserTrader = UserService.GetUserTraderBySpot(userTraderInvestment.Spot);
            this.UserTraderInvestment = userTraderInvestment;
            
            ForcastContainer.gameObject.SetActive(true);
            ResultContainer.gameObject.SetActive(false);

            // Dialog and chart are filled first; the trader visuals are then hidden until
            // UpdateTraderSprite runs.
            this.UpdateTraderDialog(UserTrader);
            this.UpdateForcastChart();

            RecoverContainer.gameObject.SetActive(false);
            OkayContainer.gameObject.SetActive(true);

            TraderBubbleArrow.gameObject.SetActive(false);
            TraderBubble.gameObject.SetActive(false);
            TraderSprite.gameObject.SetActive(false);

            // While the tutorial is unfinished, it is started and the sprite waits for its
            // ActionType to change; otherwise the sprite shows at once.
            var spookyForcastDialog = UserService.GetUserTutorial("SpookyIndexTraderForcastDialog");
            if (spookyForcastDialog != null && spookyForcastDialog.ActionType != "Finished")
            {
                UserService.CheckStartTutorial("SpookyIndexTraderForcastDialog");
                AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(spookyForcastDialog, () => spookyForcastDialog.ActionType, UpdateTraderSprite));
            }
            else
            {
                UpdateTraderSprite();
            }

            UpdateTranslateText();
        }

        /// <summary>
        /// Result entry point; the company's recommendation and owned lot type drive every value
        /// shown.
        /// </summary>
        public virtual void Init(UserIndexCompany userIndexCompany)
        {
            Mode = PanelMode.Result;
            UserIndexChart = UserService.GetUserIndexChart(0);
            this.UserIndexCompany = userIndexCompany;

            ForcastContainer.gameObject.SetActive(false);
            ResultContainer.gameObject.SetActive(true);

            TraderBubbleArrow.gameObject.SetActive(false);
            TraderBubble.gameObject.SetActive(false);
            TraderSprite.gameObject.SetActive(false);

            // Reset first, so a loss shows zero bonus and any percent suffix reads 0%.
            _bonusPercent = 0f;
            _bonusAmount = 0;

           
            bool isWin = this.UserIndexCompany.IsWin;

            if (isWin)
            {
                // Coin bonuses come from the service. Other currencies take WinBonus when it is
                // positive, else the High or Low bonus for the owned lot, truncated to an integer.
                if(userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin")
                {
                    _bonusAmount = UserService.GetCoinBonusAmount(UserIndexCompany);
                }
                else
                {
                    if (userIndexCompany.CurrentIndexRecommendation.WinBonus > 0f)
                        _bonusAmount = (int)userIndexCompany.CurrentIndexRecommendation.WinBonus;
                    else if (userIndexCompany.OwnedLotType == "High")
                        _bonusAmount = (int)userIndexCompany.CurrentIndexRecommendation.HighBonus;
                    else if (userIndexCompany.OwnedLotType == "Low")
                        _bonusAmount = (int)userIndexCompany.CurrentIndexRecommendation.LowBonus;
                }
              
                // Percent follows the same priority whatever the currency; e.g. WinBonus 0,
                // OwnedLotType "Low" and LowBonus 0.3 give 0.3, shown later as (30%). A lot type
                // other than High or Low leaves 0.
                if (UserIndexCompany.CurrentIndexRecommendation.WinBonus > 0f)
                    _bonusPercent = UserIndexCompany.CurrentIndexRecommendation.WinBonus;
                else if (UserIndexCompany.OwnedLotType == "High")
                    _bonusPercent = UserIndexCompany.CurrentIndexRecommendation.HighBonus;
                else if (UserIndexCompany.OwnedLotType == "Low")
                    _bonusPercent = UserIndexCompany.CurrentIndexRecommendation.LowBonus;
            }

            // Runs after the bonus fields are set, because UpdateIndexResultChart formats them.
            this.UpdateIndexResultChart();
            this.UpdateTranslateText();

            // Every result increments the persisted total; a win also increments the win count and
            // sends a success event, a loss sends a fail event.
            int totalResult = PlayerPrefs.HasKey(IndexResultCountKey) ? PlayerPrefs.GetInt(IndexResultCountKey) : 0;
            totalResult++;
            PlayerPrefs.SetInt(IndexResultCountKey, totalResult);
            if (UserIndexCompany.IsWin){
                
                int totalWinResult = PlayerPrefs.HasKey(IndexWinResultCountKey) ? PlayerPrefs.GetInt(IndexWinResultCountKey) : 0;
                totalWinResult++;
                
                PlayerPrefs.SetInt(IndexWinResultCountKey, totalWinResult);

                TapjoyManager.TrackEvent("index_trade_success", 1);
            }else{
                 TapjoyManager.TrackEvent("index_trade_fail", 1);
            }

            // Win rate is an integer percent: 7 wins at the tenth result gives 700 / 10 = 70. The
            // total only grows, so this is sent once unless the stored counts are removed.
            if (totalResult == SubmitWinRateCount){
                int totalWinResult = PlayerPrefs.HasKey(IndexWinResultCountKey) ? PlayerPrefs.GetInt(IndexWinResultCountKey) : 0;
                int winRate = (totalWinResult * 100) / totalResult;
                TapjoyManager.TrackEventDetail(null, "index_trading_success_rate", winRate.ToString(), 1);
                
            }
            // Claiming runs last, after every value shown on the panel has been read from
            // UserIndexCompany.
            UserService.ClaimIndexCompanyOfferResult(UserIndexCompany);
        }

        void UpdateIndexResultChart()
        {
            // Any lot type other than "High" takes the Low texts.
            var isHighType = UserIndexCompany.OwnedLotType == "High";

            ResultBonusTypeText.text = UserService.GetTranslatedNewMessage(isHighType ? "UI_IndexChart_HighBonus" : "UI_IndexChart_LowBonus");
            ResultTargetHighLowText.text = UserService.GetTranslatedNewMessage(isHighType ? "UI_IndexChart_TargetHigher" : "UI_IndexChart_TargetLower");

            ResultBonusCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserIndexCompany.CurrentIndexRecommendation.BonusCurrencyType));
            ResultBuyPriceText.text = UserIndexCompany.CurrentIndexRecommendation.IndexTradingPrice.ToString();
            ResultTargetPriceText.text = UserIndexCompany.CurrentIndexRecommendation.TargetIndexPrice.ToString();
            BonusCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserIndexCompany.CurrentIndexRecommendation.BonusCurrencyType));

            _investedAmount = UserService.GetInvestedAmount(UserIndexCompany);

            // Recovery gem price comes from the company definition and is reused by
            // OnRecoverButtonClick.
            this._recoverGemAmount = UserIndexCompany.IndexCompany.RecoverGem;
            RecoverGemText.text = _recoverGemAmount.ToString();

            var bonusStr = "UI_IndexChart_Bonus";

            long currentPriceAmount = UserIndexCompany.CurrentIndexRecommendation.IndexTradingPrice;

            long resultIndexPrice = UserIndexCompany.ResultIndexPrice;

            var increasePercentage = 0;
            bool isWin = UserIndexCompany.IsWin;

            // The percent suffix appears only for Coin bonuses; _bonusPercent 0.25 renders "
            // (25%)".
            BonusTitleText.text = string.Format("{0}{1}", UserService.GetTranslatedNewMessage(bonusStr),
                (UserIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin") ?
                string.Format(" ({0}%)", ((int)(_bonusPercent * 100))) :
                string.Empty);

            // A win records the total claim, shows the profit and the okay button; a loss zeroes
            // the claim and shows the recover button instead.
            if (isWin)
            {               
                _totalClaimCoin = UserService.GetTotalClaimCoin(UserIndexCompany);

                ResultBonusText.text = Converters.ShortenNumberText(_bonusAmount);
                long profitAmount = UserService.GetTotalClaimCoin(UserIndexCompany);
                ResultTitleMessageText.text = string.Format("{0} <color=lime>${1}</color>",
                    UserService.GetTranslatedNewMessage("UI_IndexChart_Profit"),
                    Converters.ShortenNumberText(UserService.GetCoinProfit(UserIndexCompany)));

                SoundManager.Play("sfx_trader_sell_profit");

                RecoverContainer.gameObject.SetActive(false);
                OkayContainer.gameObject.SetActive(true);
                EffectManager.MassiveCoinEffect();
                // Absolute change from buy price to result, as a truncated percent: buy 1000 and
                // result 1150 give 15.
                increasePercentage = (int)Mathf.Abs(((float)(resultIndexPrice - currentPriceAmount) / (float)currentPriceAmount) * 100);
            }
            else
            {
                _totalClaimCoin = 0;
                long lostAmount = UserService.GetInvestedAmount(UserIndexCompany);
                ResultTitleMessageText.text = string.Format("{0} <color=red>{1}</color>",
                    UserService.GetTranslatedNewMessage("UI_IndexChart_YouLost"),
                    Converters.ShortenNumberText(lostAmount));

                ResultBonusText.text = "0";

                SoundManager.Play("sfx_trader_sell_lost");

                RecoverContainer.gameObject.SetActive(true);
                OkayContainer.gameObject.SetActive(false);
            }


            if (UserIndexCompany != null && UserIndexCompany.CurrentIndexRecommendation != null)
            {

                // Path is the buy price, then TargetPriceRefreshCount - 1 recorded prices, then
                // the result. A count of 3 gives four points: buy, recorded 0, recorded 1, result;
                // a count of 0 or 1 leaves just buy and result.
                List<long> pointList = new List<long>();
                pointList.Add(UserIndexCompany.CurrentIndexRecommendation.IndexTradingPrice);
                for (int i = 0; i < UserIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount - 1; i++)
                {
                    pointList.Add(UserIndexCompany.GetRecordedIndexPrice(i));
                }
                pointList.Add(UserIndexCompany.ResultIndexPrice);

                IndexChart.Init(pointList.Count, UserService.IndexChartMax, UserService.IndexChartMin, 1000f);
                IndexChart.YellowLineMessage = UserService.GetTranslatedNewMessage("UI_IndexChart_CurrentIndex");
                
                var fraction = string.Format("{0} (+{1}%)", resultIndexPrice, increasePercentage);
                // Line colour and label follow the outcome; only a win gets the price-and-percent
                // label.
                IndexChart.RefreshChart(pointList.ToArray(), 0, isWin ? "lime" : "red", isWin ? fraction : null);
                IndexChart.GreenLineImage.gameObject.SetActive(true);
                IndexChart.SetGreenLine(UserIndexCompany.CurrentIndexRecommendation.TargetIndexPrice);
                // The yellow current-index line is hidden in results and shown again in forecasts.
                IndexChart.YellowLineContainer.gameObject.SetActive(false);
                IndexChart.SetShade(UserIndexCompany.OwnedLotType);
            }
            else
            {
                Debug.LogError(string.Format("Failed to display index trade result, Params: UserIndexCompany: {0}, CurrentIndexRecommendation: {1}", UserIndexCompany, UserIndexCompany == null ? null : UserIndexCompany.CurrentIndexRecommendation));
            }

            InvestText.text = Converters.ShortenNumberText(_investedAmount);
            // Green only when the claimed amount is positive; a loss always shows 0 in red.
            NowText.text = string.Format("<color={1}>{0}</color>", Converters.ShortenNumberText(_totalClaimCoin), _totalClaimCoin > 0 ? "green" : "red");
            NowTitleText.text = string.Format("{0}{1}", UserService.GetTranslatedNewMessage("UI_IndexChart_Now"), (isWin ? string.Format("<color=lime> (+{0}%)</color>", increasePercentage) : string.Empty));

            BonusText.text = Converters.ShortenNumberText(_bonusAmount);
        }

        public void UpdateForcastChart()
        {
            // A forecast needs a trader whose skill has id 237; in any other case this only logs
            // an error and leaves the chart as it was.
            if (UserTrader != null && UserTrader.TraderSkill != null && UserTrader.TraderSkill.SkillId == 237)
            {
                float traderAccuracy = UserTrader.Trader.BaseAccuracy;
                // Number of predicted points, truncated to an integer.
                var skillAmount = (int)UserTrader.TraderSkill.Amount;

                // Accuracy roll: with BaseAccuracy 0.8, about four rolls in five use the real
                // upcoming points.
                bool isHighAccuracy = Random.Range(0f, 1f) <= traderAccuracy;

                List<long> pointList = new List<long>();
                // Starts with the last three stored history points and the current index, so the
                // prediction follows four known points.
                pointList.Add(UserIndexChart.ChartIndex7);
                pointList.Add(UserIndexChart.ChartIndex8);
                pointList.Add(UserIndexChart.ChartIndex9);
                pointList.Add(UserIndexChart.ChartIndexCurrent);
                long targetPrice = 0;
                if (isHighAccuracy)
                {
                    // Real path: copies the first skillAmount entries of NextChartIndexPoints,
                    // which must hold at least that many; the last becomes the target price.
                    for (int i = 0; i < skillAmount; i++)
                    {
                        pointList.Add(UserIndexChart.NextChartIndexPoints[i]);
                        targetPrice = UserIndexChart.NextChartIndexPoints[i];
                    }
                }
                else{
                    //New IndexChart
                    UserIndexChart fakeIndexChart = new UserIndexChart();
                    // Picks at random a pattern that differs from the current one and is not
                    // mapped to "Stable"; First throws if no such pattern exists.
                    var fakePattern = UserService.IndexChartPatternToTypeDict.Keys.Where(x=>x != UserIndexChart.CurrentPattern && UserService.IndexChartPatternToTypeDict[x] != "Stable").OrderBy(x=>Random.value).First();
                    fakeIndexChart.CurrentPattern = fakePattern;
                    fakeIndexChart.RemainPatternCount = SubmitWinRateCount;
                    long prevPoint = UserIndexChart.ChartIndexCurrent;
                    // Each generated point is appended, and the last one becomes the target price
                    // shown.
                    for (int i = 0; i < skillAmount; i ++){
                        long nextPoint = UserService.GenerateNextIndextPoint(prevPoint, fakeIndexChart);
                        pointList.Add(nextPoint);
                        targetPrice = nextPoint;
                    }
                    
                }

                IndexChart.Init(pointList.Count, UserService.IndexChartMax, UserService.IndexChartMin, 1000f);
                IndexChart.YellowLineMessage = UserService.GetTranslatedNewMessage("UI_IndexChart_CurrentIndex");
                // skillAmount is passed where the live chart passes 0; the green target line and
                // shade are hidden in forecasts.
                IndexChart.RefreshChart(pointList.ToArray(), skillAmount, "white", null);
                IndexChart.GreenLineImage.gameObject.SetActive(false);
                IndexChart.SetShade(null);
                IndexChart.YellowLineContainer.SetActive(true);

                ForcastTargetPriceText.text = targetPrice.ToString();
                // Target time is the refresh interval times the number of predicted points; e.g. 3
                // points means three intervals.
                ForcastTargetTimeText.text = Converters.UnitTimerText(UserService.GeneralConfig.IndexChartRefreshInterval * skillAmount, true, 1);
                // Shown accuracy is the base accuracy as a truncated percent, whichever path the
                // roll took.
                ForcastAccuracyText.text = string.Format("{0}%", (int)(UserTrader.Trader.BaseAccuracy * 100));
            }
            else
            {
                Debug.LogError(string.Format("Failed to generate index forcast. Parameters: Trader: {0}, TraderSkill: {1} TraderSkillId: {2}", UserTrader, UserTrader == null ? null : UserTrader.TraderSkill, UserTrader == null || UserTrader.TraderSkill == null ? default(string) : UserTrader.TraderSkill.SkillId.ToString()));
            }
        }

        public void UpdateTraderDialog(UserTrader userTrader)
        {
            // Always uses the trader's "Buy" dialog key.
            var dialogKey = TraderDialogType.GetDialogKey(userTrader.TraderId, "Buy");
            TraderDialogText.text = UserService.GetTranslatedNewMessage(dialogKey);
        }

        public void UpdateTraderSprite()
        {
            if (UserTrader != null)
            {
                // Rendered in the StandIdle pose, rotated 180 degrees about the vertical axis.
                ViewManager.CharacterListView.ShowRenderTrader(UserTrader.TraderId, UserTrader.Trader.Body, "StandIdle", new Vector3(0, 180f, 0f));
            }

            // Bubble, arrow and sprite are shown only when a trader is set.
            TraderBubbleArrow.gameObject.SetActive(UserTrader != null);
            TraderBubble.gameObject.SetActive(UserTrader != null);
            TraderSprite.gameObject.SetActive(UserTrader != null);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();

            // Closing a forecast declines the investment; closing a result does nothing further.
            if (Mode == PanelMode.Forcast)
            {
                UserService.RejectBuyTraderInvestment(UserTraderInvestment, true);
            }
        }

        public void OnRecoverButtonClick()
        {
            // Recovery applies only in result mode.
            if (Mode == PanelMode.Result)
            {
                // With enough gems, the trade is recovered for the invested amount and the panel
                // closes; otherwise the currency store opens for the recovery gem price.
                if (UserService.CanSpendCurrency("Gem", _recoverGemAmount))
                {
                    SoundManager.PlayButtonGem();
                    UserService.RecoverIndexTrade(_investedAmount, _recoverGemAmount);
                    Close();
                }
                else
                {
                    ViewManager.CurrencyStorePanelView.Show(true);
                    ViewManager.CurrencyStorePanelView.Init("Gem", _recoverGemAmount);
                }
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        public override void Close(bool transition = true)
        {
            // Subscriptions, including the tutorial one from Init, end before the base close.
            ClearDisposables();
            base.Close(transition);
        }

    }
}
