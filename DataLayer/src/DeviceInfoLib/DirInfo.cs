/*
 * Converts between the text in import/export sheets and stored numbers. Node names resolve to IDs
 * through a node list the caller supplies. EDeviceType converts by member name in both directions.
 * Trigger phrases convert to their position in fixed arrays, so each array index is the stored
 * code and entries must never be reordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;

namespace DeviceInfoLib.DirInfo
{
    /// <summary>区域菜单按钮的内容</summary>
    public class DeviceAreaData
    {
        public string AreaName { get; set; }
        public override string ToString() { return AreaName; }
    }

    /// <summary>导入导出时文字与编号的转换；文字同 StrategySetWindow 的下拉项</summary>
    public static class OtherConvert
    {
        /// <summary>
        /// The index is the TriggerRange code: 0–2 line up with ETriggerRange, while 3 and 4 have
        /// no enum member.
        /// </summary>
        public static readonly string[] TriggerRangeStr = { "触发指定输出节点", "触发指定IP的所有输出", "触发指定区域的所有输出", "触发当前系统的所有输出", "只触发语音报警" };

        /// <summary>
        /// The index is the action code, 0 to 13; empty text is mapped to -1 before this array is
        /// searched.
        /// </summary>
        public static readonly string[] TriggerActionStr = { "正序联动触发", "反序联动触发", "高电平触发吸合", "高电平触发断开", "低电平触发吸合", "低电平触发断开",
            "高电平触发输出状态反转", "低电平触发输出状态反转",
            "输入低到高(上升沿)，输出吸合", "输入低到高(上升沿)，输出断开", "输入高到低(下降沿)，输出吸合", "输入高到低(下降沿)，输出断开",
            "输入低到高(上升沿)，输出反转", "输入高到低(下降沿)，输出反转" };

        /// <summary>按节点名取节点 ID，没有时为 0</summary>
        public static int GetNodeID(List<SysDeviceManage> nodes, string nodeName)
        {
            // When names repeat, the first match wins; the match is exact and case-sensitive, with
            // no trimming.
            var node = nodes.FirstOrDefault(o => o.NodeName == nodeName);
            return node == null ? 0 : node.ID;
        }

        /// <summary>节点类型名（EDeviceType 的名称）转为类型，无法识别时抛出异常</summary>
        public static EDeviceType GetDevType(string typeName)
        {
            // Enum.Parse also accepts digit strings, so "2" gives 传感器 and "9" gives an unnamed
            // value instead of an error.
            return (EDeviceType)Enum.Parse(typeof(EDeviceType), typeName.Trim());
        }

        public static string GetNodeTypeString(int nodeType)
        {
            // A code with no member, such as 9, comes back as the digits "9".
            return ((EDeviceType)nodeType).ToString();
        }

        /// <summary>触发范围文字转为编号，无法识别时抛出异常</summary>
        public static int GetTriggerRange(string text)
        {
            int i = Array.IndexOf(TriggerRangeStr, text.Trim());
            if (i < 0) throw new ArgumentException("触发范围：" + text);
            return i;
        }

        /// <summary>触发动作文字转为编号，空为 -1（只触发语音报警），无法识别时抛出异常</summary>
        public static int GetTriggerAction(string text)
        {
            // Whitespace-only text also counts as empty and gives -1.
            if (text.Trim() == "") return -1;
            int i = Array.IndexOf(TriggerActionStr, text.Trim());
            if (i < 0) throw new ArgumentException("触发动作：" + text);
            return i;
        }
    }
}
