/*
 * Holds a bindable delay value that defaults to 5 and raises PropertyChanged whenever it is set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UCBaseLib.BaseClass
{
    public class DelayTimeClass : INotifyPropertyChanged
    {
        private int _dlyTime = 5;

        public int DlyTime
        {
            get => _dlyTime;
            set
            {
                // No range check is applied, so zero or negative values are stored as given.
                _dlyTime = value;
                OnProperty();
            }
        }

        #region PropertyChanged Event 
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnProperty([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
