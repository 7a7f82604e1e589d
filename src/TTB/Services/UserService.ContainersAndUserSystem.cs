/*
 * Nested containers index config rows. Period counts are keyed by payment count, interest configs
 * are grouped by lend period, lender configs are keyed by lend period, and chart patterns are
 * keyed by price. SkillData sums skill amounts by rank, and TranslationData picks one of several
 * message variants per language. Each container creates its dictionary or list on first access, so
 * callers never see null. The UserService part computes offline vault coin from the active
 * traders' earn rate, capped by a buff-scaled share of each owned map's maximum. It also wraps
 * presence-only PlayerPrefs flags and lazily loads the first InitialConfig row.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;
using System;
using Melsatra;
using StringConverter = System.Func<string, object>;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using TTB.Managers;

namespace TTB.Services
{
	public partial class UserService
	{
		public class DefaultPeriodContainer
		{
			Dictionary<int, DefaultPeriodCount> _defaultPeriodCountDictionary;
			Dictionary<int, DefaultPeriodCount> DefaultPeriodCountDictionary 
			{
				get 
				{
					if (_defaultPeriodCountDictionary == null) 
						_defaultPeriodCountDictionary 	= new Dictionary<int, DefaultPeriodCount>();
					return _defaultPeriodCountDictionary;
				}
			}
			
			public void AddDefaultPeriodCount(DefaultPeriodCount dpc)
			{
				// Indexer assignment means a later row with the same PaymentCount replaces the
				// earlier one.
				DefaultPeriodCountDictionary[dpc.PaymentCount] = dpc;
			}
		}
		public class InterestDefaultConfigContainer
		{
			Dictionary<string, List<InterestDefaultConfig>> _interestDefaultConfigDictionary;
			Dictionary<string, List<InterestDefaultConfig>> InterestDefaultConfigDictionary
			{
				get 
				{
					if (_interestDefaultConfigDictionary == null) 
						_interestDefaultConfigDictionary	= new Dictionary<string, List<InterestDefaultConfig>>();
					return _interestDefaultConfigDictionary;
				}
			}
			
			public void AddInterestDefaultConfig(InterestDefaultConfig idc)
			{
				// Rows sharing a LendPeriod collect in one list in insertion order, and duplicates
				// are kept.
				if (!InterestDefaultConfigDictionary.ContainsKey(idc.LendPeriod))
					InterestDefaultConfigDictionary[idc.LendPeriod] = new List<InterestDefaultConfig>();
					
				InterestDefaultConfigDictionary[idc.LendPeriod].Add(idc);	
			}
			
			/// <summary>
			/// Returns the first row in that period's list whose InterestRate matches. It returns
			/// null when the period is unknown or no rate matches.
			/// </summary>
			public InterestDefaultConfig GetInterestDefaultConfig(string lendPeriod, int interestRate)
			{
				if (InterestDefaultConfigDictionary.ContainsKey(lendPeriod)) {
					for (int i = 0; i < InterestDefaultConfigDictionary[lendPeriod].Count; i++) {
						if (InterestDefaultConfigDictionary[lendPeriod][i].InterestRate == interestRate)
							return InterestDefaultConfigDictionary[lendPeriod][i];
					}
				}
				return null;
			}				
		}
		public class LenderConfigContainer
		{
			private Dictionary<string, LenderConfig> _lenderConfigDictionary;
			
			private Dictionary<string, LenderConfig> LenderConfigDictionary
			{
				get 
				{
					if (_lenderConfigDictionary == null) 
						_lenderConfigDictionary = new Dictionary<string, LenderConfig>();
					return _lenderConfigDictionary;
				}
			}
			
			/// <summary>
			/// Tracks the largest InvestmentCap seen. It starts at 0, so zero or negative caps
			/// never raise it.
			/// </summary>
			private long _maxCap = 0;
			public void AddLenderConfig(LenderConfig lc)
			{
				// The last config added for a LendPeriod wins.
				LenderConfigDictionary[lc.LendPeriod] = lc;
				if (_maxCap < lc.InvestmentCap)
					_maxCap = lc.InvestmentCap;	
			}
			
			public LenderConfig GetLenderConfig(string lendPeriod)
			{
				if (LenderConfigDictionary.ContainsKey(lendPeriod))
					return LenderConfigDictionary[lendPeriod];
				return null;				
			}
		}
		
		public class LendChartPatternContainer
		{
			private int _patternId;
			private string _patternType;
			
			public LendChartPatternContainer(int patternId, string patternType)
			{
				_patternId	= patternId;
				_patternType= patternType;
			}
			
			private Dictionary<int, LendChartPattern> _lendChartPatternList;
			private Dictionary<int, LendChartPattern> LendChartPatternList
			{
				get 
				{
					if (_lendChartPatternList == null) 
						_lendChartPatternList = new Dictionary<int, LendChartPattern>();
					return _lendChartPatternList;
				}
			}
			
			public void AddLendChartPattern(LendChartPattern lcp)
			{
				// Unlike the other containers, this uses Add, which throws ArgumentException when
				// two patterns share an IndexPrice.
				LendChartPatternList.Add(lcp.IndexPrice, lcp);	
			}		
			
			public string PatternType
			{
				get {
					return _patternType;
				}
			}
			
			public int PatternId
			{
				get {
					return _patternId;
				}
			}	
					
			public LendChartPattern GetLendChartPattern(int price)
			{
				if (LendChartPatternList.ContainsKey(price))
					return LendChartPatternList[price];
				return null;				
			}			
		}
		
		/// <summary>
		/// Amounts holds one slot per rank, 0 through MaxRank, which is six slots. Rank 0 acts as
		/// the base value.
		/// </summary>
		public class SkillData
		{
			public const int MaxRank = 5;
			
			public int SkillId;
			public string SkillType;
			
			int _count;
			public int Count
			{
				get
				{
					return _count;
				}
			}
			
			public float[] Amounts;
			public SkillData()
			{
				int len = MaxRank + 1;
				Amounts = new float[len];
				for(int i = 0; i < len ; i++)
					Amounts[i] = 0;										
			}
			
			public void AddAmount(float amount, int rank = 0)
			{
				// An out-of-range high rank is ignored for the amount, but Count still changes. A
				// negative rank throws IndexOutOfRangeException.
				if (rank < Amounts.Length)
					Amounts[rank] = Amounts[rank] + amount;
				_count++;
			}
			
			public void ReduceAmount(float amount, int rank = 0)
			{
				if (rank < Amounts.Length)
					Amounts[rank] = Amounts[rank] - amount;	
				_count--;
			}
			
			/// <summary>
			/// Returns the base plus the rank's slot. For example, with Amounts[0]=10 and
			/// Amounts[3]=5, rank 3 gives 15 and rank 0 gives 10. When Count is 0, the result is 0
			/// whatever the slots hold.
			/// </summary>
			public float GetAmount(int rank = 0)
			{
				if (Count == 0)
					return 0;
							
				float amount = Amounts[0];
				if (rank > 0 && rank < Amounts.Length)
					amount += Amounts[rank];
							
				return amount;
			}
		}
			
		public class TranslationData
		{
			List<TranslationNew> _translationList;
			List<TranslationNew> TranslationList
			{
				get 
				{
					if (_translationList == null)
						_translationList = new List<TranslationNew>();
					return _translationList;
				}
			}
			
			public void AddTranslation(TranslationNew tn)
			{
				TranslationList.Add(tn);
			}
			
			/// <summary>
			/// With several variants, Random.Range's exclusive upper bound picks any index from 0
			/// to Count-1. The result falls back to Eng when the chosen language's text is empty or
			/// the language has no case.
			/// </summary>
			public string GetTranslatedMessage(Translation.Language index)
			{
				if (TranslationList.Count <= 0)
					return string.Empty;
					
				TranslationNew selectedTranslation = null;
				if (TranslationList.Count == 1)
					selectedTranslation = TranslationList[0];
				else
					selectedTranslation = TranslationList[UnityEngine.Random.Range(0, TranslationList.Count)];
				
				if (selectedTranslation != null) {
					string result = string.Empty;
					
					switch(index) {
					case Translation.Language.en:
						result = selectedTranslation.Eng;
						break;
					case Translation.Language.zhcn:
						result = selectedTranslation.Cn;
						break;
					case Translation.Language.zhtw:
						result = selectedTranslation.Zh;
						break;
					case Translation.Language.jp:
						result = selectedTranslation.Jp;
						break;
					}
					
					if (string.IsNullOrEmpty(result))
						result = selectedTranslation.Eng;
						
					return result;
				}
				
				return string.Empty;
			}
		}

		#region User System

		/// <summary>
		/// Elapsed time under 300 seconds adds nothing. For example, with PlayerMaxCoin 10000, a
		/// percentage of 50 and a buff of 1.2, the cap is 6000. An earn rate of 2 per second over
		/// 3600 seconds plus 1000 already stored gives 8200, so 6000 is saved.
		/// </summary>
		public void UpdateOfflineVaultCoin(float elapsedOfflineGameTime)
		{
			if (elapsedOfflineGameTime < 5 * 60 /* Less than 5 mins */)
				return;
			
			foreach(KeyValuePair<int, UserWorldMap> kvp in UserWorldMapDictionary) {
				int worldMapId = kvp.Key;
				UserWorldMap uwm = kvp.Value;
				
				if (uwm.IsOwned) {
					// The rate is taken without buffs, and the offline buff is applied to the cap
					// instead.
					float earnCoinPerSecond	= GetTotalTraderEarnCoinPerSecond(false, worldMapId);
				
					float offlineCap		= uwm.PlayerMaxCoin * GeneralConfig.OfflineVaultCapPercentage * 0.01f * GetTraderOfflineBuff(worldMapId);
					float offlineEarn		= earnCoinPerSecond * elapsedOfflineGameTime;
					// Earnings add to the coin already stored, then clamp to the cap; the long cast
					// truncates fractions.
					long fixedOfflineCoin	= (long)Math.Min(offlineCap, uwm.OfflineCoin + offlineEarn);
					
					// Only a positive result is written back and saved through UserWorldMapDao.
					if (fixedOfflineCoin > 0) {
						uwm.OfflineCoin = fixedOfflineCoin;
						UserWorldMapDao.Save(uwm);
					}
				}
			}
		}
		
		public float GetTotalTraderEarnCoinPerSecond(bool withBuff = true, int worldMapId = 0)
		{
			return GetActiveUserTraderList(worldMapId, false).Sum(x => GetEarnCoinPerSecond(x, withBuff));
		}

        /// <summary>
        /// Sums the Amount of every active trader whose skill id is 211, treating it as a
        /// percentage. For example, 10 and 15 give 25, so the multiplier is 1.25. With no such
        /// trader, the result is 1.0.
        /// </summary>
        public float GetTraderOfflineBuff(int worldMapId = 0)
        {            
			float offlineBuff 	= GetActiveUserTraderList(worldMapId, false)
								  .Where(x => x.TraderSkill != null && x.TraderSkill.SkillId == 211)
								  .Sum(x => x.TraderSkill.Amount);
			
			return 1.0f + (offlineBuff * 0.01f);
        }

		public float GetEarnCoinPerSecond(UserTrader userTrader, bool withBuff = true)
		{
			// Converts the coin earned per trader period into a per-second rate.
			return GetTraderEarnCoin(userTrader, withBuff) / userTrader.Trader.EarnCoinPeriod;
		}
		#endregion
				
		#region local storage
		/// <summary>
		/// These flags test only whether a key exists, so the stored value is irrelevant. The Unset
		/// methods delete the key and call PlayerPrefs.Save to write the change at once.
		/// </summary>
		public bool HasCheated()
		{
			return PlayerPrefs.HasKey("has_cheated");	
		}
		
		public void SetHasCheated()
		{
			PlayerPrefs.SetInt("has_cheated", 1);	
		}
		
		public static void SetIsOldUserBefore1_3_0()
		{
			PlayerPrefs.SetInt("old_user_before_1_3_0", 1);
		}
		
		public static void SetNewUser()
		{
			PlayerPrefs.SetInt("new_user", 1);
		}
		
		public bool IsNewUser()
		{
			return PlayerPrefs.HasKey("new_user");	
		}
				
		public bool IsDontShowMarginalAlert()
		{
			return PlayerPrefs.HasKey("dont_show_marginal_alert_key");
		}
		
		public void SetDontShowMarginalAlert()
		{
			PlayerPrefs.SetInt("dont_show_marginal_alert_key", 1);
		}
		
		public void UnsetDontShowMarginalAlert()
		{
			PlayerPrefs.DeleteKey("dont_show_marginal_alert_key");
			PlayerPrefs.Save();
		}
		
		public bool IsStorePanelFacebookShareCompleted()
		{
			return PlayerPrefs.HasKey("store_panel_facebook_share_completed");
		}
		
		public void SetStorePanelFacebookShareCompleted()
		{
			PlayerPrefs.SetInt("store_panel_facebook_share_completed", 1);
			PlayerPrefs.Save();
		}
		
		public void UnsetStorePanelFacebookShareCompleted()
		{
			PlayerPrefs.DeleteKey("store_panel_facebook_share_completed");
			PlayerPrefs.Save();
		}
		
		[Preload] public InitialConfig InitialConfig
		{
			get {

				// Loads all rows and caches the first. First throws InvalidOperationException when
				// the table is empty.
				if (_InitialConfig == null) _InitialConfig = InitialConfigDao.GetAll().ToList().First();
				return _InitialConfig;
			}
		}
		#endregion
	}

	/// <summary>
	/// Extends the library's mail reward types with a RewardKey constant.
	/// </summary>
	public class TTBMailRewardType : Melsatra.MailService.MailRewardType
	{
		public const string RewardKey = "key";
	}
}
