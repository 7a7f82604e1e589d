using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_player_investment as UserPlayerInvestmentDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserPlayerInvestment : INotifyPropertyChanged
    {
        private int _userPlayerInvestmentId;
        private int _investmentId;
        private int _lotCount;
        private float _buyPrice;
        private float _chartPrice1;
        private float _chartPrice2;
        private float _chartPrice3;
        private float _chartPrice4;
        private float _currentPrice;
        private int _remainRefreshTime;
        private int _currentPattern;
        private int _remainPatternCount;
        private bool _unlocked;
        private int _newsId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPlayerInvestmentId
        {
            get { return _userPlayerInvestmentId; }
            set { if (_userPlayerInvestmentId != value) { _userPlayerInvestmentId = value; OnPropertyChanged("UserPlayerInvestmentId"); } }
        }

        public int InvestmentId
        {
            get { return _investmentId; }
            set { if (_investmentId != value) { _investmentId = value; OnPropertyChanged("InvestmentId"); } }
        }

        public int LotCount
        {
            get { return _lotCount; }
            set { if (_lotCount != value) { _lotCount = value; OnPropertyChanged("LotCount"); } }
        }

        public float BuyPrice
        {
            get { return _buyPrice; }
            set { if (_buyPrice != value) { _buyPrice = value; OnPropertyChanged("BuyPrice"); } }
        }

        public float ChartPrice1
        {
            get { return _chartPrice1; }
            set { if (_chartPrice1 != value) { _chartPrice1 = value; OnPropertyChanged("ChartPrice1"); } }
        }

        public float ChartPrice2
        {
            get { return _chartPrice2; }
            set { if (_chartPrice2 != value) { _chartPrice2 = value; OnPropertyChanged("ChartPrice2"); } }
        }

        public float ChartPrice3
        {
            get { return _chartPrice3; }
            set { if (_chartPrice3 != value) { _chartPrice3 = value; OnPropertyChanged("ChartPrice3"); } }
        }

        public float ChartPrice4
        {
            get { return _chartPrice4; }
            set { if (_chartPrice4 != value) { _chartPrice4 = value; OnPropertyChanged("ChartPrice4"); } }
        }

        public float CurrentPrice
        {
            get { return _currentPrice; }
            set { if (_currentPrice != value) { _currentPrice = value; OnPropertyChanged("CurrentPrice"); } }
        }

        public int RemainRefreshTime
        {
            get { return _remainRefreshTime; }
            set { if (_remainRefreshTime != value) { _remainRefreshTime = value; OnPropertyChanged("RemainRefreshTime"); } }
        }

        public int CurrentPattern
        {
            get { return _currentPattern; }
            set { if (_currentPattern != value) { _currentPattern = value; OnPropertyChanged("CurrentPattern"); } }
        }

        public int RemainPatternCount
        {
            get { return _remainPatternCount; }
            set { if (_remainPatternCount != value) { _remainPatternCount = value; OnPropertyChanged("RemainPatternCount"); } }
        }

        public bool Unlocked
        {
            get { return _unlocked; }
            set { if (_unlocked != value) { _unlocked = value; OnPropertyChanged("Unlocked"); } }
        }

        public int NewsId
        {
            get { return _newsId; }
            set { if (_newsId != value) { _newsId = value; OnPropertyChanged("NewsId"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
