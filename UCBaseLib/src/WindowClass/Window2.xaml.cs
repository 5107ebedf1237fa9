/*
 * Lists every .png file in the folder named by GlobalVar.DevImage in a combo box, each with its
 * image and file name, and closes when the button is clicked.
 */
namespace UCBaseLib.WindowClass
{
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using DCL;

    using UCBaseLib.BaseClass;

    /// <summary>
    /// Window2.xaml 的交互逻辑
    /// </summary>
    public partial class Window2
    {
        #region Variables and Properties
        private string path = GlobalVar.DevImage;

        private CComboBoxViewList cComboBoxViewList = new CComboBoxViewList();
        #endregion
        #region Constructor
        public Window2()
        {
            InitializeComponent();
            LoadedImage();
        }

        private void LoadedImage()
        {
            // DirectoryInfo.GetFiles throws if the folder does not exist.
            DirectoryInfo dir = new DirectoryInfo(path);
            ImageSource i = null;
            foreach (var f in dir.GetFiles("*.png"))
            {
                // Each file is loaded as a BitmapImage from its absolute path.
                i = new BitmapImage(new System.Uri(f.FullName, System.UriKind.Absolute));
                this.cComboBoxViewList.CComboBoxViews.Add(new CComboBoxView { IgSource = i, FileName = f.Name });
            }
            // The DataContext is set once after the loop, when the list is already complete.
            this.cmbOpenImage.DataContext = this.cComboBoxViewList;

        }
        #endregion
        #region Events
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
