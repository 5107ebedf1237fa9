/*
 * Static helpers that move string values into and out of WPF controls. A combo box selects the
 * first item whose ToString text matches, and a text box takes the string as is. A check box is
 * checked only for the text "是" and reads back as "是" or "否".
 */
using System.Windows.Controls;

namespace BaseClassLib.Component
{
    public class ComponentCtl
    {
        public static void SetComboBoxIndex(string str, ComboBox comboBox)
        {
            if (str == string.Empty || str == "")
                return;

            for (var i = 0; i < comboBox.Items.Count; i++)
            {
                // Only the matching item is selected; with no match the selection stays as it was.
                if (str == comboBox.Items[i].ToString())
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        public static void SetTextBoxText(string str, TextBox tb)
        {
            tb.Text = str;
        }

        public static void SetCheckBox(string str, CheckBox cb)
        {
            // Any other string, null included, clears the check box rather than leaving it
            // unchanged.
            cb.IsChecked = str == "是" ? (bool?)true : false;
        }

        public static string GetCheckBox(CheckBox cb)
        {
            return cb.IsChecked == true ? "是" : "否";
        }
    }
}
