/*
 * Previews one player custom item on the character animator: every slot is first reset to the item
 * the user wears for that type, then the previewed item is applied over its slot and the idle
 * animation restarts. The isInEventStore flag picks the red or grey background, and Update spins
 * RotateBg by half a degree each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
	public class PlayerCustomDetailPanelView : BasePanelView
	{
		public Text TitleText;
		public Text NameText;
		public Image RotateBg;

		private const string IdleAnimationName = "idle";
		public ImageCharaterAnimator Animator;

		public Image ImageRedBg;
		public Image ImageGreyBg;

		public Trader Trader { get; set; }

		public void Init(PlayerCustom playerCustom,bool isInEventStore=true)
		{
			NameText.text = UserService.GetTranslatedNewMessage(playerCustom.ItemName);
			TitleText.text = UserService.GetTranslatedNewMessage(playerCustom.TypeKey);
			UpdateTranslateText();

			// Resetting before wearing the preview means only the previewed item's slot differs
			// from the saved outfit.
			ResetCharacterToSavedCloth();

			WearPlayerCustom(playerCustom.PlayerCustomId);

			// Set after the wear steps so the previewed item's type, not a worn fire item, decides
			// whether the background layer shows.
			Animator.BgSprite.gameObject.SetActive(playerCustom.Type == "Fire");

			UpdateTranslateText();

			ImageRedBg.gameObject.SetActive(isInEventStore);
			ImageGreyBg.gameObject.SetActive(!isInEventStore);
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}

		public override void Close(bool transition = true)
		{
			base.Close(transition);
		}

		private void ResetCharacterToSavedCloth()
		{
			foreach (var type in PlayerCustomType.PlayerCustomTypeArr)
			{
				var newPlayerCustomId = UserService.GetWearedPlayerCustomIdByType(type);
				// Passing false avoids restarting idle for every slot; it is played once after the
				// loop.
				WearPlayerCustom(newPlayerCustomId, false);
			}

			Animator.Play(IdleAnimationName, true, 0);
		}

		private void WearPlayerCustom(int playerCustomId, bool play = true)
		{
			var spriteStrArr = UserService.GetPlayerCustomAnimationSpriteName(playerCustomId, IdleAnimationName, true);

			var userPlayerCustom = UserService.GetUserPlayerCustom(playerCustomId);

			// When the user has no record for the id, nothing is assigned and the slot keeps its
			// previous sprites.
			if (userPlayerCustom != null)
			{
				AssignCharacterAnimation(userPlayerCustom.PlayerCustom.Type, spriteStrArr, play);
			}
		}

		private void AssignCharacterAnimation(string type, string[] spriteStrArr, bool play = true)
		{
			var animationInfo = Animator.GetAnimationInfo(IdleAnimationName);

			// With no sprite names, only an accessory slot is cleared and hidden; other types keep
			// what they had.
			if (spriteStrArr == null)
			{
				if (type == "Accessory")
				{
					Animator.AccessorySprite.gameObject.SetActive(false);
					animationInfo.AssignSprite("body", "accessory", null);
				}
				return;
			}

			var spriteArr = new Sprite[spriteStrArr.Length];

			for (var i = 0; i < spriteStrArr.Length; i++)
			{
				spriteArr[i] = ViewManager.MapAtlas.GetSprite(spriteStrArr[i]);
			}

			// Accessory, head and body sprites go into the body group and fire sprites into the bg
			// group; any other type assigns nothing but still refreshes and may replay.
			if (type == "Accessory")
			{
				Animator.AccessorySprite.gameObject.SetActive(true);
				animationInfo.AssignSprite("body", "accessory", spriteArr);
			}
			else if (type == "Head")
			{
				Animator.HeadSprite.gameObject.SetActive(true);
				animationInfo.AssignSprite("body", "head", spriteArr);
			}
			else if (type == "Body")
			{
				Animator.BodySprite.gameObject.SetActive(true);
				animationInfo.AssignSprite("body", "body", spriteArr);
			}
			else if (type == "Fire")
			{
				Animator.BgSprite.gameObject.SetActive(true);
				animationInfo.AssignSprite("bg", "bg", spriteArr);
			}

			Animator.UpdateSprite();
			if (play)
			{
				Animator.Play(IdleAnimationName, true, 0);
			}
		}

		public void Update()
		{
			RotateBg.transform.localEulerAngles = new Vector3(0, 0, RotateBg.transform.localEulerAngles.z + 0.5f);
		}
	}
}
