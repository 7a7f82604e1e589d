namespace TTB.Business
{
    /// <summary>
    /// A row of player_custom as PlayerCustomDao maps it.
    /// </summary>
    public class PlayerCustom
    {
        public int PlayerCustomId { get; set; }
        public int Sequence { get; set; }
        public string Gender { get; set; }
        public string Type { get; set; }
        public int SkillId { get; set; }
        public float SkillAmount { get; set; }
        public int SkillRank { get; set; }
        public string UnlockType { get; set; }
        public string UnlockValue { get; set; }
        public string ImageName { get; set; }

        /// <summary>
        /// The skill of SkillId, or null; UserService sets it at load.
        /// </summary>
        public Skill PlayerCustomSkill { get; set; }

        /// <summary>
        /// Any gender other than "Female" (e.g. one for both) fits a male player.
        /// </summary>
        public bool ForMale()
        {
            return Gender != "Female";
        }

        /// <summary>
        /// Any gender other than "Male" fits a female player.
        /// </summary>
        public bool ForFemale()
        {
            return Gender != "Male";
        }

        /// <summary>
        /// Unlocked by a goal ("Max Coin", "Achievement") and then claimed, not bought.
        /// </summary>
        public bool IsClaimCustom()
        {
            return UnlockType == "Max Coin" || UnlockType == "Achievement";
        }

        /// <summary>
        /// UnlockValue as a number (a price or a max coin), or 0 when it is not one (an
        /// achievement key such as "Seller_1").
        /// </summary>
        public int GetIntUnlockValue()
        {
            int value;
            return int.TryParse(UnlockValue, out value) ? value : 0;
        }

        /// <summary>
        /// The sprite that shows the item on its own: the front frame of its slot's animation.
        /// </summary>
        public string GetDisplaySpriteName()
        {
            switch (Type)
            {
                case PlayerCustomType.Head:
                    return ImageName + "_head_front_3";
                case PlayerCustomType.Body:
                    return ImageName + "_stand_body_front_3";
                case PlayerCustomType.Accessory:
                    return ImageName + "_accessory_front_3";
                case PlayerCustomType.Fire:
                    return ImageName + "_1";
                default:
                    return ImageName;
            }
        }

        public string ItemName
        {
            get { return string.Format("PlayerCustomName{0}", PlayerCustomId); }
        }

        public string TypeKey
        {
            get { return string.Format("UI_PlayerCustom_{0}", Type); }
        }
    }
}
