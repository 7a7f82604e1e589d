/*
 * Holds the visiting investor's state behind setters that check for a change. Each setter stores
 * the value only when it differs from the current one, then raises PropertyChanged with its own
 * name. Assigning the same value raises nothing.
 */
using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// The investor now visiting the office, with the values the HUD and the investor's figure
    /// follow; each property raises PropertyChanged when its value changes.
    /// </summary>
    public class CurrentUserInvestor : INotifyPropertyChanged
    {
        private UserInvestor _userInvestor;
        private string _investorActionTypeChange;
        private int _investorRemainTime;
        private long _investorAmount;

        public event PropertyChangedEventHandler PropertyChanged;

        public UserInvestor UserInvestor
        {
            get { return _userInvestor; }
            // The literal names must match the property names exactly, because
            // PropertyWeakSubscription compares them with the member name read from its lambda.
            set { if (_userInvestor != value) { _userInvestor = value; OnPropertyChanged("UserInvestor"); } }
        }

        public string InvestorActionTypeChange
        {
            get { return _investorActionTypeChange; }
            // String != compares contents, so assigning an equal string raises no event.
            set { if (_investorActionTypeChange != value) { _investorActionTypeChange = value; OnPropertyChanged("InvestorActionTypeChange"); } }
        }

        public int InvestorRemainTime
        {
            get { return _investorRemainTime; }
            set { if (_investorRemainTime != value) { _investorRemainTime = value; OnPropertyChanged("InvestorRemainTime"); } }
        }

        public long InvestorAmount
        {
            get { return _investorAmount; }
            set { if (_investorAmount != value) { _investorAmount = value; OnPropertyChanged("InvestorAmount"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a listener that unsubscribes between the check and
            // the call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
