/*
 * Settings page for database backup and restore and a few system parameters. Backup and restore
 * both build a mysql command line and pass it to RunCmd. RunCmd pipes it into a hidden cmd.exe
 * started in the folder held in mysqldump, and it signals failure by returning the marker string
 * 失败. The Loaded handler fills the fields from GlobalVar.sysParam. The save handler validates the
 * read interval, writes four parameters through SysParamCtl, and reloads the global parameters
 * only when all four writes succeed.
 */
using DBLib;
using DCL;
using DCL.DBTableCtl;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using UCBaseLib.BaseClass;


namespace UCLib.DataBase
{
    /// <summary>
    /// UCDataBase.xaml 的交互逻辑
    /// </summary>
    public partial class UCDataBase : System.Windows.Controls.UserControl
    {
        #region 变量声明
        const string strDB = "bradatra";  //数据库名
        /// <summary>
        /// The constructor replaces this value with GlobalVar.sysParam.DBPath. It then serves as
        /// the working directory for the mysql tools.
        /// </summary>
        string mysqldump = AppDomain.CurrentDomain.BaseDirectory + "\\db";  //导出位置
        string DatabaseSource = ConfigHelp.ConfigHelper.GetAppConfig("DatabaseSource");
        private ButtonCaption SaveText = new ButtonCaption() { Text = "    保存    " };
        private ButtonCaption BackupText = new ButtonCaption() { Text = "备份数据库" };
        private ButtonCaption RestoreText = new ButtonCaption() { Text = "还原数据库" };
        #endregion
        #region 主窗体
        public UCDataBase()
        {
            InitializeComponent();
            btnSave.Content = SaveText;
            btnBackup.Content = BackupText;
            btnRestore.Content = RestoreText;
            mysqldump = DCL.GlobalVar.sysParam.DBPath;
            // Default backup folder under the application directory. The user can edit it or pick
            // another one through BtnSelect_Click.
            tbPath.Text = AppDomain.CurrentDomain.BaseDirectory + "DBBackup\\";
            this.Loaded += UCDataBase_Loaded;
        }
        #endregion
        #region 数据库配置
        private void UCDataBase_Loaded(object sender, RoutedEventArgs e)
        {
            tbReadTime.Text = GlobalVar.sysParam.ReadRTValueTime.ToString();
            // Clearing first stops the entries from being added a second time when the control is
            // loaded again.
            if (cmbDODefAction.Items.Count > 0) cmbDODefAction.Items.Clear();
            // Item order must match the stored DefAction value, because SelectedIndex is set from
            // it and the index is saved back as-is on save.
            cmbDODefAction.Items.Add("翻转");
            cmbDODefAction.Items.Add("吸合");
            cmbDODefAction.Items.Add("断开");
            cmbDODefAction.Items.Add(ConfigHelp.ConfigHelper.GetAppConfig("FlashClosed"));
            cmbDODefAction.Items.Add(ConfigHelp.ConfigHelper.GetAppConfig("FlashOpen"));
            //   0: 翻转,1:吸合, 2:断开, 3:断+关 ,4: 关+断
            cmbDODefAction.SelectedIndex = GlobalVar.sysParam.DefAction;
            // Any nonzero stored value shows as checked.
            cbAlarmVoice.IsChecked = GlobalVar.sysParam.IsSystemAlarmVoice != 0;
            if (cmbPublicNetwork.Items.Count > 0) cmbPublicNetwork.Items.Clear();
            cmbPublicNetwork.Items.Add("局域网");
            cmbPublicNetwork.Items.Add("互联网");
            // The two items stand for PublicNetwork 0 and 1. The value is cast to int here and the
            // index is cast back to byte on save.
            cmbPublicNetwork.SelectedIndex = (int)GlobalVar.sysParam.PublicNetwork;
        }
        #endregion
        #region 数据库备份
        private void BtnBackup_Click(object sender, RoutedEventArgs e)
        {
            UCBaseLib.BaseClass.WinText dlg = new UCBaseLib.BaseClass.WinText("提示：", "是否备份数据？");
            dlg.ShowDialog();
            // Returns only when the dialog result is false.
            if ((!dlg.DialogResult) == true)
            {
                return;
            }
            // 获取数据库配置字符串
            string strCmd = string.Format("mysqldump --host={0} --default-character-set=utf8 --lock-tables  --routines --force --port=33166 --user={1} --password={2} --quick  ", DatabaseSource, "root", CMysqlHelper.DbPwd);
            string strDb = strDB; //获取数据库名称
            // Creates the folder if it is missing, so the shell redirection below has a directory
            // to write into.
            string dirName = tbPath.Text.Trim();
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
            if (!string.IsNullOrEmpty(strDb))
            {
                // The file name is the time in yyyyMMdd_HHmmss form followed by the database name.
                // Backups therefore sort by time, and two backups share a name only when made
                // within the same second.
                string sqlName = Path.Combine(dirName, DateTime.Now.ToString("yyyyMMdd_HHmmss") + strDb + ".sql");
                // Output goes to the file through cmd's > redirection. The path is quoted so
                // folders containing spaces work.
                strCmd += strDb + " >\"" + sqlName + "\"";
                string str = RunCmd(mysqldump, strCmd);
                // On success RunCmd returns the captured error output, so only the exact marker
                // counts as failure. Warnings written to standard error still count as success.
                if (str == "失败")
                {
                    //备份失败
                    System.Windows.Forms.MessageBox.Show("数据库备份失败，请到后台所在电脑上执行备份！", "提示");
                }
                else
                {
                    //备份成功
                    System.Windows.Forms.MessageBox.Show("数据库备份成功！", "提示");
                    //执行数据库日志
                    SysParamCtl ctl = new SysParamCtl();
                    // The backup time is recorded only after a successful run, as text in
                    // yyyy-MM-dd HH:mm:ss form.
                    ctl.UpdateDbBackupTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }

            }
        }
        /// <summary>
        /// Sends strCmd to a fresh cmd.exe and then sends exit %errorlevel%, so the shell's exit
        /// code is the command's. Returns the standard-error text when that code is 0. Returns the
        /// failure marker for a nonzero code or for any exception.
        /// </summary>
        private string RunCmd(string mysqldumPath, string strCmd)
        {
            try
            {
                //实例一个Process类，启动一个独立进程
                Process p = new Process();
                //设定程序名
                p.StartInfo.FileName = "cmd.exe";
                //设定需要执行的命令所在文件夹
                p.StartInfo.WorkingDirectory = mysqldumPath;
                //关闭Shell的使用
                p.StartInfo.UseShellExecute = false;
                //重定向标准输入
                p.StartInfo.RedirectStandardInput = true;
                //重定向标准输出  
                p.StartInfo.RedirectStandardOutput = true;
                //重定向错误输出  
                p.StartInfo.RedirectStandardError = true;
                //设置不显示窗口
                p.StartInfo.CreateNoWindow = true;
                //启动
                p.Start();
                //向cmd窗口发送输入信息
                p.StandardInput.WriteLine(strCmd);
                //立即执行，cmd 以上一条命令的退出码退出
                p.StandardInput.WriteLine("exit %errorlevel%");
                //获取cmd窗口的输出信息
                string str = p.StandardError.ReadToEnd();
                // ReadToEnd returns only after cmd exits and closes its error stream, so this wait
                // just settles the process before its exit code is read.
                p.WaitForExit();
                int exitCode = p.ExitCode;
                p.Close();
                //命令失败（退出码非 0）时返回失败标记
                return exitCode == 0 ? str : "失败";
            }
            catch
            {
                // Any exception, such as the process failing to start, maps to the same failure
                // marker that callers compare against.
                return "失败";
            }
        }
        #endregion
        #region 数据库恢复
        private void BtnRestore_Click(object sender, RoutedEventArgs e)
        {
            UCBaseLib.BaseClass.WinText dlg = new UCBaseLib.BaseClass.WinText("提示：", "是否还原数据？");
            dlg.ShowDialog();
            if ((!dlg.DialogResult) == true)
            {
                return;
            }
            OpenFileDialog fileDialog = new OpenFileDialog();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string strcmd = string.Format("mysql --host={0} --default-character-set=utf8  --port=33166 --user={1} --password={2} ", DatabaseSource, "root", CMysqlHelper.DbPwd);
                string filePath = fileDialog.FileName;
                // Restore feeds the chosen file to mysql through cmd's < redirection. It always
                // targets strDB, with the same host and user as the backup.
                string imstr = strcmd + strDB + " < " + "\"" + filePath + "\"";
                // Runs in the same folder as the backup, so cmd finds the mysql client there or on
                // the PATH.
                string str = RunCmd(mysqldump, imstr);
                if (str == "失败")
                {
                    System.Windows.Forms.MessageBox.Show("数据库恢复失败，请到后台软件所在电脑上进行还原!", "MySQL", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("数据库恢复成功!", "MySQL", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
        #endregion
        #region 选择目录
        private void BtnSelect_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.Description = "选择最终目录";
            fb.ShowNewFolderButton = true;
            if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tbPath.Text = fb.SelectedPath;
            }
        }
        #endregion
        #region 保存
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            string readTime = tbReadTime.Text.Trim();
            int readTimeTemp = 0;
            try
            {
                // Convert.ToInt32 throws on non-numeric or overflowing text, and the catch shows
                // the same message as an out-of-range value. Only 10 to 50 inclusive is accepted;
                // for example, 9 and 51 are both rejected.
                readTimeTemp = Convert.ToInt32(readTime);
                if (readTimeTemp < 10 || readTimeTemp > 50)
                {
                    System.Windows.Forms.MessageBox.Show("定时读间隔值异常，请在10-50之间进行设置，请重新设置");
                    return;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("定时读间隔值异常，请在10-50之间进行设置，请重新设置");
                return;
            }
            SysParamCtl ctl = new SysParamCtl();
            // All four updates run even if an earlier one fails. A partial save can therefore
            // happen and is reported as failure.
            bool bl = ctl.UpdateDefAction(cmbDODefAction.SelectedIndex);
            bool bl1 = ctl.UpdateReadRTValueTime(readTimeTemp);
            // The checkbox maps to one of two AlarmStateInt values, which the Loaded handler reads
            // back as nonzero or zero.
            bool bl2 = ctl.UpdateIsSystemAlarmVoice((bool)cbAlarmVoice.IsChecked ? (int)DeviceInfoLib.DBTableExt.AlarmStateInt.SystemSound_Var : (int)DeviceInfoLib.DBTableExt.AlarmStateInt.SystemSound_unVar);
            bool bl3 = ctl.UpdatePublicNetwork((byte)cmbPublicNetwork.SelectedIndex);
            if (bl&&bl1&&bl2&&bl3)
            {
                System.Windows.Forms.MessageBox.Show("保存成功，可能需要重启后台软件才生效！");
                // Reloads the global parameters so later reads of GlobalVar.sysParam see the saved
                // values. This is skipped when any write failed.
                GlobalVar.GetSysParam();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("保存失败！");
            }
        }
        #endregion

    }
}
