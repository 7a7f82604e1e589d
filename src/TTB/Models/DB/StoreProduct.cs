/*
 * Maps rows of the store_product table to StoreProduct objects through SQLite4Unity3d attributes.
 * Each product has a name, an indexed product_type, a duration and a long amount, bonus and
 * description text, and an sku. It also has a purchase type with a float cost, an icon, bundle
 * settings, a display sequence, an enabled flag and a purchase cooldown.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("store_product")]
    public class StoreProduct : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("store_product_id")]
        public int StoreProductId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Indexed, Column("product_type")]
        public string ProductType { get; set; }

        [Column("duration")]
        public int Duration { get; set; }

        [Column("amount")]
        public long Amount { get; set; }

        [Column("bonus")]
        public string Bonus { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("sku")]
        public string Sku { get; set; }

        [Column("purchase_type")]
        public string PurchaseType { get; set; }

        [Column("purchase_cost")]
        public float PurchaseCost { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("bundle_duration")]
        public int BundleDuration { get; set; }

        [Column("bundle_value")]
        public string BundleValue { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// SQLite has no boolean type, so this flag is stored as the integer 0 or 1.
        /// </summary>
        [Column("is_enabled")]
        public bool IsEnabled { get; set; }

        [Column("purchase_cooldown")]
        public int PurchaseCooldown { get; set; }
    }
}
