/*
 * Plays layered UI character animations on head, body, accessory and background Images from
 * AnimationInfo entries. The current frame is set and advanced through each entry's SetFrame and
 * AddTime, not held here. OnEnable initializes each entry, maps its Name to its index and plays
 * InitAnimation. ForcePlay sets the start frame, paints once and restarts the PlayAnimation
 * coroutine, which adds frame time and repaints every frame. AssignSprite re-pivots each Image to
 * its sprite and returns it to the position Awake recorded. AssignSpot copies an IsoSpot's
 * Position onto an IsoObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class IsoObjectExtensions
{
	public static void AssignSpot(this IsoObject isoObject, IsoSpot isoSpot) {
		isoObject.Position = isoSpot.Position;
	}
}

public class ImageCharaterAnimator : MonoBehaviour
{
	public const string InfoBody = "body";
	public const string InfoBg = "bg";

	public const string DetailHead = "head";
	public const string DetailBody = "body";
	public const string DetailAccessory = "accessory";
	public const string DetailBg = "bg";

	[Header("Image")]
	public Image HeadSprite;
	public Image BodySprite;
	public Image BgSprite;
	public Image AccessorySprite;

	public AnimationInfo[] AnimationInfos;

	public string InitAnimation;

	Dictionary<string, int> _animationIndexDictionary ;
	Vector2 HeadOrgPosition;
	Vector2 BodyOrgPosition;
	Vector2 AccessoryOrgPosition;
	Vector2 BgOrgPosition;

	public AnimationInfo CurrentAnimation { get; private set; }

	public Boolean Playing { get; private set; }
	public Boolean Loop { get; private set; }

	void OnEnable() {
		// Rebuilt on every enable. When two entries share a Name, the later index wins.
		_animationIndexDictionary = new Dictionary<string, int>();

		if(AnimationInfos != null) {
			for(int i = 0; i < AnimationInfos.Length; i++) {
				AnimationInfos[i].Init();
				_animationIndexDictionary[AnimationInfos[i].Name] = i;
			}
		}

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

	public void Stop() {
		Playing = false;
		CurrentAnimation = null;
		StopAllCoroutines();
	}

	// Animation ////////////////////////////////////////////
	public void Play(string name, Boolean loop = true, int startFrame = 0) {
		if(CurrentAnimation == null || CurrentAnimation.Name != name) {
			ForcePlay(name, loop, startFrame);
		}
	}

	public void ForcePlay(string name, Boolean loop = true, int startFrame = 0) {
		// An unknown name leaves CurrentAnimation null and logs a warning.
		CurrentAnimation = GetAnimationInfo(name);
		if(CurrentAnimation != null) {
			Loop = loop;
			CurrentAnimation.SetFrame(startFrame);
			Playing = true;

			UpdateSprite();

			StopAllCoroutines();
			StartCoroutine(PlayAnimation(CurrentAnimation));
		} else {
			Debug.LogWarning("can't find animation " + name);
		}
	}

	public void UpdateSprite() {
		if(CurrentAnimation != null) {
			// Head, body and accessory sprites come from the InfoBody part, and the background
			// from the InfoBg part. A null sprite leaves that Image unchanged.
			AssignSprite(HeadSprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailHead), HeadOrgPosition);
			AssignSprite(BodySprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailBody), BodyOrgPosition);
			AssignSprite(AccessorySprite, CurrentAnimation.GetCurrentSprite(InfoBody, DetailAccessory), AccessoryOrgPosition);

			AssignSprite(BgSprite, CurrentAnimation.GetCurrentSprite(InfoBg, DetailBg), BgOrgPosition);

		}
	}

	public Boolean IsPlaying(string name) {
		return CurrentAnimation != null && CurrentAnimation.Name == name;
	}

	public AnimationInfo GetAnimationInfo(string name) {
		if(_animationIndexDictionary.ContainsKey(name) == false)
			return null;

		return AnimationInfos[_animationIndexDictionary[name]];
	}

	// co routine
	IEnumerator PlayAnimation(AnimationInfo animation) {
		// Advances whatever CurrentAnimation holds, resuming at the end of each frame. A
		// non-looping run stops when IsAnimationEnd reports true, then clears CurrentAnimation.
		while(Loop || (CurrentAnimation != null && CurrentAnimation.IsAnimationEnd() == false)) {
			CurrentAnimation.AddTime(Time.deltaTime, Loop);
			UpdateSprite();
			yield return new WaitForEndOfFrame();
		}

		CurrentAnimation = null;
	}
	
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
	//////////////////////////////////////////////////
	
	// offset////////////////////////////////////

	protected void AssignSprite(Image img, Sprite sprite, Vector2 orgPosition) {
		if(img == null || sprite == null)
			return;

		img.sprite = sprite;
		
		Bounds Bound = sprite.bounds;
		// sprite.bounds is measured from the sprite's pivot, and extents is half the size, so this
		// gives the pivot as a fraction of the size. Example: a bottom-centred pivot gives center
		// (0, h/2) and extents (w/2, h/2), so the pivot is (0.5, 0).
		float pivotX = -Bound.center.x / Bound.extents.x / 2 + 0.5f;
		float pivotY = -Bound.center.y / Bound.extents.y / 2 + 0.5f;
		
		img.SetNativeSize();
		
		img.rectTransform.pivot = new Vector2(pivotX,pivotY);
		// Every assignment resets the position to the value recorded in Awake, so pivot changes
		// never build up into movement.
		img.rectTransform.anchoredPosition = orgPosition;
	}

	// Unity ////////////////////////////////////////////////
	void Awake() {
		// Awake runs before OnEnable, so these positions are read before the first Play changes
		// any pivot.
		HeadOrgPosition = HeadSprite != null ? HeadSprite.rectTransform.anchoredPosition : Vector2.zero;
		BodyOrgPosition = BodySprite != null ? BodySprite.rectTransform.anchoredPosition : Vector2.zero;
		AccessoryOrgPosition = AccessorySprite != null ? AccessorySprite.rectTransform.anchoredPosition : Vector2.zero;
		BgOrgPosition = BgSprite != null ? BgSprite.rectTransform.anchoredPosition : Vector2.zero;
	}
}
