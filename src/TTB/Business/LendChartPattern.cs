/*
 * Describes one step pattern for a lending chart, in the same shape as IndexChartPattern but with
 * int price fields, so values beyond the int range cannot be stored here.
 */
using UnityEngine;

namespace TTB.Business
{
	public class LendChartPattern
	{
		public LendChartPattern ()
		{
		}

		public int LendChartPatternId { get; set; }
		public int PatternId { get; set; }
		public string PatternType { get; set; }
		public int IndexPrice  { get; set; }
		public float PriceFlatChance  { get; set; }
		public int ChangePriceUnit  { get; set; }
		public int MaxUnitChange  { get; set; }
		public float PriceRiseChance  { get; set; }
		public int PatternCount  { get; set; }
		public string ChartType  { get; set; }
	}
}
