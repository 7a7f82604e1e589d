/*
 * Reward kind names; Coin, Gem and Learning share their values with CurrencyType.
 */
using UnityEngine;

namespace TTB.Business
{
    public class RewardType
    {
        public const string Coin = "Coin";
        public const string Gem = "Gem";
        public const string Learning = "Learning";
        public const string Trader = "Trader";
    }
}
