/*
 * Pairs a WPF UserControl with a string name as one record; the constructor sets both, and the two
 * properties read and replace them directly.
 */
using System.Windows.Controls;

namespace UCLib.BaseClass
{
    public class AreaClass
    {
        private UserControl _ucPage;
        private string _pageName;

        public UserControl UcPage
        {
            get
            {
                return _ucPage;
            }

            set
            {
                _ucPage = value;
            }
        }

        public string PageName
        {
            get
            {
                return _pageName;
            }

            set
            {
                _pageName = value;
            }
        }

        /// <summary>
        /// Neither argument is checked, so null values are stored as given.
        /// </summary>
        public AreaClass(UserControl page, string name)
        {
            _ucPage = page;
            _pageName = name;
        }
    }
}
