/*
 * Fills a help panel of fifteen labels and makes two of them act as launchers. The constructor
 * reads the EnUseHelp setting once: "false" loads every label from the UserHelp1 to UserHelp15
 * settings, and any other value writes the built-in eight steps. Each mouse handler reads the
 * setting again and does nothing when it is "false". So the hover colour and the launch work only
 * with the built-in text, where label 3 opens the upgrade tool and label 4 the configuration tool.
 */
using ConfigHelp;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UCLib.UseHelp
{
    /// <summary>
    /// UCUseHelp.xaml 的交互逻辑
    /// </summary>
    public partial class UCUseHelp : UserControl
    {
        /// <summary>
        /// Read once when the control is built and shown in quotes inside step 6 of the built-in
        /// text.
        /// </summary>
        private readonly string ManaSoftName = ConfigHelper.GetAppConfig("ManaSoftName");

        public UCUseHelp()
        {
            InitializeComponent();

            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false")
            {
                UserDefinedUserHelp();
            }
            else
            {
                DefaultUserHelp();
            }
            
        }

        /// <summary>
        /// Sets all fifteen labels, in order, from the settings named UserHelp1 to UserHelp15.
        /// </summary>
        private void UserDefinedUserHelp()
        {
            la1.Content = ConfigHelper.GetAppConfig("UserHelp1");
            la2.Content = ConfigHelper.GetAppConfig("UserHelp2");
            la3.Content = ConfigHelper.GetAppConfig("UserHelp3");
            la4.Content = ConfigHelper.GetAppConfig("UserHelp4");
            la5.Content = ConfigHelper.GetAppConfig("UserHelp5");
            la6.Content = ConfigHelper.GetAppConfig("UserHelp6");
            la7.Content = ConfigHelper.GetAppConfig("UserHelp7");
            la8.Content = ConfigHelper.GetAppConfig("UserHelp8");
            la9.Content = ConfigHelper.GetAppConfig("UserHelp9");
            la10.Content = ConfigHelper.GetAppConfig("UserHelp10");
            la11.Content = ConfigHelper.GetAppConfig("UserHelp11");
            la12.Content = ConfigHelper.GetAppConfig("UserHelp12");
            la13.Content = ConfigHelper.GetAppConfig("UserHelp13");
            la14.Content = ConfigHelper.GetAppConfig("UserHelp14");
            la15.Content = ConfigHelper.GetAppConfig("UserHelp15");
        }

        /// <summary>
        /// Only labels 1 to 8 are written here; labels 9 to 15 keep their XAML content.
        /// </summary>
        private void DefaultUserHelp()
        {
            la1.Content = "1、拿到网络继电器";
            la2.Content = "2、将网络继电器接到路由、交换机或直连电脑；在cmd窗口中，输入ping 192.168.1.199 命令";
            la3.Content = "3、在ping得通的情况下，可以打开我们的升级软件，检查当前版本是否为最新版本";
            la4.Content = "4、在ping得通的情况下，打开我们的配置软件(启动需要几秒)，把继电器的目的IP改为后台软件所在电脑的IP";
            la5.Content = "5、运行后台与前端软件，在前端软件上先添加区域，再添加设备";

            la6.Content = "6、双击软件  \"" + ManaSoftName + "\"  字体，软件会最小化";
            la7.Content = "7、安装路径下的 ExportData 文件夹内，DevData为设备信息模板、DevTimeInfo为设备定时信息模板";
            la8.Content = "8、定时读取时间间隔、语音报警全局使能、双击图标默认动作等功能均在 \"系统维护\" 菜单中设置";
        }
        
        /// <summary>
        /// The relative path resolves against the process's current directory. If starting fails
        /// for any reason, the message shows the configsoft folder under the application base
        /// directory instead, so the user can start the tool by hand.
        /// </summary>
        private void La4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = Path.GetFullPath("./configsoft/网络继电器配置软件.exe");
                p.Start();
            }
            catch
            {
                string configsoft = AppDomain.CurrentDomain.BaseDirectory + "configsoft";
                MessageBox.Show("配置软件路径：" + configsoft);                
            }
            

        }

        /// <summary>
        /// Red while hovered marks label 4 as clickable; MouseLeave sets it back to black.
        /// </summary>
        private void La4_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            la4.Foreground = Brushes.Red;
        }

        private void La4_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            la4.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Same pattern as La4_MouseDown, but for the upgrade tool in the updatesoft folder.
        /// </summary>
        private void La3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = Path.GetFullPath("./updatesoft/BradaTra-TCP系列模块升级助手 V1.11(支持多网卡).exe");
                p.Start();
            }
            catch 
            {
                string updatesoft = AppDomain.CurrentDomain.BaseDirectory + "updatesoft";
                MessageBox.Show("升级软件路径：" + updatesoft);
            }

        }

        private void La3_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            la3.Foreground = Brushes.Red;
        }

        private void La3_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ConfigHelper.GetAppConfig("EnUseHelp") == "false") return;
            la3.Foreground = Brushes.Black;
        }
    }
}
