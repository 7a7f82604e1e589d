namespace TTB.Business
{
    /// <summary>
    /// A row of user_player_custom as UserPlayerCustomDao maps it.
    /// </summary>
    public class UserPlayerCustom
    {
        public int PlayerCustomId { get; set; }
        public int Owned { get; set; }
        public bool Wear { get; set; }

        // Values of Owned: 0 not owned, OwnedState owned, CanClaimState unlocked and waiting to
        // be claimed.
        private const int OwnedState = 1;
        private const int CanClaimState = 2;

        /// <summary>
        /// The item's catalogue row; UserService sets it at load.
        /// </summary>
        public PlayerCustom PlayerCustom { get; set; }

        public bool IsOwned()
        {
            return Owned == OwnedState;
        }

        public void SetOwned()
        {
            Owned = OwnedState;
        }

        public bool CanClaim()
        {
            return Owned == CanClaimState;
        }

        /// <summary>
        /// Marks a not yet owned item as ready to claim; an owned item stays owned.
        /// </summary>
        public void SetCanClaim()
        {
            if (!IsOwned())
            {
                Owned = CanClaimState;
            }
        }
    }
}
