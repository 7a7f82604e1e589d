/*
 * Plays frame animations on separate head, body, accessory and background sprite renderers.
 * Animations are indexed by name on Awake. Play or ForcePlay selects one, shows its start frame at
 * once, and restarts a single coroutine that advances the AnimationInfo by frame time and
 * reassigns the sprites each frame. A layer whose current sprite is null is hidden.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    private const string InfoBody = "body";

    private const string DetailHead = "head";
    private const string DetailBody = "body";
    private const string DetailAccessory = "accessory";
    private const string DetailBg    = "bg";

    [Header("Sprites")]
    public SpriteRenderer HeadSprite;
    public SpriteRenderer BodySprite;
    public SpriteRenderer BgSprite;
    public SpriteRenderer AccessorySprite;

    public AnimationInfo[] Animations;

    public AnimationInfo CurrentAnimation { get; private set; }

    public bool Playing { get; private set; }

    public bool Loop { get; private set; }

    public string InitAnimation;
    public bool DisableAnimation;
    public float FPSMultiplier = 1.0f;

    private System.Collections.Generic.Dictionary<string, int> _animationIndexDictionary;

    #region Unity functions

    /// <summary>
    /// If two entries share a name, the later index overwrites the earlier one, so GetAnimationInfo
    /// returns the last of them.
    /// </summary>
    private void Init()
    {
        _animationIndexDictionary = new System.Collections.Generic.Dictionary<string, int>();
        for(int index = 0; index < Animations.Length; index++)
        {
            _animationIndexDictionary[Animations[index].Name] = index;
            Animations[index].Init();
        }
    }

    public AnimationInfo GetAnimationInfo(string name)
    {
        if(!_animationIndexDictionary.ContainsKey(name))
        {
            return null;
        }

        return Animations[_animationIndexDictionary[name]];
    }

    /// <summary>
    /// Missing renderers are only logged, and Init still runs.
    /// </summary>
    void Awake()
    {
        if(!HeadSprite)
        {
            Debug.LogError("no head sprite!");
        }

        if(!BodySprite)
        {
            Debug.LogError("no body sprite!");
        }

        Init();
    }

    void OnEnable()
    {
        if(InitAnimation != string.Empty)
        {
            Play(InitAnimation);
        }
    }

    /// <summary>
    /// Clearing CurrentAnimation lets the next OnEnable replay InitAnimation even when it has the
    /// same name.
    /// </summary>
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

    /// <summary>
    /// This does nothing when the named animation is already current, so its loop flag and frame
    /// are kept.
    /// </summary>
    public void Play(string name, bool loop = true, int startFrame = 0)
    {
        if(CurrentAnimation == null || CurrentAnimation.Name != name)
        {
            ForcePlay(name, loop, startFrame);
        }
    }

    public void ForcePlay(string name, bool loop = true, int startFrame = 0)
    {
        // An unknown name leaves CurrentAnimation null, but the coroutine from the earlier
        // animation is not stopped.
        CurrentAnimation = GetAnimationInfo(name);
        if(CurrentAnimation != null)
        {
            Loop = loop;
            CurrentAnimation.SetFrame(startFrame);

            Playing = true;

            // Shows the start frame now instead of waiting for the coroutine's first pass.
            UpdateSprite();

            // Stopping first keeps a single playback coroutine running on this component.
            StopAllCoroutines();
            StartCoroutine(PlayAnimation(CurrentAnimation));
        }
        else
        {
            Debug.LogWarning("can't find animation " + name);
        }
    }

    System.Collections.IEnumerator PlayAnimation(AnimationInfo animation)
    {
        // Loop is read on every pass. A non-looping run ends when the AnimationInfo reports its
        // end, and CurrentAnimation is then cleared so Play can restart the same name.
        while(Loop || (animation != null && !animation.IsAnimationEnd()))
        {
            // While DisableAnimation is set, no time is added, so the animation pauses on its
            // current frame.
            if(!DisableAnimation)
            {
                animation.AddTime(Time.deltaTime, Loop, FPSMultiplier);

                UpdateSprite();
            }

            yield return new WaitForEndOfFrame();
        }

        CurrentAnimation = null;
    }

    public void UpdateSprite()
    {
        if(CurrentAnimation != null)
        {
            this.AssignSprite(this.HeadSprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailHead), false);
            this.AssignSprite(this.BodySprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailBody), false);
            this.AssignSprite(AccessorySprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailAccessory), false);
            // The background only passes true here, so it is hidden when it has no sprite but is
            // never reactivated by this call.
            this.AssignSprite(BgSprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailBg), true);
        }
    }

    private void AssignSprite(SpriteRenderer spriteRender, Sprite sprite, bool ignorActive = false)
    {
        if(sprite == null)
            spriteRender.gameObject.SetActive(false);
        else
        {
            if(!ignorActive)
                spriteRender.gameObject.SetActive(true);
            spriteRender.sprite = sprite;
        }
    }

    /// <summary>
    /// A negative direction mirrors on x, and zero or positive faces normal. The whole scale is
    /// reset to exactly ±1.
    /// </summary>
    public void FlipTo(float dir)
    {
        if(dir < 0)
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
        // Compares this object's world x with the target's world x.
        float dir = position.x - transform.position.x;
        if(dir < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public bool IsPlaying(string name)
    {
        return CurrentAnimation != null && CurrentAnimation.Name == name;
    }

    /// <summary>
    /// If the current animation is any of otherNames, the first Play starts name at frame 0 and the
    /// final Play is a no-op for the same name. Otherwise name starts at wantFrame. For example,
    /// while "walk" is playing, SlipPlay("run", 5, "walk") starts run at 0.
    /// </summary>
    public void SlipPlay(string name, int wantFrame, params string[] otherNames)
    {
        for (int i = 0; i < otherNames.Length; i++)
        {
            if(CurrentAnimation != null && CurrentAnimation.Name == otherNames[i])
            {
                Play(name, true, 0);
                break;
            }
        }

        Play(name, true, wantFrame);
    }
}
