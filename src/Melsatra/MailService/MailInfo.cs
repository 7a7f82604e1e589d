namespace Melsatra.MailService
{
    using System.Collections.Generic;

    /// <summary>
    /// One stored server mail as the panels show it. MailId is the local key, ServerMailId the
    /// server's id (0 for local mail).
    /// </summary>
    public class MailInfo
    {
        private List<MailRewardInfo> _rewardList;

        public int MailId { get; set; }

        public int ServerMailId { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string MailType { get; set; }

        public string DisplayIcon { get; set; }

        public string SenderInfo { get; set; }

        /// <summary>
        /// Never null: a mail without rewards has an empty list.
        /// </summary>
        public List<MailRewardInfo> RewardList
        {
            get
            {
                if (_rewardList == null)
                {
                    _rewardList = new List<MailRewardInfo>();
                }
                return _rewardList;
            }
        }
    }
}
