/*
 * Describes one step pattern for a price chart, plus the string values for its PatternType and
 * ChartType fields.
 */
using UnityEngine;
using System;

namespace TTB.Business
{
	public class IndexChartPattern
	{
		public IndexChartPattern ()
		{
		}

		public int IndexChartPatternId { get; set; }
		public int PatternId { get; set; }
		public string PatternType { get; set; }
		/// <summary>
		/// Prices here are long, while LendChartPattern stores the same fields as int.
		/// </summary>
		public long IndexPrice  { get; set; }
		public float PriceFlatChance  { get; set; }
		public long ChangePriceUnit  { get; set; }
		public int MaxUnitChange  { get; set; }
		public float PriceRiseChance  { get; set; }
		public int PatternCount  { get; set; }
		public string ChartType  { get; set; }
	}

	public class IndexChartPatternType
	{
		public const string Bull = "Bull";
		public const string Bear = "Bear";
		public const string Stable = "Stable";
	}

	public class IndexChartType
	{
		public const string Bank = "Bank";
		public const string Index = "Index";
	}
}
