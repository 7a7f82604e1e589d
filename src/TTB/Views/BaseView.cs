/*
 * Views built on this class reach the game's services through the lazy properties and hand their
 * subscriptions to AddDisposable. Both closing a panel and destroying the object lead to
 * Dispose(bool), which empties the subscription list, so a view that is closed and then destroyed
 * disposes each subscription only once. Font sizes are recomputed from each entry's stored
 * original size, so calling UpdateTranslateFontSize again after a language change does not
 * compound the scaling.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using TTB.Managers;
using TTB.Services;
using UnityEngine;

namespace TTB.Views
{
    /// <summary>
    /// The base of the game's views: the services they use, resolved from SC on first use, and
    /// the subscriptions they hold, disposed together when the view closes or is destroyed.
    /// </summary>
    public class BaseView : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Subscriptions in the order they were added; ClearDisposables disposes them in that order
        /// and then empties the list.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private UserService _userService;
        private ViewManager _viewManager;
        private SoundManager _soundManager;
        private EffectManager _effectManager;
        private TapjoyManager _tapjoyManager;
        private AppsFlyerService _appsFlyerService;

        /// <summary>
        /// Texts whose size follows the language: each keeps its original size, scaled by the
        /// language's font ratio.
        /// </summary>
        public TranslationFontSize[] TranslationFontSizeList;

        /// <summary>
        /// Each service property caches the first non-null result of SC.Resolve; a null result is
        /// not cached, so it is resolved again on the next access.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (_userService == null)
                {
                    _userService = SC.Resolve<UserService>();
                }
                return _userService;
            }
        }

        public ViewManager ViewManager
        {
            get
            {
                if (_viewManager == null)
                {
                    _viewManager = SC.Resolve<ViewManager>();
                }
                return _viewManager;
            }
        }

        public SoundManager SoundManager
        {
            get
            {
                if (_soundManager == null)
                {
                    _soundManager = SC.Resolve<SoundManager>();
                }
                return _soundManager;
            }
        }

        public EffectManager EffectManager
        {
            get
            {
                if (_effectManager == null)
                {
                    _effectManager = SC.Resolve<EffectManager>();
                }
                return _effectManager;
            }
        }

        public TapjoyManager TapjoyManager
        {
            get
            {
                if (_tapjoyManager == null)
                {
                    _tapjoyManager = SC.Resolve<TapjoyManager>();
                }
                return _tapjoyManager;
            }
        }

        public AppsFlyerService AppsFlyerService
        {
            get
            {
                if (_appsFlyerService == null)
                {
                    _appsFlyerService = SC.Resolve<AppsFlyerService>();
                }
                return _appsFlyerService;
            }
        }

        public void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        /// <summary>
        /// Disposes the subscription and forgets it.
        /// </summary>
        public void RemoveDisposable(IDisposable disposable)
        {
            // Remove drops only the first matching entry and returns false if there is none, so an
            // unregistered or already cleared disposable is not disposed here, and a second
            // registration of the same one stays in the list.
            if (_disposables.Remove(disposable))
            {
                disposable.Dispose();
            }
        }

        public void ClearDisposables()
        {
            // A Dispose call made here must not add to or remove from this view's list, because
            // changing a List while it is being enumerated throws InvalidOperationException.
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }

        /// <summary>
        /// The disposing flag is not read; an override should call this base to keep the
        /// subscriptions cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ClearDisposables();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public virtual void UpdateTranslateFontSize()
        {
            if (TranslationFontSizeList == null)
            {
                return;
            }
            var ratio = UserService.GetTranslationFontSizeRatio();
            foreach (var item in TranslationFontSizeList)
            {
                if (item.TranslateText != null)
                {
                    // The result is truncated to int, e.g. an original size of 30 with a ratio of
                    // 0.85 gives 25.5, which becomes 25.
                    item.TranslateText.fontSize = (int)(item.OrgFontSize * ratio);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // After Close the list is already empty, so this only disposes subscriptions added
            // since then.
            Dispose();
        }
    }
}
