/*
 * Dialog that accepts a key typed twice and writes it to the registry. Each failed check shows a
 * message and leaves the dialog open. DialogResult becomes OK only after the write has completed.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace KP_IxOx_ConfigSoft
{
    /// <summary>
    /// 设置密码：把AES密钥存入注册表（项、值名均为NRConfigSoft），FrmMain.ReadPassword读回。
    /// </summary>
    public partial class FrmSecretKey : Form
    {
        public FrmSecretKey()
        {
            InitializeComponent();
        }

        #region 确定
        private void btnOK_Click(object sender, EventArgs e)
        {
            string key = tbSecretKey.Text;
            // AES-128的密钥为16字节，与AesDefalutKey同长
            if (Encoding.UTF8.GetByteCount(key) != 16)
            {
                MessageBox.Show("密码须为16位字母或数字！");
                return;
            }
            if (key != tbConfirmKey.Text)
            {
                MessageBox.Show("两次输入的密码不一致！");
                return;
            }
            CRegEditCtl regdit = new CRegEditCtl();
            // The key is created before the value is written, so the first save works even when
            // the key does not exist yet.
            regdit.CreateKey("NRConfigSoft");
            regdit.WriteRegedit("NRConfigSoft", "NRConfigSoft", key);
            // The caller can read OK as a sign that a new key was just stored.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        #region 取消
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion
    }
}
