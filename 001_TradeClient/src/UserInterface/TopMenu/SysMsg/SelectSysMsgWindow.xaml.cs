/*
 * Shows every system message in a grid and opens a detail window for one of them. On load it asks
 * the database service for the messages under a loading indicator and binds the parsed list to the
 * grid. A right-click menu and the Detail button both open the detail window, sharing one field so
 * that only one detail window is open at a time. When this window closes, focus returns to the
 * parent main window if one was given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TradeClient.Controllers;
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;
using TradeClient.Utils;
using System.Collections.Generic;
using System.Windows.Input;

namespace TradeClient.UserInterface.TopMenu.SysMsg
{
    /// <summary>
    /// 选择系统消息窗体
    /// </summary>
    public partial class SelectSysMsgWindow : CBHeaderWindow
    {
        /// <summary>
        /// Set only by the second constructor; when it is null, closing skips the refocus.
        /// </summary>
        public IPRMainWindow superWindow = null;

        /// <summary>
        /// 系统消息详细信息页面
        /// </summary>
        private SysMsgDetailWindow sysMsgDetailWindow = null;

        public SelectSysMsgWindow()
        {
            InitializeComponent();
        }

        public SelectSysMsgWindow(IPRMainWindow superWindow)
        {
            InitializeComponent();
            this.superWindow = superWindow;
        }

        #region 窗体加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Closing += (a, b) =>
            {
                if (superWindow != null)
                    superWindow.Focus();
            };

            SelectSysMsgFromDB();
        }
        #endregion

        #region 数据库操作和webservice
        /// <summary>
        /// 从数据库查询所有系统消息
        /// </summary>
        private void SelectSysMsgFromDB()
        {
            // The indicator is cleared in the callback before the success check, so it also goes
            // away when the request fails; in that case the grid keeps its previous items.
            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");//发送查询请求，加载条
            new DBServiceControl()
            {
                resultSelectMsgHandler = jsonString =>
                {
                    IPRUtil.HandlerResultWaitLoading(busyCtrl);//取消加载条
                    if (IPRUtil.IsJsonStringSuccess(jsonString))
                    {
                        SysMsgDataGrid.ItemsSource = IPRUtil.JsonToObject<List<NewSysMsg>>(jsonString, new List<NewSysMsg>());
                    }
                }
            }.AllHttpRequest(null, RequestId.QUERY_SYSMSG);
        }
        #endregion

        #region 右键弹出菜单
        //右键弹出菜单
        private void SysMsgDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared first so that right-clicking empty space doesn't reuse the menu built for an
            // earlier row.
            SysMsgDataGrid.ContextMenu = null;
            var r = IPRUtil.GetElementFromPoint(sender as ItemsControl, e.GetPosition(sender as ItemsControl));
            if (r != null)
            {
                SysMsgDataGrid.SelectedItem = r;
                // Captured when the menu is built, so the detail shows the right-clicked row even
                // if the selection changes before the menu item is clicked.
                var selectItem = SysMsgDataGrid.SelectedItem as NewSysMsg;
                var dictionary = new Dictionary<String, RoutedEventHandler>() { };
                
                dictionary.Add("系统消息详情", (a, b) => {
                    // IsLoaded is false once the earlier detail window has closed, so a new one is
                    // created; an open one is only activated and keeps showing its original
                    // message.
                    if (sysMsgDetailWindow == null || sysMsgDetailWindow.IsLoaded == false)
                    {
                        sysMsgDetailWindow = new SysMsgDetailWindow(this, selectItem);
                        sysMsgDetailWindow.Owner = this;
                        sysMsgDetailWindow.Show();
                    }
                    else
                        sysMsgDetailWindow.Activate();
                });

               

                SysMsgDataGrid.ContextMenu = IPRUtil.CreateContextMenu(dictionary, true);
            }
        }
        #endregion

        private void Detail_Click(object sender, RoutedEventArgs e)
        {
            // Both checks guard against an empty selection, so the button does nothing when no row
            // is chosen.
            if (SysMsgDataGrid.SelectedIndex != -1 && SysMsgDataGrid.SelectedItem != null)
            {
                NewSysMsg m = (SysMsgDataGrid.SelectedItem as NewSysMsg);

                if (sysMsgDetailWindow == null || sysMsgDetailWindow.IsLoaded == false)
                {
                    sysMsgDetailWindow = new SysMsgDetailWindow(this, m);
                    
                    sysMsgDetailWindow.Owner = this;
                    sysMsgDetailWindow.Show();
                }
                else
                    sysMsgDetailWindow.Activate();
                
            }
        }
    }
}
