/*
 * Pairs a display name with a WPF ImageSource. Both values are given to the constructor and can be
 * replaced later through the public properties.
 */
using System.Windows.Media;

namespace UCLib.BaseClass
{
    /// <summary>
    /// 关联
    /// </summary>
    public class ContextClass
    {
        private string _name;
        /// <summary>
        /// Holds an ImageSource object rather than a path string.
        /// </summary>
        private ImageSource _imagePath;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public ImageSource ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }
        public ContextClass(string name,ImageSource imagePath)
        {
            _name = name;
            _imagePath = imagePath;
        }
    }

}
