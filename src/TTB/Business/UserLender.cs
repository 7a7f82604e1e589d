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

        /// <summary>
        /// The lender's catalogue row; UserService sets it at load.
        /// </summary>
        public Lender Lender { get; set; }

        /// <summary>
        /// Every lend this lender has closed, paid back or not.
        /// </summary>
        public int TotalReturnCount
        {
            get { return SuccessReturnCount + FailReturnCount; }
        }
    }
}
