using Microsoft.Win32;
using System;

namespace KP_IxOx_ConfigSoft
{
    /// <summary>
    /// 程序注册到自启动类
    /// </summary>
    public class CRegEditCtl
    {
        /// <summary>
        /// 项的名称
        /// </summary>
        private string keyName = "NRConfigSoft";
        /// <summary>
        /// 键值路径
        /// </summary>
        private string regListPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
        /// <summary>
        /// 要添加的键值名称
        /// </summary>
        private string folderName = "Run";
        /// <summary>
        /// 要写入的键值
        /// </summary>
        private string valueName = @"D:\BradaTra\NRBackground\NRBackgroundSoft.exe";

        /// <summary>
        /// This constructor touches no registry key and keeps the default names and path.
        /// </summary>
        public CRegEditCtl()
        {
        }

        public CRegEditCtl(string valName)
        {
            // 检测数据库路径的注册表是否存在,如果不存在则创建一个项,并写入新的值
            string result = GetDBPath(keyName);
            // An empty value is treated the same as a missing one, so the key is then created and
            // the value rewritten.
            if (result != null && result != "")//注册表已存在
            {
            }
            else
            {
                // WriteRegedit only opens the key, which gives null when it is missing, so the key
                // has to be created first.
                CreateKey(keyName);//创建一个项
                // The value name equals the key name, so GetDBPath(keyName) later reads back
                // exactly this value.
                WriteRegedit(keyName, keyName, valName);//向一个新项中添加一个值
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="keyName"></param>
        public CRegEditCtl(string keyName, string valueName)
        {
            // Building the object with these arguments writes the entry at once, under the default
            // Run path.
            this.keyName = keyName;
            this.valueName = valueName;
            WriteRegList(this.keyName, this.valueName);//向注册表中写入
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="keyName">项的名称</param>
        /// <param name="regListPath">键值路径</param>
        /// <param name="folderName">要添加的键值名称</param>
        /// <param name="valueName">要写入的键值</param>
        public CRegEditCtl(string keyName, string regListPath, string folderName, string valueName)
        {
            // The paths are stored before WriteRegList runs, because GetRegistData and WTRegedit
            // read these fields.
            this.keyName = keyName;
            this.regListPath = regListPath;
            this.folderName = folderName;
            this.valueName = valueName;
            WriteRegList(this.keyName, this.valueName);//向注册表中写入
        }

        /// <summary>
        ///  返回注册表项里的值
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public string GetDBPath(string keyName)
        {
            string DBPath = "";
            RegistryKey rk1 = Registry.CurrentUser;
            // This gives null when the key is missing; the read below then throws inside the try,
            // so a missing key, a missing value or a null value all make GetDBPath return "".
            using RegistryKey rk2 = rk1.OpenSubKey(@"SOFTWARE\" + keyName, true);//打开注册表中的项
            try
            {
                DBPath = rk2.GetValue(keyName).ToString();//返回注册表项里的值
            }
            catch
            {

            }
            return DBPath;
        }

        /// <summary>
        /// 在注册表中创建一个新的项
        /// </summary>
        /// <param name="keyName"></param>
        public void CreateKey(string keyName)
        {
            RegistryKey rk = Registry.CurrentUser;
            using RegistryKey rk2 = rk.CreateSubKey(@"SOFTWARE\" + keyName);//创建项
        }

        /// <summary>
        /// 向一个新项中添加一个值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="name"></param>
        /// <param name="tovalue"></param>
        public void WriteRegedit(string keyName, string name, string tovalue)
        {
            RegistryKey rk = Registry.CurrentUser;
            using RegistryKey rk2 = rk.OpenSubKey(@"SOFTWARE\" + keyName, true);//新项中添加一个值
            rk2.SetValue(name, tovalue);//添加值
        }

        /// <summary>
        /// 读键值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public object ReadRegedit(string keyName, string name)
        {
            RegistryKey rk = Registry.CurrentUser;
            using RegistryKey rk2 = rk.OpenSubKey(@"SOFTWARE\" + keyName, true);//返回注册表中指定的项
            // This gives null for a missing key as well as for a missing value, so callers cannot
            // tell the two apart.
            if (rk2 == null) return null;
            else return rk2.GetValue(name);//返回指定的键值
        }

        /// <summary>
        /// 删除注册表中指定的项
        /// </summary>
        /// <param name="keyName"></param>
        public void DeleteKey(string keyName)
        {
            RegistryKey rk = Registry.CurrentUser;
            try
            {
                // DeleteSubKey throws when the key is missing or still has subkeys; either case is
                // silently ignored here.
                rk.DeleteSubKey(@"SOFTWARE\" + keyName);//删除注册表中指定项
            }
            catch
            {

            }
        }

        /// <summary>
        /// 写入注册表
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="regValue"></param>
        /// <returns></returns>
        public bool WriteRegList(string regKey, string regValue)
        {
            // An entry that already holds any non-empty value is kept as it is, even if it points
            // to a different program.
            if (GetRegistData(regKey) != "")//已存在则不重复创建
            {
                return true;
            }
            else
            {
                WTRegedit(regKey, regValue);//写注册表
                // SetValue gives no result, so the value is read back to confirm that the write
                // took effect.
                if (GetRegistData(regKey) != "")//写注册不返回，使用此值判断是否写入成功
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 读取路径配置注册表项
        /// </summary>
        /// <param name="name">创建的项</param>
        /// <returns>注册表中存储的值</returns>
        public string GetRegistData(string name)
        {
            // "" is returned whenever the value is absent, so an entry stored as an empty string
            // also counts as absent.
            string registData = "";
            RegistryKey rk1 = Registry.CurrentUser;
            using RegistryKey rk2 = rk1.OpenSubKey(regListPath, true);
            using RegistryKey rk3 = rk2.OpenSubKey(folderName, true);
            try
            {
                // 读取指定的键值
                registData = rk3.GetValue(name).ToString();
            }
            catch
            {
                return "";
            }
            return registData;
        }

        /// <summary>
        /// 写路径配置注册表
        /// </summary>
        /// <param name="name">项的名称</param>
        /// <param name="tovalue">值</param>
        public void WTRegedit(string name, string tovalue)
        {
            RegistryKey rk1 = Registry.CurrentUser;
            using RegistryKey rk2 = rk1.OpenSubKey(regListPath, true);
            // CreateSubKey opens the existing folder key or creates it, so the value can be
            // written on a first run.
            using RegistryKey rk3 = rk2.CreateSubKey(folderName);
            // This adds the value or overwrites one of the same name.
            rk3.SetValue(name, tovalue);//写入键值
        }

        /// <summary>
        /// 删除路径配置注册表指定项
        /// </summary>
        /// <param name="name">项的名称</param>
        public void DeleteRegist(string name)
        {
            RegistryKey rk1 = Registry.CurrentUser;
            using RegistryKey rk2 = rk1.OpenSubKey(regListPath, true);
            using RegistryKey rk3 = rk2.OpenSubKey(folderName, true);
            // WTRegedit stores each entry as a value of the folder key, so the values are scanned.
            string[] valueNames = rk3.GetValueNames();

            foreach (string item in valueNames)
            {
                // Only a value whose name matches exactly is deleted.
                if (item == name)//名称相同的项删掉
                    rk3.DeleteValue(name);
            }
        }

        /// <summary>
        /// 判断路径配置注册表项是否存在
        /// </summary>
        /// <param name="name">项的名称</param>
        /// <returns></returns>
        public bool IsRegeditExit(string name)
        {
            bool _exit = false;
            RegistryKey rk1 = Microsoft.Win32.Registry.CurrentUser;
            using RegistryKey rk2 = rk1.OpenSubKey(regListPath, true);
            using RegistryKey rk3 = rk2.OpenSubKey(folderName, true);
            // The entries that WTRegedit writes are values of the folder key.
            string[] valueNames = rk3.GetValueNames();
            Console.WriteLine("读出的数组长度：" + valueNames.Length);
            foreach (string item in valueNames)
            {
                Console.WriteLine("在判断函数里打印读到的键值:" + item);
                // The loop returns at the first exact match, and false when nothing matches,
                // including when there are no values.
                if (item == name)
                {
                    _exit = true;
                    return _exit;
                }
            }
            return _exit;
        }
    }
}
