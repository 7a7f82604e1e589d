/*
 * Checks that each config table in the game database loads through its DAO class with the same
 * rows and values as a direct SQLite read of the file. One fact walks the table list. For each
 * entry it finds the DAO type and its parameterless static load method by reflection, calls it,
 * reads the two named columns raw with SQLitePCL, and compares them row by row. The game
 * connection is opened for each test instance and closed in Dispose, while the raw read opens the
 * file on its own, read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Melsatra.Data;
using SQLitePCL;
using Xunit;

namespace Game.Tests.Data
{
    /// <summary>
    /// Every config table of the shipped app.gamedata maps through its DAO. GetAll returns the
    /// rows, and two columns of each row equal a raw read of the same file, so a table or
    /// column name that differs from the [Table]/[Column] attributes fails here.
    /// </summary>
    public class ConfigDataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it, so the connection
        /// opened here lasts for exactly one test run.
        /// </summary>
        private readonly TTBSQLiteDatabaseService _database = GameDatabase.Open();

        public void Dispose()
        {
            _database.Disconnect();
        }

        /// <summary>Table, DAO (class, or class.method when not GetAll), and two columns as column=property.</summary>
        private static readonly string[][] Tables =
        {
            new[] { "achievement", "AchievementDao", "achievement_id=AchievementId", "achievement_type=AchievementType" },
            new[] { "bubble_text", "BubbleTextDao", "bubble_text_id=BubbleTextId", "bubble_text_key=BubbleTextKey" },
            new[] { "daily_bonus", "DailyBonusDao", "daily_bonus_id=DailyBonusId", "reward_type=RewardType" },
            new[] { "decoration", "DecorationDao", "decoration_id=DecorationId", "decoration_type=DecorationType" },
            new[] { "default_period_count", "DefaultPeriodCountDao", "default_period_count_id=DefaultPeriodCountId", "payment_count=PaymentCount" },
            new[] { "event_gacha", "EventGachaDao", "event_gacha_id=EventGachaId", "item_rare_type=ItemRareType" },
            new[] { "general_config", "GeneralConfigDao", "max_trader_spot=MaxTraderSpot", "offline_vault_cap_percentage=OfflineVaultCapPercentage" },
            new[] { "historical_default_config", "HistoricalDefaultConfigDao", "historical_default_config_id=HistoricalDefaultConfigId", "default_rate=DefaultRate" },
            new[] { "index_chart_pattern", "IndexChartPatternDao", "index_chart_pattern_id=IndexChartPatternId", "index_price=IndexPrice" },
            new[] { "index_company", "IndexCompanyDao", "index_company_id=IndexCompanyId", "unlock_amount=UnlockAmount" },
            new[] { "index_recommendation_config", "IndexRecommendationConfigDao", "index_recommendation_config_id=IndexRecommendationConfigId", "target_index_price=TargetIndexPrice" },
            new[] { "initial_config", "InitialConfigDao", "first_getcha_trader_id=FirstGetchaTraderId", "initial_coin=InitialCoin" },
            new[] { "interest_default_config", "InterestDefaultConfigDao", "interest_default_config_id=InterestDefaultConfigId", "max_default_rate=MaxDefaultRate" },
            new[] { "investor", "InvestorDao", "investor_id=InvestorId", "unlock_world_mapId=UnlockWorldMapId" },
            new[] { "lend_chart_pattern", "LendChartPatternDao", "lend_chart_pattern_id=LendChartPatternId", "pattern_type=PatternType" },
            new[] { "lender", "LenderDao", "lender_id=LenderId", "lend_period=LendPeriod" },
            new[] { "lender_class_type_unlock", "LenderClassTypeUnlockDao", "lender_class_type=LenderClassType", "requirement_amount=RequirementAmount" },
            new[] { "lender_config", "LenderConfigDao", "lender_config_id=LenderConfigId", "investment_cap=InvestmentCap" },
            new[] { "lender_dialogue", "LenderDialogueDao", "lender_dialogue_id=LenderDialogueId", "TextType=TextType" },
            new[] { "lender_refresh", "LenderRefreshDao", "lender_refresh_id=LenderRefreshId", "refresh_time=RefreshTime" },
            new[] { "mail", "MailDao", "mail_id=MailId", "watch_ads=WatchAds" },
            new[] { "news", "NewsDao", "news_id=NewsId", "news_type=NewsType" },
            new[] { "news_config", "NewsConfigDao", "news_config_id=NewsConfigId", "chance=Chance" },
            new[] { "npc_text", "NpcTextDao", "npc_text_id=NpcTextId", "npc_text_type=NpcTextType" },
            new[] { "player_custom", "PlayerCustomDao", "player_custom_id=PlayerCustomId", "unlock_value=UnlockValue" },
            new[] { "player_investment", "PlayerInvestmentDao", "player_investment_id=PlayerInvestmentId", "investment_type=InvestmentType" },
            new[] { "player_investment_pattern", "PlayerInvestmentPatternDao", "player_investment_pattern_id=PlayerInvestmentPatternId", "change_price_bound=ChangePriceBound" },
            new[] { "police_config", "PoliceConfigDao", "police_config_id=PoliceConfigId", "jail_time=JailTime" },
            new[] { "quest", "QuestDao", "quest_id=QuestId", "prerequisite_quest_id =PrerequisiteQuestId" },
            new[] { "skill", "SkillDao", "skill_id=SkillId", "display_location=DisplayLocation" },
            new[] { "skill_upgrade", "SkillUpgradeDao", "skill_upgrade_id=SkillUpgradeId", "amount=Amount" },
            new[] { "store_product", "StoreProductDao", "store_product_id=StoreProductId", "sku=Sku" },
            new[] { "store_product_bundle", "StoreProductBundleDao", "store_product_bundle_id=StoreProductBundleId", "amount=Amount" },
            new[] { "tap_event", "TapEventDao", "tap_event_id=TapEventId", "cooldown_time=CoolDownTime" },
            new[] { "tap_event_new", "TapEventNewDao", "tap_event_new_id=TapEventNewId", "coin_tap_requirement=CoinTapRequirement" },
            new[] { "tap_sequence", "TapSequenceDao", "tap_sequence_id=TapSequenceId", "gem_reward_amount=GemRewardAmount" },
            new[] { "task_group", "TaskGroupDao", "task_group_id=TaskGroupId", "task_amount=TaskAmount" },
            new[] { "task_list", "TaskListDao", "task_id=TaskId", "task_type=TaskType" },
            new[] { "trader", "TraderDao", "trader_id=TraderId", "base_accuracy=BaseAccuracy" },
            new[] { "trader_config", "TraderConfigDao", "trader_config_id=TraderConfigId", "next_buy_recommend_time=NextBuyRecommendTime" },
            new[] { "trader_dialog", "TraderDialogDao", "trader_dialog_id=TraderDialogId", "trader_dialog_type=TraderDialogType" },
            new[] { "trader_getcha", "TraderGetchaDao", "trader_getcha_id=TraderGetchaId", "chance=Chance" },
            new[] { "trader_getcha_config", "TraderGetchaConfigDao", "trader_getcha_config_id=TraderGetchaConfigId", "trader_getcha_coin=TraderGetchaCoin" },
            new[] { "trader_investment", "TraderInvestmentDao", "trader_investment_id=TraderInvestmentId", "tid=Tid" },
            new[] { "trader_investment_config", "TraderInvestmentConfigDao", "trader_investment_config_id=TraderInvestmentConfigId", "trader_rank=TraderRank" },
            new[] { "trader_skill", "TraderSkillDao", "trader_skill_id=TraderSkillId", "skill_id=SkillId" },
            new[] { "trader_upgrade", "TraderUpgradeDao", "trader_upgrade_id=TraderUpgradeId", "upgrade_currency_cost=UpgradeCurrencyCost" },
            new[] { "translation", "TranslationDao.GetAll", "en=En", "zhtw=Zhtw" },
            new[] { "translation_new", "TranslationDao.GetAllNew", "key=Key", "eng=Eng" },
            new[] { "world_map", "WorldMapDao", "world_map_id=WorldMapId", "location=Location" },
        };

        [Fact]
        public void EveryConfigTableMapsThroughItsDao()
        {
            // Tables are checked in list order and the first failure ends the test, so tables
            // after it are not checked in that run.
            foreach (var table in Tables)
            {
                try
                {
                    AssertMapsThroughDao(table[0], table[1], table[2], table[3]);
                }
                catch (Exception e)
                {
                    // The wrapper keeps the failed assertion as the inner exception and puts the
                    // table name in the message, since the assertion text alone doesn't say which
                    // table failed.
                    throw new Exception("table " + table[0], e);
                }
            }
        }

        /// <summary>
        /// Loads the rows through the DAO and reads the same two columns raw, then requires equal
        /// row counts and equal values cell by cell, pairing rows by position.
        /// </summary>
        private static void AssertMapsThroughDao(string table, string dao, string first, string second)
        {
            // "TranslationDao.GetAllNew" splits into the type TranslationDao and the method
            // GetAllNew, while "AchievementDao" has one part, so GetAll is used; the type is
            // looked up in namespace TTB.Models of the assembly that defines TraderDao.
            var parts = dao.Split('.');
            var getAll = typeof(TTB.Models.TraderDao).Assembly.GetType("TTB.Models." + parts[0])
                .GetMethod(parts.Length > 1 ? parts[1] : "GetAll", Type.EmptyTypes);
            var mapped = ((IEnumerable)getAll.Invoke(null, null)).Cast<object>().ToList();

            // "achievement_id=AchievementId" becomes ["achievement_id", "AchievementId"], where
            // index 0 is the SQL column and index 1 is the property on the mapped row.
            var columns = new[] { first, second }.Select(x => x.Split('=')).ToArray();
            var raw = ReadRaw(table, columns.Select(x => x[0]).ToArray());

            // Without this check, an empty table would pass, because zero mapped rows equal zero
            // raw rows.
            Assert.NotEmpty(raw);
            Assert.Equal(raw.Count, mapped.Count);
            // Pairing by index holds only if the DAO returns rows in rowid order, the order
            // ReadRaw uses.
            for (var row = 0; row < raw.Count; row++)
            {
                for (var c = 0; c < columns.Length; c++)
                {
                    // GetProperty gives null for a name that is not a public property of the row
                    // type, and GetValue then fails the test.
                    var value = mapped[row].GetType().GetProperty(columns[c][1]).GetValue(mapped[row]);
                    // expected is a string or a double, the only two kinds ReadRaw produces.
                    var expected = raw[row][c];
                    // A string or null property is compared as a string, and expected as string is
                    // null when the raw cell was read as a number. Any other value, with bools as
                    // 1 or 0, is compared as a double rounded to 5 decimal places, so a float
                    // holding 0.1 (0.100000001490116 as a double) still equals the raw 0.1.
                    if (value is string || value == null)
                        Assert.Equal(expected as string, value as string);
                    else
                        Assert.Equal(Convert.ToDouble(expected, CultureInfo.InvariantCulture),
                            Convert.ToDouble(value is bool b ? (b ? 1 : 0) : value, CultureInfo.InvariantCulture), 5);
                }
            }
        }

        /// <summary>Reads the columns straight from the copied app.gamedata with SQLite, in row order.</summary>
        private static List<object[]> ReadRaw(string table, string[] columns)
        {
            // The file in the save folder, opened here apart from the game's own connection.
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, "app.gamedata");
            var result = new List<object[]>();
            // Opening read-only means this check cannot change the data the DAOs read, and a
            // failed open stops the test at this assertion.
            Assert.Equal(raw.SQLITE_OK, raw.sqlite3_open_v2(path, out var db, raw.SQLITE_OPEN_READONLY, null));
            // For achievement this builds SELECT "achievement_id", "achievement_type" FROM
            // "achievement" ORDER BY rowid; double quotes make each name an SQL identifier, and
            // ORDER BY rowid fixes the row order.
            var sql = "SELECT " + string.Join(", ", columns.Select(x => "\"" + x + "\"")) + " FROM \"" + table + "\" ORDER BY rowid";
            Assert.Equal(raw.SQLITE_OK, raw.sqlite3_prepare_v2(db, sql, out var stmt));
            while (raw.sqlite3_step(stmt) == raw.SQLITE_ROW)
            {
                // Only TEXT cells become strings; INTEGER, REAL and NULL cells are read as double,
                // with NULL giving 0.0, so the numeric comparison above works on a single type.
                result.Add(columns.Select((_, i) => raw.sqlite3_column_type(stmt, i) == raw.SQLITE_TEXT
                    ? (object)raw.sqlite3_column_text(stmt, i).utf8_to_string()
                    : raw.sqlite3_column_double(stmt, i)).ToArray());
            }
            // The statement is finalized before its connection is closed.
            raw.sqlite3_finalize(stmt);
            raw.sqlite3_close_v2(db);
            return result;
        }
    }
}
