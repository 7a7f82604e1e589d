/*
 * Holds one world map's settings and builds text keys and sprite names from them. The numeric
 * world ids are constants, the plain properties are set from outside, and each derived key or
 * sprite name is built from WorldMapId or Location on first read and cached in a private field.
 * Because of that cache, changing WorldMapId or Location after a key has been read does not change
 * that key. Difficulty is stored as a string and compared with the WorldMapDifficulty constants.
 */
namespace TTB.Business
{
    public class WorldMap
    {
        public const int All = 0;
        public const int US = 1;
        public const int Japan = 2;
        public const int Spooky = 3;
        public const int Egypt = 4;
        public const int England = 5;
        /// <summary>
        /// MaxWorld is one more than the highest world id here, England (5).
        /// </summary>
        public const int MaxWorld = 6;
        public const int UnlockWorldKeyAmount = 1;

        /// <summary>
        /// Each field is null until its getter first runs, then keeps the built string for later
        /// reads.
        /// </summary>
        private string _locationKey;
        private string _infoInvestorDialogKey;
        private string _infoFeatureTitleKey;
        private string _infoFeatureDescriptionKey;
        private string _coinIconSpriteName;
        private string _learningSpriteName;
        private string _worldIconSpriteName;

        public WorldMap()
        {

        }

        public int WorldMapId { get; set; }
        public int Sequence { get; set; }
        public string Location { get; set; }
        public string LocationName
        {
            get
            { 
                if (_locationKey == null)
                {
                    // For example, WorldMapId 3 gives "LocationName3".
                    _locationKey = string.Format("LocationName{0}", WorldMapId);
                }
                return _locationKey;
            }
        }
        public int UnlockByWorldMapIdCurrency { get; set; }
        public string UnlockCurrency { get; set; }
        public string UnlockRequirement { get; set; }
        public long UnlockAmount { get; set; }
        public long GainKeyTarget  { get; set; }
        public string IconName  { get; set; }
        public string Difficulty  { get; set; }
        public long MinGemInvestmentCap  { get; set; }
        public long MaxGemInvestmentCap  { get; set; }
        public long MinTraderInvestmentCap  { get; set; }
        public long MaxTraderInvestmentCap  { get; set; }
        public int InitialTraderId  { get; set; }
        public bool Default  { get; set; }
        public bool IsHidden  { get; set; }

        public string InfoInvestorDialog
        {
            get
            {
                if (_infoInvestorDialogKey == null)
                {
                    // The key is spelled "InfoInvestorDialogue", which differs from the property
                    // name "InfoInvestorDialog".
                    _infoInvestorDialogKey = string.Format("InfoInvestorDialogue{0}", WorldMapId);
                }
                return _infoInvestorDialogKey;
            }
        }

        public string InfoFeatureTitle
        {
            get
            {
                if (_infoFeatureTitleKey == null)
                {
                    _infoFeatureTitleKey = string.Format("InfoFeatureTitle{0}", WorldMapId);
                }
                return _infoFeatureTitleKey;
            }
        }

        public string InfoFeatureDescription
        {
            get
            {
                if (_infoFeatureDescriptionKey == null)
                {
                    _infoFeatureDescriptionKey = string.Format("InfoFeatureDescription{0}", WorldMapId);
                }
                return _infoFeatureDescriptionKey;
            }
        }

        public bool IsUS()
        {
            // This is an exact, case-sensitive match, so "us" or a null Location counts as not US.
            return Location == "US";
        }

        public bool IsEasy()
        {
            // This compares string values, so a null or unlisted Difficulty makes IsEasy, IsMedium
            // and IsHard all false.
            return Difficulty == WorldMapDifficulty.Easy;
        }

        public bool IsMedium()
        {
            return Difficulty == WorldMapDifficulty.Medium;
        }

        public bool IsHard()
        {
            return Difficulty == WorldMapDifficulty.Hard;
        }

        /// <summary>
        /// Only US, Japan and Spooky have flags, and All, Egypt, England or any other id gets an
        /// empty string.
        /// </summary>
        public static string GetFlagSpriteName(int worldMapId)
        {
            switch (worldMapId)
            {
                case WorldMap.US:
                    return "flag_usa";
                case WorldMap.Japan:
                    return "flag_japan";
                case WorldMap.Spooky:
                    return "flag_spooky";
            }

            return string.Empty;
        }

        public string CoinIconSpriteName
        {
            get
            {
                if (_coinIconSpriteName == null)
                {
                    string result = "icon_coin";

                    // The US coin icon is plain "icon_coin", while another Location such as
                    // "Japan" gives "icon_coin_japan". Location must be set before the first read,
                    // because a null Location is not "US" and reaches ToLower.
                    if (!IsUS())
                    {
                        result = string.Format("{0}_{1}", result, Location.ToLower());
                    }

                    _coinIconSpriteName = result;
                }
                return _coinIconSpriteName;
            }
        }

        public string LearningIconSpriteName
        {
            get
            {
                if (_learningSpriteName == null)
                {
                    string result = "icon_learning";
                    
                    // This follows the same rule as the coin icon, so "Japan" gives
                    // "icon_learning_japan".
                    if (!IsUS())
                    {
                        result = string.Format("{0}_{1}", result, Location.ToLower());
                    }
                    
                    _learningSpriteName = result;
                }
                return _learningSpriteName;
            }
        }

        public string WorldIconSpriteName
        {
            get
            {
                if (_worldIconSpriteName == null)
                {
                    // Unlike the coin and learning icons, US also gets a suffix here, so Location
                    // "US" gives "icon_us".
                    _worldIconSpriteName = string.Format("icon_{0}", Location.ToLower());
                }
                return _worldIconSpriteName;
            }
        }
    }

    public class WorldMapUnlockType
    {
        public const string Locked = "Locked";
        public const string Coin = "Coin";
    }

    /// <summary>
    /// These values must match the Difficulty strings exactly for the IsEasy, IsMedium and IsHard
    /// checks to succeed.
    /// </summary>
    public class WorldMapDifficulty
    {
        public const string Easy = "Easy";
        public const string Medium = "Medium";
        public const string Hard = "Hard";
    }
}
