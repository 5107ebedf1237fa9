/*
 * Dialog window that shows a title and a caption, and returns true or false depending on which
 * button was clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UCBaseLib.BaseClass
{
    /// <summary>
    /// WinText.xaml 的互動邏輯
    /// </summary>
    public partial class WinText : Window
    {
        public WinText()
        {
            InitializeComponent();
        }
        public WinText(string title,string caption):this()
        {
            laTitle.Content = title;
            laCaption.Content = caption;
        }
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Tag 0 gives true and any other number gives false; a null Tag converts to 0. Setting
            // DialogResult also closes a window opened with ShowDialog.
            int iValue = Convert.ToInt32(btn.Tag);
            DialogResult = (iValue == 0 ? true : false);
        }
    }
}
