using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// The store: products, the bundles (a one-time starter pack offered for a while, and
    /// consumable bundles with a purchase cool-down) and the event store's gacha.
    /// </summary>
    public partial class UserService
    {
        private List<StoreProduct> _storeProductList;
        private List<StoreProductBundle> _storeProductBundleList;
        private Dictionary<int, UserStoreProduct> _userStoreProductDict;
        private List<UserStoreProductBundle> _userStoreProductBundleList;

        [Preload]
        public IEnumerable<StoreProduct> StoreProductList
        {
            get
            {
                if (_storeProductList == null)
                {
                    _storeProductList = StoreProductDao.GetAll().Where(x => x.IsEnabled).OrderBy(x => x.Sequence).ToList();
                }
                return _storeProductList;
            }
        }

        public StoreProduct GetStoreProduct(int storeProductId)
        {
            return StoreProductList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        /// <summary>
        /// The product a store purchase is for: its product id is the product's Sku.
        /// </summary>
        public StoreProduct GetStoreProductByProductId(string productId)
        {
            return StoreProductList.FirstOrDefault(x => x.Sku == productId);
        }

        /// <summary>
        /// What a bundle product contains.
        /// </summary>
        public IEnumerable<StoreProductBundle> GetStoreProductBundleList(int storeProductId)
        {
            if (_storeProductBundleList == null)
            {
                _storeProductBundleList = StoreProductBundleDao.GetAll().ToList();
            }
            return _storeProductBundleList.Where(x => x.StoreProductId == storeProductId);
        }

        /// <summary>
        /// The player's purchase record of each product, by product id; made on first use.
        /// </summary>
        public Dictionary<int, UserStoreProduct> UserStoreProductDict
        {
            get
            {
                if (_userStoreProductDict == null)
                {
                    _userStoreProductDict = UserStoreProductDao.GetAll().ToDictionary(x => x.StoreProductId);
                }
                return _userStoreProductDict;
            }
        }

        public UserStoreProduct GetUserStoreProduct(int storeProductId)
        {
            UserStoreProduct userStoreProduct;
            if (!UserStoreProductDict.TryGetValue(storeProductId, out userStoreProduct))
            {
                userStoreProduct = new UserStoreProduct { StoreProductId = storeProductId };
                UserStoreProductDao.Create(userStoreProduct);
                UserStoreProductDict[storeProductId] = userStoreProduct;
            }
            return userStoreProduct;
        }

        public List<UserStoreProductBundle> UserStoreProductBundleList
        {
            get
            {
                if (_userStoreProductBundleList == null)
                {
                    _userStoreProductBundleList = UserStoreProductBundleDao.GetAll().ToList();
                    foreach (var userStoreProductBundle in _userStoreProductBundleList)
                    {
                        userStoreProductBundle.StoreProduct = GetStoreProduct(userStoreProductBundle.StoreProductId);
                    }
                }
                return _userStoreProductBundleList;
            }
        }

        /// <summary>
        /// Every bundle product gets its offer row, open for the product's bundle duration.
        /// </summary>
        public void InitAddAllUserStoreProductBundle()
        {
            foreach (var storeProduct in StoreProductList.Where(x => x.ProductType == "Bundle"))
            {
                if (GetUserStoreProductBundle(storeProduct.StoreProductId) == null)
                {
                    var userStoreProductBundle = new UserStoreProductBundle
                    {
                        StoreProductId = storeProduct.StoreProductId,
                        RemainTime = storeProduct.BundleDuration,
                        StoreProduct = storeProduct,
                    };
                    UserStoreProductBundleDao.Create(userStoreProductBundle);
                    UserStoreProductBundleList.Add(userStoreProductBundle);
                }
            }
        }

        public UserStoreProductBundle GetUserStoreProductBundle(int storeProductId)
        {
            return UserStoreProductBundleList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        /// <summary>
        /// The bundle offer still open and not yet bought, or null.
        /// </summary>
        public UserStoreProductBundle GetAvailableUserStoreProductBundle()
        {
            return UserStoreProductBundleList.FirstOrDefault(x => !x.Purchased && x.RemainTime > 0);
        }

        public bool HasBoughtStarterPack(int storeProductId)
        {
            var userStoreProductBundle = GetUserStoreProductBundle(storeProductId);
            return userStoreProductBundle != null && userStoreProductBundle.Purchased;
        }

        /// <summary>
        /// Gives a bought bundle's contents and marks it bought. A restore (a purchase the store
        /// reports again) gives back only the traders and decorations the player lacks.
        /// </summary>
        public void EarnUserStoreProductBundle(int storeProductId, bool restore = false)
        {
            GainStoreProductBundle(storeProductId, restore);
            var userStoreProductBundle = GetUserStoreProductBundle(storeProductId);
            if (userStoreProductBundle != null)
            {
                userStoreProductBundle.Purchased = true;
                UserStoreProductBundleDao.Save(userStoreProductBundle);
            }
        }

        public void EarnUserStoreProductConsumableBundle(int storeProductId)
        {
            GainStoreProductBundle(storeProductId, false);
        }

        private void GainStoreProductBundle(int storeProductId, bool restore)
        {
            foreach (var item in GetStoreProductBundleList(storeProductId))
            {
                if (item.TraderId > 0)
                {
                    var userTrader = GetUserTraderByTraderId(item.TraderId);
                    if (!restore || userTrader == null || !userTrader.IsOwned)
                    {
                        GainTraderById(item.TraderId);
                    }
                }
                else if (item.DecorationId > 0)
                {
                    var userDecoration = GetUserDecoration(item.DecorationId);
                    if (!restore || userDecoration == null || !userDecoration.Owned)
                    {
                        GainDecorationById(item.DecorationId);
                    }
                }
                else if (!restore)
                {
                    EarnCurrency(item.CurrencyType, item.Amount);
                }
            }
        }

        /// <summary>
        /// A consumable bundle can be bought again after its purchase cool-down.
        /// </summary>
        public void SetConsumableBundleCooldown(int storeProductId)
        {
            var storeProduct = GetStoreProduct(storeProductId);
            var userStoreProduct = GetUserStoreProduct(storeProductId);
            userStoreProduct.RemainCooldownTime = storeProduct != null ? storeProduct.PurchaseCooldown : 0;
            userStoreProduct.LastUpdateTime = CurrentGameTime;
            UserStoreProductDao.Save(userStoreProduct);
        }

        /// <summary>
        /// The number of items an event's gacha can give this player (its bonus item and the
        /// cosmetics of the other gender left out).
        /// </summary>
        public int GetEventGachaCountByEventId(int eventId)
        {
            var eventData = GetEventData(eventId);
            if (eventData == null)
            {
                return 0;
            }
            MakeEventGachaList(eventData);
            return eventData.CanGachaList.Count;
        }

        public int GetOwnedEventGachaCount(int eventId)
        {
            var eventData = GetEventData(eventId);
            return eventData == null ? 0 : eventData.EventGachaList.Count(x => x.ItemRareType != EventGachaItemRareType.Bonus && IsOwnedGachaItem(x));
        }

        public bool IsOwnedGachaItem(EventGacha item)
        {
            switch (item.ItemType)
            {
                case EventGachaItemType.Trader:
                    var userTrader = GetUserTraderByTraderId(item.ItemId);
                    return userTrader != null && userTrader.IsOwned;
                case EventGachaItemType.Decoration:
                    var userDecoration = GetUserDecoration(item.ItemId);
                    return userDecoration != null && userDecoration.Owned;
                case EventGachaItemType.PlayerCustom:
                    var userPlayerCustom = GetUserPlayerCustom(item.ItemId);
                    return userPlayerCustom != null && userPlayerCustom.IsOwned();
                default:
                    return false;
            }
        }

        private void GainGachaItem(EventGacha item)
        {
            switch (item.ItemType)
            {
                case EventGachaItemType.Trader:
                    GainTraderById(item.ItemId);
                    break;
                case EventGachaItemType.Decoration:
                    GainDecorationById(item.ItemId);
                    break;
                case EventGachaItemType.PlayerCustom:
                    var userPlayerCustom = GetUserPlayerCustom(item.ItemId);
                    if (userPlayerCustom != null)
                    {
                        SetPlayerCustomOwned(userPlayerCustom);
                    }
                    break;
            }
        }

        /// <summary>
        /// The bonus item is given once the player owns every other item of the event; the store
        /// shows it as collected once owned.
        /// </summary>
        public bool CanGetBonusItem(EventData data)
        {
            return data.BonusItem != null
                && GetOwnedEventGachaCount(data.EventId) >= GetEventGachaCountByEventId(data.EventId);
        }

        public void GetBonusItem(EventData data)
        {
            if (CanGetBonusItem(data) && !IsOwnedGachaItem(data.BonusItem))
            {
                GainGachaItem(data.BonusItem);
                UpdateEventAchievement(data);
            }
        }

        /// <summary>
        /// One draw for the event's token price. An item already owned is a duplicate, paid in
        /// gems; once the event's duplicate allowance is used up, draws give only new items.
        /// </summary>
        public EventGacha EventDoGacha(EventData data, out bool duplicate)
        {
            MakeEventGachaList(data);
            SpendCurrency(CurrencyType.Token, GeneralConfig.EventStartGachaRequirement);
            var item = data.GetRandomEventGacha();
            if (item != null && IsOwnedGachaItem(item) && IsMeetDupLimit(data.EventId))
            {
                item = data.CanGachaList.Where(x => !IsOwnedGachaItem(x)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault() ?? item;
            }
            duplicate = item == null || IsOwnedGachaItem(item);
            if (duplicate)
            {
                AddDupEventGacha(data.EventId);
                EarnGem(GeneralConfig.TokenGachaDuplicateGem);
            }
            else
            {
                GainGachaItem(item);
            }
            UpdateEventAchievement(data);
            return item;
        }
    }
}
