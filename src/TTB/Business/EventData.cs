/*
 * Holds one timed event with its gacha items and draws weighted random items from them. Callers
 * must first call AssignCanGachaListAndTotalChance with the drawable items and their total weight;
 * until then GetRandomEventGacha returns null and TotalChance reads -1. Name and banner strings
 * are derived from EventId on first read and then cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TTB.Business
{
	public class EventData
	{
		private string _eventNameKey;
		private List<EventGacha> _eventGachaList;
		private EventGacha _bonusItem;
		/// <summary>
		/// -1 marks that no total has been assigned yet.
		/// </summary>
		private float _totalChance = -1;

		private bool _initedRandomList;
		private List<EventGacha> _canGachaList;

		private string _bannerStr;
		private string _smallBannerStr;

		public EventData ()
		{
		}

		public int EventId { get; set; }

		public string EventName {
			get {
				if (_eventNameKey == null) {
					_eventNameKey = string.Format ("EventName{0}", EventId);
				}
				return _eventNameKey;
			}
		}

		public long EventStartBuyTime { get; set; }
		public long EventEndTime { get; set; }

		public List<EventGacha> EventGachaList { 
			get {
				if (_eventGachaList == null) {
					_eventGachaList = new List<EventGacha> ();
				}
				return _eventGachaList;
			}
		}

		public EventGacha BonusItem 
		{
			get {
				if (_bonusItem == null)
				{
					// Finds the first item whose rare type is Bonus. A found item is cached, while
					// a missing one leaves the field null, so the search runs again on the next
					// read.
					_bonusItem = EventGachaList.Where(x=> x.ItemRareType == EventGachaItemRareType.Bonus).FirstOrDefault();
				}
				return _bonusItem;
			}
		}

		public float TotalChance { get { return _totalChance; } }

		public EventGacha GetRandomEventGacha ()
		{
			if (!InitedRandomList) {
				return null;
			}

			// The walk starts at a random value inside the total, so each item matches in
			// proportion to its weight.
			float randomNumber = UnityEngine.Random.value * TotalChance;

			// Shuffling changes which item covers which slice of the total, but not the size of
			// any slice. Example: with chances 1 and 3, a total of 4 and a draw of 0.5, the walk
			// starts at 2. If the item with chance 1 comes first, 2 is above 1, so 1 remains and
			// the second item is returned.
			List<EventGacha> shuffleList = CanGachaList.OrderBy (x => UnityEngine.Random.value).ToList ();
			if (shuffleList.Count > 0) {
				for (int i = 0; i < shuffleList.Count; i++) {

					if (randomNumber <= shuffleList [i].Chance) {
						return shuffleList [i];
					} else {
						randomNumber -= shuffleList [i].Chance;
					}
				}

				// Reached only when the walk passes every item, as when TotalChance exceeds the
				// sum of the chances; a uniformly random item is then returned.
				return shuffleList [UnityEngine.Random.Range (0, shuffleList.Count)];
			} 

			return null; 
		}

		public bool InitedRandomList { get { return _initedRandomList; } }
		public List<EventGacha> CanGachaList { get { return _canGachaList; } }

		/// <summary>
		/// Replaces the drawable list and the total in one step; the total is used as given and is
		/// not checked against the chances in the list.
		/// </summary>
		public void AssignCanGachaListAndTotalChance (List<EventGacha> canGachaList, float chance)
		{
			_initedRandomList = true;
			_canGachaList = canGachaList;
			_totalChance = chance;
		}

		public string BannerStr {
			get {
				if (string.IsNullOrEmpty(_bannerStr))
				{
					_bannerStr = string.Format("event_banner_{0}", this.EventId);

				}
				return _bannerStr;
			}
		}

		public string SmallBannerStr {
			get {
				if (string.IsNullOrEmpty(_smallBannerStr))
				{
					_smallBannerStr = string.Format("event_button_banner_{0}", this.EventId);

				}
				return _smallBannerStr;
			}
		}
	}
}
