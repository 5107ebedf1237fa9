/*
 * Edits the timed switching schedules stored for one device node: rows are queried by the node's
 * ID into a grid, and a chosen row can be viewed, changed, deleted or used as the base for a new
 * one. Five time slots each pair hour, minute, second and delay boxes, bound to one entry of
 * times, with a status combo at the same list index. A row double-click copies one stored row into
 * those slots and controls. Add or Modify sets action and unlocks the fields. Save then builds a
 * new record from the slots, inserts or updates it by action, resets the form and re-queries the
 * grid.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using UCBaseLib.BaseClass;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// WinTime.xaml 的交互逻辑
    /// </summary>
    public partial class WinTime
    {
        /// <summary>
        /// Button texts are ButtonCaption objects assigned as Content in the constructor rather
        /// than plain strings.
        /// </summary>
        ButtonCaption backText = new ButtonCaption { Text = "返回" };
        ButtonCaption addText = new ButtonCaption { Text = "增加" };
        ButtonCaption cancelText = new ButtonCaption { Text = "取消" };
        ButtonCaption modifyText = new ButtonCaption { Text = "修改" };
        ButtonCaption deleteText = new ButtonCaption { Text = "删除" };
        ButtonCaption saveText = new ButtonCaption { Text = "保存" };


        /// <summary>
        /// Backing values for the five slots; the numbers given here are overwritten with zeros by
        /// the EnableTimeStatusControl(false) call in the constructor before the window is shown.
        /// </summary>
        TimeBase[] times = new TimeBase[5] { new TimeBase { Hour = 1, Minute = 2, Sec = 3, DlyTime = 0 },
            new TimeBase { Hour = 2, Minute = 3, Sec = 4, DlyTime = 0 },
            new TimeBase { Hour = 3, Minute = 4, Sec = 5, DlyTime = 0 },
            new TimeBase { Hour = 4, Minute = 5, Sec = 6, DlyTime = 0 },
            new TimeBase { Hour = 5, Minute = 6, Sec = 7, DlyTime = 0 },

        };

        /// <summary>
        /// Parallel lists: index i in tbHours, tbMinutes, tbSecs, tbDlyTime, cmbStatus and times
        /// all belong to slot i+1, which Save writes to the DOTime, DOState and DODly fields
        /// numbered i+1.
        /// </summary>
        List<System.Windows.Controls.TextBox> tbHours = new List<System.Windows.Controls.TextBox>();
        List<System.Windows.Controls.TextBox> tbMinutes = new List<System.Windows.Controls.TextBox>();
        List<System.Windows.Controls.TextBox> tbSecs = new List<System.Windows.Controls.TextBox>();
        List<System.Windows.Controls.TextBox> tbDlyTime = new List<System.Windows.Controls.TextBox>();

        List<System.Windows.Controls.CheckBox> cbWeeks = new List<System.Windows.Controls.CheckBox>();
        /// <summary>
        /// Rows currently shown in the grid; selectedIndex indexes into this list, and ShowData
        /// replaces it on every reload.
        /// </summary>
        List<SysTimeTrigger> stts = new List<SysTimeTrigger>();

        SysTimeTriggerCtl sttc = new SysTimeTriggerCtl();
        /// <summary>
        /// Only the constructor that takes a node sets this; ShowData and BtnSave_Click read its
        /// NodeID and NodeName.
        /// </summary>
        DeviceNodeClass _dnc = null;

        int selectedIndex = -1;     //在表格中选中的索引值 
        int action = 0;             //0-无动作 1-增加 2-修改

        List<System.Windows.Controls.ComboBox> cmbStatus = new List<System.Windows.Controls.ComboBox>();

        /// <summary>
        /// Set by a row double-click. The SelectionChanged raised by its mode assignment then
        /// leaves every time field disabled, so a loaded schedule is only viewed. The double-click
        /// clears it again, whether or not that event was raised.
        /// </summary>
        bool doubleClick = false;

        public WinTime()
        {
            InitializeComponent();
            btnBack.Content = backText;
            btnAdd.Content = addText;
            btnCancel.Content = cancelText;
            btnModify.Content = modifyText;
            btnDelete.Content = deleteText;
            btnSave.Content = saveText;


            cmbMode.Items.Add("禁用");
            cmbMode.Items.Add("分循环");
            cmbMode.Items.Add("时循环");
            cmbMode.Items.Add("日循环");
            cmbMode.Items.Add("周循环");
            cmbMode.Items.Add("日定时");
            cmbMode.Items.Add("周定时");
            // Mode index 0 to 6 follows the item order above and is stored unchanged as WorkMode
            // on save.
            cmbMode.SelectedIndex = 0;

            //小时
            tbHours.Add(tbHour1);
            tbHours.Add(tbHour2);
            tbHours.Add(tbHour3);
            tbHours.Add(tbHour4);
            tbHours.Add(tbHour5);

            //分钟
            tbMinutes.Add(tbMinute1);
            tbMinutes.Add(tbMinute2);
            tbMinutes.Add(tbMinute3);
            tbMinutes.Add(tbMinute4);
            tbMinutes.Add(tbMinute5);

            //秒
            tbSecs.Add(tbSec1);
            tbSecs.Add(tbSec2);
            tbSecs.Add(tbSec3);
            tbSecs.Add(tbSec4);
            tbSecs.Add(tbSec5);

            //延时
            tbDlyTime.Add(tbDly1);
            tbDlyTime.Add(tbDly2);
            tbDlyTime.Add(tbDly3);
            tbDlyTime.Add(tbDly4);
            tbDlyTime.Add(tbDly5);

            Binding bind = null;
            // WPF TextBox.Text bindings are two-way by default and update the source on lost
            // focus, so typed values flow back into times, which is what Save reads.
            for (int i = 0; i < times.Length; i++)
            {
                bind = new Binding();
                bind.Source = times[i];
                bind.Path = new System.Windows.PropertyPath("Hour");
                tbHours[i].SetBinding(System.Windows.Controls.TextBox.TextProperty, bind);

                bind = new Binding();
                bind.Source = times[i];
                bind.Path = new System.Windows.PropertyPath("Minute");
                tbMinutes[i].SetBinding(System.Windows.Controls.TextBox.TextProperty, bind);

                bind = new Binding();
                bind.Source = times[i];
                bind.Path = new System.Windows.PropertyPath("Sec");
                tbSecs[i].SetBinding(System.Windows.Controls.TextBox.TextProperty, bind);

                bind = new Binding();
                bind.Source = times[i];
                bind.Path = new System.Windows.PropertyPath("DlyTime");
                tbDlyTime[i].SetBinding(System.Windows.Controls.TextBox.TextProperty, bind);
            }

            //定时开关的吸合断开状态
            cmbStatus.Add(cmbStatus1);
            cmbStatus.Add(cmbStatus2);
            cmbStatus.Add(cmbStatus3);
            cmbStatus.Add(cmbStatus4);
            cmbStatus.Add(cmbStatus5);

            foreach(System.Windows.Controls.ComboBox cb in cmbStatus)
            {
                cb.Items.Add("断开");
                cb.Items.Add("吸合");
                cb.Items.Add("禁用");
                // The last item is the default status for every slot.
                cb.SelectedIndex = cb.Items.Count - 1; //默认为禁用
            }

            // Disables the slot fields and also zeroes every entry of times and resets each status
            // combo to its last item.
            EnableTimeStatusControl(false);


            cbWeeks.Add(cbWeek1);
            cbWeeks.Add(cbWeek2);
            cbWeeks.Add(cbWeek3);
            cbWeeks.Add(cbWeek4);
            cbWeeks.Add(cbWeek5);
            cbWeeks.Add(cbWeek6);
            cbWeeks.Add(cbWeek7);

            dpEnd.SelectedDate = DateTime.Now;
            EnableControl(false);

            // Modify and Delete stay off until a grid row is double-clicked; Save and Cancel stay
            // off until Add or Modify.
            btnModify.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }
        /// <summary>
        /// The flag only switches IsEnabled; the reset of status combos and slot values happens
        /// whichever flag is passed, so calling it discards whatever the slots held.
        /// </summary>
        void EnableTimeStatusControl(bool flag)
        {
            foreach (System.Windows.Controls.TextBox tb in tbHours)
            {
                tb.IsEnabled = flag;
            }
            foreach (System.Windows.Controls.TextBox tb in tbMinutes)
            {
                tb.IsEnabled = flag;
            }
            foreach (System.Windows.Controls.TextBox tb in tbSecs)
            {
                tb.IsEnabled = flag;
            }
            foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
            {
                tb.IsEnabled = flag;
            }
            foreach (System.Windows.Controls.ComboBox cb in cmbStatus)
            {
                cb.IsEnabled = flag;
                cb.SelectedIndex = cb.Items.Count-1; //默认为禁用
            }

            foreach(TimeBase tb in times)
            {
                tb.Hour = 0;
                tb.Minute = 0;
                tb.Sec = 0;
                tb.DlyTime = 0;
            }
        }

        void ShowData()
        {
            // The filter text is built from the node's ID and handed to QueryList, and the result
            // becomes both the grid's DataContext and the list that selectedIndex refers to.
            stts = sttc.QueryList(" DevID=" + _dnc.NodeID.ToString());
            dgTime.DataContext = stts;
        }

        public WinTime(DeviceNodeClass dnc)
            : this()
        {
            // Set before ShowData, which needs the node's ID for its query.
            _dnc = dnc;
            laNodeName.Content = _dnc.NodeName;
            ShowData();       
        }

        /// <summary>
        /// Covers only the schedule-wide fields; the per-slot fields are switched by
        /// CmbMode_SelectionChanged and EnableTimeStatusControl.
        /// </summary>
        void EnableControl(bool flag)
        {   
            cmbMode.IsEnabled = flag;
            dpStart.IsEnabled = flag;
            dpEnd.IsEnabled = flag;
            tbRemark.IsEnabled = flag;
        }
        //增加
        private void BtnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EnableControl(true);
            btnSave.IsEnabled = true;
            btnCancel.IsEnabled = true;
            // Slot values, dates and remark are left as they are, so a row loaded by double-click
            // can seed the new record, which is saved with ID 0.
            cmbMode.SelectedIndex = 0;
            // Marks the next save as an insert.
            action = 1;
        }
        //取消
        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EnableControl(false);
            // Zeroes the slot values and statuses but leaves action, mode, dates and remark
            // unchanged.
            EnableTimeStatusControl(false);
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }

        //返回
        private void BtnBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        //修改
        private void BtnModify_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnSave.IsEnabled = true;
            btnCancel.IsEnabled = true;
            btnDelete.IsEnabled = false;
            btnModify.IsEnabled = false;
            EnableControl(true);

            // Assigning the index the combo already has raises no SelectionChanged, so it is moved
            // to 0 and back to force the handler to run; doubleClick is false here, so the fields
            // for the mode are enabled. With mode 0 no event fires, and none would be enabled
            // anyway.
            int index = cmbMode.SelectedIndex;
            cmbMode.SelectedIndex = 0;
            cmbMode.SelectedIndex = index;

            // Marks the next save as an update of the row at selectedIndex.
            action = 2;
        }
        //删除
        private void BtnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Deletes by the ID of the row chosen by the last double-click; Delete is only enabled
            // after one.
            sttc.DeleteOneRow(stts[selectedIndex].ID);
            btnDelete.IsEnabled = false;
            btnModify.IsEnabled = false;
            ShowData();

            EnableControl(false);
        }

        //获取时间值,如"10:20:30"
        string GetTimeString(int num)
        {
            // A slot index past the end of times yields "00:00:00". Parts are not zero-padded:
            // Hour 8, Minute 5, Sec 0 gives "8:5:0".
            if (num >= times.Length) return "00:00:00";
            return times[num].Hour.ToString() + ":" + times[num].Minute.ToString() + ":" + times[num].Sec.ToString();
        }
        //保存
        private void BtnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // For an update the ID comes from the grid row chosen by the double-click; for an
            // insert it is 0.
            SysTimeTrigger stt = new SysTimeTrigger();
            if (action == 2)
                stt.ID = stts[selectedIndex].ID;
            else
                stt.ID = 0;
            // dpStart has no default date and dpEnd (starting at today) can be cleared, so an
            // empty date stops the save.
            if (dpStart.SelectedDate == null || dpEnd.SelectedDate == null)
            {
                System.Windows.MessageBox.Show("请选择开始日期和结束日期！");
                return;
            }
            // The start keeps only the date.
            stt.StartTime = dpStart.SelectedDate.Value.ToString("yyyy-MM-dd");
            stt.EndTime = dpEnd.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            // The text is cut at the first space, leaving just the date part, and 23:59:59 is
            // appended, so the range runs to the end of the chosen end day.
            stt.EndTime = stt.EndTime.Substring(0, stt.EndTime.IndexOf(" ")) + " 23:59:59";
            stt.DevID = _dnc.NodeID;
            stt.NodeName = _dnc.NodeName;
            stt.WorkMode = cmbMode.SelectedIndex;
            // Packs the seven weekday check boxes into one value; the double-click handler
            // restores them from it with SetWeekFlag.
            stt.AWeekFlag = stt.GetWeekFlag(cbWeeks);
            stt.AmonthFlag = 0;
            stt.DOTime1 = GetTimeString(0);
            // The combo's selected index is converted by GlobalVar.GetTimerStatuVal before
            // storage; the double-click handler applies the same function to the stored value to
            // get back to a combo index.
            stt.DOState1 = GlobalVar.GetTimerStatuVal(cmbStatus[0].SelectedIndex);
            stt.DODly1 = times[0].DlyTime;
            // Each slot's send flag is written as 0 on every save, for inserts and updates alike.
            stt.DOSendFlag1 = 0;

            stt.DOTime2 = GetTimeString(1);
            stt.DOState2 = GlobalVar.GetTimerStatuVal(cmbStatus[1].SelectedIndex);
            stt.DODly2 = times[1].DlyTime;
            stt.DOSendFlag2 = 0;

            stt.DOTime3 = GetTimeString(2);
            stt.DOState3 = GlobalVar.GetTimerStatuVal(cmbStatus[2].SelectedIndex);
            stt.DODly3 = times[2].DlyTime;
            stt.DOSendFlag3 = 0;

            stt.DOTime4 = GetTimeString(3);
            stt.DOState4 = GlobalVar.GetTimerStatuVal(cmbStatus[3].SelectedIndex);
            stt.DODly4 = times[3].DlyTime;
            stt.DOSendFlag4 = 0;

            stt.DOTime5 = GetTimeString(4);
            stt.DOState5 = GlobalVar.GetTimerStatuVal(cmbStatus[4].SelectedIndex);
            stt.DODly5 = times[4].DlyTime;
            stt.DOSendFlag5 = 0;

            // The operator recorded is the currently signed-in user's, not whoever created the
            // row.
            stt.SysOpt = GlobalVar.sysUser.SysOpt;
            stt.CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            stt.Remark = tbRemark.Text;

            // With action 0 neither branch runs, yet the form is still reset and reloaded below.
            if (action == 1)
            {
                sttc.InsertOneRow(stt);
            }
            else if (action == 2)
            {
                sttc.UpdateOneRow(stt);
            }
            // Clears action, locks the fields, zeroes the slots and refreshes the grid so the grid
            // shows the stored state.
            action = 0;
            EnableControl(false);
            EnableTimeStatusControl(false);
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
            ShowData();
        }

        private void CmbMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Starts by disabling every slot field and hiding the weekday group, then enables only
            // what the new mode uses.
            gbWeek.Visibility = System.Windows.Visibility.Hidden;

            foreach (System.Windows.Controls.TextBox tb in tbHours)
                tb.IsEnabled = false;
            foreach (System.Windows.Controls.TextBox tb in tbMinutes)
                tb.IsEnabled = false;
            foreach (System.Windows.Controls.TextBox tb in tbSecs)
                tb.IsEnabled = false;
            foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
                tb.IsEnabled = false;
            foreach (System.Windows.Controls.ComboBox c in cmbStatus)
            {
                c.IsEnabled = false;
            }


            // A selection change caused by a row double-click keeps everything disabled and the
            // week group hidden, even for a weekly mode, until Modify raises this handler again.
            if(doubleClick)
            {
                doubleClick = false;
            }
            else
            {

                switch (cmbMode.SelectedIndex)
                {
                    // Mode 0 enables no slot field.
                    case 0: //禁用
                        
                        break;
                    // Mode 1 enables seconds, delays and statuses; each following case adds
                    // fields: mode 2 adds minutes, modes 3 and 5 add hours, and modes 4 and 6 also
                    // show the weekday group.
                    case 1: //分循环
                        foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbSecs)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.ComboBox c in cmbStatus)
                        {
                            c.IsEnabled = true;
                        }
                        break;
                    case 2: //时循环
                        foreach (System.Windows.Controls.TextBox tb in tbMinutes)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbSecs)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.ComboBox c in cmbStatus)
                        {
                            c.IsEnabled = true;
                        }
                        break;
                    case 3: //日循环
                    case 5: //日定时
                        foreach (System.Windows.Controls.TextBox tb in tbHours)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbMinutes)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbSecs)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.ComboBox c in cmbStatus)
                        {
                            c.IsEnabled = true;
                        }
                        break;
                    case 4: //周循环
                    case 6: //周定时
                        foreach (System.Windows.Controls.TextBox tb in tbHours)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbMinutes)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbDlyTime)
                            tb.IsEnabled = true;
                        foreach (System.Windows.Controls.TextBox tb in tbSecs)
                            tb.IsEnabled = true;

                        foreach (System.Windows.Controls.ComboBox c in cmbStatus)
                        {
                            c.IsEnabled = true;
                        }
                        gbWeek.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
        }

        private void DgTime_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The DataGrid comes from sender, so the handler depends on being attached to the grid
            // itself.
            System.Windows.Controls.DataGrid dg = sender as System.Windows.Controls.DataGrid;

            // A double-click with no selected row does nothing, leaving doubleClick and the
            // buttons as they were.
            if (dg.SelectedIndex < 0) return;

            doubleClick = true;


            // Remembered for Modify, Delete and Save, which all index stts with it.
            selectedIndex = dg.SelectedIndex; //表格选中行
            btnDelete.IsEnabled = true;
            btnModify.IsEnabled = true;

            int i = 0;
            // These raw status assignments are replaced by the converted values at the end of the
            // method.
            cmbStatus[i].SelectedIndex = stts[selectedIndex].DOState1;
            times[i].Hour = stts[selectedIndex].Hour1;
            times[i].Minute = stts[selectedIndex].Minute1;
            times[i].DlyTime = stts[selectedIndex].DODly1;
            // Postfix i++ moves to the next slot only after the current slot's last field is
            // written.
            times[i++].Sec = stts[selectedIndex].Sec1;

            cmbStatus[i].SelectedIndex = stts[selectedIndex].DOState2;
            times[i].Hour = stts[selectedIndex].Hour2;
            times[i].Minute = stts[selectedIndex].Minute2;
            times[i].DlyTime = stts[selectedIndex].DODly2;
            times[i++].Sec = stts[selectedIndex].Sec2;

            cmbStatus[i].SelectedIndex = stts[selectedIndex].DOState3;
            times[i].Hour = stts[selectedIndex].Hour3;
            times[i].Minute = stts[selectedIndex].Minute3;
            times[i].DlyTime = stts[selectedIndex].DODly3;
            times[i++].Sec = stts[selectedIndex].Sec3;

            cmbStatus[i].SelectedIndex = stts[selectedIndex].DOState4;
            times[i].Hour = stts[selectedIndex].Hour4;
            times[i].Minute = stts[selectedIndex].Minute4;
            times[i].DlyTime = stts[selectedIndex].DODly4;
            times[i++].Sec = stts[selectedIndex].Sec4;

            cmbStatus[i].SelectedIndex = stts[selectedIndex].DOState5;
            times[i].Hour = stts[selectedIndex].Hour5;
            times[i].Minute = stts[selectedIndex].Minute5;
            times[i].DlyTime = stts[selectedIndex].DODly5;
            times[i++].Sec = stts[selectedIndex].Sec5;

            // Convert.ToDateTime parses the stored text and throws FormatException if it cannot be
            // parsed.
            dpStart.SelectedDate = Convert.ToDateTime(stts[selectedIndex].StartTime);
            dpEnd.SelectedDate = Convert.ToDateTime(stts[selectedIndex].EndTime);
            cmbMode.SelectedIndex = stts[selectedIndex].WorkMode;
            doubleClick = false;
            // The loaded row is only viewed: action and the schedule-wide fields are not unlocked
            // here, so editing it needs Modify.
            tbRemark.Text = stts[selectedIndex].Remark;

            stts[selectedIndex].SetWeekFlag(cbWeeks, stts[selectedIndex].AWeekFlag);

            // Final status selections: each stored DOState value goes through
            // GlobalVar.GetTimerStatuVal, the same function Save applies to the combo index.
            cmbStatus[0].SelectedIndex = GlobalVar.GetTimerStatuVal(stts[selectedIndex].DOState1);
            cmbStatus[1].SelectedIndex = GlobalVar.GetTimerStatuVal(stts[selectedIndex].DOState2);
            cmbStatus[2].SelectedIndex = GlobalVar.GetTimerStatuVal(stts[selectedIndex].DOState3);
            cmbStatus[3].SelectedIndex = GlobalVar.GetTimerStatuVal(stts[selectedIndex].DOState4);
            cmbStatus[4].SelectedIndex = GlobalVar.GetTimerStatuVal(stts[selectedIndex].DOState5);
        }
    }
}
