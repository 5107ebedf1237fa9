/*
 * Shows and edits the interlock rules for one output node in a WPF window. The constructor loads
 * every stored rule that names this node on either side into the grid, fills the mode, flow, area
 * and partner combos, and locks the inputs. One click handler switches on the button's Tag to
 * close, enter add or modify mode (kept in buttonFlag), delete, save or cancel. Modify and delete
 * act on the row picked by a double-click, whose index is kept in selectedIndex. After a
 * successful add or update, the rule's mode is checked against both nodes' live RTValue, and the
 * user may be asked to flip the current node, which queues a command through a stored procedure.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using UCBaseLib.BaseClass;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// InterLockWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InterLockWindow : System.Windows.Window
    {
        /// <summary>
        /// Rules where this node is NodeName1 or NodeName2, in the same order as the grid rows, so
        /// selectedIndex from the grid indexes straight into this list.
        /// </summary>
        List<SysInterLock> interLocks = null;
        string nodeName = "";
        int buttonFlag = 0; //0:无按钮 1：增加 2：修改
        int selectedIndex = -1;//选中的行索引
        bool doubleClick = false;//双击事件

        //按钮的文本标签
        ButtonCaption backText = new ButtonCaption() {Text="返回"};
        ButtonCaption addText = new ButtonCaption() { Text = "增加" };
        ButtonCaption cancelText = new ButtonCaption() { Text = "取消" };
        ButtonCaption modifyText = new ButtonCaption() { Text = "修改" };
        ButtonCaption deleteText = new ButtonCaption() { Text = "删除" };
        ButtonCaption saveText = new ButtonCaption() { Text = "保存" };

        /// <summary>
        /// Candidate outputs from the latest InitCmbCorrOutput query (selected area, NodeType 0,
        /// not this node). UpdateCmbSelectedArea also searches this list, so it only finds nodes in
        /// the currently listed area.
        /// </summary>
        List<SysDeviceManage> sdms = null;

        /// <summary>
        /// Builds only the XAML controls. No node is set and nothing is loaded; the string overload
        /// is the one that fills the window.
        /// </summary>
        public InterLockWindow()
        {
            InitializeComponent();
        }

        public InterLockWindow(string nodeName)
            :this()
        {
            this.nodeName = nodeName;
            this.laCurrOutput.Content = this.nodeName;

            // Order matters. interLocks must be loaded before InitCmbCorrOutput reads it, and the
            // area combo must be filled before its selection is used in the candidate query.
            GetSysInterLock();
            InitCmbFlowControl();
            InitCmbActionMode();
            InitCmbSelectedArea();
            InitCmbCorrOutput();

            btnBack.Content = backText;
            btnAdd.Content = addText;
            btnCancel.Content = cancelText;
            btnModify.Content = modifyText;
            btnDelete.Content = deleteText;
            btnSave.Content = saveText;

            // Starts read-only: all inputs and the Modify, Delete, Cancel and Save buttons are
            // disabled. Add is left to UpdateDg and InitCmbCorrOutput.
            EnableButton(false, 0);
            EnableComboBox(false, 0);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b. Null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 初始化控件流向联锁
        /// </summary>
        void InitCmbFlowControl()
        {
            // The selected index is stored as FlowControl and restored by index on double-click,
            // so this item order defines the stored values.
            cmbFlowControl.Items.Add("当前输出与关联输出相互控制");
            cmbFlowControl.Items.Add("当前输出控制关联输出");
            cmbFlowControl.Items.Add("关联输出控制当前输出");
            if(cmbFlowControl.Items.Count > 0)
                cmbFlowControl.SelectedIndex = 0;
        }

        /// <summary>
        /// The selected index is cast to EActionMode when saving and cast back on double-click, so
        /// this item order must match the enum's numbering.
        /// </summary>
        void InitCmbActionMode()
        {
            cmbActionMode.Items.Add("吸合或断开反相互锁");
            cmbActionMode.Items.Add("吸合或断开同相互锁");
            cmbActionMode.Items.Add("吸合反相互锁");
            cmbActionMode.Items.Add("断开反相互锁");
            cmbActionMode.Items.Add("吸合同相互锁");
            cmbActionMode.Items.Add("断开同相互锁");
            if (cmbActionMode.Items.Count > 0)
                cmbActionMode.SelectedIndex = 0;
        }

        void InitCmbSelectedArea()
        {
            // A null condition loads every area group. Names are listed in query order and the
            // first is selected.
            var sagCtl = new SysAreaGroupCtl();
            var list = sagCtl.QueryDataList(null);
            foreach (var data in list)
            {
                cmbSelectedArea.Items.Add(data.AreaName);
            }
            if (cmbSelectedArea.Items.Count > 0)
                cmbSelectedArea.SelectedIndex = 0;
        }

        /// <summary>
        /// 更新所在区域
        /// </summary>
        /// <param name="nodeName"></param>
        void UpdateCmbSelectedArea(string nodeName)
        {
            // If the node is not among the current candidates, the area combo is left as it is.
            var list = sdms.Where(o => o.NodeName == nodeName).ToList();
            if (list.Count == 0) return;
            cmbSelectedArea.Text = list[0].AreaName;
        }

        void InitCmbCorrOutput()
        {
            var dmCtl = new SysDeviceManageCtl();
            // Candidates are outputs in the selected area with NodeType 0, excluding this node.
            // The area is read from SelectedItem, because Text still holds the previous area while
            // SelectionChanged runs. An area must be selected before this runs, which is why
            // InitCmbSelectedArea precedes InitCmbCorrOutput.
            string condi = " AreaName='" + EscapeSql(cmbSelectedArea.SelectedItem as string) + "' and NodeName!='" + EscapeSql(nodeName) + "' and NodeType=0 ";
            sdms = dmCtl.QueryDataList(condi);

            if (cmbCorrOutput.Items.Count > 0)
                cmbCorrOutput.Items.Clear();

            // With no candidates it returns here, before the existing partner is added back and
            // before Add is disabled.
            if (sdms == null || sdms.Count == 0) return;

            var ilCtl = new SysInterLockCtl();
            // All rules are loaded once and then filtered per candidate in memory.
            var interlocks = ilCtl.QueryList(null);

            // Example: the area holds A, B and C besides this node; B is in a rule with this node
            // and C is in a rule with some other node. The loop adds only A, the step below adds B
            // back, and the list becomes A, B with A selected.
            foreach (var sd in sdms)
            {
                var list = interlocks.Where(o => o.NodeName1 == sd.NodeName || o.NodeName2 == sd.NodeName).ToList();
                if (list.Count > 0) continue;

                cmbCorrOutput.Items.Add(sd.NodeName);
            }

            // The loop above drops this node's existing partner because it is already interlocked,
            // so it is added back to keep it selectable when editing. The partner is the other
            // side of the rule, whichever side this node is on.
            if(interLocks != null && interLocks.Count > 0)
                cmbCorrOutput.Items.Add(interLocks[0].NodeName1 == nodeName ? interLocks[0].NodeName2 : interLocks[0].NodeName1);

            if (cmbCorrOutput.Items.Count > 0)
            {
                cmbCorrOutput.SelectedIndex = 0;
            }
            else
                btnAdd.IsEnabled = false;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="list"></param>
        void UpdateDg(List<SysInterLock> list)
        {
            // Clearing the source first makes the grid rebind even when the new list has the same
            // rows. With a null list the grid stays empty and Add keeps its state.
            dgInterLock.ItemsSource = null;
            if (list != null)
            {
                dgInterLock.ItemsSource = list;
                // A node that already has a rule cannot get another. Once its rule is deleted,
                // Add is enabled again (InitCmbCorrOutput still disables it with no candidates).
                btnAdd.IsEnabled = list.Count == 0;
            }
        }

        /// <summary>
        /// 查找输出联动
        /// </summary>
        void GetSysInterLock()
        {
            var ilCtl = new SysInterLockCtl();
            var list = ilCtl.QueryList(null);
            // Filtered in memory after loading every rule, matching this node on either side.
            interLocks = list.Where(o => o.NodeName1 == nodeName || o.NodeName2 == nodeName).ToList();
            UpdateDg(interLocks);
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Tag is converted to an int, so a button with no Tag gives 0 and closes the window.
            // Cases 1 and 2 only unlock inputs and set buttonFlag; case 4 is what writes to the
            // table.
            switch (Convert.ToInt32(button.Tag))
            {
                case 0:
                    this.Close();
                    break;
                case 1:
                    buttonFlag = 1;
                    EnableComboBox(true, 0);
                    EnableButton(true, 2);
                    break;
                case 2:
                    buttonFlag = 2;
                    EnableComboBox(true, 0);
                    // The order matters: this call disables Cancel along with Modify and Delete,
                    // and the next call turns Cancel back on together with Save.
                    EnableButton(false, 1);
                    EnableButton(true, 2);
                    break;
                case 3:
                    var interlockCtl1 = new SysInterLockCtl();
                    // Deletes the row whose index was stored by the last double-click, so it
                    // relies on a prior valid double-click.
                    var result1 = interlockCtl1.DeleteOneRowById(interLocks[selectedIndex].ID);
                    if (result1)
                    {
                        GetSysInterLock();
                        InitCmbCorrOutput();
                    }
                    EnableComboBox(false, 0);
                    EnableButton(false, 1);
                    break;
                case 4:
                    // The delay is checked before any write. On bad input the handler stops here
                    // and edit mode stays open.
                    if (!int.TryParse(this.tbDlyInterval.Text, out _))
                    {
                        MessageBox.Show("延时间隔必须为整数！");
                        break;
                    }
                    // With buttonFlag 0 neither write runs, but the grid and candidates are still
                    // reloaded below.
                    if (buttonFlag == 1)
                        AddInterLockInfo();
                    else if (buttonFlag == 2)
                        UpdateInterLockInfo();
                    buttonFlag = 0;
                    EnableComboBox(false, 0);
                    EnableButton(false, 0);
                    GetSysInterLock();
                    InitCmbCorrOutput();
                    break;
                case 5:
                    EnableComboBox(false, 0);
                    EnableButton(false, 0);
                    break;
            }
        }

        /// <summary>
        /// 判断值是否取正确
        /// </summary>
        void InitNodeStat(string nodeName1, string nodeName2, EActionMode eActionMode)
        {
            var sdCtl = new SysDeviceManageCtl();
            // One query fetches both nodes. The checks that follow report which one is missing, if
            // any.
            var list = sdCtl.QueryDataList(" NodeName='" + EscapeSql(nodeName1) + "' or NodeName='" + EscapeSql(nodeName2) + "' ");
            if (list.Count == 0)
            {
                MessageBox.Show("不存在节点 \"" + nodeName1 + "\" 与 节点 \"" + nodeName2 + "\"");
                return;
            }

            var listA = list.Where(o => o.NodeName == nodeName1).ToList();
            if (listA.Count == 0)
            {
                MessageBox.Show("不存在节点 \"" + nodeName1 + "\" ");
                return;
            }
 
            // RTValue is the node's live state. The cases below compare it with 1 (closed) and 0
            // (open).
            int valA = listA[0].RTValue;

            var listB = list.Where(o => o.NodeName == nodeName2).ToList();
            if (listB.Count == 0)
            {
                MessageBox.Show("不存在节点 \"" + nodeName2 + "\" ");
                return;
            }

            int valB = listB[0].RTValue;

            // Example: in the actOn case with both values 1, the user is asked whether to open the
            // current node; StateTurn then sends CHVal 0. Only nodeName1, this window's node, is
            // ever toggled. The notSame and sameAndNot cases do nothing.
            switch (eActionMode)
            {
                case EActionMode.and://吸合或断开反相互锁
                    if (valA != valB) return;
                    TxtAndExecute("目前当前节点与关联节点状态值一样，是否将当前节点的状态翻转？", nodeName1, valA);
                    break;
                case EActionMode.actOn://吸合反相互锁
                    if (valA == 1 && valA == valB)
                        TxtAndExecute("目前两节点均为吸合状态，是否将当前节点设置为断开状态？", nodeName1, valA);
                    break;
                case EActionMode.actOff://断开反相互锁
                    if (valA == 0 && valA == valB)
                        TxtAndExecute("目前两节点均为断开状态，是否将当前节点设置为吸合状态？", nodeName1, valA);
                    break;
                case EActionMode.other://吸合或断开同相互锁
                    if (valA == valB) return;
                    TxtAndExecute("目前当前节点与关联节点状态值不一样，是否将当前节点的状态翻转？", nodeName1, valA);
                    break;
                case EActionMode.notSame://吸合同相互锁
                    break;
                case EActionMode.sameAndNot://断开同相互锁
                    break;
            }
        }

        void TxtAndExecute(string msgText, string nodeName, int val)
        {
            // Anything other than Yes, including closing the box, leaves the node untouched.
            var messageBoxResult = MessageBox.Show(msgText, "提示：", MessageBoxButton.YesNo);
            if (messageBoxResult != MessageBoxResult.Yes)
                return;
            StateTurn(nodeName, val);
        }

        void StateTurn(string nodeName, int oldVal)
        {
            var sdCtl = new SysDeviceManageCtl();
            // The command row is built from the node's current record. If the node no longer
            // exists, nothing is sent.
            var list = sdCtl.QueryDataList(" NodeName='" + EscapeSql(nodeName) + "' ");
            if (list.Count == 0) return;

            SysDeviceManage sd = list[0];

            string ctlStr = "";
            var ctrCtl = new SysCmdControlCtl();

            // PublicNetwork 0 addresses the device by DevIP; any other value addresses it by
            // DeviceMac. The rest of the fragment is the same in both cases.
            if (DCL.GlobalVar.sysParam.PublicNetwork == 0)
            {
                ctlStr = "update SysCmdControl set DevIP='" + EscapeSql(sd.DevIP) + "',NodeID=" + sd.ID + ",SendFlag=1,"
                + "OptTime=now(),SysOpt='" + EscapeSql(DCL.GlobalVar.sysUser.UserName)
                + "',NodeType=" + sd.NodeType
                + ",NodeCH=" + sd.NodeCH
                + ",CHVal='";
            }
            else 
            {
                ctlStr = "update SysCmdControl set DevMAC='" + EscapeSql(sd.DeviceMac) + "',NodeID=" + sd.ID + ",SendFlag=1,"
               + "OptTime=now(),SysOpt='" + EscapeSql(DCL.GlobalVar.sysUser.UserName)
               + "',NodeType=" + sd.NodeType
               + ",NodeCH=" + sd.NodeCH
               + ",CHVal='";
            }

            // The new value is the inverse of the old one: oldVal 0 gives CHVal '1', and any other
            // value gives '0'.
            if (oldVal == 0)
            {
                ctlStr += "1'";
            }
            else
            {
                ctlStr += "0'";
            }

            ctlStr += " ,DlyTime=100000 ";

            // The assembled text is not run directly. It is handed, with the procedure name, to
            // the command control's ExePro.
            ctrCtl.ExePro("pro_InsertSysCmdControl", ctlStr);
        }
        /// <summary>
        /// 获取数据对象
        /// </summary>
        /// <returns></returns>
        private SysInterLock GetInterLockInfo()
        {
            SysInterLock interlock = new SysInterLock();
            // Modes and flows are stored as combo indexes, so changing the combo item order
            // changes what is saved.
            interlock.ActionMode = (EActionMode)cmbActionMode.SelectedIndex;
            interlock.FlowControl = cmbFlowControl.SelectedIndex;
            // This window's node is always written as NodeName1. That is why the double-click
            // handler only allows editing rows where NodeName1 is this node.
            interlock.NodeName1 = nodeName;
            // The partner is read from the combo's text, so it is whatever the candidate combo
            // shows at save time.
            interlock.NodeName2 = cmbCorrOutput.Text;
            // Save checks first that the text is an integer.
            interlock.DlyTime = Convert.ToInt32(this.tbDlyInterval.Text);
            interlock.SysOpt = DCL.GlobalVar.sysUser.UserName;

            return interlock;
        }

        //添加
        private void AddInterLockInfo()
        {
            var interlockCtl = new SysInterLockCtl();
            var interlock = GetInterLockInfo();
            // The new object has no ID set; UpdateInterLockInfo sets one, but the insert here uses
            // the object as built.
            var result = interlockCtl.InsertOneRow(interlock);
            if (result)
            {
                // Only a stored rule leads to the toggle prompt and command.
                InitNodeStat(interlock.NodeName1, interlock.NodeName2, interlock.ActionMode);
                MessageBox.Show("添加成功！");
            }
            else
            {
                MessageBox.Show("添加失败！");
            }
        }

        private void UpdateInterLockInfo()
        {
            var interlockCtl = new SysInterLockCtl();
            var interlock = GetInterLockInfo();
            // The row to update is the one chosen by the last double-click, so modify mode depends
            // on that index still matching interLocks after any reload.
            interlock.ID = interLocks[selectedIndex].ID;

            var result = interlockCtl.UpdateOneRow(interlock);
            if (result)
            {
                InitNodeStat(interlock.NodeName1, interlock.NodeName2, interlock.ActionMode);
                MessageBox.Show("修改成功！");
            }
            else
            {
                MessageBox.Show("修改失败！");
            }
        }

        /// <summary>
        /// num selects a button group: 0 covers Modify, Delete, Cancel and Save; 1 covers Modify,
        /// Delete and Cancel; any other value covers Cancel and Save. Add is never changed here.
        /// </summary>
        private void EnableButton(bool flag, int num=0)
        { 
            if(num == 0)
            {
                btnModify.IsEnabled = flag;
                btnDelete.IsEnabled = flag;
                btnCancel.IsEnabled = flag;
                btnSave.IsEnabled = flag;
            }
            else if (num == 1)
            {
                btnModify.IsEnabled = flag;
                btnDelete.IsEnabled = flag;
                btnCancel.IsEnabled = flag;
            }
            else 
            {
                btnCancel.IsEnabled = flag;
                btnSave.IsEnabled = flag;
            }
        }

        /// <summary>
        /// num is ignored; all five inputs are switched together.
        /// </summary>
        private void EnableComboBox(bool flag, int num=0)
        {
            cmbActionMode.IsEnabled = flag;
            cmbFlowControl.IsEnabled = flag;
            cmbSelectedArea.IsEnabled = flag;
            cmbCorrOutput.IsEnabled = flag;
            tbDlyInterval.IsEnabled = flag;
        }

        private void CmbSelectedArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every area change rebuilds the candidate list for the newly selected area and
            // selects its first entry.
            InitCmbCorrOutput();
        }

        private void DgInterLock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            if (dataGrid.SelectedIndex < 0) return;
            selectedIndex = dataGrid.SelectedIndex;

            // Compared against the label text set from nodeName in the constructor. A row where
            // this node is only NodeName2 can only be edited from the window of its NodeName1.
            if (this.laCurrOutput.Content.ToString() != interLocks[selectedIndex].NodeName1)
            {
                MessageBox.Show("当前数据行不能编辑，请到节点 \"" + interLocks[selectedIndex].NodeName1 + "\" 打开编辑！");
                return;
            }

            doubleClick = true;

            cmbActionMode.SelectedIndex = (int)interLocks[selectedIndex].ActionMode;
            cmbFlowControl.SelectedIndex = interLocks[selectedIndex].FlowControl;
            // The area is set before the partner, because an area change rebuilds the candidate
            // list, which would overwrite the partner chosen on the next line.
            UpdateCmbSelectedArea(interLocks[selectedIndex].NodeName2);
            cmbCorrOutput.Text = interLocks[selectedIndex].NodeName2;
            tbDlyInterval.Text = interLocks[selectedIndex].DlyTime.ToString();

            // Only Modify, Delete and Cancel are enabled. The inputs stay locked until Modify is
            // pressed.
            EnableButton(true, 1);
        }
    }
}
