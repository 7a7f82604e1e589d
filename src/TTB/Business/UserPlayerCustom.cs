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
    }
}
