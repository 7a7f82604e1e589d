using System.Collections.Generic;
using UnityEngine;

namespace TTB.Views
{
	/// <summary>
	/// The office's characters and the spots they use: the player, one trader per desk and the
	/// visitors (investor, police, recommended trader, decoration trader). Init gives each view
	/// its paths between the spots and binds it to the current world map's user objects;
	/// OnWorldMapChanged binds the world-dependent ones again. The Render animators are the single
	/// characters that panels show (through a render camera).
	/// </summary>
	public class CharacterListView : BaseView
	{
		private const string AnimationKneeFailStr = "KneeFail";

		private static readonly Vector3 FaceLeft = Vector3.zero;
		private static readonly Vector3 FaceRight = new Vector3(0, 180, 0);

		[Header("Characters")]
		public PlayerView PlayerView;
		/// <summary>
		/// One view per desk: the first for trader spot 1, at the first of TraderSeatSpotList.
		/// </summary>
		public List<TraderView> TraderViewList = new List<TraderView>();
		public InvestorView InvestorView;
		public PoliceView PoliceView;
		public RecommendTraderView RecommendTraderView;
		public DecorationTraderView DecorationTraderView;

		// The player's desk, and where the player kneels after a failed investor visit.
		[Header("Spots")]
		public IsoSpot PlayerSpot;
		public IsoSpot PlayerDisabledSpot;
		// Where a trader stands to recommend a buy or a sell, in front of the player's desk, and
		// where it steps aside to while an investor visits.
		public IsoSpot BuySpot;
		public IsoSpot SellSpot;
		public IsoSpot PushedBuySpot;
		public IsoSpot PushedSellSpot;
		/// <summary>
		/// The traders' seats, desk 1 first: one for each of TraderViewList.
		/// </summary>
		public List<IsoSpot> TraderSeatSpotList = new List<IsoSpot>();
		// Inside the office door, which every visitor passes, and outside it, out of sight, where
		// visitors wait while away.
		public IsoSpot DoorSpot;
		public IsoSpot OutsideSpot;
		/// <summary>
		/// Where the investor stands during its visit; arriving there pushes the recommending
		/// traders aside, leaving it lets them back.
		/// </summary>
		public IsoSpot InvestorSpot;
		/// <summary>
		/// Where the police waits before a raid.
		/// </summary>
		public IsoSpot PoliceStandbySpot;
		/// <summary>
		/// Where the police stands during a raid; arriving there turns down the pending buy
		/// recommendation.
		/// </summary>
		public IsoSpot PoliceSpot;
		public IsoSpot RecommendTraderSpot;
		public IsoSpot DecorationTraderSpot;

		[Header("Render")]
		public CharacterAnimator RenderTrader;
		public CharacterAnimator RenderInvestor;
		public CharacterAnimator RenderPolice;

		/// <summary>
		/// The paths go in first: the views' Init plays their current action at once, which reads
		/// them.
		/// </summary>
		public void Init()
		{
			AssignPlayerPath();
			for(int i = 0; i < TraderViewList.Count; i++)
			{
				AssignTraderPath(TraderViewList[i], TraderSeatSpotList[i], i + 1);
			}
			AssignInvestorPath();
			AssignPolicePath();
			AssignVisitorPath(RecommendTraderView, RecommendTraderSpot);
			AssignVisitorPath(DecorationTraderView, DecorationTraderSpot);

			PlayerView.Init(UserService.UserPlayer);
			InvestorView.Init(UserService.CurrentUserInvestor, InvestorSpot);
			InitWorldMapCharacters();
		}

		/// <summary>
		/// The player and the investor stay (UserService changes the visiting investor itself);
		/// the others stop what they were doing and follow the new map's objects.
		/// </summary>
		public void OnWorldMapChanged()
		{
			foreach(var traderView in TraderViewList)
			{
				traderView.StopAllCoroutines();
				traderView.RemoveBuffEffect();
			}
			foreach(CharacterView visitorView in new CharacterView[] { PoliceView, RecommendTraderView, DecorationTraderView })
			{
				visitorView.StopAllCoroutines();
				visitorView.ClearDisposables();
			}

			PlayerView.OnChangeMap();
			InitWorldMapCharacters();
		}

