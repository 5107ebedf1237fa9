/*
 * Builds a left-hand menu of four buttons, each paired with a settings page, and shows the page of
 * whichever button is clicked. The constructor fills buttonName and controls in matching order. It
 * then creates one button and one AreaClass entry for each index, so all the lists stay
 * index-aligned. Each button's Tag holds its index, and the click handler reads it back to pick
 * the page from _monitorPage. At most one button carries the "DevMenuButtonSelect" template at a
 * time, and the first page is selected at startup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace UCLib.DataBase
{
    /// <summary>
    /// UCSystem.xaml 的交互逻辑
    /// </summary>
    public partial class UCSystem : UserControl
    {
        /// <summary>
        /// 界面列表
        /// </summary>
        private List<UCLib.BaseClass.AreaClass> _monitorPage = new List<UCLib.BaseClass.AreaClass>();
        /// <summary>
        /// 界面序号
        /// </summary>
        private int _pageIndex = 0;
        private List<Button> menuButton = new List<Button>();
        private List<string> buttonName = new List<string>();
        private List<UserControl> controls = new List<UserControl>();

        public UCSystem()
        {
            InitializeComponent();
            buttonName.Add("数据维护");
            buttonName.Add("数据库维护");
            buttonName.Add("后台软件维护");
            buttonName.Add("场景维护");
            // The order here must match buttonName: page i is shown by the button labelled
            // buttonName[i].
            controls.Add(new UCSystemParamSet());
            controls.Add(new UCDataBase());
            controls.Add(new UCBackground());
            controls.Add(new UCSceneSet());
            for (int i = 0; i < buttonName.Count; i++)
            {
                CreateOneMenuButtons(i);
            }
            // Runs after the loop because it indexes menuButton[0] and _monitorPage[0], which are
            // empty before any button is created.
            ShowFirstWindows();
        }

        private void CreateOneMenuButtons(int i)
        {
            //新建菜单按钮
            Button menu = CreateOneMenuButton(i);
            menu.Click += new System.Windows.RoutedEventHandler(MenuButton_Click);
            menuButton.Add(menu);
            dp.Children.Add(menu);
            _monitorPage.Add(new UCLib.BaseClass.AreaClass(controls[i], buttonName[i]));
        }

        /// <summary>
        /// 创建左侧菜单按钮
        /// </summary>
        /// <param name="tag">列表序号</param>
        /// <returns></returns>
        private Button CreateOneMenuButton(int tag)
        {
            Button areaMenu = new Button() { Height = 34, Margin = new System.Windows.Thickness(1) };
            DeviceInfoLib.DirInfo.DeviceAreaData areaData = new DeviceInfoLib.DirInfo.DeviceAreaData() { AreaName = buttonName[tag] };
            areaMenu.Content = areaData;
            // Tag stores the list index, so "场景维护" gets 3, which MenuButton_Click reads back to
            // choose the page.
            areaMenu.Tag = tag;
            areaMenu.ContentTemplate = (DataTemplate)FindResource("DevMenuButtonNotSelect");
            return areaMenu;
        }
        /// <summary>
        /// 显示指定界面
        /// </summary>
        /// <param name="index">列表序号</param>
        void ShowPage(int index)
        {
            this.ptcMonitor.ShowPage(_monitorPage[index].UcPage);
        }
        /// <summary>
        /// 菜单按钮事件响应:选定界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MenuButton_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Resets every button to the unselected template before marking the clicked one, so
            // only one appears selected.
            for (int i = 0; i < menuButton.Count; i++) menuButton[i].ContentTemplate = (DataTemplate)FindResource("DevMenuButtonNotSelect");
            btn.ContentTemplate = (DataTemplate)FindResource("DevMenuButtonSelect");
            // Tag was boxed as an int in CreateOneMenuButton, so this recovers the index set
            // there.
            _pageIndex = Convert.ToInt32(btn.Tag);
            ShowPage(_pageIndex);
        }
        /// <summary>
        /// 显示首个界面
        /// </summary>
        void ShowFirstWindows()
        {
            int index = 0;
            menuButton[index].ContentTemplate = (DataTemplate)FindResource("DevMenuButtonSelect");
            _pageIndex = index;
            ShowPage(_pageIndex);
        }
    }
}
