/*
 * Holds one WPF ImageSource, set by the constructor and exposed through a read-write property.
 */
using System.Windows.Media;

namespace UCLib.BaseClass
{
    public class ContextClassMini
    {
        private ImageSource _imagePath;

        public ImageSource ImagePath
        {
            get
            {
                return _imagePath;
            }

            set
            {
                _imagePath = value;
            }
        }

        /// <summary>
        /// A null image source is stored unchanged.
        /// </summary>
        public ContextClassMini(ImageSource imagePath)
        {
            _imagePath = imagePath;
        }
    }
}
