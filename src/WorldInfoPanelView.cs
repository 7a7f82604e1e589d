/*
 * Info panel for one world map entry. Init finds the world's info investor, looks up its head and
 * body frame names in the map atlas and swaps those sprites into the idle animation before playing
 * it. It then fills the dialog, flag, name, difficulty icons, preview image, key state, reach
 * target and feature texts from the world's data. The close button stops the investor animation
 * before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TTB.Business;

public class WorldInfoPanelView : TTB.Views.BasePanelView
{
	/// <summary>
	/// Translation key whose [AMOUNT] placeholder receives the shortened key target.
	/// </summary>
	private const string ReachStr = "UI_WorldInfo_ReachAsset";

	public ImageCharaterAnimator InvestorAnimation;
	public Text DialogText;
	public Image ImageFlag;

	public Text TextWorldName;
	public Image ImageDifficultyEasy;
	public Image ImageDifficultyMedium;
	public Image ImageDifficultyHard;
	public Image ImageWorldDemo;
	public Image ImageKey;
	public Image ImageTick;
	public Text TextReachTarget;
	public Text TextFeatureTitle;
	public Text TextFeatureDesc;
	
	/// <summary>
	/// Stored by Init; every value the panel shows is read from it.
	/// </summary>
	private UserWorldMap _userWorldMap;

	public void Init(UserWorldMap uwm)
	{
		_userWorldMap = uwm;
		
		var investorId = UserService.GetWorldInfoInvestorId (_userWorldMap.WorldMapId);
		string[] headArray =UserService.GetInvestorAnimationSpriteName(investorId,true);
		string[] bodyArray = UserService.GetInvestorAnimationSpriteName(investorId,false);
		
		// Sprites map one-to-one to frame names by index, so each array keeps the same length and
		// frame order as its names.
		Sprite[] headSprite = new Sprite[headArray.Length];
		for(int i = 0;i<headArray.Length;i ++)
		{
			headSprite[i] = ViewManager.MapAtlas.GetSprite(headArray[i]);
		}
		
		Sprite[] bodySprite = new Sprite[bodyArray.Length];
		for(int i=0;i<bodyArray.Length;i ++)
		{
			bodySprite[i] = ViewManager.MapAtlas.GetSprite(bodyArray[i]);
		}
		
		string animationSpritnName = "idle";
		var animationInfo = InvestorAnimation.GetAnimationInfo (animationSpritnName);
		// Within the idle clip, head frames go to the head part and body frames to the body part
		// of the body track. UpdateSprite then applies them before Play.
		animationInfo.AssignSprite("body","head",headSprite);
		animationInfo.AssignSprite("body","body",bodySprite);
		
		InvestorAnimation.UpdateSprite();
		
		InvestorAnimation.Play ("idle");
		
		DialogText.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoInvestorDialog);
		
		ImageFlag.sprite = ViewManager.UIAtlas.GetSprite(_userWorldMap.WorldMap.WorldIconSpriteName);
		
		TextWorldName.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.LocationName);
		
		// Each difficulty icon's visibility follows its own check on the world map.
		ImageDifficultyEasy.gameObject.SetActive (_userWorldMap.WorldMap.IsEasy());
		ImageDifficultyMedium.gameObject.SetActive (_userWorldMap.WorldMap.IsMedium());
		ImageDifficultyHard.gameObject.SetActive (_userWorldMap.WorldMap.IsHard());
		
		// The preview sprite name uses the lowercased location, so Location London gives
		// panel_world_info_london.
		string spriteName = string.Format("panel_world_info_{0}", _userWorldMap.WorldMap.Location.ToLower());
		
		ImageWorldDemo.sprite = ViewManager.UIAtlas.GetSprite (spriteName);
		
		// The key and tick icons both show only once the world's key has been earned.
		ImageKey.gameObject.SetActive (_userWorldMap.IsKeyEarned);
		ImageTick.gameObject.SetActive (_userWorldMap.IsKeyEarned);
		
		var reachTarget = UserService.GetTranslatedNewMessage(ReachStr);
		reachTarget = reachTarget.Replace ("[AMOUNT]", Converters.ShortenNumberText (_userWorldMap.WorldMap.GainKeyTarget));
		TextReachTarget.text = reachTarget;
		
		TextFeatureTitle.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoFeatureTitle);
		TextFeatureDesc.text = UserService.GetTranslatedNewMessage(_userWorldMap.WorldMap.InfoFeatureDescription);

		UpdateTranslateText ();
	}

	public void BtnCloseClick()
	{
		InvestorAnimation.Stop ();
		Close ();
	}

	public override void Close(bool transition = true)
	{
		base.Close (transition);
	}
}
