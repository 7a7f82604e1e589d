/*
 * Wraps the AdColony SDK for a single zone taken from TTBApplicationDetails. Init subscribes to
 * the SDK events once and configures the SDK. A successful configuration requests an interstitial,
 * and each loaded ad is cached by zone id so that HasAds and PlayV4VCAd can find and show it. When
 * an ad closes or expires, its cache entry is dropped and a new ad is requested. Callers hear
 * about availability, video start and video finish through one delegate slot each.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using AdColony;

namespace TTB.Services
{
    public class AdColonyService 
    {
        /// <summary>
        /// Set once the event handlers are attached, so repeated Init calls never subscribe twice
        /// or configure the SDK again.
        /// </summary>
        bool _init;

        AdColonyInfo _adColonyInfo;

        /// <summary>
        /// Each callback slot holds one delegate, and the Add methods replace rather than combine,
        /// so only the last registered listener is called.
        /// </summary>
        private Action<bool, string> _AdAvailabilityChangeDelegate;
        private Action _VideoStartedDelegate;
        private Action<bool> _VideoFinishedDelegate;

        /// <summary>
        /// Holds at most one loaded ad per zone id; an entry exists only between a successful
        /// request and that ad's close or expiry.
        /// </summary>
        Dictionary<string, InterstitialAd> _zoneAdDictionary;

        private Dictionary<string, InterstitialAd> ZoneAdDictionary
        {
            get
            {
                if (_zoneAdDictionary == null)
                {
                    _zoneAdDictionary = new Dictionary<string, InterstitialAd>();
                }

                return _zoneAdDictionary;
            }
        }

        public AdColonyService()
        {
        }

        public void Init()
        {
            // Read on every call, before the guard, so _adColonyInfo is refreshed even when the
            // SDK is already configured.
            _adColonyInfo = TTBApplicationDetails.CurrentDetails.AdcolonyInfo;

            if (!_init)
            {
                Ads.OnRequestInterstitial += OnRequestInterstitial;
                Ads.OnRewardGranted += OnRewardGranted;
                Ads.OnConfigurationCompleted += OnConfigurationCompleted;
                Ads.OnExpiring += OnExpiring;
                Ads.OnClosed += OnClose;
                Ads.OnOpened += OnOpened;
                Ads.OnRequestInterstitialFailedWithZone += OnRequestInterstitialFailedWithZone;
                _init = true;

                AppOptions options = new AppOptions();

                // The device identifier is sent as the user id, and only the configured zone is
                // registered with the SDK.
                options.UserId = SystemInfo.deviceUniqueIdentifier;

                options.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationAll;

                options.SetOption("app_version", TTBApplicationDetails.CurrentDetails.ApplicationVersion);

                Ads.Configure(_adColonyInfo.AppId, options, new string[] { _adColonyInfo.ZoneID });
            }
        }

        public void RequestAds()
        {
            RequestAd(_adColonyInfo.ZoneID);
        }

        private void RequestAd(string zoneId)
        {
            AdOptions adOptions = new AdOptions();

            Ads.RequestInterstitialAd(zoneId, adOptions);
        }

        // AdColony Call
        void OnConfigurationCompleted(List<Zone> zones)
        {
            Debug.Log("AdColony.Ads.OnConfigurationCompleted called");

            // A null or empty zone list counts as failure and nothing is requested; otherwise the
            // first ad request starts here.
            if (zones == null || zones.Count <= 0)
            {
                Debug.Log("Configure Failed");
            }
            else
            { 
                Debug.Log("Configure Succeeded zone:" + zones.Count);

                RequestAds();
            }
        }

        // AdColony Call
        void OnRequestInterstitial(InterstitialAd ad)
        {
            Debug.Log("AdColony.Ads.OnRequestInterstitial called");

            // Indexer assignment replaces any earlier ad for the same zone instead of throwing on
            // a duplicate key.
            ZoneAdDictionary[ad.ZoneId] = ad;

            if (_AdAvailabilityChangeDelegate != null)
            {
                _AdAvailabilityChangeDelegate(true, ad.ZoneId);
            }
        }

        // AdColony Call
        void OnRequestInterstitialFailedWithZone(string zoneId)
        {
            Debug.Log("AdColony.Ads.OnRequestInterstitialFailedWithZone called zoneId:" + zoneId);

            if (_AdAvailabilityChangeDelegate != null)
            {
                // The failure notice carries an empty zone id rather than the zone that failed.
                _AdAvailabilityChangeDelegate(false, string.Empty);
            }
        }

        // AdColony Call
        void OnOpened(InterstitialAd ad)
        {
            if (_VideoStartedDelegate != null)
            {
                _VideoStartedDelegate();
            }
        }

        // AdColony Call
        void OnClose(InterstitialAd ad)
        {
            if(ZoneAdDictionary.ContainsKey(ad.ZoneId))
            {
                ZoneAdDictionary.Remove(ad.ZoneId);
            }

            if (_VideoFinishedDelegate != null)
            {
                _VideoFinishedDelegate(true);
            }

            // Requesting again right after the close keeps an ad loading, so a later HasAds check
            // can succeed once it arrives.
            RequestAd(ad.ZoneId);
        }

        // AdColony Call
        void OnExpiring(InterstitialAd ad)
        {
            if(ZoneAdDictionary.ContainsKey(ad.ZoneId))
            {
                ZoneAdDictionary.Remove(ad.ZoneId);
            }

            RequestAd(ad.ZoneId);
        }

        // AdColony Call
        void OnRewardGranted(string zoneId, bool success, string name, int amount)
        {
            Debug.Log(
                "AdColony.Ads.OnRewardGranted called\n" +
                "\tzoneId: " + zoneId + "\n" +
                "\tsuccess: " + success + "\n" +
                "\tname: " + name + "\n" +
                "\tamount: " + amount
            );
        }

        /// <summary>
        /// True only when an ad for the configured zone id has loaded and has not since closed or
        /// expired.
        /// </summary>
        public bool HasAds(string param)
        {
            string zoneId = _adColonyInfo.ZoneID;

            return zoneId != null 
                && ZoneAdDictionary.ContainsKey(zoneId) 
                && ZoneAdDictionary[zoneId] != null;
        }

        public bool IsV4VCAvailable()
        {
            return HasAds(_adColonyInfo.ZoneID);
        }

        /// <summary>
        /// Returns false without touching the SDK when no ad is cached. After a true result the ad
        /// stays cached until OnClose removes it.
        /// </summary>
        public bool PlayV4VCAd()
        {
            if (IsV4VCAvailable())
            {
                string zoneId = _adColonyInfo.ZoneID;

                Debug.Log("Play V4VC ads");

                Ads.ShowAd(ZoneAdDictionary[zoneId]);

                return true;
            }
            else
            {
                Debug.Log("V4VC Ad not available");

                return false;
            }
        }

        public void AddOnAdAvailabilityChange(Action<bool, string> AdAvailabilityChangeDelegate)
        {
            _AdAvailabilityChangeDelegate = AdAvailabilityChangeDelegate;
        }

        public void AddOnVideoStarted(Action VideoStartedDelegate)
        {
            _VideoStartedDelegate = VideoStartedDelegate;
        }

        public void AddOnVideoFinished(Action<bool> VideoFinishedDelegate)
        {
            _VideoFinishedDelegate = VideoFinishedDelegate;
        }

        /// <summary>
        /// Resets all three callback slots to null, so no caller is notified until the Add methods
        /// are called again.
        /// </summary>
        public void ClearAllDelegate()
        {
            if (_AdAvailabilityChangeDelegate != null)
            {
                _AdAvailabilityChangeDelegate = null;
            }

            if (_VideoStartedDelegate != null)
            {
                _VideoStartedDelegate = null;
            }

            if (_VideoFinishedDelegate != null)
            {
                 _VideoFinishedDelegate = null;
            }
        }
    }
}
