/*
 * Plays sprite sequences on a single UI Image. Animations are found by a linear search of the
 * serialized array. Play and ForcePlay set the current animation, show its start frame and restart
 * the PlayAnimation coroutine, which advances frames by elapsed time and paints each one through
 * the overridable AssignSprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ImageAnimator : MonoBehaviour
{
	[Header("Sprites")]
	public Image Image;

	[Serializable]
	public class Animation {
		public string Name;
		public Sprite[] Frames;
		public float FPS = 4f;
	}

	public Animation[] Animations;

	public string InitAnimation;

	public Boolean Playing { get; protected set; }
	public Animation CurrentAnimation { get; protected set; }
	public int CurrentFrame { get; protected set; }
	public Boolean Loop { get; protected set; }

	void Awake () {
		
		if(Image == null) {
			Debug.LogError("no sprite!");
		}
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
	/// Skips when the found Animation is the same object that is already current. An unknown name
	/// only logs a warning.
	/// </summary>
	public virtual void Play(string name, Boolean loop = true, int startFrame = 0) {
		Animation animation = GetAnimation(name);

		if(animation != null) {
			if(animation != CurrentAnimation) {
				ForcePlay(name, loop, startFrame);
			}
		} else {
			Debug.LogWarning("could not find animation: " + name);
		}
	}
		

	/// <summary>
	/// Unlike Play, an unknown name is ignored without a warning. startFrame must be a valid index
	/// into Frames.
	/// </summary>
	public void ForcePlay(string name, Boolean loop = true, int startFrame = 0) {
		Animation animation = GetAnimation(name);

		if(animation != null) {
			Loop = loop;
			CurrentAnimation = animation;
			Playing = true;
			CurrentFrame = startFrame;
			AssignSprite(animation.Frames[CurrentFrame]);

			this.StopAllCoroutines();
			this.StartCoroutine(PlayAnimation(CurrentAnimation));
		}
	}


	/// <summary>
	/// Continues at the current frame when the current animation's name is in otherNames; otherwise
	/// starts at wantFrame. The last Play is skipped once name is already current.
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
		foreach(Animation animation in Animations) {
			if(animation.Name == name) {
				return animation;
			}
		}

		return null;
	}

	// co routine ///////////////////////////////////////////
	IEnumerator PlayAnimation(Animation animation) {
		float timer = 0;
		float delay = 1 / animation.FPS;

		while(Loop || CurrentFrame < animation.Frames.Length - 1) {
			while(timer < delay) {
				timer += Time.deltaTime;
				yield return 0.01f;
			}

			// Time left over after a long frame can advance several frames at once. For example,
			// at FPS 4 a timer of 0.6 s steps twice and keeps 0.1 s.
			while(timer >= delay) {
				timer -= delay;
				NextFrame(animation);
			}

			AssignSprite(animation.Frames[CurrentFrame]);
		}

		CurrentAnimation = null;
	}

	void NextFrame(Animation animation) {
		CurrentFrame++;

		if(CurrentFrame >= animation.Frames.Length) {
			if(Loop) {
				CurrentFrame = 0;
			} else {
				CurrentFrame = animation.Frames.Length - 1;
			}
		}
	}

	protected virtual void AssignSprite(Sprite sprite) {
		Image.sprite = sprite;
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero, so a zero or positive x scale reads as facing right (1), and
	/// a negative scale gives -1.
	/// </summary>
	public int GetFacing() {
		return (int) Mathf.Sign(transform.localScale.x);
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
}
