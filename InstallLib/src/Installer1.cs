/*
 * Undoes an installation during uninstall. OnBeforeUninstall removes the autostart entry and reads
 * a folder path stored under HKCU\SOFTWARE\NRBackgroundSoft. It then runs a helper executable with
 * piped shell commands that stop and remove the mysql service, closes that helper and deletes the
 * registry key. OnAfterUninstall later deletes the install folder using the path that
 * OnBeforeUninstall saved in dPath, so the two overrides must run in that order on the same
 * instance.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using Microsoft.Win32;
using System.Threading;

namespace InstallLib
{
    [RunInstaller(true)]
    public partial class Installer1 : Installer
    {
        public Installer1()
        {
            InitializeComponent();
        }

        #region MyCode
        /// <summary>
        /// The leading backslash lets OnBeforeUninstall prepend the first two path segments; for
        /// the path "D:\App\db\bin" the parts "D:" and "App" give "D:\App\RemoveMysql.exe".
        /// </summary>
        private string programName1 = "\\RemoveMysql.exe";
        /// <summary>
        /// Stays empty unless OnBeforeUninstall found the registry value, and OnAfterUninstall
        /// reads empty as nothing to delete.
        /// </summary>
        private string dPath = string.Empty;

        protected override void OnCommitted(IDictionary savedState)
        {
            base.OnCommitted(savedState);
        }

        protected override void OnAfterUninstall(IDictionary savedState)
        {
            if (dPath == string.Empty) return;
            // For "D:\App\db\bin" the index is 6, so "D:\App" is deleted recursively; a path
            // without a "\db\" segment leaves everything on disk.
            int dbIndex = dPath.IndexOf("\\db\\");
            if (dbIndex < 0) return;
            string installDir = dPath.Substring(0, dbIndex);
            Directory.Delete(installDir, true);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            DeleteAutoStartPath("NRBackgroundSoft");
            object value = ReadRegedit("NRBackgroundSoft", "NRBackgroundSoft");
            if (value == null)
            {
            }
            else
            {
                string path = value as string;
                // Takes the first two characters, for example "D:". It is sent as its own command
                // because cmd's cd does not switch the current drive.
                string drive = path.Substring(0, 2);
                dPath = path;
                string[] parts = path.Split(new char[] { '\\' });
                // The steps run in order: the service is stopped before it is removed, and the
                // drive and directory are changed first so mysqld is started from the stored
                // folder.
                string[] commands = new string[] { "net stop mysql", drive, "cd \"" + path + "\"", "mysqld --remove mysql" };
                programName1 = parts[0] + "\\" + parts[1] + programName1;
                ExeCmd(programName1, commands);
                // The helper is matched by its file name without the extension, for example
                // "RemoveMysql".
                CloseProcess(Path.GetFileNameWithoutExtension(programName1));
                DeleteKey("NRBackgroundSoft");
            }
        }

        /// <summary>
        /// 启动进程，5秒后结束
        /// </summary>
        /// <param name="processPath"></param>
        private static void StartProcess(string processPath)
        {
            Process ExternalProcess = Process.Start(processPath);
            // Waits a fixed five seconds and then kills the process, whether or not it has
            // finished.
            Thread.Sleep(5000);

            ExternalProcess.Kill();
        }

        private static void StartBackgroundSoft(string processPath)
        {
            Process.Start(processPath);
        }
        /// <summary>
        /// 创建键
        /// </summary>
        /// <param name="keyName"></param>
        public void CreateKey(string keyName)
        {

            RegistryKey hkcu = Registry.CurrentUser;
            using RegistryKey software = hkcu.CreateSubKey(@"SOFTWARE\" + keyName);
        }
        public void WriteRegedit(string keyName, string name, string tovalue)
        {
            // The key must already exist, for example from CreateKey, because OpenSubKey returns
            // null for a missing key.
            RegistryKey hkcu = Registry.CurrentUser;
            //打开键
            using RegistryKey software = hkcu.OpenSubKey(@"SOFTWARE\" + keyName, true);
            //写入键值
            software.SetValue(name, tovalue);
        }
        //读取Regedit键值的value
        private static object ReadRegedit(string keyName, string name)
        {
            RegistryKey hkcu = Registry.CurrentUser;
            using RegistryKey software = hkcu.OpenSubKey(@"SOFTWARE\" + keyName, true);
            // A missing key yields null, which OnBeforeUninstall treats as nothing to clean up.
            if (software == null)
            {
                return null;
            }
            return software.GetValue(name);
        }
        private void DeleteAutoStartPath(string name)
        {
            RegistryKey hkcu = Registry.CurrentUser;
            using RegistryKey autostart = hkcu.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            // Any failure is ignored, including a Run key that can't be opened, so the uninstall
            // goes on.
            try
            {
                object value = autostart.GetValue(name);
                if (value == null) { return; }
                autostart.DeleteValue(name);

            }
            catch
            {

            }
        }
        /// <summary>
        /// 删除键
        /// </summary>
        /// <param name="keyName"></param>
        public void DeleteKey(string keyName)
        {
            RegistryKey hkcu = Registry.CurrentUser;
            try
            {
                // DeleteSubKey throws if the key is missing or still has subkeys, and the empty
                // catch ignores both cases.
                hkcu.DeleteSubKey(@"SOFTWARE\" + keyName);
            }
            catch
            {

            }
        }
        //以管理员身份运行指定文件
        public static void ExecuteAsAdmin(string fileName)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = fileName;
            proc.StartInfo.UseShellExecute = true;
            // With shell execute and the "runas" verb, Windows asks for elevation before it starts
            // the file.
            proc.StartInfo.Verb = "runas";
            proc.Start();
        }
        /// <summary>
        /// 执行cmd命令
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private string ExeCmd(string procName, string[] cmd)
        {
            //实例一个Process类，启动一个独立进程
            Process proc = new Process();

            proc.StartInfo.FileName = procName;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.Verb = "runas";
            proc.Start();//启动
            proc.BeginErrorReadLine();//读走错误输出，以免管道写满后互相等待

            //开始
            proc.StandardInput.AutoFlush = true;
            for (int i = 0; cmd != null && i < cmd.Length; i++)
            {
                //向CMD窗口发送输入信息
                proc.StandardInput.WriteLine(cmd[i]);
            }
            proc.StandardInput.WriteLine("exit");//相当于输入exit，Enter
            //执行完退出

            string info;
            // The output is read to the end before WaitForExit so that a full output pipe cannot
            // block both processes.
            info = proc.StandardOutput.ReadToEnd();        //CMD窗口传出的值赋给info
            proc.WaitForExit();                            //等待完成
            proc.Close();
            return info;
        }
        //关闭进程
        private Boolean CloseProcess(String procName)
        {
            Boolean result = false;
            ArrayList arrayList = new ArrayList();              //定一个数组
            String processname = "";
            Int32 start, end;
            foreach (Process p in Process.GetProcesses())                // 轮询查看系统全部进程
            {
                // Process.ToString gives text such as "System.Diagnostics.Process (notepad)", and
                // the part between the parentheses, "notepad", is compared.
                processname = p.ToString();
                start = processname.IndexOf("(") + 1;
                end = processname.IndexOf(")");
                processname = processname.Substring(start, end - start);
                arrayList.Add(processname);                                  //把进程名添加到数组中
                if (processname == procName)                                 //如果进程名==给定进程名就关闭进程
                {
                    // CloseMainWindow returns false when there is no main window, and the process
                    // is then killed. The method returns true if any process matched.
                    if (!p.CloseMainWindow())
                        p.Kill();
                    result = true;
                }
            }
            return result;                                                  //返回是否成功关闭
        }
        #endregion
    }
}
