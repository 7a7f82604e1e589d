/*
 * Animates a character from name templates. Each frame name has [ID] replaced by CharacterId, or
 * by Body for body frames, and is looked up in an Atlas. ForcePlay shows the start frame and
 * restarts one coroutine, which adds up frame time, advances CurrentFrame through NextFrame, and
 * reassigns the head, body and background sprites. AssignCharacterId swaps the id inside the
 * currently shown sprite names.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestCharacterAnimator : MonoBehaviour
{
    [Header("Character info")]
    public int   CharacterId;
    public string Body;
    public Animation[] Animations;

    [Header("Sprites")]
    public SpriteRenderer  HeadSprite;
    public SpriteRenderer  BodySprite;
    public SpriteRenderer  BgSprite;

    public string  InitAnimation;
    public bool  DisableAnimation;
    public Atlas CharacterAtlas;

    public bool Playing { get; private set; }
    public Animation CurrentAnimation { get; private set; }
    public int CurrentFrame { get; private set; }
    public bool Loop { get; private set; }

    public float FPSMultiplier = 1.0f;


    #region Unity functions

    void Awake()
    {
        if (!HeadSprite)
        {
            Debug.LogError("no head sprite!");
        }

        if (!BodySprite)
        {
            Debug.LogError("no body sprite!");
        }
    }

    void OnEnable()
    {
        if (InitAnimation != string.Empty)
        {
            Play(InitAnimation);
        }
    }

    void OnDisable()
    {
        Playing = false;
        CurrentAnimation = null;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    #endregion

    public void AssignCharacterId(int characterId, string body = "")
    {
        int oldId = CharacterId;
        CharacterId = characterId;
        Body = body;

        // If the first head frame of the first animation has no sprite for this id, id 101 is used
        // instead.
        if (CharacterAtlas.GetSprite(Animations[0].HeadFrames[0].Replace("[ID]", CharacterId.ToString())) == null)
        {
            CharacterId = 101;
        }

        // Every occurrence of the old id's digits in the name is replaced. For example, with old
        // id 101 and new id 205, the name head_101_0 becomes head_205_0. The body sprite here uses
        // CharacterId even when Body is set.
        HeadSprite.sprite = CharacterAtlas.GetSprite(HeadSprite.sprite.name.Replace(oldId.ToString(), CharacterId.ToString()));
        BodySprite.sprite = CharacterAtlas.GetSprite(BodySprite.sprite.name.Replace(oldId.ToString(), CharacterId.ToString()));
    }

    public void Play(string name, bool loop = true, int startFrame = 0)
    {
        Animation animation = GetAnimation(name);
        if (animation != null)
        {
            // This is a reference comparison, so the animation restarts only when the named
            // animation differs from the current one.
            if (animation != CurrentAnimation)
                ForcePlay(name, loop, startFrame);
        }
        else
            Debug.LogWarning("could not find animation: " + name);
    }
    public void ForcePlay(string name, bool loop = true, int startFrame = 0)
    {
        Animation animation = GetAnimation(name);
        if (animation != null)
        {
            Loop = loop;
            CurrentAnimation = animation;
            Playing = true;

            CurrentFrame = startFrame;

            // BodyFrames must be at least as long as HeadFrames, because both are indexed by the
            // same frame.
            HeadSprite.sprite = CharacterAtlas.GetSprite(animation.HeadFrames[CurrentFrame].Replace("[ID]", CharacterId.ToString()));
            if (!string.IsNullOrEmpty(Body))
                BodySprite.sprite = CharacterAtlas.GetSprite(animation.BodyFrames[CurrentFrame].Replace("[ID]", Body));
            else
                BodySprite.sprite = CharacterAtlas.GetSprite(animation.BodyFrames[CurrentFrame].Replace("[ID]", CharacterId.ToString()));

            if (BgSprite != null)
            {
                // BgFrames are not templated. A non-empty list must match the head frame count.
                if (animation.BgFrames.Length > 0 && !DisableAnimation)
                {
                    BgSprite.gameObject.SetActive(true);
                    BgSprite.sprite = CharacterAtlas.GetSprite(animation.BgFrames[CurrentFrame]);
                }
                else
                {
                    BgSprite.gameObject.SetActive(false);
                }
            }

            StopAllCoroutines();
            StartCoroutine(PlayAnimation(CurrentAnimation));
        }
    }

    /// <summary>
    /// When the current animation is one of otherNames, name starts at the current frame index and
    /// the second Play does nothing. While walk is at frame 3, SlipPlay("run", 0, "walk") starts
    /// run at 3.
    /// </summary>
    public void SlipPlay(string name, int wantFrame, params string[] otherNames)
    {
        for (int i = 0; i < otherNames.Length; i++)
        {
            if(CurrentAnimation != null && CurrentAnimation.Name == otherNames[i])
            {
                Play(name, true, CurrentFrame);
                break;
            }
        }

        Play(name, true, wantFrame);
    }

    public bool IsPlaying(string name)
    {
        return CurrentAnimation != null && CurrentAnimation.Name == name;
    }

    public Animation GetAnimation(string name)
    {
        foreach (Animation animation in Animations)
        {
            if (animation.Name == name)
                return animation;
        }
        return null;
    }

    System.Collections.IEnumerator PlayAnimation(Animation animation)
    {
        float timer = 0;
        // One frame lasts delay/FPSMultiplier seconds, so FPS 4 with a multiplier of 2 gives 0.125
        // seconds. An FPS of 0 makes the delay infinite, so frames never advance.
        float delay = 1.0f / animation.FPS;

        // A non-looping animation runs until the last head frame is reached, and NextFrame holds
        // it there.
        while (Loop || CurrentFrame < animation.HeadFrames.Length - 1)
        {
            while (timer < (delay / FPSMultiplier))
            {
                while (DisableAnimation)
                    yield return 0.01f;
                timer += Time.deltaTime;
                // Yielding a float waits one frame, not 0.01 seconds.
                yield return 0.01f;
            }

            // Catches up after a long frame. With a step of 0.125, a timer of 0.3 advances two
            // frames and keeps 0.05.
            while (timer >= (delay / FPSMultiplier))
            {
                while (DisableAnimation)
                    yield return 0.01f;
                timer -= (delay / FPSMultiplier);

                NextFrame(animation);
            }

            HeadSprite.sprite = CharacterAtlas.GetSprite(animation.HeadFrames[CurrentFrame].Replace("[ID]", CharacterId.ToString()));

            if (!string.IsNullOrEmpty(Body))
                BodySprite.sprite = CharacterAtlas.GetSprite(animation.BodyFrames[CurrentFrame].Replace("[ID]", Body));
            else
                BodySprite.sprite = CharacterAtlas.GetSprite(animation.BodyFrames[CurrentFrame].Replace("[ID]", CharacterId.ToString()));

            if (BgSprite != null && animation.BgFrames.Length > 0)
                BgSprite.sprite = CharacterAtlas.GetSprite(animation.BgFrames[CurrentFrame]);
        }

        CurrentAnimation = null;
    }

    void NextFrame(Animation animation)
    {
        CurrentFrame++;

        // Past the end, a looping animation wraps to 0 and a non-looping one stays on the last
        // frame.
        if (CurrentFrame >= animation.HeadFrames.Length)
        {
            if (Loop)
                CurrentFrame = 0;
            else
                CurrentFrame = animation.HeadFrames.Length - 1;
        }
    }

    [System.Serializable]
    public class AnimationTrigger
    {
        public int Frame;
        public string Name;
    }

    [System.Serializable]
    public class Animation
    {
        public string Name;
        public string[] HeadFrames;
        public string[] BodyFrames;
        public string[] BgFrames;
        public AnimationTrigger[] Triggers;

        /// <summary>
        /// The default rate is four frames per second.
        /// </summary>
        public float FPS = 4.0f;
    }

    /// <summary>
    /// Returns 1 or -1 from the sign of the x scale. Mathf.Sign gives 1 for a scale of 0.
    /// </summary>
    public int GetFacing()
    {
        return (int)Mathf.Sign(this.transform.localScale.x);
    }

    public void FlipTo(float dir)
    {
        if (dir < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void FlipTo(Vector3 position)
    {
        float dir = position.x - transform.position.x;
        if (dir < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

}
