/*
 * Describes one daily bonus reward row, the reward kinds it can name, and the result of claiming a
 * bonus; all three types hold data only.
 */
using UnityEngine;
using System;

namespace TTB.Business
{
	public class DailyBonus
	{
		public DailyBonus ()
		{
		}

		public int DailyBonusId { get; set; }
		public int GroupId { get; set; }
		public int Day { get; set; }
		public String RewardType { get; set; }
		public int RewardId { get; set; }
		/// <summary>
		/// A second reward id kept beside RewardId; this class does not choose which one applies.
		/// </summary>
		public int RewardIdFemale { get; set; }
		public long RewardAmount { get; set; }
	}

    public class DailyBonusRewardType
    {
		public const string MaxCoin = "MaxCoin";
		public const string Gem = "Gem";
		public const string Learning = "Learning";
		public const string Token = "Token";
		public const string Trader = "Trader"; 
        public const string Skill = "Skill"; 
        public const string PlayCustom = "PlayCustom";
    }

	/// <summary>
	/// Carries the claimed DailyBonus together with the granted amount, id and currency as separate
	/// properties, so they need not equal the row's own values.
	/// </summary>
	public class DailyBonusClaimResult
	{
		public DailyBonusClaimResult ()
		{
		}

		public DailyBonus DailyBonus { get; set; }
		public bool Success { get; set; }
		public long RewardAmount { get; set; }
		public int RewardId { get; set; }
		public bool IsOwned { get; set; }
		public string CurrencyType { get; set; }
	}
}
