/*
 * Shows one event in the event menu list: a banner, a translated title, an optional new badge and
 * a countdown. Init must run before UpdateText, because both the countdown and the title read the
 * stored event data. The owning panel then calls UpdateText each frame with the server time, and a
 * false result tells it the event has ended. Clicks are passed back through the callback given to
 * Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using Melsatra.EventService;
using TTB.Business;

namespace TTB.Views
{
    public class EventMenuElementView : BaseElementView
    {
        /// <summary>
        /// Seconds in a day. Event times and server time are compared in seconds, so countdowns of
        /// a day or more are redrawn at most once a minute.
        /// </summary>
        private const int OneDayInSecond = 86400;

        public Text TextEventCountDown;
        public Text TextStartCountDown;
        public Image ImageBanner;
        public Text TextTitle;
        public Image ImageNew;
        public Image ImageRightStartedBar;
        public Image ImageRightStartInBar;

        public float WidthForNew;
        public float WidthForNotNew;

        /// <summary>
        /// Set by Init; when it is null, a click does nothing.
        /// </summary>
        private System.Action<EventMenuElementView> _cb;
        private EventData _data;
        /// <summary>
        /// Last countdown value drawn, in seconds. Zero means nothing has been drawn yet and forces
        /// the next redraw.
        /// </summary>
        private long _lastRemainTime;

        public void Init(EventData data, System.Action<EventMenuElementView> cb, bool isNew = false)
        {
            _cb = cb;
            _data = data;
            ImageBanner.sprite = ViewManager.UIAtlas.GetSprite(_data.SmallBannerStr);
            ImageNew.gameObject.SetActive(isNew);

            // The badge and the title width go together: with the badge shown the title gets
            // WidthForNew, otherwise WidthForNotNew.
            if (isNew)
                TextTitle.rectTransform.SetWidth(WidthForNew);
            else
                TextTitle.rectTransform.SetWidth(WidthForNotNew);

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            TextTitle.text = UserService.GetTranslatedNewMessage(_data.EventName);
        }

        public bool UpdateText(long serverTime)
        {
            // Zero or less means the event is over, so nothing is redrawn and false is returned.
            long timeLeft = _data.EventEndTime - serverTime;

            if (timeLeft > 0)
            {
                // if event not start yet
                if (_data.EventStartBuyTime > serverTime)
                {
                    //turn off timer
                    if(ImageRightStartedBar.IsActive())
                        ImageRightStartedBar.gameObject.SetActive(false);
                    if (!ImageRightStartInBar.IsActive())
                        ImageRightStartInBar.gameObject.SetActive(true);

                    long timeToStart = _data.EventStartBuyTime - serverTime;

                    // Throttles redraws. Example: last drawn 90000, now 89950, a gap of 50, so no
                    // redraw; at 89940 the gap reaches 60 and it redraws. Below a day, every
                    // change of the value redraws.
                    if ((timeToStart >= OneDayInSecond && _lastRemainTime - timeToStart >= 60)
                        || (timeToStart < OneDayInSecond && timeToStart != _lastRemainTime)
                        || _lastRemainTime == 0)
                    {
                        // _lastRemainTime is shared by the start and end countdowns, so when the
                        // event starts, the end branch redraws because the saved value is below
                        // the time left.
                        _lastRemainTime = timeToStart;
                        string displayText = UserService.GetTranslatedNewMessage("UI_EventElement_StartIn");
                        displayText = displayText.Replace("[DURATION]", Converters.UnitTimerText((int)timeToStart, false, 1));
                        TextStartCountDown.text = displayText;
                    }
                }
                else if ((timeLeft >= OneDayInSecond && _lastRemainTime - timeLeft >= 60) 
                    || (timeLeft < OneDayInSecond && timeLeft != _lastRemainTime)
                    || _lastRemainTime < timeLeft
                    || _lastRemainTime == 0)
                {
                    //turn off start in bar
                    if(!ImageRightStartedBar.IsActive())
                        ImageRightStartedBar.gameObject.SetActive(true);
                    if (ImageRightStartInBar.IsActive())
                        ImageRightStartInBar.gameObject.SetActive(false);

                    _lastRemainTime = timeLeft;
                    TextEventCountDown.text = Converters.UnitTimerText((int)timeLeft, true, 3);
                }

                return true;
            }
            else
            {
                // event ended
                return false;
            }
        }

        public void OnBtnSelfClick()
        {
            if (_cb != null)
                _cb(this);
        }

        public int EventId
        {
            // Zero when Init has not run yet.
            get { return _data != null ? _data.EventId : 0; }
        }
    }
}
