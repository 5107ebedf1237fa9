/*
 * Holds an hour, minute, second and delay value that raise PropertyChanged on every assignment, so
 * bound views can follow them. Each setter stores the value, corrects out-of-range input and then
 * notifies, so listeners read the corrected value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UCBaseLib.BaseClass
{
    public class TimeBase : INotifyPropertyChanged
    {
        private int _hour;
        private int _minute;
        private int _sec;
        /// <summary>
        /// The delay has no lower bound, so negative values are kept as given.
        /// </summary>
        private int _dlyTime=0;
        public int Hour {
            get => _hour;
            set
            {
                _hour = value;
                // Wraps like Minute: 24 becomes 0; negatives pass unchanged.
                if(_hour>23)
                    _hour = 0;
                // Every setter notifies even when the new value equals the old one, because no
                // comparison is made.
                OnProperty();
            }
        }
        public int Minute
        {
            get => _minute;
            set
            {
                _minute = value;
                // Wraps instead of clamping: 60 becomes 0, not 59.
                if(_minute>59)
                    _minute = 0;
                OnProperty();
            }
        }
        public int Sec
        {
            get => _sec;
            set
            {
                _sec = value;
                // Same wrap as Minute: 75 becomes 0.
                if (_sec > 59)
                    _sec = 0;
                OnProperty();
            }
        }
        public int DlyTime
        {
            get => _dlyTime;
            set
            {
                _dlyTime = value;
                // Clamps instead of wrapping: 1000000 becomes 999999.
                if (_dlyTime>999999)
                {
                    _dlyTime = 999999;
                }
                OnProperty();
            }
        }

        #region PropertyChanged Event 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, for example "Hour" from the Hour
        /// setter, so setters pass no argument.
        /// </summary>
        private void OnProperty([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
