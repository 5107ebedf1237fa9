/*
 * Lists every PNG in the GlobalVar.DevImage folder as an image-and-file-name entry and binds that
 * list to the cmbOpenImage combo box. The constructor fills the list once, right after
 * InitializeComponent, and the button only closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DCL;
using UCBaseLib.BaseClass;

namespace UCBaseLib
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        private string path = GlobalVar.DevImage;
        CComboBoxViewList cComboBoxViewList = new CComboBoxViewList();
        public Window1()
        {
            InitializeComponent();
            LoadedImage();
        }

        private void LoadedImage()
        {
            DirectoryInfo fdir = new DirectoryInfo(path);
            ImageSource image = null;
            foreach (FileInfo file in fdir.GetFiles("*.png"))
            {
                // UriKind.Relative means the folder path, a slash and the file name must together
                // form a relative URI.
                image = new BitmapImage(new Uri(path + "/" + file.Name, UriKind.Relative));
                cComboBoxViewList.CComboBoxViews.Add(new CComboBoxView { IgSource = image, FileName = file.Name });
            }
         // DataContext is assigned only after the loop, so the combo box is bound to the finished
         // list.
         cmbOpenImage.DataContext = cComboBoxViewList;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
