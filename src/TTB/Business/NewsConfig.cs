/*
 * Holds one chance value for a news type; data only.
 */
using UnityEngine;

namespace TTB.Business
{
	public class NewsConfig
	{
		public NewsConfig ()
		{
		}

		public int NewsConfigId { get; set; }
		public string NewsType {get;set;}
		public float Chance {get;set;}
	}
}
