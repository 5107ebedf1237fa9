/*
 * Holds a CSV-style file as one header line plus a list of T, converting rows through delegates
 * the caller supplies. ReadFile passes the first line to TitleProssces and parses each later line
 * with String2TClass, appending it to tList. WriteFile writes titles and then each item through
 * TClass2String, replacing the whole file. tDic and FirstRead are left for the owning code to fill
 * and check.
 */
using System.IO;
using System.Collections.Generic;

namespace BaseClassLib.FileController
{
    public class CsvCtl<T>
    {
        public delegate T String2T(string str);
        public delegate string StringProssces(string str);
        public delegate string T2String(T t);

        public string titles = null;
        public StringProssces TitleProssces = null;
        public String2T String2TClass = null;
        public T2String TClass2String = null;

        private string _filePath = "";
        public List<T> tList = new List<T>();
        public Dictionary<string, T> tDic = new Dictionary<string, T>();


        //构造函数
        public CsvCtl(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        public void CreateDir(string dirName)
        {
            DirectoryInfo dir = new DirectoryInfo(dirName);
            if (dir.Exists == false)
            {
                dir.Create();
            }
        }

        public bool FirstRead = false;
        /// 读取文件
        public void ReadFile()
        {
            if (File.Exists(_filePath) == false)
            {
                // A missing file still needs a header for the next write, so TitleProssces must be
                // set here; tList stays empty.
                titles = TitleProssces("");
                return;
            }
            string[] strs = File.ReadAllLines(_filePath);//读所有行
            int rowCount = 0;
            foreach (var str in strs)
            {
                if (rowCount == 0)
                {
                    titles = TitleProssces?.Invoke(str);
                }
                else
                {
                    try
                    {
                        // Rows that throw while parsing are dropped, so the next WriteFile
                        // rewrites the file without them; tList is never cleared, so a second read
                        // appends the rows again.
                        tList.Add(String2TClass(str));
                    }
                    catch
                    {

                    }
                }

                rowCount++;
            }
        }

        /// 写入文件
        public void WriteFile()
        {
            // Slot 0 holds the header, so the array is one longer than the list and item i-1 goes
            // to line i; two items give three lines.
            string[] strs = new string[tList.Count + 1];
            strs[0] = titles;
            for (int i = 1; i <= tList.Count; i++)
            {
                strs[i] = TClass2String(tList[i - 1]);
            }
            File.WriteAllLines(_filePath, strs);
        }
    }
}
