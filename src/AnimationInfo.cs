/*
 * Holds named layers (Info) of frame-by-frame sprite animation, each split into named parts
 * (Detail) that have their own sprite arrays. Init must run first: it builds the name-to-index
 * dictionaries and resets frames, and name lookups return null until it has run. AddTime advances
 * every layer by elapsed time, and each layer steps all of its parts together at its own FPS.
 * SetFrame jumps them all to one frame, and IsAnimationEnd is true only when every part of every
 * layer is on its last sprite. Each layer also keeps a shared reference frame, so a part given new
 * sprites through AssignSprite rejoins the others at the matching position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationInfo
{
    // Animation names as UserService.GetPlayerCustomAnimationSpriteName takes them.
    public const string Idle = "idle";
    public const string Sit = "sit";
    public const string Walk = "walk";
    public const string KneeFail = "kneefail";

    public string Name;
    public Info[] Infos;

    /// <summary>
    /// Maps a layer name to its index in Infos; it is built only by Init.
    /// </summary>
    private Dictionary<string, int> _infosIndexDictionary;

    /// <summary>
    /// If two layers share a name, the later index overwrites the earlier one, so GetInfo finds
    /// only the last of them.
    /// </summary>
    public void Init()
    {
        _infosIndexDictionary = new Dictionary<string, int>();
        if (Infos != null)
        {
            for (int i = 0; i < Infos.Length; i++)
            {
                _infosIndexDictionary[Infos[i].Name] = i;
                Infos[i].Init();
            }
        }
    }

    public Info GetInfo(string name)
    {
        if (Infos != null && Infos.Length > 0 && _infosIndexDictionary != null && _infosIndexDictionary.ContainsKey(name))
        {
            return Infos[_infosIndexDictionary[name]];
        }
        return null;
    }

    public Sprite GetCurrentSprite(string infoName, string detailName)
    {
        Info info = GetInfo(infoName);
        if (info != null)
        {
            return info.GetSprite(detailName);
        }
        return null;
    }

    public void AssignSprite(string infoName, string detailName, Sprite[] spriteArr)
    {
        Info info = GetInfo(infoName);
        if (info != null)
        {
            info.SetDetailSprite(detailName, spriteArr);
        }
    }

    /// <summary>
    /// The loop flag is passed to every layer, and from there to every part, so they all wrap or
    /// all clamp together.
    /// </summary>
    public void AddTime(float deltaTime, bool loop, float fpsMultiplier = 1f)
    {
        foreach (Info info in Infos)
        {
            info.AddTimer(deltaTime, loop, fpsMultiplier);
        }
    }

    /// <summary>
    /// Puts every layer on the given frame with its timer cleared, so that a play starts there.
    /// </summary>
    public void SetFrame(int frame)
    {
        foreach (Info info in Infos)
        {
            info.SetFrame(frame);
        }
    }

    /// <summary>
    /// A null Infos array counts as finished, and so does a layer with no parts.
    /// </summary>
    public bool IsAnimationEnd()
    {
        bool isEnd = true;
        if (Infos == null)
        {
            return isEnd;
        }
        foreach (Info info in Infos)
        {
            if (!info.IsAnimationEnd())
            {
                isEnd = false;
                break;
            }
        }
        return isEnd;
    }

    [Serializable]
    public class Info
    {
        public string Name;
        public float FPS;
        public Detail[] Details;

        /// <summary>
        /// Maps a part name to its index in Details; it is built only by Init.
        /// </summary>
        private Dictionary<string, int> _detailsIndexDictioanry;
        private float _delay;
        private float _timer;
        /// <summary>
        /// Counter shared by all parts of this layer, running from 0 up to _maxRefFrame.
        /// SetDetailSprite uses it to place a part whose sprites were swapped.
        /// </summary>
        private int _currecntRefFrame;
        private int _maxRefFrame;

        public void Init()
        {
            _detailsIndexDictioanry = new Dictionary<string, int>();
            // With FPS at zero or below, _delay stays 0, and AddTimer then never advances this
            // layer.
            if (FPS > 0f)
            {
                _delay = 1f / FPS;
            }
            if (Details != null)
            {
                for (int i = 0; i < Details.Length; i++)
                {
                    _detailsIndexDictioanry[Details[i].Name] = i;
                    Details[i].ResetFrame();
                }
                CalcMaxRefFrame();
            }
        }

        /// <summary>
        /// Steps as many frames as the accumulated time allows and carries the remainder. For
        /// example, at FPS 10 (_delay 0.1) with multiplier 2, the frameDelay is 0.05. A deltaTime
        /// of 0.12 then gives two steps and leaves 0.02 in _timer.
        /// </summary>
        public void AddTimer(float deltaTime, bool loop, float fpsMultiplier = 1f)
        {
            // A multiplier of zero would divide by zero below, so it is treated as normal speed.
            if (fpsMultiplier == 0f)
            {
                fpsMultiplier = 1f;
            }
            float frameDelay = _delay / fpsMultiplier;
            if (frameDelay <= 0f)
            {
                return;
            }
            _timer += deltaTime;
            while (_timer >= frameDelay)
            {
                if (_currecntRefFrame < _maxRefFrame)
                {
                    _currecntRefFrame++;
                }
                foreach (Detail detail in Details)
                {
                    detail.NextFrame(loop);
                }
                _timer -= frameDelay;
                // When looping, the reference frame wraps to 0 on reaching the maximum. Without
                // looping it stays at the maximum, just as the parts stay on their last sprites.
                if (loop && _currecntRefFrame >= _maxRefFrame)
                {
                    _currecntRefFrame = 0;
                }
            }
        }

        /// <summary>
        /// Passes the raw frame to each part without wrapping it into that part's sprite count. A
        /// frame past a part's last sprite makes GetCurrentSprite return null for that part.
        /// </summary>
        public void SetFrame(int frame)
        {
            _timer = 0f;
            _currecntRefFrame = frame;
            if (Details != null)
            {
                foreach (Detail detail in Details)
                {
                    detail.ResetFrame(frame);
                }
            }
        }

        public Detail GetDetail(string name)
        {
            if (Details != null && Details.Length > 0 && _detailsIndexDictioanry != null && _detailsIndexDictioanry.ContainsKey(name))
            {
                return Details[_detailsIndexDictioanry[name]];
            }
            return null;
        }

        public Sprite GetSprite(string detailName)
        {
            Detail detail = GetDetail(detailName);
            if (detail != null)
            {
                return detail.GetCurrentSprite();
            }
            return null;
        }

        /// <summary>
        /// Ended means every part is on its last sprite. A part with no sprites counts as ended.
        /// </summary>
        public bool IsAnimationEnd()
        {
            bool isEnd = true;
            if (Details == null)
            {
                return isEnd;
            }
            foreach (Detail detail in Details)
            {
                if (!detail.IsLastFrame())
                {
                    isEnd = false;
                    break;
                }
            }
            return isEnd;
        }

        /// <summary>
        /// Replaces a part's sprites, recomputes the cycle length, then wraps the shared reference
        /// frame into the new array. For example, reference frame 7 with 3 new sprites puts the
        /// part on frame 1.
        /// </summary>
        public void SetDetailSprite(string detailName, Sprite[] spriteArr)
        {
            Detail detail = GetDetail(detailName);
            if (detail != null)
            {
                detail.Sprites = spriteArr;
                CalcMaxRefFrame();
                detail.ResetFrameByRef(_currecntRefFrame);
            }
        }

        /// <summary>
        /// Sets the cycle length to the product of all sprite counts divided by their common GCD.
        /// For lengths 4 and 6: the product is 24, GCD(0,4)=4 and GCD(4,6)=2, so the result is 12.
        /// The value only grows here, except that it resets to 0 when no part has sprites.
        /// </summary>
        private void CalcMaxRefFrame()
        {
            int product = 1;
            int divisor = 0;
            foreach (Detail detail in Details)
            {
                if (detail.Sprites != null)
                {
                    product *= detail.Sprites.Length;
                    // Starting the divisor at 0 works because GCD(0, n) is n, so the first length
                    // seeds it.
                    divisor = GCD(divisor, detail.Sprites.Length);
                }
            }
            if (divisor > 0)
            {
                product /= divisor;
                if (_maxRefFrame < product)
                {
                    _maxRefFrame = product;
                }
            }
            else
            {
                _maxRefFrame = 0;
            }
        }

        private int GCD(int a, int b)
        {
            return b == 0 ? a : GCD(b, a % b);
        }

        [Serializable]
        public class Detail
        {
            public string Name;
            public Sprite[] Sprites;

            private int _currentFrame;

            public Sprite GetCurrentSprite()
            {
                if (Sprites != null && _currentFrame < Sprites.Length)
                {
                    return Sprites[_currentFrame];
                }
                return null;
            }

            /// <summary>
            /// Without looping, the frame clamps on the last sprite, which is what IsLastFrame
            /// checks.
            /// </summary>
            public void NextFrame(bool loop)
            {
                if (Sprites != null)
                {
                    _currentFrame++;
                    if (_currentFrame >= Sprites.Length)
                    {
                        _currentFrame = loop ? 0 : Sprites.Length - 1;
                    }
                }
            }

            public void ResetFrame(int frame = 0)
            {
                _currentFrame = frame;
            }

            public bool IsLastFrame()
            {
                if (Sprites == null)
                {
                    return true;
                }
                // Compares by equality, so a frame set past the end by ResetFrame does not count
                // as last.
                return _currentFrame == Sprites.Length - 1;
            }

            public void ResetFrameByRef(int refFrame)
            {
                if (Sprites != null)
                {
                    _currentFrame = refFrame % Sprites.Length;
                }
            }
        }
    }
}
