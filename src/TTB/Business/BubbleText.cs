/*
 * Holds one speech-bubble text row, plus two sets of string constants that name bubble situations
 * and the kind of character who speaks. BubbleText stores its type and character as plain strings,
 * so nothing here ties them to the constant sets, and a mistyped value simply matches no constant.
 */
using UnityEngine;

namespace TTB.Business
{
    public class BubbleText
    {
        public BubbleText()
        {
        }

        public int BubbleTextId { get; set; }
        public string BubbleTextKey { get; set; }
        public string BubbleTextType { get; set; }
        public string BubbleCharacterType { get; set; }
        public int TraderId { get; set; }

        /// <summary>
        /// Text is a separate settable string beside BubbleTextKey; this class does not derive one
        /// from the other.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Buy outcomes are accept or reject, while sell outcomes are split three ways into profit,
    /// recover and loss.
    /// </summary>
    public class BubbleTextType
    {
        public const string TapEventSuccess = "TapEventSuccess";
        public const string TapEventFail = "TapEventFail";
        public const string TraderInvestmentBuyAccept = "TraderInvestmentBuyAccept";
        public const string TraderInvestmentBuyReject = "TraderInvestmentBuyReject";
        public const string TraderInvestmentSellProfit = "TraderInvestmentSellProfit";
        public const string TraderInvestmentSellRecover = "TraderInvestmentSellRecover";
        public const string TraderInvestmentSellLoss = "TraderInvestmentSellLoss";
        public const string FrenzyEnd = "FrenzyEnd";
        public const string TraderAccused = "TraderAccused";
        public const string TraderPoliceSuccess = "TraderPoliceSuccess";
        public const string TraderPoliceFail = "TraderPoliceFail";
        public const string DebtCollectorOffer = "DebtCollectorOffer";
        public const string DebtCollectorSuccess = "DebtCollectorSuccess";
        public const string DebtCollectorFail = "DebtCollectorFail";
    }

    public class BubbleCharacterType
    {
        public const string Investor = "Investor";
        public const string Player = "Player";
        public const string Trader = "Trader";
        public const string DebtCollector = "DebtCollector";
    }
}
