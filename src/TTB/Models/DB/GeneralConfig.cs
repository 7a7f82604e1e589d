/*
 * Maps a general_config row, a flat set of game-wide tuning values, to one plain object. Each
 * property is bound by its Column string, so renaming a property keeps the mapping but changing
 * the string breaks it. Ints hold counts, amounts and times, and floats hold multipliers, chances
 * and rates. MailCoinCap is the only long.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("general_config")]
    public class GeneralConfig : IDataAccessObject
    {
        /// <summary>
        /// SQLite assigns this key on insert; nothing in the class limits the table to one row.
        /// </summary>
        [Column("general_config_id"), AutoIncrement, PrimaryKey] public int GeneralConfigId { get; set; }    
        [Column("max_trader_spot")] public int MaxTraderSpot { get; set; }    
        [Column("getcha_gem_amount")] public int GetchaGemAmount { get; set; }    
        [Column("coin_getcha_duplicate_learning")] public int CoinGetchaDuplicateLearning { get; set; }    
        [Column("gem_getcha_duplicate_learning")] public int GemGetchaDuplicateLearning { get; set; }    
        [Column("tap_event_duration")] public int TapEventDuration { get; set; }    
        [Column("tap_event_reward_gem_amount")] public int TapEventRewardGemAmount { get; set; }    
        [Column("tap_event_reward_token_amount")] public int TapEventRewardTokenAmount { get; set; }    
        [Column("tap_event_learning_multiplier")] public float TapEventLearningMultiplier { get; set; }    
        /// <summary>
        /// Lower bound paired with LearningTapCountMax. The same min and max pairing repeats for
        /// gem taps, token taps, event gacha uniques and default rates.
        /// </summary>
        [Column("learning_tap_count_min")] public int LearningTapCountMin { get; set; }    
        [Column("learning_tap_count_max")] public int LearningTapCountMax { get; set; }    
        /// <summary>
        /// Cooldown and period values below are plain ints, and the code that reads them sets their
        /// time unit.
        /// </summary>
        [Column("mail_cooldown_time")] public int MailCooldownTime { get; set; }    
        [Column("decoration_trader_period")] public int DecorationTraderPeriod { get; set; }    
        [Column("decoration_trader_cooldown_time")] public int DecorationTraderCooldownTime { get; set; }    
        [Column("recommend_trader_period")] public int RecommendTraderPeriod { get; set; }    
        [Column("recommend_trader_cooldown_time")] public int RecommendTraderCooldownTime { get; set; }    
        /// <summary>
        /// OfflineVaultCapMultiplier and OfflineVaultCapPercentage are separate float columns, and
        /// neither is derived from the other here.
        /// </summary>
        [Column("offline_vault_cap_multiplier")] public float OfflineVaultCapMultiplier { get; set; }    
        [Column("news_cooldown_time")] public int NewsCooldownTime { get; set; }    
        [Column("ads_gem_cooldown_time")] public int AdsGemCooldownTime { get; set; }    
        [Column("player_disable_period")] public int PlayerDisablePeriod { get; set; }    
        [Column("distinct_trader_count")] public int DistinctTraderCount { get; set; }    
        /// <summary>
        /// The normal and premium bail multipliers are separate floats, matching the separate
        /// normal and premium police reward gem counts below.
        /// </summary>
        [Column("bail_normal_require_gem_multiplier")] public float BailNormalRequireGemMultiplier { get; set; }    
        [Column("bail_premium_require_gem_multiplier")] public float BailPremiumRequireGemMultiplier { get; set; }    
        [Column("police_success_normal_reward_gem")] public int PoliceSuccessNormalRewardGem { get; set; }    
        [Column("police_success_premium_reward_gem")] public int PoliceSuccessPremiumRewardGem { get; set; }    
        [Column("police_success_count")] public int PoliceSuccessCount { get; set; }    
        [Column("mail_coin_min_value")] public int MailCoinMinValue { get; set; }    
        [Column("facebook_gem_gain")] public int FacebookGemGain { get; set; }    
        [Column("event_start_gacha_requirement")] public int EventStartGachaRequirement { get; set; }    
        /// <summary>
        /// Five-star and four-star duplicate token amounts are separate columns; this class has no
        /// column for other star ratings.
        /// </summary>
        [Column("five_star_gem_gacha_duplicate_token")] public int FiveStarGemGachaDuplicateToken { get; set; }    
        [Column("four_star_gem_gacha_duplicate_token")] public int FourStarGemGachaDuplicateToken { get; set; }    
        [Column("event_gacha_unique_min")] public int EventGachaUniqueMin { get; set; }    
        [Column("event_gacha_unique_max")] public int EventGachaUniqueMax { get; set; }    
        [Column("token_gacha_duplicate_gem")] public int TokenGachaDuplicateGem { get; set; }    
        /// <summary>
        /// An attribute and property split over two lines bind exactly as the one-line form does.
        /// </summary>
        [Column("offline_vault_cap_percentage")]
        public float OfflineVaultCapPercentage { get; set; }    
        /// <summary>
        /// The only long column, so the mail coin cap can exceed the int range that
        /// MailCoinMinValue is held to.
        /// </summary>
        [Column("mail_coin_cap")] public long MailCoinCap { get; set; }    
        [Column("daily_bonus_player_custom_duplicate_token")] public int DailyBonusPlayerCustomDuplicateToken { get; set; }    
        [Column("gem_tap_count_min")] public int GemTapCountMin { get; set; }    
        [Column("gem_tap_count_max")] public int GemTapCountMax { get; set; }    
        [Column("token_tap_count_min")] public int TokenTapCountMin { get; set; }    
        [Column("token_tap_count_max")] public int TokenTapCountMax { get; set; }    
        [Column("base_trader_gem_trade_chance")] public float BaseTraderGemTradeChance { get; set; }    
        [Column("index_chart_refresh_interval")] public int IndexChartRefreshInterval { get; set; }    
        [Column("index_trading_success_count")] public int IndexTradingSuccessCount { get; set; }    
        [Column("index_trading_success_token_reward")] public int IndexTradingSuccessTokenReward { get; set; }    
        /// <summary>
        /// A per-minute learning cost; the caller works out the total for a refresh.
        /// </summary>
        [Column("index_trading_refresh_learning_cost_per_minute")] public int IndexTradingRefreshLearningCostPerMinute { get; set; }    
        [Column("lend_success_count")] public int LendSuccessCount { get; set; }    
        [Column("lend_success_token_reward")] public int LendSuccessTokenReward { get; set; }    
        /// <summary>
        /// Game-wide min and max default rates as floats. InterestDefaultConfig carries its own
        /// pair with the same names.
        /// </summary>
        [Column("min_default_rate")] public float MinDefaultRate { get; set; }    
        [Column("max_default_rate")] public float MaxDefaultRate { get; set; }    
        [Column("lender_refresh_heart_spend")] public int LenderRefreshHeartSpend { get; set; }    
        [Column("lend_chart_refresh_interval")] public int LendChartRefreshInterval { get; set; }    
        [Column("decoration_trader_max_coin_multiplier")]
        public float DecorationTraderMaxCoinMultiplier { get; set; }    
        /// <summary>
        /// NewEvent is stored as an int, not a bool, so it can hold values other than zero and one.
        /// </summary>
        [Column("new_event")] public int NewEvent { get; set; }    
        [Column("actual_buffer")] public float ActualBuffer { get; set; }    
        [Column("max_trade_chance")] public float MaxTradeChance { get; set; }    
        [Column("quest_refresh_time")] public int QuestRefreshTime { get; set; }
    }
}
