/*
 * Groups three public lists of names, images and WPF buttons; TitleResourceClass inherits them and
 * adds nothing.
 */
using System.Collections.Generic;

using System.Windows.Media;
using System.Windows.Controls;

namespace UCLib.BaseClass
{
    public class MenuButtonClass
    {
        /// <summary>
        /// Each list starts empty.
        /// </summary>
        public List<string> _buttonName = new List<string>();
        public List<ImageSource> _imagePath = new List<ImageSource>();
        public List<Button> _button=new List<Button>();
    }

    public class TitleResourceClass : MenuButtonClass
    {

    }
}
