/*
 * Keeps named string settings in a two-column name,value CSV file in the working directory,
 * through a CsvCtl of NodeConfiguration. The constructor wires the three conversion delegates and
 * loads the file once. ReadCfg looks a name up in the dictionary built from the loaded rows.
 * WriteCfg appends a row, updates the dictionary and rewrites the whole file.
 */
using System;

namespace BaseClassLib.FileController
{
    public class NodeConfigCtl
    {
        private CsvCtl<NodeConfiguration> csvCtl = null;

        //csv文件名
        private string fileName = "节点配置";

        //构造
        public NodeConfigCtl()
        {
            csvCtl = new CsvCtl<NodeConfiguration>("./" + fileName + ".csv");
            csvCtl.String2TClass = String2T;
            csvCtl.TClass2String = T2String;
            csvCtl.TitleProssces = StringProssces;
            FirstReadFile();
        }

        /// 判断文件是否存在
        public bool FileExists()
        {
            return System.IO.File.Exists("./" + fileName + ".csv");
        }



        //文本转对象
        private NodeConfiguration String2T(string str)
        {
            NodeConfiguration item = new NodeConfiguration();
            // The name ends at the first comma and the value is the rest of the row, commas
            // included; a row without a comma throws and is skipped.
            string[] tsArray = str.Split(new[] { ',' }, 2);
            item.CfgName = tsArray[0];
            item.CfgValue = tsArray[1];
            return item;
        }

        private string T2String(NodeConfiguration cfg)
        {
            return cfg.CfgName + "," + cfg.CfgValue;
        }

        private string StringProssces(string str)
        {
            // The header is fixed whatever the file's first line says, so any other header is
            // replaced on the next write.
            return "配置名,配置值";
        }

        /// 首次读取
        private void FirstReadFile()
        {
            // The flag sits on csvCtl, so repeated calls from ReadCfg and WriteCfg don't append
            // the file's rows to tList a second time.
            if (csvCtl.FirstRead)
                return;
            csvCtl.ReadFile();
            List2Dictionary();
            csvCtl.FirstRead = true;
        }

        //将list转为Dictionary
        private void List2Dictionary()
        {
            foreach (var item in csvCtl.tList)
            {
                // For a repeated name the first item stays in the dictionary and takes each later
                // value, so the last row wins; rows a,1 then a,2 give a => 2.
                if (csvCtl.tDic.ContainsKey(item.CfgName))
                {
                    csvCtl.tDic[item.CfgName].CfgValue = item.CfgValue;
                }
                else
                {
                    csvCtl.tDic.Add(item.CfgName, item);
                }
            }
        }

        private void AddCfg(string cfgName, string cfgValue)
        {
            NodeConfiguration nodeCfg = new NodeConfiguration();
            nodeCfg.CfgName = cfgName;
            nodeCfg.CfgValue = cfgValue;
            // The list grows even when the name already exists, so the written file keeps every
            // earlier row for that name; reading it back still yields the newest value through
            // List2Dictionary.
            csvCtl.tList.Add(nodeCfg);
            if (csvCtl.tDic.ContainsKey(cfgName))
            {
                csvCtl.tDic[cfgName].CfgValue = cfgValue;
            }
            else
            {
                csvCtl.tDic.Add(cfgName, nodeCfg);
            }
        }

        //读取配置
        public string ReadCfg(string cfgName)
        {
            FirstReadFile();
            // A name not present in the file throws KeyNotFoundException.
            return csvCtl.tDic[cfgName].CfgValue;
        }

        //写入配置
        public void WriteCfg(string cfgName, string cfgValue)
        {
            FirstReadFile();
            AddCfg(cfgName, cfgValue);
            // Every write rewrites the whole file from tList.
            csvCtl.WriteFile();
        }
    }

    public class NodeConfiguration
    {
        //配置名称
        public string CfgName
        {
            get;
            set;
        }

        //配置值
        public string CfgValue
        {
            get;
            set;
        }
    }
}
