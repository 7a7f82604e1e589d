/*
 * Places the user's chosen office furniture and decorations into the scene and keeps them in step
 * with the user's data. Init indexes the children of the object tagged "DecorationContainer",
 * draws every decoration type, subscribes to changes and then refreshes the isometric sorting
 * list. That order matters because AssignDecoration reads the slots and lists that
 * ReferenceDecorationObject fills. Desks, computers, chairs and the boss desk and chair swap
 * sprites from the map atlas, and the per-spot ones are shown only where the matching trader spot
 * is shown. The other types replace their slot's children with a fresh prefab instance, and the
 * fortune spot instance also anchors the reward effects.
 */
using System;
using Melsatra;
using TTB.Business;
using TTB.Managers;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace TTB.Views
{
	/// <summary>
	/// One scene anchor. Prefab-based slots use only Transform, while sprite-based spots use
	/// DecorationImage and Spot.
	/// </summary>
	public class DecorationObject
	{
		public Transform Transform;
		public SpriteRenderer DecorationImage;
		/// <summary>
		/// Parsed from the text after the last underscore in the child's name. It keys
		/// GetUserTraderSpot, and its parity picks the front or back sprite.
		/// </summary>
		public int Spot;
	}

	public class DecorationListView : BaseView
	{
		/// <summary>
		/// Resolved through SC on first access and then cached.
		/// </summary>
		private IsoSortingManager _IsoSortingManager;
		public IsoSortingManager IsoSortingManager
		{
			get
			{
				if(_IsoSortingManager == null)
				{
					_IsoSortingManager = SC.Resolve<IsoSortingManager>();
				}
				return _IsoSortingManager;
			}
		}

		public DecorationObject Entertainment;
		public DecorationObject DecorationPiece;
		public DecorationObject WallPiece;
		public DecorationObject OfficePiece;
		public DecorationObject OfficeCompanion;

		public DecorationObject FortuneSpot;
		public DecorationObject Mat;
		public DecorationObject BossChair;
		public DecorationObject BossDesk;
		public DecorationObject BossFailSpot;
		public DecorationObject Background;

		public List<DecorationObject> DeskList = new List<DecorationObject>();
		public List<DecorationObject> ComputerList = new List<DecorationObject>();
		public List<DecorationObject> ChairList = new List<DecorationObject>();
		public List<DecorationObject> ChairArmList = new List<DecorationObject>();

		/// <summary>
		/// The live fortune spot instance, set only when its prefab loads; the effect handlers do
		/// nothing while it is null. Unity's overloaded == also treats a destroyed instance as
		/// null.
		/// </summary>
		private Transform _fortuneSpotTransform;

		public void Init()
		{
			ReferenceDecorationObject();
			AssignAllDecoration();
			Subscribe();
			// Run last, so the sorting list includes the prefab instances that AssignAllDecoration
			// just created.
			IsoSortingManager.UpdateIsoObjectList();
		}

		public void Subscribe()
		{
			//DecorationType
			foreach(UserDecorationType userDecorationType in UserService.GetUserDecorationTypeList())
			{
				// Each closure captures its own local copy of the item, and the same item is
				// passed to the handler as its object argument.
				UserDecorationType udt = userDecorationType;
				AddDisposable(udt.Subscribe(() => udt.DecorationId, OnDecorationIdChanged, udt));

				// Only the "Fortune Spot" type gets the reward-trigger subscriptions.
				if(userDecorationType.DecorationType != "" &&
				   userDecorationType.DecorationType == "Fortune Spot")
				{
					AddDisposable(udt.Subscribe(() => udt.TriggerEarnCoin, OnTriggerEarnCoinChanged, udt));
					AddDisposable(udt.Subscribe(() => udt.TriggerEarnLearning, OnTriggerEarnLearningChanged, udt));
				
					AddDisposable(udt.Subscribe(() => udt.TriggerPopGem, OnTriggerPopGemChanged, udt));
					AddDisposable(udt.Subscribe(() => udt.TriggerPopToken, OnTriggerPopTokenChanged, udt));
				}
			}

			foreach(UserTraderSpot userTraderSpot in UserService.GetUserTraderSpotList())
			{
				UserTraderSpot uts = userTraderSpot;
				// A trader spot's Show flag decides whether desk, computer and chair sprites
				// appear, so a change redraws those three types.
				AddDisposable(uts.Subscribe(() => uts.Show, OnShowChanged));
			}
		}

		/// <summary>
		/// Old subscriptions are dropped before resubscribing so handlers are not attached twice.
		/// ReferenceDecorationObject is not rerun, so the same scene slots are reused for the new
		/// data.
		/// </summary>
		public void OnWorldMapChanged()
		{
			ClearDisposables();
			Subscribe();
			AssignAllDecoration();
			OnShowChanged();
			IsoSortingManager.UpdateIsoObjectList();
			IsoSortingManager.TopoSort();
		}

		/// <summary>
		/// A non-UserDecorationType argument becomes null, and AssignDecoration then throws when it
		/// reads DecorationType.
		/// </summary>
		public void OnDecorationIdChanged(object userDecorationType)
		{
			AssignDecoration(userDecorationType as UserDecorationType);
			IsoSortingManager.UpdateIsoObjectList();
			IsoSortingManager.TopoSort();
		}

		public void OnTriggerEarnCoinChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform != null)
			{
				EffectManager.EarnCoinEffect(_fortuneSpotTransform.position);
			}
		}

		public void OnTriggerEarnLearningChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform != null)
			{
				EffectManager.EarnLearningEffect(_fortuneSpotTransform.position);
			}
		}

		public void OnTriggerPopGemChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform == null) return;
			// The trigger value is the amount to award; zero or less plays no effect and awards
			// nothing.
			int gemAmount = (userDecorationType as UserDecorationType).TriggerPopGem;
			if(gemAmount > 0)
			{
				// The credit is passed to the effect as a callback, so UserService.EarnGem runs
				// only when EffectManager invokes it.
				EffectManager.PopGemEffect(_fortuneSpotTransform.position, gemAmount, delegate() {
					UserService.EarnGem(gemAmount);
				});
			}
		}

		public void OnTriggerPopTokenChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform == null) return;
			int tokenAmount = (userDecorationType as UserDecorationType).TriggerPopToken;
			if(tokenAmount > 0)
			{
				// Mirrors the gem case: tokens are credited only through the callback handed to
				// PopTokenEffect.
				EffectManager.PopTokenEffect(_fortuneSpotTransform.position, tokenAmount, delegate() {
					UserService.EarnToken(tokenAmount);
				});
			}
		}

		/// <summary>
		/// Redraws the three types whose visibility follows trader spot Show. Unlike
		/// OnDecorationIdChanged, it does not call TopoSort.
		/// </summary>
		public void OnShowChanged()
		{
			ViewManager.DecorationListView.AssignDecoration(UserService.GetUserDecorationType("Desk"));
			ViewManager.DecorationListView.AssignDecoration(UserService.GetUserDecorationType("Chair"));
			ViewManager.DecorationListView.AssignDecoration(UserService.GetUserDecorationType("Computer"));
			IsoSortingManager.UpdateIsoObjectList();
		}

		public void ReferenceDecorationObject()
		{
			// The lists are cleared so repeated calls do not add entries twice. Single slots are
			// overwritten only when a matching child exists, so otherwise they keep their old
			// reference.
			DeskList.Clear();
			ComputerList.Clear();
			ChairList.Clear();
			ChairArmList.Clear();

			// If no object has this tag the result is null, and the foreach below then throws.
			GameObject DecorationContainerGameObject = GameObject.FindGameObjectWithTag("DecorationContainer");
			DecorationObject decorationObject = null;
			foreach(Transform decorationTransform in DecorationContainerGameObject.transform)
			{
				// Matches exact child names for the prefab-based slots. Desk, Computer, Chair and
				// Boss Spot are not listed here and are handled by their grandchildren below.
				switch(decorationTransform.name)
				{
					case "Entertainment":
						Entertainment = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Decoration Piece":
						DecorationPiece = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Wall Piece":
						WallPiece = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Office Piece":
						OfficePiece = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Office Companion":
						OfficeCompanion = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Fortune Spot":
						FortuneSpot = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Mat":
						Mat = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Boss Fail Spot":
						BossFailSpot = new DecorationObject(){ Transform = decorationTransform };
						break;
					case "Background":
						Background = new DecorationObject(){ Transform = decorationTransform };
						break;
				}
				
				// Grandchildren of every container child are turned into spot objects, but only
				// those under the four sprite-based names are kept.
				foreach(Transform spot in decorationTransform)
				{
					// int.Parse throws FormatException unless the last underscore-separated part
					// is an integer, so every grandchild in the container needs such a suffix. For
					// example, a child named "Desk_3" gets Spot 3.
					decorationObject = new DecorationObject(){ DecorationImage = spot.GetComponent<SpriteRenderer>(), Spot = int.Parse(spot.name.Split('_').Last()) };
					
					switch(decorationTransform.name)
					{
						case "Desk":
							DeskList.Add(decorationObject);
							break;
						case "Computer":
							ComputerList.Add(decorationObject);
							break;
						case "Chair":
							// Arm pieces go into a separate list, because they are drawn with
							// their own sprite and hidden by alpha.
							if(spot.name.Contains("Arm"))
							{
								ChairArmList.Add(decorationObject);
							}
							else
							{
								ChairList.Add(decorationObject);
							}
							break;
						case "Boss Spot":
							// A child whose name contains "Desk" becomes BossDesk, and every other
							// child overwrites BossChair, so the last one wins.
							if(spot.name.Contains("Desk"))
							{
								BossDesk = decorationObject;
							}
							else
							{
								BossChair = decorationObject;
							}
							break;
					}
				}
			}
		}

		public void AssignAllDecoration()
		{
			foreach(UserDecorationType userDecorationType in UserService.GetUserDecorationTypeList())
			{
				AssignDecoration(userDecorationType);
			}
		}

		public void AssignDecoration(UserDecorationType userDecorationType)
		{
			// This variable is reused by every case, and each branch assigns it before reading it.
			Sprite sprite = null;
			switch(userDecorationType.DecorationType)
			{
				case "Desk":
					foreach(DecorationObject decorationObject in DeskList)
					{
						// Odd spots use the image name plus "_back" and even spots use "_front".
						// For example, spot 3 with Image "X" looks up "X_back".
						if(decorationObject.Spot % 2 == 1)
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}
						if(sprite != null)
						{
							decorationObject.DecorationImage.sprite = sprite;
							// A found sprite is shown only if its trader spot's Show is true. A
							// missing decoration or a missing sprite hides the spot.
							decorationObject.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(decorationObject.Spot).Show);
						}
						else
						{
							decorationObject.DecorationImage.gameObject.SetActive(false);
						}
					}
					break;
				case "Computer":
					foreach(DecorationObject decorationObject in ComputerList)
					{
						if(decorationObject.Spot % 2 == 1)
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}
						if(sprite != null)
						{
							decorationObject.DecorationImage.sprite = sprite;
							decorationObject.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(decorationObject.Spot).Show);
		
						}
						else
						{
							decorationObject.DecorationImage.gameObject.SetActive(false);
						}
					}
					break;
				case "Entertainment":
					// The previous instance is destroyed first. Object.Destroy takes effect at the
					// end of the frame, so old and new instances exist together briefly.
					foreach(Transform child in Entertainment.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						// Loads "Decorations/" plus the prefab name from Resources. If that name
						// has no prefab, the slot stays empty.
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							// Setting transform.parent keeps the instance's world position rather
							// than placing it relative to the slot.
							nullActor.transform.parent = Entertainment.Transform;
						}	
					}
					break;
				case "Decoration Piece":
					foreach(Transform child in DecorationPiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = DecorationPiece.Transform;
						}	
					}
					break;
				case "Wall Piece":
					foreach(Transform child in WallPiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = WallPiece.Transform;
						}	
					}
					break;
				case "Office Piece":
					foreach(Transform child in OfficePiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = OfficePiece.Transform;
						}	
					}
					break;
				case "Office Companion":
					foreach(Transform child in OfficeCompanion.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = OfficeCompanion.Transform;
						}	
					}
					break;
				case "Chair":
					foreach(DecorationObject decorationObject in ChairList)
					{
						// The parity is the reverse of desks and computers: even chair spots take
						// "_back" and odd ones take "_front".
						if(decorationObject.Spot % 2 == 0)
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}
						if(sprite != null)
						{
							decorationObject.DecorationImage.sprite = sprite;
							decorationObject.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(decorationObject.Spot).Show);
						}
						else
						{
							decorationObject.DecorationImage.gameObject.SetActive(false);
						}
					}
					foreach(DecorationObject decorationObject in ChairArmList)
					{
						// Arms always use "_back_arm" and are hidden with zero alpha instead of
						// being deactivated, so their GameObjects stay active.
						sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back_arm");
						if(sprite != null)
						{
							decorationObject.DecorationImage.sprite = sprite;
							decorationObject.DecorationImage.color = (UserService.GetUserTraderSpot(decorationObject.Spot).Show) ? new Color(1,1,1,1) : new Color(1,1,1,0);
						}
						else
						{
							decorationObject.DecorationImage.color = new Color(1,1,1,0);
						}
					}
					break;
				case "Fortune Spot":
					foreach(Transform child in FortuneSpot.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = FortuneSpot.Transform;
							// Saves the new instance as the position for the coin, learning, gem
							// and token effects.
							_fortuneSpotTransform = nullActor.transform;
						}	
					}
					break;
				case "Mat":
					foreach(Transform child in Mat.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = Mat.Transform;
						}	
					}
					break;
				case "Boss Spot":
					// The boss desk uses the image name unchanged and the chair uses it plus
					// "_chair". Both ignore trader spot visibility.
					sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image);
					if(sprite != null)
					{
						BossDesk.DecorationImage.sprite = sprite;
						BossDesk.DecorationImage.gameObject.SetActive(true);
					}
					else
					{
						BossDesk.DecorationImage.gameObject.SetActive(false);
					}
					sprite = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_chair");
					if(sprite != null)
					{
						BossChair.DecorationImage.sprite = sprite;
						BossChair.DecorationImage.gameObject.SetActive(true);
					}
					else
					{
						BossChair.DecorationImage.gameObject.SetActive(false);
					}
					break;
				case "Boss Fail Spot":
					foreach(Transform child in BossFailSpot.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = BossFailSpot.Transform;
						}	
					}
					break;
				case "Background":
					foreach(Transform child in Background.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}
					if(userDecorationType.Decoration != null)
					{
						GameObject anyPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if(anyPrefab != null)
						{
							GameObject nullActor = (GameObject)GameObject.Instantiate(anyPrefab);
							nullActor.transform.parent = Background.Transform;
						}	
					}
					break;
			}
		}

		public Sprite GetDecorationSprite(string spriteName)
		{
			// Returns the sprite from ViewManager.MapAtlas. Callers treat a null result as "hide
			// this spot".
			return ViewManager.MapAtlas.GetSprite(spriteName);
		}
	}
}
