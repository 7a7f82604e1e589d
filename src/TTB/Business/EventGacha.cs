/*
 * Holds one event gacha item and the string values for its item and rarity kinds. EventData uses
 * Chance as a weight when drawing, and picks its bonus item where ItemRareType equals Bonus.
 */
using UnityEngine;

namespace TTB.Business
{
	public class EventGacha
	{
		public EventGacha ()
		{
		}

		public int EventGachaId { get; set; }
		public string ItemName { get; set; }
		public string ItemRareType { get; set; }
		public string ItemType { get; set; }
		public int ItemId { get; set; }
		public string EventCode { get; set; }
		public int EventId { get; set; }
		public float Chance { get; set; }
	}

	public class EventGachaItemType
	{
		public const string Decoration = "Decoration";
		public const string Trader = "Trader";
		public const string PlayerCustom = "PlayerCustom";
	}

	public class EventGachaItemRareType
	{
		public const string Normal = "Normal";
		public const string Rare = "Rare";
		public const string Bonus = "Bonus";
	}
}
