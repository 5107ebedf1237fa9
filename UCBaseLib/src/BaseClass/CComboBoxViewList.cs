/*
 * Wraps a list of combo box entries for binding. Replacing the whole list raises PropertyChanged,
 * but adding or removing items in place does not, because List gives no change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UCBaseLib.BaseClass
{
    public class CComboBoxViewList : INotifyPropertyChanged
    {
        #region PropertyChanged Event 
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnProperty([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Starts as an empty list, so callers can enumerate it or add to it before any assignment.
        /// </summary>
        private List<CComboBoxView> _cComboBoxViews= new List<CComboBoxView>();
        public List<CComboBoxView> CComboBoxViews
        {
            get => _cComboBoxViews;
            set
            {
                _cComboBoxViews = value;
                OnProperty();
            }
        }
    }
}
