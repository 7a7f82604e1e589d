using System.Linq;
using System.Reflection;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// Tutorials: a row per tutorial, which starts when the game asks for it and the tutorial it
    /// requires is finished, and finishes when the player completes it.
    /// </summary>
    public partial class UserService
    {
        /// <summary>
        /// Makes the row of every tutorial the save lacks. A tutorial requires the one before it
        /// in Tutorial's order, except the first of each storyline (first office, Japan, Spooky,
        /// England) and the intro, which the name entry starts; they require nothing.
        /// </summary>
        public void InitUserTutorial()
        {
            lock (_tutorialLock)
            {
                string previous = string.Empty;
                foreach (var field in typeof(Tutorial).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var name = (string)field.GetValue(null);
                    var storylineStart = name == Tutorial.AskForNameDialog || name == Tutorial.IntroDialog || name == Tutorial.JapanStartDialog
                        || name == Tutorial.SpookyStartDialog || name == Tutorial.EnglandStartDialog;
                    if (!UserTutorialDictionary.ContainsKey(name))
                    {
                        var userTutorial = new UserTutorial
                        {
                            TutorialName = name,
                            RequireTutorialName = storylineStart ? string.Empty : previous,
                            ActionType = UserTutorial.ActionTypes.None,
                        };
                        UserTutorialDao.Create(userTutorial);
                        UserTutorialDictionary[name] = userTutorial;
                    }
                    previous = name;
                }
            }
        }

        public bool IsTutorialStarted(string tutorialName)
        {
            var userTutorial = GetUserTutorial(tutorialName);
            return userTutorial != null && userTutorial.ActionType == UserTutorial.ActionTypes.Started;
        }

        public bool IsTutorialFinished(string tutorialName)
        {
            var userTutorial = GetUserTutorial(tutorialName);
            return userTutorial != null && userTutorial.ActionType == UserTutorial.ActionTypes.Finished;
        }

        public bool IsAnyTutorialActive()
        {
            return UserTutorialDictionary.Values.Any(x => x.ActionType == UserTutorial.ActionTypes.Started);
        }

        /// <summary>
        /// Starts the tutorial when it has not started yet and the one it requires is finished;
        /// true when it started now.
        /// </summary>
        public bool CheckStartTutorial(string tutorialName)
        {
            lock (_tutorialLock)
            {
                var userTutorial = GetUserTutorial(tutorialName);
                if (userTutorial == null || userTutorial.ActionType == UserTutorial.ActionTypes.Started
                    || userTutorial.ActionType == UserTutorial.ActionTypes.Finished)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(userTutorial.RequireTutorialName) && !IsTutorialFinished(userTutorial.RequireTutorialName))
                {
                    return false;
                }
                userTutorial.ActionType = UserTutorial.ActionTypes.Started;
                UserTutorialDao.Save(userTutorial);
                return true;
            }
        }

        /// <summary>
        /// Finishes a started tutorial; the features it held back are switched on and the
        /// tutorials that wait for it start.
        /// </summary>
        public void CheckFinishTutorial(string tutorialName)
        {
            lock (_tutorialLock)
            {
                var userTutorial = GetUserTutorial(tutorialName);
                if (userTutorial == null || userTutorial.ActionType != UserTutorial.ActionTypes.Started)
                {
                    return;
                }
                userTutorial.ActionType = UserTutorial.ActionTypes.Finished;
                UserTutorialDao.Save(userTutorial);
            }
            UpdateEnableFlags();
            foreach (var next in UserTutorialDictionary.Values.Where(x => x.RequireTutorialName == tutorialName).ToList())
            {
                CheckStartTutorial(next.TutorialName);
            }
        }

        /// <summary>
        /// The timed features run once the tutorial that brings them in is done: visiting
        /// investors after the Katching Moment button (TapEventDialog introduces them), trader
        /// recommendations after the trader collection (BuyRecommendButton points at the first),
        /// news, mail and the salesmen after the first office's FinishDialog.
        /// </summary>
        public void UpdateEnableFlags()
        {
            var finished = IsTutorialFinished(Tutorial.FinishDialog);
            _enableTraderRecommend = IsTutorialFinished(Tutorial.CloseTraderCollectionPanel);
            _enableNews = finished;
            _enableMail = finished;
            _enableTapEvent = IsTutorialFinished(Tutorial.KatchingMomentButton);
            _enableNpc = finished;
        }

        /// <summary>
        /// The first-run setup: the player's name, and the first trader hired. A name from the
        /// easter-egg list also gives its trader.
        /// </summary>
        public void InitGame(string playerName, int traderId)
        {
            UserData.PlayerName = playerName;
            UserData.Inited = true;
            UserDataDao.Save(UserData);
            var userTrader = GetUserTraderByTraderId(traderId);
            if (userTrader != null && !userTrader.IsOwned)
            {
                GainTraderById(traderId);
            }
            CheckAndClaimEasterEgg(playerName, null);
            UpdateEnableFlags();
        }

        /// <summary>
        /// The Katching Moment skill (105) can be used once the player has it.
        /// </summary>
        public bool IsKatchingReady()
        {
            var userSkill = GetUserSkill(105, 0);
            return userSkill != null && userSkill.Level > 0 && !userSkill.Locked;
        }
    }
}
