namespace TTB.Business
{
    /// <summary>
    /// A row of user_lender as UserLenderDao maps it.
    /// </summary>
    public class UserLender
    {
        public int LenderId { get; set; }
        public int SuccessReturnCount { get; set; }
        public int FailReturnCount { get; set; }
    }
}
