/*
 * Maps rows of the store_product_bundle table to StoreProductBundle objects. Each row links a
 * store_product_id to a currency type and amount, plus a trader_id and a decoration_id.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("store_product_bundle")]
    public class StoreProductBundle : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("store_product_bundle_id")]
        public int StoreProductBundleId { get; set; }

        [Column("store_product_id")]
        public int StoreProductId { get; set; }

        /// <summary>
        /// This column is indexed, so queries that filter bundle rows by currency_type can use an
        /// index.
        /// </summary>
        [Indexed, Column("currency_type")]
        public string CurrencyType { get; set; }

        [Column("amount")]
        public long Amount { get; set; }

        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("decoration_id")]
        public int DecorationId { get; set; }
    }
}
