/*
 * Holds one bool for data binding and raises PropertyChanged only when the value actually changes,
 * so repeating the same value triggers no update.
 */
using System.ComponentModel;

namespace DCL.ControlerClass
{
    /// <summary>按钮可用状态的绑定源（可在后台线程中设置）</summary>
    public class ButtonEnableController : INotifyPropertyChanged
    {
        bool _buttonEnable;
        public bool ButtonEnable
        {
            get { return _buttonEnable; }
            set
            {
                if (_buttonEnable == value) return;
                _buttonEnable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ButtonEnable"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
