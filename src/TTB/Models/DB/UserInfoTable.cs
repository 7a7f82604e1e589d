/*
 * Maps the player's saved state to SQLite4Unity3d tables: UserData maps one wide row of balances,
 * counters, timers and flags, and the other classes map achievement, buff, decoration and chart
 * rows. Most tables use a generated integer key, but UserDecoration and UserDecorationTrader take
 * their key from the caller, so each id can occupy one row. Several tables carry WorldMapId as a
 * plain column, which lets rows be told apart by map, though no unique constraint ties a record to
 * one map.
 */
using System;
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine.Assertions;
using UnityEngine.Purchasing;

namespace TTB.Models.DB
{
    [Table("user_achievement")]
    public class UserAchievement : IDataAccessObject
    {
        public UserAchievement() { }

        [AutoIncrement, PrimaryKey, Column("user_achievement_id")] 
        public int UserAchievementId {get; set;}

        [Column("achievement_type")] 
        public string AchievementType {get; set;}

        [Column("rating")]
        public int Rating {get; set;}

        /// <summary>
        /// Amount is a long, so it can pass the int range; Rating is a separate int and nothing
        /// here bounds it.
        /// </summary>
        [Column("amount")]
        public long Amount {get; set;}
    }

    /// <summary>
    /// RemainTime is an int; several rows may share a BuffType and WorldMapId, since only the
    /// generated id is unique.
    /// </summary>
    [Table("user_buff")]
    public class UserBuff : IDataAccessObject
    {
        public UserBuff() { }

        [AutoIncrement, PrimaryKey, Column("user_buff_id")]
        public int UserBuffId { get; set; }

        [Column("amount")]
        public float Amount { get; set; }

        [Column("buff_type")]
        public string BuffType { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }


        [Column("world_map_id")]
        public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Mixes long balances, int and float timers, DateTime stamps and bool flags in one row; each
    /// property's C# type decides how the ORM reads and writes that column, so changing a type
    /// changes what is stored.
    /// </summary>
    [Table("user_data")]
    public class UserData : IDataAccessObject
    {
        public UserData() { }

        [AutoIncrement, PrimaryKey, Column("user_id")] 
        public int UserId {get; set;}

        [Column("player_name")] 
        public string PlayerName {get; set;}

        /// <summary>
        /// Coin, gem and learning balances are longs, so they hold values past 2,147,483,647 that
        /// the int columns in this class cannot.
        /// </summary>
        [Column("user_coin")] 
        public long UserCoin {get; set;}

        [Column("user_gem")] 
        public long UserGem {get; set;}

        [Column("user_learning")] 
        public long UserLearning {get; set;}

        [Column("inited")] 
        public bool Inited {get; set;}

        /// <summary>
        /// SQLite has no date type; the ORM turns LaunchTime and SignOutTime into ticks or text
        /// depending on how the connection was opened, so both must be read with the same setting
        /// they were written with.
        /// </summary>
        [Column("launch_time")] 
        public DateTime LaunchTime {get; set;}

        [Column("launch_version")] 
        public string LaunchVersion {get; set;}

        [Column("game_time")] 
        public float GameTime {get; set;}

        [Column("sign_out_time")]
        public DateTime SignOutTime { get; set; }

        [Column("buy_recommend_remain_time")]
        public int BuyRecommendRemainTime { get; set; }

        [Column("sell_recommend_remain_time")]
        public int SellRecommendRemainTime { get; set; }

        [Column("news_remain_time")]
        public int NewsRemainTime { get; set; }

        [Column("trader_sleep_remain_time")]
        public int TraderSleepRemainTime { get; set; }

        [Column("ads_gem_remain_time")]
        public int AdsGemRemainTime { get; set; }

        /// <summary>
        /// An int, unlike UserCoin, so it holds at most 2,147,483,647.
        /// </summary>
        [Column("offline_vault_coin")]
        public int OfflineVaultCoin { get; set; }

        [Column("max_profit")]
        public long MaxProfit { get; set; }

        [Column("become_trillionaire")]
        public bool BecomeTrillionaire { get; set; }

        /// <summary>
        /// The column name is spelled with a capital P as it stands; SQLite matches column names
        /// without regard to case.
        /// </summary>
        [Column("Police_success_count")]
        public int PoliceSuccessCount { get; set; } 

        [Column("world_map_id")]
        public int WorldMapId { get; set; }

        [Column("user_token")]
        public long UserToken { get; set; }

        [Column("world_map_button_active")]
        public bool WorldMapButtonActive { get; set; }

        /// <summary>
        /// A float, matching TraderConfig.MarginalTradeCoolDownTime, while the other remaining
        /// times here are ints; DynamicQuestCooldown is a float as well.
        /// </summary>
        [Column("marginal_trader_cool_down_remain_time")]
        public float MarginalTraderCoolDownRemainTime { get; set; }

        [Column("daily_bonus_current_group_id")]
        public int DailyBonusCurrentGroupId { get; set; }

        [Column("daily_bonus_last_collect_day")]
        public int DailyBonusLastCollectDay { get; set; }

        /// <summary>
        /// A long number rather than a DateTime, so it is stored as given without the ORM's date
        /// conversion.
        /// </summary>
        [Column("daily_bonus_last_collect_timestamp")]
        public long DailyBonusLastCollectTimestamp { get; set; }

        [Column("index_trading_success_count")]
        public int IndexTradingSuccessCount { get; set; }