		private void InitWorldMapCharacters()
		{
			for(int i = 0; i < TraderViewList.Count; i++)
			{
				var userTraderSpot = UserService.GetUserTraderSpot(i + 1);
				if(userTraderSpot != null)
				{
					TraderViewList[i].Init(userTraderSpot, TraderSeatSpotList[i]);
				}
				else
				{
					TraderViewList[i].gameObject.SetActive(false);
				}
			}

			var userPolice = UserService.GetUserPolice();
			PoliceView.gameObject.SetActive(userPolice != null);
			if(userPolice != null)
			{
				PoliceView.Init(userPolice, PoliceSpot);
			}

			var userRecommendTrader = UserService.GetUserRecommendTrader();
			RecommendTraderView.gameObject.SetActive(userRecommendTrader != null);
			if(userRecommendTrader != null)
			{
				RecommendTraderView.Init(userRecommendTrader);
			}

			var userDecorationTrader = UserService.GetUserDecorationTrader();
			DecorationTraderView.gameObject.SetActive(userDecorationTrader != null);
			if(userDecorationTrader != null)
			{
				DecorationTraderView.Init(userDecorationTrader);
			}

			ViewManager.IsoSortingManager.UpdateIsoObjectList();
			ViewManager.IsoSortingManager.TopoSort();
		}

		#region Paths
		// The first step of a path is where the character already stands, so its walk there is
		// empty. Visitors appear at the door and vanish outside (teleport steps).

		private void AssignPlayerPath()
		{
			PlayerView.AssignCharacterPath(CharacterPathType.DisableTransition, new List<CharacterPathObject> {
				new CharacterPathObject(PlayerSpot, CharacterView.TAG_STAND_WALK, FaceLeft),
				new CharacterPathObject(PlayerDisabledSpot, AnimationKneeFailStr, FaceLeft)
			});
			PlayerView.AssignCharacterPath(CharacterPathType.DisableReturn, new List<CharacterPathObject> {
				new CharacterPathObject(PlayerDisabledSpot, CharacterView.TAG_STAND_WALK_BACK, FaceLeft),
				new CharacterPathObject(PlayerSpot, CharacterView.TAG_SIT_WORK, FaceLeft)
			});
		}

