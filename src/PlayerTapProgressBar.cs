/*
 * Shows two tap-progress bars, one for gems and one for tokens, each drawn from a current and a
 * target tap count held in UserService.UserData. Init draws both bars once and subscribes to the
 * player's gain triggers to show floating effect text. Update then polls every frame and redraws a
 * bar when its current count changes. UpdateTranslateFontSize redraws both bars so the label is
 * fetched again through GetTranslatedNewMessage.
 */
using TTB.Views;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

public class PlayerTapProgressBar : BaseView
{
    public Image GemBarFillImage;
    public Text GemRewardProcessText;

    public Image TokenBarFillImage;
    public Text TokenRewardProcessText;

    /// <summary>
    /// Fill width runs from MIN_WIDTH at zero taps to MAX_WIDTH when the current count equals the
    /// target.
    /// </summary>
    const float MIN_WIDTH = 10;
    const float MAX_WIDTH = 100;
    const string TapKey = "UI_TapProgress_Tap";

    private bool _init;

    /// <summary>
    /// Last current count drawn for each bar; Update compares the live count against it to decide
    /// whether to redraw.
    /// </summary>
    private int _currentGemTap;
    private int _rewardGemTap;

    private int _currentTokenTap;
    private int _rewardTokenTap;

    public void Init()
    {
        // The guard makes repeated Init calls do nothing, so they neither redraw nor add duplicate
        // subscriptions.
        if (!_init)
        {
            // A target of zero is reset through UserService before drawing, because the bar
            // divides by this target.
            if (UserService.UserData.RewardGemTapCount == 0)
            {
                UserService.ResetGemTapCount();
            }
            
            if (UserService.UserData.RewardTokenTapCount == 0)
            {
                UserService.ResetTokenTapCount();
            }
            
            UpdateGemBarProgress(UserService.UserData.CurrentGemTapCount, UserService.UserData.RewardGemTapCount);
            UpdateTokenBarProgress(UserService.UserData.CurrentTokenTapCount, UserService.UserData.RewardTokenTapCount);
            // AddDisposable hands these subscriptions to BaseView; each handler shows the gain
            // value read from the named trigger property.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserPlayer, () => UserService.UserPlayer.TriggerTapGemProgressGain, OnTapGemSkillActivated));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserPlayer, () => UserService.UserPlayer.TriggerTapTokenProgressGain, OnTapTokenSkillActivated));

            _init = true;
        }
    }

    public override void UpdateTranslateFontSize()
    {
        base.UpdateTranslateFontSize();
        UpdateGemBarProgress(UserService.UserData.CurrentGemTapCount, UserService.UserData.RewardGemTapCount);
        UpdateTokenBarProgress(UserService.UserData.CurrentTokenTapCount, UserService.UserData.RewardTokenTapCount);
    }

    public void UpdateGemBarProgress(int current, int max)
    {
        RectTransform rect = GemBarFillImage.rectTransform;

        // Width is interpolated linearly: current 5 of max 10 gives 10 + 90 * 0.5 = 55. The float
        // cast avoids integer division, which would hold the bar at MIN_WIDTH until current
        // reached max.
        rect.SetWidth(MIN_WIDTH + (MAX_WIDTH - MIN_WIDTH) * ((float)current / max));

        // The label reads current/max followed by the translated tap word.
        GemRewardProcessText.text = string.Format("{0}/{1} {2}", current, max, UserService.GetTranslatedNewMessage(TapKey));

        _currentGemTap = current;
    }

    public void UpdateTokenBarProgress(int current, int max)
    {
        RectTransform rect = TokenBarFillImage.rectTransform;

        rect.SetWidth(MIN_WIDTH + (MAX_WIDTH - MIN_WIDTH) * ((float)current / max));

        TokenRewardProcessText.text = string.Format("{0}/{1} {2}", current, max, UserService.GetTranslatedNewMessage(TapKey));

        _currentTokenTap = current;
    }

    /// <summary>
    /// Polling keeps the bars in step with counts changed elsewhere. Only a change in the current
    /// count, not in the target, triggers a redraw, and nothing happens before Init.
    /// </summary>
    public void Update()
    {
        if (_init)
        {
            if (_currentGemTap != UserService.UserData.CurrentGemTapCount)
            {
                UpdateGemBarProgress(UserService.UserData.CurrentGemTapCount, UserService.UserData.RewardGemTapCount);
            }

            if (_currentTokenTap != UserService.UserData.CurrentTokenTapCount)
            {
                UpdateTokenBarProgress(UserService.UserData.CurrentTokenTapCount, UserService.UserData.RewardTokenTapCount);
            }
        }
    }
    
    /// <summary>
    /// Both handlers show effect text such as +3 followed by the tap word, reading the player's
    /// trigger value when the handler runs.
    /// </summary>
    public void OnTapGemSkillActivated()
    {
        EffectManager.GemHunterSkillEffect(string.Format("+{0} {1}", UserService.UserPlayer.TriggerTapGemProgressGain, UserService.GetTranslatedNewMessage(TapKey)));
    }
    
    public void OnTapTokenSkillActivated()
    {
        EffectManager.LookToTheStarsSkillEffect(string.Format("+{0} {1}", UserService.UserPlayer.TriggerTapTokenProgressGain, UserService.GetTranslatedNewMessage(TapKey)));
    }
}