        [Column("current_token_tap_count")]
        public int CurrentTokenTapCount { get; set; }

        [Column("reward_token_tap_count")]
        public int RewardTokenTapCount { get; set; }

        [Column("reward_token_seq")]
        public int RewardTokenSeq { get; set; }

        [Column("current_gem_tap_count")]
        public int CurrentGemTapCount { get; set; }

        [Column("reward_gem_tap_count")]
        public int RewardGemTapCount { get; set; }

        [Column("reward_gem_seq")]
        public int RewardGemSeq { get; set; }

        [Column("user_key")]
        public int UserKey { get; set; }

        [Column("lend_success_count")]
        public int LendSuccessCount { get; set; }

        [Column("total_lend_collected")]
        public long TotalLendCollected { get; set; }

        [Column("total_lended")]
        public long TotalLended { get; set; }

        [Column("lend_popularity")]
        public int LendPopularity { get; set; }

        [Column("dynamic_quest_cooldown")]
        public float DynamicQuestCooldown { get; set; }

        [Column("last_quest_id")]
        public int LastQuestId { get; set; }
    }

    /// <summary>
    /// DecorationId is a primary key without AutoIncrement, so the caller supplies it and a plain
    /// insert with an existing id fails; there is one row per decoration.
    /// </summary>
    [Table("user_decoration")]
    public class UserDecoration : IDataAccessObject
    {
        public UserDecoration() { }

        [PrimaryKey, Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("owned")]
        public bool Owned { get; set; }
    }

    /// <summary>
    /// Same keying as UserDecoration: UserDecorationTraderId is supplied by the caller and unique,
    /// while DecorationId here is an ordinary column that may repeat.
    /// </summary>
    [Table("user_decoration_trader")]
    public class UserDecorationTrader : IDataAccessObject
    {
        public UserDecorationTrader() { }

        [PrimaryKey, Column("user_decoration_trader_id")]
        public int UserDecorationTraderId { get; set; }

        [Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        [Column("discount")]
        public float Discount { get; set; }
    }

    /// <summary>
    /// Uses a generated key, so unlike UserDecoration the same DecorationId can appear in several
    /// rows, for example once per DecorationType or WorldMapId.
    /// </summary>
    [Table("user_decoration_type")]
    public class UserDecorationType : IDataAccessObject
    {
        public UserDecorationType() { }

        [PrimaryKey, AutoIncrement, Column("user_decoration_type_id")]
        public int UserDecorationTypeId { get; set; }

        [Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("decoration_type")]
        public string DecorationType { get; set; }

        [Column("show")]
        public bool Show { get; set; }

        [Column("earn_currency_remain_time")]
        public int EarnCurrencyRemainTime { get; set; }

        [Column("world_map_id")]
        public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Keeps ten current values, ChartIndex1 to ChartIndex9 plus ChartIndexCurrent, and ten next
    /// values, NextChartIndex1 to NextChartIndex10, as separate columns, so resizing the chart
    /// means adding or removing both properties and columns.
    /// </summary>
    [Table("user_index_chart")]
    public class UserIndexChart : IDataAccessObject
    {
        public UserIndexChart() { }

        [PrimaryKey, AutoIncrement, Column("user_index_chart_id")]
        public int UserIndexChartId { get; set; }

        [Column("world_map_id")]
        public int WorldMapId { get; set; }

        //Stages chart index by index
        [Column("chart_index_1")]
        public long ChartIndex1 { get; set; }

        [Column("chart_index_2")]
        public long ChartIndex2 { get; set; }

        [Column("chart_index_3")]
        public long ChartIndex3 { get; set; }

        [Column("chart_index_4")]
        public long ChartIndex4 { get; set; }

        [Column("chart_index_5")]
        public long ChartIndex5 { get; set; }

        [Column("chart_index_6")]
        public long ChartIndex6 { get; set; }

        [Column("chart_index_7")]
        public long ChartIndex7 { get; set; }

        [Column("chart_index_8")]
        public long ChartIndex8 { get; set; }

        [Column("chart_index_9")]
        public long ChartIndex9 { get; set; }

        [Column("chart_index_current")]
        public long ChartIndexCurrent { get; set; }

        //Stages next chart index
        [Column("next_chart_index_1")]
        public long NextChartIndex1 { get; set; }

        [Column("next_chart_index_2")]
        public long NextChartIndex2 { get; set; }

        [Column("next_chart_index_3")]
        public long NextChartIndex3 { get; set; }

        [Column("next_chart_index_4")]
        public long NextChartIndex4 { get; set; }

        [Column("next_chart_index_5")]
        public long NextChartIndex5 { get; set; }

        [Column("next_chart_index_6")]
        public long NextChartIndex6 { get; set; }

        [Column("next_chart_index_7")]
        public long NextChartIndex7 { get; set; }

        [Column("next_chart_index_8")]
        public long NextChartIndex8 { get; set; }

        [Column("next_chart_index_9")]
        public long NextChartIndex9 { get; set; }

        [Column("next_chart_index_10")]
        public long NextChartIndex10 { get; set; }

        /// <summary>
        /// RemainRefreshTime, CurrentPattern and RemainPatternCount are plain ints with no bounds
        /// in the schema.
        /// </summary>
        [Column("remain_refresh_time")]
        public int RemainRefreshTime { get; set; }

        [Column("current_pattern")]
        public int CurrentPattern { get; set; }

        [Column("remain_pattern_count")]
        public int RemainPatternCount { get; set; }
    }
}
