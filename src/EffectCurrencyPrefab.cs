/*
 * Sets a currency icon sprite to match the player's current world map. Init compares the world id
 * from UserService with the last id it saw, and only on a change fetches the coin or learning icon
 * name and looks that name up in the ViewManager's UIAtlas.
 */
using UnityEngine;
using UnityEngine.UI;
using TTB.Managers;
using TTB.Services;
using Melsatra;

public class EffectCurrencyPrefab : MonoBehaviour
{
    public Image ImageIcon;

    public enum CurrencyIndex : int
    {
        Coin,
        Learning,
    }

    public CurrencyIndex Currency;

    UserService _userService;
    ViewManager _viewManager;

    protected int _lastWorldId;

    /// <summary>
    /// Resolved through SC on first access and then cached.
    /// </summary>
    public UserService UserService
    {
        get
        {
            if(_userService == null)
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
            if(_viewManager == null)
            {
                _viewManager = SC.Resolve<ViewManager>();
            }

            return _viewManager;
        }
    }

    public virtual void Init()
    {
        int currentWorldId = this.UserService.GetCurrentWorldMapId();
        // _lastWorldId starts at 0, so if the current world id is 0 the first call changes
        // nothing.
        if(_lastWorldId != currentWorldId)
        {
            _lastWorldId = currentWorldId;

            if(this.ImageIcon != null)
            {
                if(this.Currency == CurrencyIndex.Coin)
                {
                    // A missing name makes GetSprite return null, which clears the icon.
                    this.ImageIcon.sprite = this.ViewManager.UIAtlas.GetSprite(this.UserService.GetCoinIconName(0));
                }
                else if(this.Currency == CurrencyIndex.Learning)
                {
                    this.ImageIcon.sprite = this.ViewManager.UIAtlas.GetSprite(this.UserService.GetLearningIconName(0));
                }
            }
        }
    }
}
