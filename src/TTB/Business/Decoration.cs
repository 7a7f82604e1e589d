/*
 * Models a placeable office decoration and the set of decoration slot types. Name, SellDialog and
 * DecorationTypeKey are localisation keys built on first read and then cached, so they reflect the
 * DecorationId or DecorationType set at that moment and do not update if those change later.
 * GetDisplayImageName derives the sprite name from Image and the slot type, and
 * DecorationType.GetDecorationTypeKey supplies the UI key for each slot.
 */
using UnityEngine;

namespace TTB.Business
{
    public class Decoration
    {
		/// <summary>
		/// Backing caches for the lazily built keys; null means a key has not been built yet.
		/// </summary>
		private string _nameKey;
		private string _sellDialogKey;
		private string _decorationTypeKey;

        public Decoration()
        {
        }

        public int DecorationId { get; set; }
        public int PrefabId { get; set; }
		/// <summary>
		/// Returns a key, not display text: DecorationId 12 gives DecorationName12.
		/// </summary>
		public string Name { 
			get {
				if (_nameKey == null) {
					_nameKey = string.Format ("DecorationName{0}", DecorationId);
				}
				return _nameKey;
			}
		}

        public int Sequence { get; set; }
        public string Description { get; set; }
		public string SellDialog { 
			get {
				if (_sellDialogKey == null) {
					_sellDialogKey = string.Format ("DecorationSellDialog{0}", DecorationId);
				}
				return _sellDialogKey;
			}
		}
        public string DecorationType { get; set; }
		/// <summary>
		/// GetDecorationTypeKey never returns null, so an unknown type caches string.Empty and is
		/// not looked up again.
		/// </summary>
		public string DecorationTypeKey { 
			get {
				if (_decorationTypeKey == null) {
					_decorationTypeKey = TTB.Business.DecorationType.GetDecorationTypeKey (DecorationType);
				}
				return _decorationTypeKey;
			}
		}
        public bool CanRemove { get; set; }
        public bool Default { get; set; }
        public bool TraderOnly { get; set; }

        public string Image { get; set; }
        public string Prefab { get; set; }

        public string CurrencyType { get; set; }
		public long CurrencyAmount { get; set; }

        public float MinDiscount { get; set; }
        public float MaxDiscount { get; set; }
        public string EarnCurrencyType { get; set; }
        public int EarnCurrencyAmount { get; set; }
        public int EarnCooldownTime { get; set; }
        public float DecorationTraderChance { get; set; }

        public int ThemeId { get; set; }
        public int SkillId { get; set; }
        public float SkillAmount { get; set; }
        public int SkillRank { get; set; }
        public int WorldMapId { get; set; }
        public bool NewPlayerOnly { get; set; }

        /// <summary>
        /// Desk, Computer and Chair images use a front-facing variant; for example, Image desk03
        /// gives desk03_front. A Boss Spot gives the _chair variant only when isBossChair is true,
        /// and every other type, including an unknown one, returns Image unchanged.
        /// </summary>
        public string GetDisplayImageName(bool isBossChair = false)
        {
            switch (this.DecorationType)
            {
                case TTB.Business.DecorationType.Desk:
                case TTB.Business.DecorationType.Computer:
                case TTB.Business.DecorationType.Chair:
                    return Image + "_front";
                case TTB.Business.DecorationType.BossSpot:
                    if (isBossChair)
                    {
                        return Image + "_chair";
                    }
                    else
                    {
                        return Image;
                    }
                default:
                    return Image;
            }
        }
    }

    public class DecorationType
    {
        public const string Desk = "Desk";
        public const string Computer = "Computer";
        public const string Entertainment = "Entertainment";
        /// <summary>
        /// Several type values contain spaces, such as Decoration Piece, while their UI keys drop
        /// them, so stored data must use the spaced form to match.
        /// </summary>
        public const string DecorationPiece = "Decoration Piece";
        public const string WallPiece = "Wall Piece";
        public const string OfficePiece = "Office Piece";
        public const string OfficeCompanion = "Office Companion";
        public const string Chair = "Chair";
        public const string FortuneSpot = "Fortune Spot";
        public const string Mat = "Mat";
        public const string BossSpot = "Boss Spot";
        public const string BossFailSpot = "Boss Fail Spot";
        public const string Background = "Background";

		/// <summary>
		/// Holds all thirteen type constants in declaration order, for callers that need to go
		/// through them in turn.
		/// </summary>
		public static string[] DecorationTypeArr = {
			Desk, Computer, Entertainment, DecorationPiece, WallPiece, OfficePiece, OfficeCompanion,
			Chair, FortuneSpot, Mat, BossSpot, BossFailSpot, Background};

		/// <summary>
		/// Returns string.Empty for an unknown or null type.
		/// </summary>
		public static string GetDecorationTypeKey(string type)
		{
			if (type == Desk)
			{
				return "UI_Decoration_Desk";
			}
			else if(type == Computer)
			{
				return "UI_Decoration_Computer";
			}
			else if(type == Entertainment)
			{
				return "UI_Decoration_Entertainment";
			}
			else if(type == DecorationPiece)
			{
				return "UI_Decoration_DecorationPiece";
			}
			else if(type == WallPiece)
			{
				return "UI_Decoration_WallPiece";
			}
			else if(type == OfficePiece)
			{
				return "UI_Decoration_OfficePiece";
			}
			else if(type == OfficeCompanion)
			{
				return "UI_Decoration_OfficeCompanion";
			}
			else if(type == Chair)
			{
				return "UI_Decoration_Chair";
			}
			else if(type == FortuneSpot)
			{
				return "UI_Decoration_FortuneSpot";
			}
			else if(type == Mat)
			{
				return "UI_Decoration_Mat";
			}
			else if(type == BossSpot)
			{
				return "UI_Decoration_BossSpot";
			}
			else if(type == BossFailSpot)
			{
				return "UI_Decoration_BossFailSpot";
			}
			else if(type == Background)
			{
				return "UI_Decoration_Background";
			}

			return string.Empty;
		}
    }
}
