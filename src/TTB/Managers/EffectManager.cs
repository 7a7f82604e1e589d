using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TTB.Managers
{
    /// <summary>
    /// The world's and the HUD's effects: currency pops, bubble texts, buffs and skill effects.
    /// Nothing is drawn here, so an effect only takes its time and then runs its callback; callers
    /// credit what an effect shows in that callback, so it must run. If the manager is inactive,
    /// a callback runs at once.
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        private const float PopEffectTime = 0.5f;
        private const float MassiveEffectTime = 1f;
        private const float BubbleTextTime = 2f;

        private int _lastBuffIndex;
        /// <summary>
        /// The live buff effects by the index BuffEffect returned, with their end callbacks.
        /// </summary>
        private readonly Dictionary<int, Action> _buffEffects = new Dictionary<int, Action>();

        /// <summary>
        /// Starts with no buff effect shown.
        /// </summary>
        public void Init()
        {
            _buffEffects.Clear();
        }

        #region Pop
        public void PopCoinEffect(Vector3 position, long amount, Action callback)
        {
            Pop("coin", amount, callback);
        }

        public void PopGemEffect(Vector3 position, long amount, Action callback)
        {
            Pop("gem", amount, callback);
        }

        /// <summary>
        /// The gem pop of a UI element (a button) rather than of a world object.
        /// </summary>
        public void UIPopGemEffect(Vector3 position, long amount, Action callback)
        {
            Pop("gem", amount, callback);
        }

        public void PopTokenEffect(Vector3 position, long amount, Action callback)
        {
            Pop("token", amount, callback);
        }

        public void PopKeyEffect(Vector3 position, long amount, Action callback = null)
        {
            Pop("key", amount, callback);
        }

        public void PopLearningEffect(Vector3 position, long amount, Action callback)
        {
            Pop("learning", amount, callback);
        }

        public void PopMailEffect(Vector3 position)
        {
            Debug.Log("Effect: mail");
        }

        private void Pop(string currency, long amount, Action callback)
        {
            Debug.Log("Effect: +" + amount + " " + currency);
            RunAfter(PopEffectTime, callback);
        }
        #endregion

        #region Earn
        /// <summary>
        /// The small coin sign over a world object that earned; the amount is credited elsewhere.
        /// </summary>
        public void EarnCoinEffect(Vector3 position)
        {
        }

        public void EarnLearningEffect(Vector3 position)
        {
        }
        #endregion

        #region Massive
        /// <summary>
        /// The shower of currency over the screen after a big gain (already credited).
        /// </summary>
        public void MassiveCoinEffect(Action callback = null)
        {
            Massive("coin", callback);
        }

        public void MassiveGemEffect(Action callback = null)
        {
            Massive("gem", callback);
        }

        public void MassiveTokenEffect(Action callback = null)
        {
            Massive("token", callback);
        }

        public void MassiveKeyEffect(Action callback = null)
        {
            Massive("key", callback);
        }

        public void MassiveLearningEffect(Action callback = null)
        {
            Massive("learning", callback);
        }

        private void Massive(string currency, Action callback)
        {
            Debug.Log("Effect: massive " + currency);
            RunAfter(MassiveEffectTime, callback);
        }
        #endregion

        #region Text
        /// <summary>
        /// A speech bubble over a character; the callback runs when the bubble goes away.
        /// </summary>
        public void BubbleTextEffect(Vector3 position, string text, Action callback = null)
        {
            Debug.Log("Effect: bubble \"" + text + "\"");
            RunAfter(BubbleTextTime, callback);
        }
        #endregion

        #region Buff
        /// <summary>
        /// A buff shown at the position for time seconds. Returns the effect's index (above 0) for
        /// RemoveBuffEffect; the callback runs when the time is over, not when the effect is
        /// removed. Returns 0 and shows nothing while the manager is inactive.
        /// </summary>
        public int BuffEffect(Vector3 position, float time, Action callback)
        {
            return BuffEffect(0, position, time, callback);
        }

        /// <summary>
        /// The buff effect of a skill (skillId 0: the general one).
        /// </summary>
        public int BuffEffect(int skillId, Vector3 position, float time, Action callback)
        {
            if (!isActiveAndEnabled)
            {
                return 0;
            }
            int index = ++_lastBuffIndex;
            _buffEffects[index] = callback;
            StartCoroutine(EndBuffEffect(index, time));
            return index;
        }

        /// <summary>
        /// Takes a live buff effect away before its time is over (immediately: without fading out,
        /// which is the same here). Its callback does not run. Unknown indexes are ignored.
        /// </summary>
        public void RemoveBuffEffect(int index, bool immediately)
        {
            _buffEffects.Remove(index);
        }

        private IEnumerator EndBuffEffect(int index, float time)
        {
            yield return new WaitForSeconds(time);
            Action callback;
            if (_buffEffects.TryGetValue(index, out callback))
            {
                _buffEffects.Remove(index);
                if (callback != null)
                {
                    callback();
                }
            }
        }
        #endregion

        #region Skill
        public void SkillEffect(Vector3 position, int skillId)
        {
        }

        /// <summary>
        /// The bubble naming the skill that a character just used.
        /// </summary>
        public void SkillBubbleEffect(Vector3 position, int skillId, string text)
        {
            Debug.Log("Effect: skill " + skillId + " \"" + text + "\"");
        }

        /// <summary>
        /// The gem-tap skill's text over the tap bar.
        /// </summary>
        public void GemHunterSkillEffect(string text)
        {
            Debug.Log("Effect: " + text);
        }

        /// <summary>
        /// The token-tap skill's text over the tap bar.
        /// </summary>
        public void LookToTheStarsSkillEffect(string text)
        {
            Debug.Log("Effect: " + text);
        }
        #endregion

        /// <summary>
        /// Takes back an effect object that was shown.
        /// </summary>
        public void Despawn(GameObject effect)
        {
            Destroy(effect);
        }

        /// <summary>
        /// Runs the callback once the effect's time is over.
        /// </summary>
        private void RunAfter(float time, Action callback)
        {
            if (callback == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                callback();
                return;
            }
            StartCoroutine(RunCallback(time, callback));
        }

        private IEnumerator RunCallback(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }
    }
}
