/*
 * Partial UserService members for three features: an interest chart for lending, one mail offer
 * per owned world map, and a news feed. Static and user data are loaded once from their DAOs into
 * lazily filled caches, then read and changed in place. The lend chart keeps a 20-point window
 * that advances by a random walk, picking a new pattern when the current one runs out. Mail offers
 * and news types are both chosen by weighted random rolls. PushNews fills reusable news records
 * and queues them, and AssignCurrentNewsRecord later promotes the next queued record once the
 * current one has been cleared.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
   public partial class UserService
   {
      /// <summary>
      /// Looks up the per-class container by lender class type and lets it resolve period and rate;
      /// returns null when the class type has no entry.
      /// </summary>
      public InterestDefaultConfig GetInterestDefaultConfig(int lenderClassType, string lendPeriod, int interestRate)
      {
         InterestDefaultConfig re = null;
         if (InterestDefaultDictionary.ContainsKey(lenderClassType))
         {
            re = InterestDefaultDictionary[lenderClassType].GetInterestDefaultConfig(lendPeriod, interestRate);
         }
         return re;
      }

      /// <summary>
      /// GetUserLendChart creates and stores a chart for the current world map if none exists, so a
      /// chart is always available here.
      /// </summary>
      public int GetCurrentInterestRate()
      {
         UserLendChart userLendChart = GetUserLendChart();
         return userLendChart.ChartIndexCurrent;
      }

      /// <summary>
      /// Returns the two frame names of a two-frame animation; for lenderId 4 and isHead true this
      /// gives "lend_character_4_head_front_2" and "lend_character_4_head_front_3".
      /// </summary>
      public string[] GetLenderAnimationSpriteName(int lenderId, bool isHead)
      {
         if (isHead)
         {
            string[] str = new string[]
            {
               string.Format("lend_character_{0}_head_front_2", lenderId),
               string.Format("lend_character_{0}_head_front_3", lenderId)
            };
            return str;
         }
         else
         {
            string[] str = new string[]
            {
               string.Format("lend_character_{0}_stand_body_front_2", lenderId),
               string.Format("lend_character_{0}_stand_body_front_3", lenderId)
            };
            return str;
         }
      }

      /// <summary>
      /// Same two-frame shape as the lender version, but the names are fixed and take no id.
      /// </summary>
      public string[] GetDebtCollectorAnimationSpriteName(bool isHead)
      {
         if (isHead)
         {
            string[] str = new string[]
            {
               string.Format("debt_collector_head_front_2"),
               string.Format("debt_collector_head_front_3")
            };
            return str;
         }
         else
         {
            string[] str = new string[]
            {
               string.Format("debt_collector_stand_body_front_2"),
               string.Format("debt_collector_stand_body_front_3")
            };
            return str;
         }
      }

      /// <summary>
      /// The message key joins "Lender", textType and lenderId; textType "Greet" with id 3 gives
      /// "LenderGreet3", which is then translated.
      /// </summary>
      public string GetLenderDialogText(int lenderId, string textType)
      {
         string newMessageCode = "";
         newMessageCode = string.Format("Lender{0}{1}", textType, lenderId);
         return GetTranslatedNewMessage(newMessageCode);
      }

      /// <summary>
      /// Advances every unlocked lend record by the elapsed time. Waiting records count down until
      /// a new lender is generated. Collecting records add Interest to CollectAmount at each
      /// collection interval and move to Result when their CoolDown runs out. Every record this
      /// method touches is saved on each call.
      /// </summary>
      public void UpdateUserLendRecordCooldowns(float time, UserLendChart ulc)
      {
         foreach (KeyValuePair<int, UserLendRecord> r in UserLendRecordDictionary)
         {
            if (r.Value.IsLocked)
            {
               // Locked records neither tick nor get saved.
               continue;
            }
            UserLendRecord p = r.Value;
            if (p.State == UserLendRecord.LendRecordState.WaitForNextLender)
            {
               p.CoolDown -= time;
               // The test is strictly below zero, so a CoolDown of exactly 0 waits one more tick
               // before a lender is generated. The record is saved in either case.
               if (p.CoolDown < 0)
               {
                  LendRecordGenLender(p);
               }
               UserLendRecordDao.Save(p);
            }
            else if (p.State == UserLendRecord.LendRecordState.Collecting)
            {
               // The elapsed time covers more than the remaining interval, for example after a
               // long pause, so several payments may be due at once.
               if (time > p.NextCollectTime)
               {
                  // Excess time is capped at the remaining CoolDown so that payments stop at the
                  // end of the lending period.
                  float excessTime = time > p.CoolDown ? p.CoolDown : time;
                  // The counter caps how many payments one call can add, so a very large time gap
                  // cannot loop without limit.
                  int count = DefaultPlayerCustomIdBelow;
                  // Runs at least once. Each pass pays Interest, takes one interval off the excess
                  // and resets the interval. With time 25, NextCollectTime 10 and an interval that
                  // resets to 10, the passes go 25→15 and then 15→5, giving two payments.
                  do
                  {
                     p.CollectAmount += p.Interest;
                     excessTime -= p.NextCollectTime;
                     p.UpdateNextCollectionTime(true);
                     count--;
                  } while (excessTime > p.NextCollectTime && count > 0);
               }
               else
               {
                  // Normal tick: count the interval down and pay once when it reaches zero.
                  p.NextCollectTime -= time;
                  if (p.NextCollectTime <= 0f)
                  {
                     p.CollectAmount += p.Interest;
                     p.UpdateNextCollectionTime(false);
                  }
               }
               p.CoolDown -= time;
               // When lending ends, both timers are zeroed and the record enters Result, after
               // which later calls skip it.
               if (p.CoolDown <= 0f)
               {
                  p.CoolDown = 0;
                  p.NextCollectTime = 0;
                  p.State = UserLendRecord.LendRecordState.Result;
               }
               UserLendRecordDao.Save(p);
            }
         }
      }

      #region LendChart
      /// <summary>
      /// Builds one container per PatternId from all pattern rows. The same pass records the lowest
      /// and highest IndexPrice and the first row. FirstPattern, MinInterestPrice and
      /// MaxInterestPrice therefore only hold real values after this getter has run.
      /// </summary>
      [Preload]
      public Dictionary<int, LendChartPatternContainer> LendChartPatternDictionary
      {
         get
         {
            if (_lendChartPatternDictionary == null)
            {
               _lendChartPatternDictionary = new Dictionary<int, LendChartPatternContainer>();
               var lendChartPatternList = LendChartPatternDao.GetAll();
               foreach (LendChartPattern r in lendChartPatternList)
               {
                  // Several rows can share a PatternId. The container is created once, using the
                  // PatternType of the first such row, and later rows are added to it.
                  if (!_lendChartPatternDictionary.ContainsKey(r.PatternId))
                  {
                     _lendChartPatternDictionary[r.PatternId] = new LendChartPatternContainer(r.PatternId, r.PatternType);
                  }
                  _lendChartPatternDictionary[r.PatternId].AddLendChartPattern(r);
                  if (_minInterestPrice > r.IndexPrice)
                  {
                     _minInterestPrice = r.IndexPrice;
                  }
                  if (_maxInterestPrice < r.IndexPrice)
                  {
                     _maxInterestPrice = r.IndexPrice;
                  }
                  // The first pattern is the first row GetAll returns, and it seeds new charts.
                  if (_firstPattern == null)
                  {
                     _firstPattern = r;
                  }
               }
            }
            return _lendChartPatternDictionary;
         }
      }

      LendChartPattern FirstPattern
      {
         get
         {
            if (_firstPattern == null)
            {
               // Reading Count only forces the dictionary getter to run, which fills
               // _firstPattern. The value itself is discarded.
               var d = LendChartPatternDictionary.Count;
            }
            return _firstPattern;
         }
      }

      public int MinInterestPrice
      {
         get
         {
            // A value at or above int.MaxValue is treated as not loaded yet, so the dictionary
            // getter is forced to run to compute the minimum.
            if (_minInterestPrice >= int.MaxValue)
            {
               var d = LendChartPatternDictionary.Count;
            }
            return _minInterestPrice;
         }
      }

      public int MaxInterestPrice
      {
         get
         {
            // A negative maximum is treated as not loaded yet, in the same way as the minimum.
            if (_maxInterestPrice < 0)
            {
               var d = LendChartPatternDictionary.Count;
            }
            return _maxInterestPrice;
         }
      }

      /// <summary>
      /// Returns null for an unknown pattern id. Otherwise the container picks its row that matches
      /// the given price.
      /// </summary>
      LendChartPattern GetLendChartPattern(int patternId, int price)
      {
         if (LendChartPatternDictionary.ContainsKey(patternId))
         {
            return LendChartPatternDictionary[patternId].GetLendChartPattern(price);
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Candidates are all other pattern ids, and a Stable pattern is never followed by another
      /// Stable pattern. The int overload of Random.Range excludes its maximum, so each candidate
      /// is equally likely. With fewer than two candidates the result is pattern id 1.
      /// </summary>
      int GetNextInterestPattern(UserLendChart userLendChart, LendChartPattern lcp)
      {
         bool prevIsStable = lcp.PatternType == "Stable";
         var map = new List<int>();
         foreach (KeyValuePair<int, LendChartPatternContainer> lcpc in LendChartPatternDictionary)
         {
            if (lcpc.Key != lcp.PatternId)
            {
               if (prevIsStable && lcpc.Value.PatternType == "Stable")
               {
                  continue;
               }
               map.Add(lcpc.Key);
            }
         }
         if (map.Count > 1)
         {
            return map[UnityEngine.Random.Range(0, map.Count)];
         }
         return 1;
      }

      /// <summary>
      /// Produces the chart point that follows currentValue. When RemainPatternCount is used up, it
      /// switches to a new pattern and reloads the count. It then either keeps the value, with
      /// probability PriceFlatChance, or moves it up or down by ChangePriceUnit times 1 to
      /// MaxUnitChange. The result is always clamped to the loaded price range.
      /// </summary>
      public int GenerateNextInterestPoint(int currentValue, UserLendChart userLendChart)
      {
         LendChartPattern newPattern = GetLendChartPattern(userLendChart.CurrentPattern, currentValue);
         if (userLendChart.RemainPatternCount <= 0)
         {
            bool prevIsStable = newPattern.PatternType == "Stable";
            userLendChart.CurrentPattern = GetNextInterestPattern(userLendChart, newPattern);
            newPattern = GetLendChartPattern(userLendChart.CurrentPattern, currentValue);
            userLendChart.RemainPatternCount = newPattern.PatternCount;
         }
         if (UnityEngine.Random.Range(0f, 1f) <= newPattern.PriceFlatChance)
         {
            // Both exits use up one step of the current pattern.
            userLendChart.RemainPatternCount--;
            return ClampInterestValue(currentValue);
         }
         bool tempIsPriceRise = UnityEngine.Random.Range(0f, 1f) <= newPattern.PriceRiseChance;
         // The +1 makes MaxUnitChange reachable. With ChangePriceUnit 5 and MaxUnitChange 3 the
         // change is 5, 10 or 15, and it is added when the rise roll succeeds and subtracted
         // otherwise.
         var priceDifference = newPattern.ChangePriceUnit * UnityEngine.Random.Range(1, newPattern.MaxUnitChange + 1);
         userLendChart.RemainPatternCount--;
         return ClampInterestValue(currentValue + (tempIsPriceRise ? priceDifference : -priceDifference));
      }

      /// <summary>
      /// Clamps to the lowest and highest IndexPrice seen in the pattern rows. For a range of 50 to
      /// 200, an input of 230 gives 200.
      /// </summary>
      int ClampInterestValue(int currentValue)
      {
         if (currentValue > MaxInterestPrice)
         {
            return MaxInterestPrice;
         }
         if (currentValue < MinInterestPrice)
         {
            return MinInterestPrice;
         }
         return currentValue;
      }

      /// <summary>
      /// Charts are keyed by WorldMapId. If two rows share a map id, the later one replaces the
      /// earlier.
      /// </summary>
      public Dictionary<int, UserLendChart> UserLendChartDictionary
      {
         get
         {
            if (_userLendChartDictionary == null)
            {
               _userLendChartDictionary = new Dictionary<int, UserLendChart>();
               var userLendChartList = UserLendChartDao.GetAll();
               foreach (UserLendChart r in userLendChartList)
               {
                  _userLendChartDictionary[r.WorldMapId] = r;
               }
            }
            return _userLendChartDictionary;
         }
      }

      /// <summary>
      /// A worldMapId of 0 means the current world map. A missing chart is filled with a fresh
      /// window, persisted with Create and cached, so the caller never gets null.
      /// </summary>
      public UserLendChart GetUserLendChart(int worldMapId = 0)
      {
         if (worldMapId == 0)
         {
            worldMapId = GetCurrentWorldMapId();
         }
         if (!UserLendChartDictionary.ContainsKey(worldMapId))
         {
            var r = new UserLendChart();
            r.WorldMapId = (worldMapId == 0) ? GetCurrentWorldMapId() : worldMapId;
            // refreshCount 0 and saveNow false are passed because the new record is persisted
            // right after with Create.
            UpdateUserLendChart(r, 0, false);
            UserLendChartDao.Create(r);
            UserLendChartDictionary.Add(worldMapId, r);
         }
         return UserLendChartDictionary[worldMapId];
      }

      /// <summary>
      /// Has two modes. A CurrentPattern of 0 marks an uninitialised chart: point 0 is set to the
      /// first pattern's IndexPrice and points 1 to 19 each follow from the one before. Otherwise
      /// the window shifts left by refreshCount and the freed tail is generated from
      /// NextChartIndex10. Both modes reset the refresh timer and raise UpdateLendChartTrigger.
      /// </summary>
      public void UpdateUserLendChart(UserLendChart userLendChart, int refreshCount = 1, bool saveNow = true)
      {
         if (userLendChart.CurrentPattern == 0)
         {
            LendChartPattern firstPattern = FirstPattern;
            userLendChart.CurrentPattern = firstPattern.PatternId;
            for (int i = 0; i < 20; i++)
            {
               if (i == 0)
               {
                  userLendChart.SetIndexPointValue(i, firstPattern.IndexPrice);
               }
               else
               {
                  userLendChart.SetIndexPointValue(i, GenerateNextInterestPoint(userLendChart.GetIndexPointValue(i - 1), userLendChart));
               }
            }
         }
         else
         {
            int nextChartIndex10 = userLendChart.NextChartIndex10;
            for (int i = 0; i < 20; i++)
            {
               // Indices rise and checkIndex is always above i, so each source value is read
               // before its own slot is overwritten. With refreshCount 1, points 1 to 19 move to 0
               // to 18 and only slot 19 is new.
               int checkIndex = i + refreshCount;
               if (checkIndex < 20)
               {
                  userLendChart.SetIndexPointValue(i, userLendChart.GetIndexPointValue(checkIndex));
               }
               else
               {
                  userLendChart.SetIndexPointValue(i, GenerateNextInterestPoint(nextChartIndex10, userLendChart));
                  // Each new tail point follows from the point generated just before it, so the
                  // walk stays continuous when several slots are refreshed.
                  nextChartIndex10 = userLendChart.GetIndexPointValue(i);
               }
            }
         }
         var lendChartRefreshInterval = GeneralConfig.LendChartRefreshInterval;
         userLendChart.RemainRefreshTime = lendChartRefreshInterval;
         if (saveNow)
         {
            UserLendChartDao.Save(userLendChart);
         }
         // The trigger is set even when saving is deferred, so the change is reported to whatever
         // reads the flag before it is persisted.
         userLendChart.UpdateLendChartTrigger = true;
      }

      /// <summary>
      /// Returns the flag set by UpdateAdsEnabled. UpdateMailAction reads the same field to decide
      /// whether mail that needs ads can be offered.
      /// </summary>
      public bool AbsEnabled
      {
         get
         {
            return _adsEabled;
         }
      }

      public void UpdateAdsEnabled(bool flag)
      {
         _adsEabled = flag;
      }
      #endregion

      #region Mail
      /// <summary>
      /// All mail definitions are loaded once and kept in memory.
      /// </summary>
      [Preload]
      public List<Mail> MailList
      {
         get
         {
            if (_MailList == null)
            {
               _MailList = MailDao.GetAll().ToList();
            }
            return _MailList;
         }
      }

      /// <summary>
      /// Returns null when no mail has that id.
      /// </summary>
      public Mail GetMail(int mailId)
      {
         return MailList.FirstOrDefault(x => x.MailId == mailId);
      }

      /// <summary>
      /// Keyed by UserMailId. InitUserMail sets that id to the world map id, so GetUserMail can
      /// look slots up by world map.
      /// </summary>
      [Preload]
      public Dictionary<int, UserMail> UserMailDictionary
      {
         get
         {
            if (_userMailDictionary == null)
            {
               _userMailDictionary = new Dictionary<int, UserMail>();
               var userMailList = UserMailDao.GetAll();
               foreach (UserMail r in userMailList)
               {
                  _userMailDictionary[r.UserMailId] = r;
               }
            }
            return _userMailDictionary;
         }
      }

      /// <summary>
      /// Returns null when the world map has no mail slot, for example a map that is not owned.
      /// </summary>
      public UserMail GetUserMail(int worldMapId = 0)
      {
         if (worldMapId == 0)
         {
            worldMapId = GetCurrentWorldMapId();
         }
         if (UserMailDictionary.ContainsKey(worldMapId))
         {
            return UserMailDictionary[worldMapId];
         }
         return null;
      }

      /// <summary>
      /// Makes sure every owned world map has a mail slot. A new slot starts in Cooldown with no
      /// mail and MailCooldownTime to wait, and is created and cached. An existing slot only has
      /// its Mail object linked again from MailId.
      /// </summary>
      public void InitUserMail()
      {
         foreach (KeyValuePair<int, UserWorldMap> r in UserWorldMapDictionary)
         {
            if (r.Value.IsOwned)
            {
               var m = GetUserMail(r.Key);
               if (m == null)
               {
                  m = new UserMail()
                  {
                     UserMailId = r.Key,
                     MailId = 0,
                     Mail = null,
                     ActionType = "Cooldown",
                     ActionRemainTime = GeneralConfig.MailCooldownTime
                  };
                  UserMailDao.Create(m);
                  UserMailDictionary[m.UserMailId] = m;
               }
               else
               {
                  m.Mail = GetMail(m.MailId);
               }
            }
         }
      }

      /// <summary>
      /// The GemDrop mail that needs ads with the largest Amount, cached after the first lookup. It
      /// is null if no such mail exists.
      /// </summary>
      Mail AdsGemMail
      {
         get
         {
            if (_adsGemMail == null)
            {
               _adsGemMail = MailList.Where(x => x.MailType == "GemDrop" && x.WatchAds).OrderByDescending(x => x.Amount).FirstOrDefault();
            }
            return _adsGemMail;
         }
      }

      /// <summary>
      /// A mailId of 0 means no mail, so the answer is false. Otherwise the answer is true when any
      /// world map slot is currently presenting that mail.
      /// </summary>
      bool HaveMailAlready(int mailId)
      {
         if (mailId == 0)
         {
            return false;
         }
         return UserMailDictionary.Values.Any(x => x.MailId == mailId && x.ActionType == "Present");
      }

      /// <summary>
      /// Cooldown clears the slot and restarts its timer. Present picks a mail by weighted chance
      /// from an eligible subset. Any other actionType, or a missing slot, changes nothing.
      /// </summary>
      public void UpdateMailAction(string actionType, int worldMapId = 0, bool noAds = false)
      {
         var r = GetUserMail(worldMapId);
         if (r == null)
         {
            return;
         }
         switch (actionType)
         {
            case "Cooldown":
               {
                  r.MailId = 0;
                  r.Mail = null;
                  r.ActionRemainTime = GeneralConfig.MailCooldownTime;
                  r.ActionType = "Cooldown";
                  UserMailDao.Save(r);
                  break;
               }
            case "Present":
               {
                  // Without ads, only mail that needs no ads qualifies. Unique mail is left out
                  // while another slot is presenting it.
                  if (!_adsEabled || noAds)
                  {
                     var filteredMailList = MailList.Where(x => !x.WatchAds && (!x.Unique || !HaveMailAlready(x.MailId)));
                     // Weighted pick: f falls in [0, total]. With chances 2, 3 and 5 and f = 6.5,
                     // the first check leaves 4.5, the second leaves 1.5, and the third mail is
                     // chosen. An empty list leaves the slot unchanged.
                     var f = UnityEngine.Random.value * filteredMailList.Sum(x => x.Chance);
                     foreach (Mail m in filteredMailList)
                     {
                        if (f <= m.Chance)
                        {
                           r.ActionType = "Present";
                           r.Mail = m;
                           r.MailId = m.MailId;
                           r.AdsWatched = false;
                           UserMailDao.Save(r);
                           break;
                        }
                        else
                        {
                           f -= m.Chance;
                        }
                     }
                  }
                  else
                  {
                     // With ads on, the ad gem mail takes priority when its shared cooldown is
                     // exactly 0 and no slot is showing it yet. Offering it starts
                     // AdsGemCooldownTime on UserData and saves it.
                     if (UserData.AdsGemRemainTime == 0 && !HaveMailAlready(AdsGemMail.MailId))
                     {
                        r.ActionType = "Present";
                        r.Mail = AdsGemMail;
                        r.MailId = AdsGemMail.MailId;
                        r.AdsWatched = false;
                        UserMailDao.Save(r);
                        UserData.AdsGemRemainTime = GeneralConfig.AdsGemCooldownTime;
                        UserDataDao.Save(UserData);
                     }
                     else
                     {
                        // Only ad GemDrop mail is left out here, so other mail that needs ads can
                        // still be offered.
                        var filteredMailList = MailList.Where(x => (x.MailType != "GemDrop" || !x.WatchAds) && (!x.Unique || !HaveMailAlready(x.MailId)));
                        var totalChance = filteredMailList.Sum(x => x.Chance);
                        float f = UnityEngine.Random.value * totalChance;
                        foreach (Mail m in filteredMailList)
                        {
                           if (f <= m.Chance)
                           {
                              r.ActionType = "Present";
                              r.Mail = m;
                              r.MailId = m.MailId;
                              r.AdsWatched = false;
                              UserMailDao.Save(r);
                              break;
                           }
                           else
                           {
                              f -= m.Chance;
                           }
                        }
                     }
                  }
                  break;
               }
         }
      }

      /// <summary>
      /// The lock keeps this from running alongside the other mail actions. Passing 0 resets the
      /// current world map's slot.
      /// </summary>
      public void RejectUserMail(int worldMapId = 0)
      {
         lock (_mailLock)
         {
            UpdateMailAction("Cooldown", 0, false);
         }
      }

      /// <summary>
      /// Marks the ad as watched on the current slot and counts one video view. Does nothing when
      /// there is no slot.
      /// </summary>
      public void WatchAdsUserMail()
      {
         lock (_mailLock)
         {
            var r = GetUserMail();
            if (r != null)
            {
               r.AdsWatched = true;
               UserMailDao.Save(r);
               UpdateStatsAction("VideoViews", 1);
            }
         }
      }

      /// <summary>
      /// Requires the current slot to hold a mail. Mail with a Duration becomes a buff, and any
      /// other mail pays out its reward. Both paths put the slot back into Cooldown and count
      /// towards both collect achievements.
      /// </summary>
      public void ActiveUserMail()
      {
         lock (_mailLock)
         {
            var r = GetUserMail();
            if (r.Mail.Duration > 0)
            {
               AddUserBuff(r.Mail);
               UpdateMailAction("Cooldown", 0, false);
            }
            else
            {
               CollectMailReward(r);
               UpdateMailAction("Cooldown", 0, false);
            }
            UpdateAchievementAmount("MailCollectCount", 1);
            UpdateAchievementAmount("MailCollectCount2", 1);
         }
      }

      /// <summary>
      /// Amount is treated as a percentage of the player's coin maximum, scaled by GiftBoxBuff,
      /// then clamped between MailCoinMinValue and MailCoinCap. Amount 5 with a maximum of 10000
      /// and buff 1 gives 500. Mail that is not CoinDrop gives 0.
      /// </summary>
      public long GetMailCoinReward(Mail m)
      {
         if (m.MailType == "CoinDrop")
         {
            long coinAmount = (long)(m.Amount * 0.01f * GetPlayerMaxCoin() * GiftBoxBuff);
            if (coinAmount < GeneralConfig.MailCoinMinValue)
            {
               coinAmount = GeneralConfig.MailCoinMinValue;
            }
            else if (coinAmount > GeneralConfig.MailCoinCap)
            {
               coinAmount = GeneralConfig.MailCoinCap;
            }
            return coinAmount;
         }
         return 0;
      }

      /// <summary>
      /// CoinDrop adds the computed coins. GemDrop passes the amount, cast to int, to TriggerPopGem
      /// and records it under a stat chosen by whether the mail needed ads. Other types give
      /// nothing.
      /// </summary>
      public void CollectMailReward(UserMail um)
      {
         switch (um.Mail.MailType)
         {
            case "CoinDrop":
               {
                  long coinAmount = GetMailCoinReward(um.Mail);
                  AddMassiveEarnCoin(coinAmount);
                  break;
               }
            case "GemDrop":
               {
                  UserPlayer.TriggerPopGem = (int)um.Mail.Amount;
                  if (um.Mail.WatchAds)
                  {
                     UpdateStatsAction("MailWithVideoGems", UserPlayer.TriggerPopGem);
                  }
                  else
                  {
                     UpdateStatsAction("MailWithoutVideoGems", UserPlayer.TriggerPopGem);
                  }
                  break;
               }
         }
      }
      #endregion

      #region News
      /// <summary>
      /// News definitions are loaded once.
      /// </summary>
      [Preload]
      public List<News> NewsList
      {
         get
         {
            if (_NewsList == null)
            {
               _NewsList = NewsDao.GetAll().ToList();
            }
            return _NewsList;
         }
      }

      public News GetNews(int newsId)
      {
         return NewsList.FirstOrDefault(x => x.NewsId == newsId);
      }

      [Preload]
      public List<NewsConfig> NewsConfigList
      {
         get
         {
            if (_NewsConfigList == null)
            {
               _NewsConfigList = NewsConfigDao.GetAll().ToList();
            }
            return _NewsConfigList;
         }
      }

      /// <summary>
      /// The record list loads once, but every read links each record's News again by NewsId, so
      /// each call does one lookup per record.
      /// </summary>
      [Preload]
      public List<UserNewsRecord> UserNewsRecordList
      {
         get
         {
            if (_UserNewsRecordList == null)
            {
               _UserNewsRecordList = UserNewsRecordDao.GetAll().ToList();
            }
            foreach (UserNewsRecord r in _UserNewsRecordList)
            {
               r.News = GetNews(r.NewsId);
            }
            return _UserNewsRecordList;
         }
      }

      public void InitAddAllNewsRecord()
      {
         // Adds empty records (NewsId 0) until there are NEWS_RECORD_COUNT of them. When the list
         // is already that large, the loop does not run.
         int missingCount = NEWS_RECORD_COUNT - UserNewsRecordList.Count();
         for (int i = 1; i <= missingCount; i++)
         {
            var userNewsRecord = new UserNewsRecord()
            {
               NewsId = 0
            };
            UserNewsRecordDao.Create(userNewsRecord);
            UserNewsRecordList.Add(userNewsRecord);
            userNewsRecord.News = GetNews(userNewsRecord.NewsId);
         }
      }

      /// <summary>
      /// True only for an unlocked investment with no news attached (NewsId 0). An unknown id gives
      /// false.
      /// </summary>
      public bool UserPlayerInvestmentAvailableForNews(int investmentId)
      {
         UserPlayerInvestment u = GetUserPlayerInvestment(investmentId);
         return u != null && u.Unlocked && u.NewsId == 0;
      }

      //如果没有给定newsType，找到一个符合条件的newsType
      public void PushNews(string newsType = "", bool forced = false, int traderId = 0, int investmentId = 0, long investmentAmount = 0, int decorationId = 0)
      {
         // Chooses a news type, finds a matching News and writes it into a reusable record.
         // Normally the record is queued. With forced it becomes the current news at once.
         string targetNewsType = newsType;
         int targetTraderId = traderId;
         int targetInvestmentId = investmentId;
         long indexPredictPoint = 0;
         int indexPredictPointIndex = 0;
         long indexPrice = 0;
         if (string.IsNullOrEmpty(targetNewsType))
         {
            //需要重新计算targetNewsType
            //根据给定的概率，生成前端类型
            float f = UnityEngine.Random.value;
            // Weighted roll over the configs. IndexTrading only qualifies on world map 3, and
            // OwnedPlayerInvestment only elsewhere. Skipped configs do not subtract their chance,
            // and configs with chance 0 are never picked.
            foreach (NewsConfig nc in NewsConfigList)
            {
               if (nc.NewsType == "IndexTrading")
               {
                  if (GetCurrentWorldMapId() != 3)
                  {
                     continue;
                  }
               }
               if (nc.NewsType == "OwnedPlayerInvestment")
               {
                  if (GetCurrentWorldMapId() == 3)
                  {
                     continue;
                  }
               }
               if (nc.Chance > 0f && f <= nc.Chance)
               {
                  targetNewsType = nc.NewsType;
                  break;
               }
               f -= nc.Chance;
            }
         }
         //根据前端类型，找出符合条件的news
         News n = null;
         switch (targetNewsType)
         {
            case "OwnedPlayerInvestment":
               {
                  // Sorting by a random key and taking the first gives a random eligible
                  // investment news.
                  n = NewsList.Where(x => (x.NewsType == "OwnedPlayerInvestment" && UserPlayerInvestmentAvailableForNews(x.InvestmentId))).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                  if (n != null)
                  {
                     targetInvestmentId = n.InvestmentId;
                  }
                  break;
               }
            case "InactiveTrader":
               {
                  // Picks a random owned trader with no spot. When there is none, nothing is
                  // pushed.
                  var ut = UserTraderList.Where(x => (GetUserTraderSpot(x, false) == null && x.IsOwned)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                  if (ut == null)
                  {
                     return;
                  }
                  targetTraderId = ut.TraderId;
                  n = NewsList.Where(x => x.NewsType == "InactiveTrader").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                  break;
               }
            case "IndexTrading":
               {
                  n = NewsList.Where(x => x.NewsType == targetNewsType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                  UserIndexChart userIndexChart = GetUserIndexChart();
                  if (userIndexChart != null)
                  {
                     // Picks a random index below NEWS_RECORD_COUNT, so NextChartIndexPoints needs
                     // at least that many entries.
                     indexPredictPointIndex = UnityEngine.Random.Range(0, NEWS_RECORD_COUNT);
                     indexPredictPoint = userIndexChart.NextChartIndexPoints[indexPredictPointIndex];
                     indexPrice = userIndexChart.ChartIndexCurrent;
                  }
                  break;
               }
            default:
               {
                  n = NewsList.Where(x => x.NewsType == targetNewsType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                  break;
               }
         }
         if (n != null)
         {
            // Skips the news when the last queued record already carries the same news, so the
            // same item is not queued twice in a row.
            if (NewsRecordQueue.Count == 0 || NewsRecordQueue.Last().News.NewsId != n.NewsId)
            {
               //找出一条空的userNewsRecord
               var r = UserNewsRecordList.FirstOrDefault(x => x.NewsId == 0);
               //如果userNewsRecord不够就找出时间戳最小的那条record重复使用
               if (r == null)
               {
                  // First throws when the list is empty. InitAddAllNewsRecord keeps the list
                  // filled.
                  r = UserNewsRecordList.OrderBy(x => x.PublishGameTime).First();
               }
               r.NewsId = n.NewsId;
               r.News = n;
               r.TraderId = targetTraderId;
               r.InvestmentId = targetInvestmentId;
               r.InvestmentAmount = investmentAmount;
               r.DecorationId = decorationId;
               r.PublishGameTime = CurrentGameTime;
               r.IndexPredictPoint = indexPredictPointIndex;
               r.IndexPrice = indexPredictPoint;
               r.CurrentIndexPrice = indexPrice;
               UserNewsRecordDao.Save(r);
               // Queued news waits for AssignCurrentNewsRecord. Forced news replaces the current
               // one and restarts the news cooldown.
               if (!forced)
               {
                  EnqueueNews(r);
               }
               else
               {
                  ForceAssignCurrentNewsRecord(r);
               }
            }
         }
      }

      /// <summary>
      /// Requires at least one StartGame news. The record is only set as current: it is not saved,
      /// queued, and it does not change the cooldown.
      /// </summary>
      public void AssignGameStartNews()
      {
         var n = NewsList.Where(x => x.NewsType == "StartGame").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
         var r = new UserNewsRecord()
         {
            News = n,
            NewsId = n.NewsId
         };
         UserData.CurrentNewsRecord = r;
      }

      public void ClearCurrentNewsRecord()
      {
         UserData.CurrentNewsRecord = null;
      }

      public void ForceAssignCurrentNewsRecord(UserNewsRecord userNewsRecord)
      {
         UserData.CurrentNewsRecord = userNewsRecord;
         UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
      }

      /// <summary>
      /// Does nothing while a news is current. Otherwise it takes the next queued record.
      /// Investment news is attached to its investment, whose refresh timer restarts, shortened
      /// when the reduction buff is active. An empty queue leaves both the current news and the
      /// cooldown unchanged.
      /// </summary>
      public void AssignCurrentNewsRecord()
      {
         if (UserData.CurrentNewsRecord != null)
         {
            return;
         }
         UserData.CurrentNewsRecord = DequeueNews();
         if (UserData.CurrentNewsRecord != null)
         {
            if (UserData.CurrentNewsRecord.News.NewsType == "OwnedPlayerInvestment")
            {
               lock (_playerInvestmentLock)
               {
                  UserPlayerInvestment up = GetUserPlayerInvestment(UserData.CurrentNewsRecord.News.InvestmentId);
                  int refreshInterval = up.PlayerInvestment.InvestmentRefreshTime;
                  if (IsUserBuffExist("GrpPlayerInvestRefreshReduce"))
                  {
                     refreshInterval = GetBuffReducedRefreshAmount(refreshInterval);
                  }
                  up.RemainRefreshTime = refreshInterval;
                  up.News = UserData.CurrentNewsRecord.News;
                  up.NewsId = UserData.CurrentNewsRecord.News.NewsId;
                  UserPlayerInvestmentDao.Save(up);
               }
            }
            UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
         }
      }

      public void EnqueueNews(UserNewsRecord userNewsRecord)
      {
         NewsRecordQueue.Enqueue(userNewsRecord);
      }

      /// <summary>
      /// Returns null instead of throwing when the queue is empty.
      /// </summary>
      public UserNewsRecord DequeueNews()
      {
         if (NewsRecordQueue.Count > 0)
         {
            return NewsRecordQueue.Dequeue();
         }
         return null;
      }

      /// <summary>
      /// False for null, or for news whose investment belongs to another world map. News with no
      /// investment, or with an investment id that cannot be found, counts as correct.
      /// </summary>
      public bool IsCorrectWorldMapNew(News n)
      {
         if (n == null)
         {
            return false;
         }
         if (n.InvestmentId > 0)
         {
            PlayerInvestment pi = GetPlayerInvestment(n.InvestmentId);
            if (pi != null && pi.WorldMapId != GetCurrentWorldMapId())
            {
               return false;
            }
         }
         return true;
      }
      #endregion

      #region UserDecorationTrader
      /// <summary>
      /// Keyed by UserDecorationTraderId, which GetUserDecorationTrader looks up by world map id.
      /// </summary>
      [Preload]
      public Dictionary<int, UserDecorationTrader> UserDecorationTraderDictionary
      {
         get
         {
            if (_userDecorationTraderDictionary == null)
            {
               _userDecorationTraderDictionary = new Dictionary<int, UserDecorationTrader>();
               var userDecorationTraderList = UserDecorationTraderDao.GetAll();
               foreach (UserDecorationTrader r in userDecorationTraderList)
               {
                  _userDecorationTraderDictionary[r.UserDecorationTraderId] = r;
               }
            }
            return _userDecorationTraderDictionary;
         }
      }

      /// <summary>
      /// A worldMapId of 0 means the current world map. Returns null when that map has no entry.
      /// </summary>
      public UserDecorationTrader GetUserDecorationTrader(int worldMapId = 0)
      {
         if (worldMapId == 0)
         {
            worldMapId = GetCurrentWorldMapId();
         }
         if (UserDecorationTraderDictionary.ContainsKey(worldMapId))
         {
            return UserDecorationTraderDictionary[worldMapId];
         }
         return null;
      }
      #endregion
   }
}