		/// <summary>
		/// A trader goes from its seat to the buy or sell spot and back, steps aside from there and
		/// back, and leaves from its seat for jail. The ends of the recommend paths match what
		/// TraderView.AssignPushedSpot sets.
		/// </summary>
		private void AssignTraderPath(TraderView traderView, IsoSpot seat, int spot)
		{
			// As TraderView seats them: odd spots face right at work, even ones show their back.
			string sitAnimation = spot % 2 == 1 ? CharacterView.TAG_SIT_WORK : CharacterView.TAG_SIT_WORK_BACK;
			Vector3 seatFacing = spot % 2 == 1 ? FaceRight : FaceLeft;

			traderView.AssignCharacterPath(CharacterPathType.BuyRecommend, Path(seat, BuySpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			traderView.AssignCharacterPath(CharacterPathType.BuyReturn, ReturnPath(BuySpot, seat, sitAnimation, seatFacing));
			traderView.AssignCharacterPath(CharacterPathType.SellRecommend, Path(seat, SellSpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			traderView.AssignCharacterPath(CharacterPathType.SellReturn, ReturnPath(SellSpot, seat, sitAnimation, seatFacing));
			traderView.AssignCharacterPath(CharacterPathType.PushedBuy, ReturnPath(BuySpot, PushedBuySpot, CharacterView.AnimationStandIdleStr, FaceRight));
			traderView.AssignCharacterPath(CharacterPathType.PushedBuyReturn, Path(PushedBuySpot, BuySpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			traderView.AssignCharacterPath(CharacterPathType.PushedSell, ReturnPath(SellSpot, PushedSellSpot, CharacterView.AnimationStandIdleStr, FaceLeft));
			traderView.AssignCharacterPath(CharacterPathType.PushedSellReturn, Path(PushedSellSpot, SellSpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			traderView.AssignCharacterPath(CharacterPathType.LeaveTransition, new List<CharacterPathObject> {
				new CharacterPathObject(seat, CharacterView.TAG_STAND_WALK_FAIL, FaceLeft),
				new CharacterPathObject(DoorSpot, CharacterView.TAG_STAND_WALK_FAIL, FaceLeft),
				new CharacterPathObject(OutsideSpot, CharacterView.AnimationStandIdleBackStr, FaceRight, true)
			});
		}

		private void AssignInvestorPath()
		{
			InvestorView.AssignCharacterPath(CharacterPathType.ComeTransition, ComePath(InvestorSpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			InvestorView.AssignCharacterPath(CharacterPathType.LeaveTransition, LeavePath(InvestorSpot));
		}

		/// <summary>
		/// The police comes to standby and goes, or goes on from standby to raid; it leaves the
		/// raid alone or taking the trader along.
		/// </summary>
		private void AssignPolicePath()
		{
			PoliceView.AssignCharacterPath(CharacterPathType.StandbyComeTransition, ComePath(PoliceStandbySpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			PoliceView.AssignCharacterPath(CharacterPathType.StandbyLeaveTransition, LeavePath(PoliceStandbySpot));
			PoliceView.AssignCharacterPath(CharacterPathType.ComeTransition, Path(PoliceStandbySpot, PoliceSpot, CharacterView.AnimationStandIdleBackStr, FaceRight));
			PoliceView.AssignCharacterPath(CharacterPathType.LeaveTransition, LeavePath(PoliceSpot));
			PoliceView.AssignCharacterPath(CharacterPathType.LeaveWithTraderTransition, LeavePath(PoliceSpot));
		}

		/// <summary>
		/// A visitor that comes to its spot and stands there facing the office.
		/// </summary>
		private void AssignVisitorPath(CharacterView visitorView, IsoSpot visitorSpot)
		{
			visitorView.AssignCharacterPath(CharacterPathType.ComeTransition, ComePath(visitorSpot, CharacterView.AnimationStandIdleStr, FaceLeft));
			visitorView.AssignCharacterPath(CharacterPathType.LeaveTransition, LeavePath(visitorSpot));
		}

		/// <summary>
		/// Walking up (back view) from one spot to another, ending in the given pose.
		/// </summary>
		private static List<CharacterPathObject> Path(IsoSpot from, IsoSpot to, string endAnimation, Vector3 endFacing)
		{
			return new List<CharacterPathObject> {
				new CharacterPathObject(from, CharacterView.TAG_STAND_WALK_BACK, FaceRight),
				new CharacterPathObject(to, endAnimation, endFacing)
			};
		}

		/// <summary>
		/// Walking down (front view) from one spot to another, ending in the given pose.
		/// </summary>
		private static List<CharacterPathObject> ReturnPath(IsoSpot from, IsoSpot to, string endAnimation, Vector3 endFacing)
		{
			return new List<CharacterPathObject> {
				new CharacterPathObject(from, CharacterView.TAG_STAND_WALK, FaceLeft),
				new CharacterPathObject(to, endAnimation, endFacing)
			};
		}

		/// <summary>
		/// From outside, in at the door, up to the spot. Outside is also where a visitor waits.
		/// </summary>
		private List<CharacterPathObject> ComePath(IsoSpot to, string endAnimation, Vector3 endFacing)
		{
			return new List<CharacterPathObject> {
				new CharacterPathObject(OutsideSpot, CharacterView.TAG_STAND_WALK_BACK, FaceRight),
				new CharacterPathObject(DoorSpot, CharacterView.TAG_STAND_WALK_BACK, FaceRight, true),
				new CharacterPathObject(to, endAnimation, endFacing)
			};
		}

		/// <summary>
		/// From the spot down to the door, then out of sight, waiting as ComePath starts.
		/// </summary>
		private List<CharacterPathObject> LeavePath(IsoSpot from)
		{
			return new List<CharacterPathObject> {
				new CharacterPathObject(from, CharacterView.TAG_STAND_WALK, FaceLeft),
				new CharacterPathObject(DoorSpot, CharacterView.TAG_STAND_WALK, FaceLeft),
				new CharacterPathObject(OutsideSpot, CharacterView.AnimationStandIdleBackStr, FaceRight, true)
			};
		}
		#endregion

		#region Render
		/// <summary>
		/// Shows the trader in the panels' character picture (facing zero: to the left).
		/// </summary>
		public void ShowRenderTrader(int traderId, string body, string animationName, Vector3 facing = default(Vector3))
		{
			ShowRender(RenderTrader, traderId, body, animationName, facing);
		}

		public void ShowRenderInvestor(string animationName, Vector3 facing, int investorId)
		{
			ShowRender(RenderInvestor, investorId, string.Empty, animationName, facing);
		}

		/// <summary>
		/// Shows the current map's police officer, as PoliceView draws it.
		/// </summary>
		public void ShowRenderPolice()
		{
			ShowRender(RenderPolice, UserService.GetUserPolice().UserPoliceId, string.Empty, CharacterView.AnimationStandIdleStr, Vector3.zero);
		}

		/// <summary>
		/// Only one render character is shown at a time.
		/// </summary>
		private void ShowRender(CharacterAnimator shown, int characterId, string body, string animationName, Vector3 facing)
		{
			foreach(var animator in new CharacterAnimator[] { RenderTrader, RenderInvestor, RenderPolice })
			{
				animator.gameObject.SetActive(animator == shown);
			}
			shown.AssignCharacter(characterId, body);
			shown.transform.localEulerAngles = facing;
			shown.Play(animationName, true);
		}
		#endregion
	}
}
