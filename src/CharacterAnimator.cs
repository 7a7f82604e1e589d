/*
 * Plays named frame animations on a character made of layered SpriteRenderers: head, body and an
 * optional background. The serialized AnimationInfo entries hold sprite names, which
 * UpdateAnimationDictionary looks up in ViewManager.MapAtlas and caches as Sprite arrays in
 * _animationDictionary, replacing "[ID]" with a character id or body name. Play and ForcePlay pick
 * an animation, show its start frame at once and restart the PlayAnimation coroutine, which steps
 * CurrentFrame and repaints the layers. Awake builds the dictionary with no id before OnEnable
 * plays InitAnimation, and AssignCharacter rebuilds it later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Melsatra;
using TTB;
using TTB.Managers;

public class CharacterAnimator : MonoBehaviour
{
	public int CharacterId;

	[Header("Sprites")]
	public SpriteRenderer HeadSprite;
	public SpriteRenderer BodySprite;
	public SpriteRenderer BgSprite;
	public SpriteRenderer AccessorySprite;

	[Serializable]
	public class AnimationInfo {
		public string Name;
		public string[] HeadFrames;
		public string[] BodyFrames;
		public string[] BgFrames;
		public string[] AccessoryFrames;

		public float FPS = 4f;
	}

	public class Animation
	{
		public string Name;
		public Sprite[] HeadFrames;
		public Sprite[] BodyFrames;
		public Sprite[] BgFrames;
		public Sprite[] AccessoryFrames;

		public float FPS = 4f;
	}

	public AnimationInfo[] Animations;

	public string InitAnimation;

	public bool DisableAnimation;

	/// <summary>
	/// Keyed by animation Name. Entries are created once and then refilled in place, so an
	/// Animation held in CurrentAnimation is still the same object after a rebuild.
	/// </summary>
	public Dictionary<string, Animation> _animationDictionary = new Dictionary<string, Animation>();

	public float FPSMultiplier = 1f;

	private ViewManager _ViewManager;

	public string Body {get; set;}
	public Animation CurrentAnimation { get; private set; }
	public int CurrentFrame { get; private set; }
	public Boolean Playing { get; private set; }

	public Boolean Loop { get; private set; }

	/// <summary>
	/// Calls Resolve on Melsatra.SC on the first read and keeps the result in _ViewManager, so
	/// later reads make no further call.
	/// </summary>
	public ViewManager ViewManager {
		get {
			if (_ViewManager == null) {
				_ViewManager = Melsatra.SC.Resolve<ViewManager>();
			}
			return _ViewManager;
		}
	}

	void Awake () {
		
		if(HeadSprite == null) {
			Debug.LogError("no head sprite!");
		}

		if(BodySprite == null) {
			Debug.LogError("no body sprite!");
		}

		UpdateAnimationDictionary();
	}

	void OnEnable() {
		if(InitAnimation != string.Empty) {
			Play(InitAnimation);
		}
	}

	void OnDisable() {
		Playing = false;
		CurrentAnimation = null;
	}

	void OnDestroy() {

		this.StopAllCoroutines();
	}

	/// <summary>
	/// Both parameters overwrite CharacterId and Body, so the parameterless call from Awake resets
	/// them to 0 and empty. With characterId 0 the sprite names are used unchanged.
	/// </summary>
	public virtual void UpdateAnimationDictionary(int characterId = 0, string body = "") {
		CharacterId = characterId;
		Body = body;

		foreach(AnimationInfo animationInfo in Animations) {
			Animation animation;

			if(_animationDictionary.ContainsKey(animationInfo.Name)) {
				animation = _animationDictionary[animationInfo.Name];
			} else {
				animation = new Animation() {
					Name = animationInfo.Name, 
					FPS = animationInfo.FPS, 
					HeadFrames = new Sprite[animationInfo.HeadFrames.Length],
					BodyFrames = new Sprite[animationInfo.BodyFrames.Length],
					BgFrames = new Sprite[animationInfo.BgFrames.Length]
				};
				_animationDictionary.Add(animationInfo.Name, animation);
			}

			// Example with id 7: head frame "x_[ID]" looks up "x_7". Body frame "x_[ID]" looks up
			// "x_b2" when body is "b2", or "x_7" when body is empty. Background names are never
			// substituted.
			for(int i = 0; i < animationInfo.HeadFrames.Length; i++) {
				if(characterId > 0) {
					animation.HeadFrames[i] = ViewManager.MapAtlas.GetSprite(animationInfo.HeadFrames[i].Replace("[ID]", CharacterId.ToString()));
				} else {
					animation.HeadFrames[i] = ViewManager.MapAtlas.GetSprite(animationInfo.HeadFrames[i]);
				}
			}

			for(int i = 0; i < animationInfo.BodyFrames.Length; i++) {
				if(characterId > 0) {
					animation.BodyFrames[i] = ViewManager.MapAtlas.GetSprite(animationInfo.BodyFrames[i].Replace("[ID]", !string.IsNullOrEmpty(Body) ? Body : CharacterId.ToString()));
				} else {
					animation.BodyFrames[i] = ViewManager.MapAtlas.GetSprite(animationInfo.BodyFrames[i]);
				}
			}

			for(int i = 0; i < animationInfo.BgFrames.Length; i++) {
				animation.BgFrames[i] = ViewManager.MapAtlas.GetSprite(animationInfo.BgFrames[i]);
			}
		}
	}

	public void AssignCharacter(int characterId, string body = "") {
		UpdateAnimationDictionary(characterId, body);

		// Repaints head and body at once from the rebuilt sprites at the current frame, without
		// waiting for the next coroutine step. The background is left as it is.
		if(CurrentAnimation != null) {
			HeadSprite.sprite = _animationDictionary[CurrentAnimation.Name].HeadFrames[CurrentFrame];
			BodySprite.sprite = _animationDictionary[CurrentAnimation.Name].BodyFrames[CurrentFrame];
		}
	}

	public void Play(string name, Boolean loop = true, int startFrame = 0) {
		// Does nothing when the named animation is already current, so repeated calls do not
		// restart it; ForcePlay always restarts.
		if(CurrentAnimation == null || CurrentAnimation.Name != name) {
			ForcePlay(name, loop, startFrame);
		}
	}

	public void ForcePlay(string name, Boolean loop = true, int startFrame = 0) {
		var animation = GetAnimation(name);

		if(animation != null) {
			Loop = loop;
			CurrentAnimation = animation;
			Playing = true;
			CurrentFrame = startFrame;
			HeadSprite.sprite = _animationDictionary[CurrentAnimation.Name].HeadFrames[CurrentFrame];
			BodySprite.sprite = _animationDictionary[CurrentAnimation.Name].BodyFrames[CurrentFrame];
			if (BgSprite != null) {
				if (animation.BgFrames.Length > 0 && !DisableAnimation) {
					BgSprite.gameObject.SetActive(true);
					BgSprite.sprite = animation.BgFrames[CurrentFrame];
				} else {
					BgSprite.gameObject.SetActive(false);
				}
			}
			// Stops every coroutine on this component, including the previous PlayAnimation, so
			// only one loop drives the frames.
			this.StopAllCoroutines();
			this.StartCoroutine(PlayAnimation(CurrentAnimation));
		} else {
			Debug.LogWarning("can't find animation " + name);
		}
	}

	/// <summary>
	/// Carries the current frame over to name when the current animation is one of otherNames.
	/// Example: "walk" at frame 3, then SlipPlay("run", 0, "walk") starts "run" at frame 3, and the
	/// final Play is skipped because "run" is now current. With no match, "run" starts at frame 0
	/// unless it is already playing.
	/// </summary>
	public void SlipPlay(string name, int wantFrame, params string[] otherNames) {
		for(int i =0; i< otherNames.Length; i++)
			if(CurrentAnimation != null && CurrentAnimation.Name == otherNames[i]) {
			Play(name, true, CurrentFrame);
			break;
		}
		Play(name, true, wantFrame);
	}

	public Boolean IsPlaying(string name) {

		return CurrentAnimation != null && CurrentAnimation.Name == name;
	}

	public Animation GetAnimation(string name) {
		if (_animationDictionary.ContainsKey(name)) {
			return _animationDictionary[name];
		}

		return null;
	}

	/////////////////////////////////////
	//
	// corou
	//
	/////////////////////////////////////

	IEnumerator PlayAnimation(Animation animation) {
		float timer = 0;
		// Seconds per frame at the authored FPS. With FPS 4 and FPSMultiplier 2, each frame waits
		// 0.125 s.
		float delay = 1 / animation.FPS;

		// HeadFrames sets the frame count, so the body and background arrays must be at least as
		// long. A non-looping run ends once the last head frame is reached.
		while(Loop || CurrentFrame < animation.HeadFrames.Length - 1) {
			while(timer < delay / FPSMultiplier) {
				// While DisableAnimation is set, the coroutine keeps yielding without adding time,
				// which holds the current frame.
				while(DisableAnimation) {
					yield return 0.05f;
				}
				timer += Time.deltaTime;
				yield return 0.01f;
			}

			// A long frame can advance several animation frames at once, and leftover time carries
			// over. Example: delay 0.25 and timer 0.6 step twice and keep 0.1.
			while(timer >= delay / FPSMultiplier) {
				while(DisableAnimation) {
					yield return 0.05f;
				}
				timer -= delay / FPSMultiplier;
				NextFrame(animation);
			}

			HeadSprite.sprite = _animationDictionary[CurrentAnimation.Name].HeadFrames[CurrentFrame];
			BodySprite.sprite = _animationDictionary[CurrentAnimation.Name].BodyFrames[CurrentFrame];
			if(BgSprite != null && animation.BgFrames.Length > 0) {
				BgSprite.sprite = animation.BgFrames[CurrentFrame];
			}
		}

		// Clearing this makes IsPlaying false and lets the next Play of the same name start again.
		CurrentAnimation = null;
	}

	void NextFrame(Animation animation) {
		CurrentFrame++;
		if (CurrentFrame >= animation.HeadFrames.Length) {
			if(Loop) {
				CurrentFrame = 0;
			} else {
				CurrentFrame = animation.HeadFrames.Length - 1;
			}
		}
	}

	/// <summary>
	/// Replaces the whole localScale with plus or minus 1 on x; zero counts as facing right.
	/// </summary>
	public void FlipTo(float dir) {
		if(dir < 0) {
			transform.localScale = new Vector3(-1, 1, 1);
		} else {
			transform.localScale = new Vector3(1, 1, 1);
		}
	}

	public void FlipTo(Vector3 position) {
		float dir = position.x - transform.position.x;

		if(dir < 0) {
			transform.localScale = new Vector3(-1, 1, 1);
		} else {
			transform.localScale = new Vector3(1, 1, 1);
		}
	}
}
