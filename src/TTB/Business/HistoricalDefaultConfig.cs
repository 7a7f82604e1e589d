/*
 * Holds one row pairing a historical default rate with a default rate; data only.
 */
using UnityEngine;

namespace TTB.Business
{
	public class HistoricalDefaultConfig
	{
		public HistoricalDefaultConfig ()
		{
		}

		public int HistoricalDefaultConfigId { get; set; }
		public float HistoricalDefaultRate { get; set; }
		public float DefaultRate { get; set; }
	}
}
