/*
 * Describes one combo box entry as an image plus a file name. Assigning either property raises
 * PropertyChanged with that property's name, so bound item templates update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace UCBaseLib.BaseClass
{
    public class CComboBoxView : INotifyPropertyChanged
    {
        #region PropertyChanged Event 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional invoke skips raising when no handler has subscribed yet.
        /// </summary>
        private void OnProperty([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private ImageSource _igSource;
        private string _fileName;

        public ImageSource IgSource
        {
            get => _igSource;
            set
            {
                // Assigning the same image again still raises a notification.
                _igSource = value;
                OnProperty();
            }
        }
        public string FileName
        {
            get => _fileName;
            set
            {
                _fileName = value;
                OnProperty();
            }
        }
    }
}
