/*
 * Starts the main form on an STA thread. It first applies a command-line override to the shared
 * static CIxOxCfg._radioIP, so FrmMain sees it from the start.
 */
using MyLib2018;
using System;
using System.Windows.Forms;

namespace KP_IxOx_ConfigSoft
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// 第一个参数（可选）为命令发往的地址（CIxOxCfg._radioIP），默认为广播地址。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Only args[0] is used; further arguments are ignored.
            if (args.Length > 0)
                CIxOxCfg._radioIP = args[0];
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
