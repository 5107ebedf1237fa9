/*
 * Builds the monitoring-page tile for one node. It looks up the node's row in
 * GlobalVar.sysDeviceManageKV by NodeID, picks an image file from that row's current state through
 * GetImageName, and stacks the image above the node name. Each right-click menu item holds a
 * factory that builds a fresh window on every click. Because of this, each window reads the node
 * row at the moment it opens, not when the tile was built.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DCL;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DBTableExt;
using DeviceInfoLib.DirEnum;
using UCBaseLib.WindowClass;

namespace UCBaseLib.UCImage
{
    /// <summary>
    /// 监控页上一个节点的图标：节点图片（GlobalVar.DevImage 目录下，按节点状态取节点行中的图片名）与节点名，
    /// 图片高度为 ImageHeight，字号为 TbFontSize。右键菜单以本节点打开定时、联锁、策略与修改节点窗口。
    /// </summary>
    public class UCLabelImage : UserControl
    {
        public UCLabelImage(DeviceNodeClass node)
        {
            Image image = new Image { Height = node.ImageHeight };
            SysDeviceManage dev;
            // If the node has no row in the dictionary, the image keeps no source and only the
            // name is shown.
            if (GlobalVar.sysDeviceManageKV.TryGetValue((int)node.NodeID, out dev))
            {
                // 图片缺失时留空
                string file = GlobalVar.DevImage + GetImageName(dev);
                if (File.Exists(file))
                    image.Source = new BitmapImage(new Uri(file, UriKind.Absolute));
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(image);
            panel.Children.Add(new TextBlock { Text = node.NodeName, FontSize = node.TbFontSize, HorizontalAlignment = HorizontalAlignment.Center });
            Content = panel;

            // 节点类型与区域名取节点行 GlobalVar.sysDeviceManageKV[NodeID]
            ContextMenu = new ContextMenu();
            AddMenuItem("定时设置", () => new WinTime(node));
            AddMenuItem("输出联锁", () => new InterLockWindow(node.NodeName));
            // NodeType and AreaName are read from the row when the item is clicked, not when the
            // tile is created.
            AddMenuItem("联动策略设置", () => new StrategySetWindow(node.NodeName, node.NodeID, GlobalVar.sysDeviceManageKV[(int)node.NodeID].NodeType));
            AddMenuItem("修改节点", () => new AddDevWindow(GlobalVar.sysDeviceManageKV[(int)node.NodeID].AreaName, (int)node.NodeID));
        }

        /// <summary>右键菜单项：单击时打开窗口（模态）</summary>
        void AddMenuItem(string header, Func<Window> window)
        {
            MenuItem item = new MenuItem { Header = header };
            // A new window is built for each click, since a closed WPF window cannot be shown
            // again. ShowDialog blocks until the user closes it.
            item.Click += (s, e) => window().ShowDialog();
            ContextMenu.Items.Add(item);
        }

        /// <summary>
        /// 离线：NodeOffImage；开关、指示灯：断开（0）OpenImage，吸合 CloseImage；
        /// 传感器、仪表：高于高限 HLVImage，低于低限 LLVImage，其它 NormalImage。
        /// </summary>
        static string GetImageName(SysDeviceManage dev)
        {
            // Offline is checked first, so an offline node always shows NodeOffImage whatever its
            // value or type.
            if (dev.IsOnline == (byte)OnlineTypeEnum.Offline) return dev.NodeOffImage;
            // Types numbered below the sensor type are treated as on/off points: an RTValue of 0
            // gives OpenImage and any other value gives CloseImage.
            if (dev.NodeType < (int)EDeviceType.传感器) return dev.RTValue == 0 ? dev.OpenImage : dev.CloseImage;
            // Both limit checks are strict, so a value equal to a limit falls through to
            // NormalImage. For example, with limits 10 and 50, a value of 50 gives NormalImage and
            // 51 gives HLVImage.
            if (dev.RTValue > dev.HightLimitValue) return dev.HLVImage;
            if (dev.RTValue < dev.LowLimitValue) return dev.LLVImage;
            return dev.NormalImage;
        }
    }
}
