/*
 * Holds one caption string for data binding. Every assignment to Text raises PropertyChanged, even
 * when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UCBaseLib.BaseClass
{
    public class ButtonCaption : INotifyPropertyChanged
    {
        private string _text;

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnProperty();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so Text's setter reports "Text"
        /// without passing it.
        /// </summary>
        private void OnProperty([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
