using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_store_product_bundle as UserStoreProductBundleDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserStoreProductBundle : INotifyPropertyChanged
    {
        private int _userStoreProductBundleId;
        private int _storeProductId;
        private int _remainTime;
        private bool _purchased;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserStoreProductBundleId
        {
            get { return _userStoreProductBundleId; }
            set { if (_userStoreProductBundleId != value) { _userStoreProductBundleId = value; OnPropertyChanged("UserStoreProductBundleId"); } }
        }

        public int StoreProductId
        {
            get { return _storeProductId; }
            set { if (_storeProductId != value) { _storeProductId = value; OnPropertyChanged("StoreProductId"); } }
        }

        public int RemainTime
        {
            get { return _remainTime; }
            set { if (_remainTime != value) { _remainTime = value; OnPropertyChanged("RemainTime"); } }
        }

        public bool Purchased
        {
            get { return _purchased; }
            set { if (_purchased != value) { _purchased = value; OnPropertyChanged("Purchased"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
