/*
 * Maps the trader tables of a SQLite database to plain classes through SQLite4Unity3d attributes:
 * each class names a table, each property a column, and the ORM builds an instance through its
 * parameterless constructor before filling it from a row. Every table here has an auto-increment
 * integer key. Rows relate only by shared values such as TraderId, TraderRank and WorldMapId,
 * since no attribute declares a foreign key. Indexed marks the few columns that get their own
 * index, so filtering on them avoids scanning the table.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine.Assertions;

namespace TTB.Models.DB
{
    /// <summary>
    /// TraderRank is a plain int; the same column name appears in TraderGetcha,
    /// TraderInvestmentConfig and TraderUpgrade, where rows carry a rank rather than a TraderId.
    /// </summary>
    [Table("trader")]
    public class Trader : IDataAccessObject
    {
        /// <summary>
        /// Reads need this constructor: the ORM creates an empty instance and then assigns each
        /// mapped property, so removing it, or leaving only constructors with parameters, breaks
        /// loading. The same holds for every class below.
        /// </summary>
        public Trader() { }

        /// <summary>
        /// The ORM leaves an auto-increment key out of a plain insert and writes the value SQLite
        /// generates back into this property, so any id set before inserting is not stored.
        /// </summary>
        [AutoIncrement, PrimaryKey, Column("trader_id")] 
        public int TraderId {get; set;}

        [Column("name")] 
        public string Name {get; set;}

        [Column("description")]
        public string Description { get; set; }

        [Column("trader_type")]
        public string TraderType {get; set;}

        [Column("trader_grade")]
        public string TraderGrade { get; set; }

        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("platform")] 
        public string Platform { get; set; }

        [Column("body")] 
        public string Body { get; set; }

        [Column("max_level")] 
        public int MaxLevel { get; set; }

        [Column("getcha_chance")]
        public float GetchaChance { get; set; }

        [Column("base_accuracy")]
        public float BaseAccuracy { get; set; }

        [Column("base_earn_coin")]
        public int BaseEarnCoin { get; set; }

        [Column("earn_coin_period")]
        public int EarnCoinPeriod { get; set; }

        [Column("earn_learning_period")]
        public int EarnLearningPeriod { get; set; }

        [Column("frenzy_coin_per_second")]
        public int FrenzyCoinPerSecond { get; set; }

        [Column("trade_success_reward_chance")]
        public float TradeSuccessRewardChance { get; set; }

        [Column("trade_success_reward_currency_type")]
        public string TradeSuccessRewardCurrencyType { get; set; }

        [Column("trade_success_reward_currency_amount")]
        public int TradeSuccessRewardCurrencyAmount { get; set; }

        [Column("trade_success_learning_multiplier")]
        public float TradeSuccessLearningMultiplier { get; set; }

        [Column("trade_fail_learning_multiplier")]
        public float TradeFailLearningMultiplier { get; set; }

        [Column("trade_fail_disable_period")]
        public int TradeFailDisablePeriod { get; set; }

        [Column("movement_speed")]
        public float MovementSpeed { get; set; }

        /// <summary>
        /// Stored as an integer 0 or 1, since SQLite has no boolean type.
        /// </summary>
        [Column("teleport")]
        public bool Teleport { get; set; }

        [Column("recommend_gem")]
        public int RecommendGem{ get; set; }

        [Column("recommend_dialog")]
        public string RecommendDialog { get; set; }

        [Column("unlock_world_map_id")] 
        public int UnlockWorldMapId { get; set; }
    }

    /// <summary>
    /// Has no trader, rank or world-map column, so its timers and chances are not split per trader;
    /// each row carries a full set of them.
    /// </summary>
    [Table("trader_config")]
    public class TraderConfig : IDataAccessObject
    {
        public TraderConfig() { }

        [PrimaryKey, AutoIncrement, Column("trader_config_id")]
        public int TraderConfigId { get; set; }

        [Column("active_trader_count")]
        public int ActiveTraderCount { get; set; }

        [Column("next_buy_recommend_time")]
        public int NextBuyRecommendTime { get; set; }

        [Column("next_sell_recommend_time")]
        public int NextSellRecommendTime { get; set; }

        [Column("trader_sleep_cooldown_time")]
        public int TraderSleepCooldownTime { get; set; }

        [Column("premium_frenzy_chance")]
        public float PremiumFrenzyChance { get; set; }

        [Column("normal_frenzy_chance")]
        public float NormalFrenzyChance { get; set; }

        [Column("investor_tap_event_add")]
        public int InvestorTapEventAdd { get; set; }

        /// <summary>
        /// A float, like UserData.MarginalTraderCoolDownRemainTime, while the other times in this
        /// table are ints, so fractional values survive only here.
        /// </summary>
        [Column("marginal_trade_cool_down_time")]
        public float MarginalTradeCoolDownTime { get; set; }
    }

    /// <summary>
    /// Several rows can share a trader; TraderId and TraderDialogType each get their own index when
    /// the table is created from this class, which speeds filters on either column but is not a
    /// combined index.
    /// </summary>
    [Table("trader_dialog")]
    public class TraderDialog : IDataAccessObject
    {
        public TraderDialog() { }

        [AutoIncrement, PrimaryKey, Column("trader_dialog_id")] 
        public int TraderDialogId {get; set;}

        /// <summary>
        /// Holds a Trader.TraderId by value; nothing in the schema rejects an id with no matching
        /// trader.
        /// </summary>
        [Column("trader_id"), Indexed] 
        public int TraderId {get; set;}

        [Column("trader_dialog_type"), Indexed] 
        public string TraderDialogType {get; set;}

        [Column("dialog")] 
        public string Dialog {get; set;}
    }

    /// <summary>
    /// One chance per CurrencyType and TraderRank pair by content only; the key is a generated id,
    /// so the schema does not stop two rows for the same pair.
    /// </summary>
    [Table("trader_getcha")]
    public class TraderGetcha : IDataAccessObject
    {
        public TraderGetcha() { }

        [AutoIncrement, PrimaryKey, Column("trader_getcha_id")]
        public int TraderGetchaId { get; set; }

        [Column("currency_type")]
        public string CurrencyType { get; set; }

        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("chance")]
        public float Chance { get; set; }
    }

    [Table("trader_getcha_config")]
    public class TraderGetchaConfig : IDataAccessObject
    {
        public TraderGetchaConfig() { }

        [AutoIncrement, PrimaryKey, Column("trader_getcha_config_id")]
        public int TraderGetchaConfigId { get; set; }

        [Column("coin_getcha_count")]
        public int CoinGetchaCount { get; set; }

        [Column("trader_getcha_coin")]
        public long TraderGetchaCoin { get; set; }

        [Column("world_map_id")] 
        public int WorldMapId { get; set; }
    }

    /// <summary>
    /// InvestmentType and CurrencyType are Indexed while WorldMapId and Tid are not, so filters on
    /// the latter two scan the table.
    /// </summary>
    [Table("trader_investment")]
    public class TraderInvestment : IDataAccessObject
    {
        public TraderInvestment() { }

        [AutoIncrement, PrimaryKey, Column("trader_investment_id")]
        public int TraderInvestmentId { get; set; }

        [Column("investment_name")]
        public string InvestmentName { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("investment_type"), Indexed]
        public string InvestmentType { get; set; }

        [Column("currency_type"), Indexed]
        public string CurrencyType { get; set; }

        /// <summary>
        /// MaxPrice and MinPrice are independent REAL columns; the schema does not require MinPrice
        /// to stay at or below MaxPrice.
        /// </summary>
        [Column("max_price")]
        public float MaxPrice { get; set; }

        [Column("min_price")]
        public float MinPrice { get; set; }

        [Column("change_price_unit")]
        public float ChangePriceUnit { get; set; }

        [Column("lot")]
        public int Lot { get; set; }

        [Column("max_total_price")]
        public long MaxTotalPrice { get; set; }

        [Column("max_total_price_reduce_portion")]
        public float MaxTotalPriceReducePortion { get; set; }

        [Column("investment_recommend_time")]
        public int InvestmentRecommendTime { get; set; }

        [Column("world_map_id")]
        public int WorldMapId { get; set; }

        [Column("tid")]
        public string Tid { get; set; }
    }

    /// <summary>
    /// Carries investment type, currency type, trader rank and world map as plain columns; none is
    /// Indexed here, unlike InvestmentType and CurrencyType in TraderInvestment, so filters on them
    /// scan the table.
    /// </summary>
    [Table("trader_investment_config")]
    public class TraderInvestmentConfig : IDataAccessObject
    {
        public TraderInvestmentConfig() { }

        [PrimaryKey, AutoIncrement, Column("trader_investment_config_id")]
        public int TraderInvestmentConfigId { get; set; }

        [Column("investment_type")]
        public string InvestmentType { get; set; }

        [Column("currency_type")]
        public string CurrencyType { get; set; }

        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("buy_accuracy")]
        public float BuyAccuracy { get; set; }

        [Column("sell_accuracy")]
        public float SellAccuracy { get; set; }

        /// <summary>
        /// The two change-price-unit multipliers are ints while the other multipliers are floats,
        /// so only whole numbers are stored for them.
        /// </summary>
        [Column("buy_change_price_unit_multiplier")]
        public int BuyChangePriceUnitMultiplier { get; set; }

        [Column("sell_change_price_unit_multiplier")]
        public int SellChangePriceUnitMultiplier { get; set; }

        [Column("coin_portion_buy_multiplier")]
        public float CoinPortionBuyMultiplier { get; set; }

        [Column("coin_portion_sell_multiplier")]
        public float CoinPortionSellMultiplier { get; set; }

        [Column("investment_duration")]
        public int InvestmentDuration { get; set; }

        [Column("min_portion")]
        public float MinPortion { get; set; }

        [Column("max_portion")]
        public float MaxPortion { get; set; }

        [Column("min_marginal_portion")]
        public float MinMarginalPortion { get; set; }

        [Column("max_marginal_portion")]
        public float MaxMarginalPortion { get; set; }

        [Column("recover_gem")]
        public int RecoverGem { get; set; }

        [Column("world_map_id")]
        public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Links to Trader only through TraderId, which, unlike TraderDialog.TraderId, is not Indexed.
    /// </summary>
    [Table("trader_skill")]
    public class TraderSkill : IDataAccessObject
    {
        public TraderSkill() { }

        [AutoIncrement, PrimaryKey, Column("trader_skill_id")]
        public int TraderSkillId { get; set; }

        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("skill_id")]
        public int SkillId { get; set; }

        [Column("skill_name")]
        public string SkillName { get; set; }

        [Column("skill_unlock_level")] 
        public int SkillUnlockLevel { get; set; }

        [Column("amount")]
        public float Amount { get; set; }
    }

    /// <summary>
    /// One row per rank and level pair by content only, since the key is generated;
    /// UpgradeCurrencyCost is a long, so costs can pass 2,147,483,647.
    /// </summary>
    [Table("trader_upgrade")]
    public class TraderUpgrade : IDataAccessObject
    {
        public TraderUpgrade() { }

        [AutoIncrement, PrimaryKey, Column("trader_upgrade_id")]
        public int TraderUpgradeId { get; set; }

        [Column("trader_rank")]
        public int TraderRank { get; set; }

        [Column("level")]
        public int Level { get; set; }

        [Column("earn_coin")]
        public int EarnCoin { get; set; }

        [Column("accuracy")]
        public float Accuracy { get; set; }

        [Column("upgrade_currency_type")] 
        public string UpgradeCurrencyType { get; set; }

        [Column("upgrade_currency_cost")]
        public long UpgradeCurrencyCost { get; set; }

        [Column("world_map_id")] 
        public int WorldMapId { get; set; }
    }
}
