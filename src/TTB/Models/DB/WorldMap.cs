/*
 * Describes one row of the world_map table for SQLite4Unity3d, binding each property to the column
 * named in its Column attribute. Costs, targets and investment caps are long columns, and
 * descriptive text is stored as strings.
 */
using SQLite4Unity3d;
using Melsatra.Data;
using UnityEngine;

namespace TTB.Models.DB
{

    [Table("world_map")]
    public class WorldMap : IDataAccessObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [Column("world_map_id"), PrimaryKey, AutoIncrement]
        public int WorldMapId { get; set; }
        
        [Column("sequence")]
        public int Sequence { get; set; }
        
        [Column("location")]
        public string Location { get; set; }
        
        /// <summary>
        /// The property name differs from the column string. Only the string in the attribute
        /// decides which column is read and written, so it has to keep matching the table as it
        /// exists.
        /// </summary>
        [Column("unlock_By_world_may_id_currency")]
        public int UnlockByWorldMapIdCurrency { get; set; }
        
        [Column("unlock_currency")]
        public string UnlockCurrency { get; set; }
        
        [Column("unlock_requirement")]
        public string UnlockRequirement { get; set; }
        
        [Column("unlock_amount")]
        public long UnlockAmount { get; set; }

        [Column("gain_key_target")]
        public long GainKeyTarget { get; set; }

        [Column("difficulty")]
        public string Difficulty { get; set; }
        
        [Column("icon_name")]
        public string IconName { get; set; }
        
        /// <summary>
        /// The minimum and maximum caps for gem and trader investment are separate long columns,
        /// and nothing in this class checks that a minimum is at most its maximum.
        /// </summary>
        [Column("min_gem_investment_cap")]
        public long MinGemInvestmentCap { get; set; }
        
        [Column("max_gem_investment_cap")]
        public long MaxGemInvestmentCap { get; set; }
        
        [Column("min_trader_investment_cap")]
        public long MinTraderInvestmentCap { get; set; }
        
        [Column("max_trader_investment_cap")]
        public long MaxTraderInvestmentCap { get; set; }
        
        [Column("initial_trader_id")]
        public int InitialTraderId { get; set; }
        
        /// <summary>
        /// Like every column here, this one is found by the name given in its attribute, not by the
        /// property name.
        /// </summary>
        [Column("default")]
        public bool Default { get; set; }
        
        [Column("display_name")]
        public string DisplayName { get; set; }
        
        [Column("is_hidden")]
        public bool IsHidden { get; set; }
        
        [Column("info_investor_dialog")]
        public string InfoInvestorDialog { get; set; }
        
        [Column("info_feature_title")]
        public string InfoFeatureTitle { get; set; }
        
        [Column("info_feature_description")]
        public string InfoFeatureDescription { get; set; }
    }

}
