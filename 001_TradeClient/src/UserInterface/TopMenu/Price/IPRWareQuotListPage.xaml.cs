/*
 * Shows commodity quotes in tabs. HandleSelectWareQuotInfo groups quotes by market id and rebuilds
 * the tab strip: an all-products tab, one tab per market, then a mini-quote tab. The other
 * handlers fill the mini-quote list or append per-market mini-quote, favourite and composite-index
 * tabs. Every tab holds a WareQuotListControl whose grid reports selection back here, and the page
 * copies the selected ware into superWindow.CurrentWare. Selecting a tab tagged 1 turns
 * AppDataCenter2.IsMiniQuot on, which decides the data center that receives a K-line page opened
 * by double-click or context menu.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.UserInterface.KLine;
using TradeClient.UserInterface.TopMenu;
using TradeClient.Utils;
using PELVONOR.UI;

namespace TradeClient.UserInterface.TopMenu.Price
{
    /// <summary>
    /// Interaction logic for WareQuotListPage.xaml
    /// </summary>
    public partial class IPRWareQuotListPage : Page
    {
        /// <summary>
        /// Marks the all-products bucket and tab, and is also handed to the controls of the
        /// mini-quote, favourite and composite-index tabs.
        /// </summary>
        private const int AllWareKey = -1;

        /// <summary>
        /// Static, so it is shared by every instance of the page: only the first Page_Loaded in the
        /// process sends the subscription, and later pages or reloads skip it.
        /// </summary>
        private static bool IsSubscribe = true;

        /// <summary>
        /// Stays null when the parameterless constructor is used; the selection handlers then leave
        /// CurrentWare alone, while ShowKLineOfCurrentSelectedWare needs it set.
        /// </summary>
        public IPRMainWindow superWindow = null;
        /// <summary>
        /// Replaced by a new list on each rebuild, so a reference kept from before a rebuild points
        /// at a list that is no longer shown.
        /// </summary>
        public List<CoreWareModel> coreWareList = new List<CoreWareModel>();

        /// <summary>
        /// Quotes grouped by AppDataCenter market id; each list is also the ItemsSource of its tab,
        /// so the grids share these objects by reference.
        /// </summary>
        private Dictionary<int, List<CoreWareModel>> Markets = new Dictionary<int, List<CoreWareModel>>();
        
        public IPRWareQuotListPage()
        {
            InitializeComponent();
        }

        public IPRWareQuotListPage(IPRMainWindow superWindow)
        {
            InitializeComponent();
            this.superWindow = superWindow;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsSubscribe)
            {
                // Requests quotes for the ware ids in AppDataCenter.WaresDic at this moment; ids
                // added to the dictionary later are not part of this request.
                CoreQuotControl.GetInstance.SelectWaresQuot(new List<string>(AppDataCenter.SharedInstance.WaresDic.Keys), superWindow);
                IsSubscribe = false;
            }
        }

        /// <summary>
        /// 现货黄金处理
        /// </summary>
        /// <param name="list"></param>
        public void HandleSelectWareQuotInfo(ObservableCollection<CoreWareModel> list)
        {
            // Rebuilt from scratch on each call. Example: wares in markets 0, 0 and 2 give bucket
            // 0 with two wares and bucket 2 with one, and the bucket added below holds all three.
            Markets.Clear();
            int key;
            foreach (var item in list)
            {
                key = AppDataCenter.SharedInstance.GetWareMarketIdByWareId(item.M_cWare);
                if (Markets.ContainsKey(key))
                    Markets[key].Add(item);
                else
                    Markets.Add(key, new List<CoreWareModel> { item });
            }

            // The -1 key holds a copy of every quote, so after the ascending key sort the
            // all-products tab always comes first, ahead of every market id of zero or more. Any
            // market id below -1 would sort in front of it. The copy is coreWareList, the list
            // RankWareRefresh sorts, so the ranking page shows this tab by increase.
            Markets.Add(AllWareKey, coreWareList = new List<CoreWareModel>(list));


            // Tab controls may only be touched on the UI thread, so the whole tab rebuild is
            // handed to it.
            INBUIHelper.RunOnUIThread(() =>
            {
                // Removes every tab, including favourite, composite-index and per-market
                // mini-quote tabs added by the other handlers, so those have to be added again
                // after a rebuild.
                MarketTabControl.Items.Clear();
                List<int> sortedKeys = Markets.Keys.ToList();
                // With keys -1, 0 and 2 the tabs come out as all products, market 0, market 2, and
                // then the mini-quote tab appended by MiniQuotTab.
                sortedKeys.Sort();

                foreach (int key1 in sortedKeys)
                {
                    //Tab1
                    TabItem tabItem = new TabItem()
                    {
                        Header = new TextBlock
                        {
                            Margin = new Thickness(0, 1, 0, 1),

                            Width = 60,
                            FontSize = 14,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                            Text = key1 == AllWareKey ? "全部商品" : AppDataCenter.SharedInstance.GetMarketNameByMarketId(key1),
                        },
                        Height = 23.0,
                        MaxWidth = 120,
                        BorderThickness = new Thickness(1.0),
                        Style = (Style)this.FindResource("CBIPRHorizortalTabItem"),
                    };

                    WareQuotListControl quotList = new WareQuotListControl(key1);
                    quotList.WareQuotDataGrid.MouseDoubleClick += wareQuotList_MouseDoubleClick;
                    quotList.WareQuotDataGrid.SelectedCellsChanged += WareQuotDataGrid_SelectedCellsChanged;
                    // Market tabs get the favourite context menu; the mini-quote tabs built
                    // elsewhere leave it off.
                    quotList.ContextMenuOpening += quotList_ContextMenuOpening;
                    quotList.OnContexMenuItemClick = new RoutedEventHandler(CTXMenuItemClick);
                    // The grid is bound to the bucket list itself; List<T> raises no change
                    // notifications, so later edits to it show only after Items.Refresh, as
                    // RankWareRefresh does.
                    quotList.WareQuotDataGrid.ItemsSource = Markets[key1];
                    // Preselects the first row when the bucket has any; an empty bucket keeps no
                    // selection (-1).
                    quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
                    tabItem.Content = quotList;
                    quotList.WareQuotDataGrid.Items.Refresh();

                    MarketTabControl.Items.Add(tabItem);

                    // The style is looked up in the control's own resources once it has loaded.
                    // Loaded can fire again when the tab content is reattached, which repeats the
                    // same assignment.
                    quotList.Loaded += delegate
                    {
                        quotList.quotColumnNewPrice.CellStyle = (Style)quotList.FindResource("ChangedCellStyle");
                    };
                }

                // Appended after the market tabs, so within this rebuild the mini-quote tab is
                // last.
                MiniQuotTab();

                //内容
                if (Markets.ContainsKey(0))
                    BottomStackPanel.DataContext = Markets[0].ElementAt(0);

                // Before this step, the bottom panel gets the first ware of market 0, and only
                // when that market has a bucket; otherwise its DataContext is left as it was.
                MarketTabControl.TabStripPlacement = Dock.Bottom;
                // sortedKeys always holds at least -1, so index 0, the all-products tab, is
                // selected. On a first call the handler is attached only afterwards, so this
                // selection does not reach MarketTabControl_SelectionChanged.
                MarketTabControl.SelectedIndex = sortedKeys.Count > 0 ? 0 : -1;
                // Attached again on every rebuild without detaching, so after n rebuilds the
                // handler runs n times per selection change. It only sets state, so each run gives
                // the same result.
                MarketTabControl.SelectionChanged += new SelectionChangedEventHandler(MarketTabControl_SelectionChanged);
            });
            
        }
        /// <summary>
        /// Backing list of the single mini-quote tab, kept across rebuilds. Only
        /// HandleSelectWareQuotInfo2 fills it, and nothing here clears it, so each call appends its
        /// wares again.
        /// </summary>
        List<CoreWareModel> MiniQuotList = new List<CoreWareModel>();
        private void MiniQuotTab()
        {
            // Tag = 1 is the marker MarketTabControl_SelectionChanged reads to set IsMiniQuot, so
            // K-line pages opened from this tab go to AppDataCenter2.
            TabItem tabItem = new TabItem()
            {
                Header = new TextBlock
                {
                    Margin = new Thickness(0, 1, 0, 1),

                    Width = 60,
                    FontSize = 14,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    Text = "微票",
                },
                Tag = 1,
                Height = 23.0,
                MaxWidth = 120,
                BorderThickness = new Thickness(1.0),
                Style = (Style)this.FindResource("CBIPRHorizortalTabItem"),
            };
            WareQuotListControl quotList = new WareQuotListControl(AllWareKey);
            quotList.WareQuotDataGrid.MouseDoubleClick += wareQuotList_MouseDoubleClick;
            quotList.WareQuotDataGrid.SelectedCellsChanged += WareQuotDataGrid_SelectedCellsChanged;
            // Removing a handler that was never added does nothing. With OnContexMenuItemClick
            // also null, this tab's context menu neither toggles the favourite items nor acts on
            // clicks from this page.
            quotList.ContextMenuOpening -= quotList_ContextMenuOpening;
            quotList.OnContexMenuItemClick = null;
            // Rows added to MiniQuotList after this binding show only once this grid's
            // Items.Refresh runs, since List<T> sends no change notifications.
            quotList.WareQuotDataGrid.ItemsSource = MiniQuotList;
            quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
            tabItem.Content = quotList;
            quotList.WareQuotDataGrid.Items.Refresh();

            MarketTabControl.Items.Add(tabItem);

            quotList.Loaded += delegate
            {
                quotList.quotColumnNewPrice.CellStyle = (Style)quotList.FindResource("ChangedCellStyle");
            };
        }
        /// <summary>
        /// 微票
        /// </summary>
        /// <param name="list"></param>
        public void HandleSelectWareQuotInfo2(ObservableCollection<CoreWareModel> list)
        {
            // A null or empty list is ignored; otherwise each ware gets its name from
            // AppDataCenter2 before being appended.
            if (list != null && list.Count > 0)
            {
                foreach (CoreWareModel t in list)
                {
                    // The name is written onto the incoming model object itself, so every other
                    // holder of that object sees it too.
                    t.M_nWareName = AppDataCenter2.SharedInstance.GetWareNameByWareId(t.M_cWare);
                    MiniQuotList.Add(t);
                }
            }
        }

        /// <summary>
        /// Mini-quote quotes grouped by AppDataCenter2 market id. A main rebuild leaves these
        /// buckets alone, but its Items.Clear drops the tabs bound to them.
        /// </summary>
        Dictionary<int, List<CoreWareModel>> Markets2 = new Dictionary<int, List<CoreWareModel>>();
        /// <summary>
        /// 微票
        /// </summary>
        /// <param name="list"></param>
        public void HandleSelectWareQuotInfo3(ObservableCollection<CoreWareModel> list)
        {
            // Buckets are reset, but tabs added by earlier calls are not removed, so each call
            // appends another set of tabs.
            Markets2.Clear();
            
            int key;
            // Unlike HandleSelectWareQuotInfo2 there is no null check, so a null list throws here.
            foreach (var item in list)
            {
                item.M_nWareName = AppDataCenter2.SharedInstance.GetWareNameByWareId(item.M_cWare);
                key = AppDataCenter2.SharedInstance.GetWareMarketIdByWareId(item.M_cWare);
                if (Markets2.ContainsKey(key))
                    Markets2[key].Add(item);
                else
                    Markets2.Add(key, new List<CoreWareModel> { item });
            }

            INBUIHelper.RunOnUIThread(() =>
            {
                List<int> sortedKeys = Markets2.Keys.ToList();
                // Keys 0 and 3 yield tabs headed 微票(0) and 微票(3), appended after whatever tabs
                // already exist.
                sortedKeys.Sort();

                foreach (int key1 in sortedKeys)
                {
                    //Tab1
                    TabItem tabItem = new TabItem()
                    {
                        Header = new TextBlock
                        {
                            Margin = new Thickness(0, 1, 0, 1),

                            Width = 60,
                            FontSize = 14,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                            Text = "微票(" + key1 + ")",
                        },
                        Tag = 1,
                        Height = 23.0,
                        MaxWidth = 120,
                        BorderThickness = new Thickness(1.0),
                        Style = (Style)this.FindResource("CBIPRHorizortalTabItem"),
                    };

                    // These tabs carry Tag = 1 so the selection handler treats them as mini-quote;
                    // unlike the market tabs, they get no context-menu handler or click callback.
                    WareQuotListControl quotList = new WareQuotListControl(key1);
                    quotList.WareQuotDataGrid.MouseDoubleClick += wareQuotList_MouseDoubleClick;
                    quotList.WareQuotDataGrid.SelectedCellsChanged += WareQuotDataGrid_SelectedCellsChanged;
                    quotList.WareQuotDataGrid.ItemsSource = Markets2[key1];
                    quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
                    tabItem.Content = quotList;
                    quotList.WareQuotDataGrid.Items.Refresh();
                    MarketTabControl.Items.Add(tabItem);

                    quotList.Loaded += delegate
                    {
                        quotList.quotColumnNewPrice.CellStyle = (Style)quotList.FindResource("ChangedCellStyle");
                    };
                }

                // The selected tab is not changed, so whatever was selected before stays selected.
                MarketTabControl.TabStripPlacement = Dock.Bottom;
            });
        }

        /// <summary>
        /// With isUpdate false, a new tab named UserFav is appended; with true, the existing
        /// UserFav tab is found by that name and rebound. Neither path hands work to the UI thread,
        /// so callers must already be on it.
        /// </summary>
        public void HandlerUserFavWareQuotInfo(ObservableCollection<CoreWareModel> list, bool isUpdate = false)
        {
            if (!isUpdate)
            {
                TabItem tabItem = new TabItem()
                {
                    Header = new TextBlock
                    {
                        Margin = new Thickness(0, 1, 0, 1),

                        Width = 60,
                        FontSize = 14,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        Text = "自选板块",
                    },
                    Name = "UserFav",
                    Height = 23.0,
                    MaxWidth = 120,
                    BorderThickness = new Thickness(1.0),
                    Style = (Style)this.FindResource("CBIPRHorizortalTabItem"),
                };

                WareQuotListControl quotList = new WareQuotListControl(AllWareKey);
                quotList.WareQuotDataGrid.MouseDoubleClick += wareQuotList_MouseDoubleClick;
                quotList.WareQuotDataGrid.SelectedCellsChanged += WareQuotDataGrid_SelectedCellsChanged;
                quotList.ContextMenuOpening += quotList_ContextMenuOpening;
                quotList.OnContexMenuItemClick = new RoutedEventHandler(CTXMenuItemClick);
                // Bound to the ObservableCollection passed in, so adds and removes on it appear
                // without a refresh call.
                quotList.WareQuotDataGrid.ItemsSource = list;
                quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
                tabItem.Content = quotList;
                quotList.WareQuotDataGrid.Items.Refresh();

                MarketTabControl.Items.Add(tabItem);
            }
            else
            {
                if (MarketTabControl != null)
                {
                    if (MarketTabControl.Items.Count > 0)
                    {
                        foreach (var v in MarketTabControl.Items)
                        {
                            // The Name set at creation is the only link to this tab. If a rebuild
                            // has cleared the tabs since, no match is found and the update does
                            // nothing.
                            if (!string.IsNullOrEmpty((v as TabItem).Name) && (v as TabItem).Name == "UserFav")
                            {
                                WareQuotListControl quotList = (v as TabItem).Content as WareQuotListControl;
                                quotList.WareQuotDataGrid.ItemsSource = list;
                                quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
                                quotList.WareQuotDataGrid.Items.Refresh();
                                // Only the first UserFav tab is updated; each non-update call
                                // appends another tab with that name.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 综合指数 2016/11/07
        /// </summary>
        /// <param name="list"></param>
        public void HandlerTotalIndexQuotInfo(ObservableCollection<CoreWareModel> list)
        {
            // Appended on every call, like the non-update favourite path; the TotalIndex name is
            // set but nothing in this page looks it up.
            TabItem tabItem = new TabItem()
            {
                Header = new TextBlock
                {
                    Margin = new Thickness(0, 1, 0, 1),

                    Width = 60,
                    FontSize = 14,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    Text = "综合指数",
                },
                Name = "TotalIndex",
                Height = 23.0,
                MaxWidth = 120,
                BorderThickness = new Thickness(1.0),
                Style = (Style)this.FindResource("CBIPRHorizortalTabItem"),
            };

            WareQuotListControl quotList = new WareQuotListControl(AllWareKey);
            quotList.WareQuotDataGrid.MouseDoubleClick += wareQuotList_MouseDoubleClick;
            quotList.WareQuotDataGrid.SelectedCellsChanged += WareQuotDataGrid_SelectedCellsChanged;
            quotList.ContextMenuOpening += quotList_ContextMenuOpening;
            quotList.OnContexMenuItemClick = new RoutedEventHandler(CTXMenuItemClick);
            quotList.WareQuotDataGrid.ItemsSource = list;
            quotList.WareQuotDataGrid.SelectedIndex = quotList.WareQuotDataGrid.HasItems ? 0 : -1;
            tabItem.Content = quotList;
            quotList.WareQuotDataGrid.Items.Refresh();

            MarketTabControl.Items.Add(tabItem);
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so row changes in an inner DataGrid also
        /// arrive here. The handler always reads the tab control's selected tab, so either source
        /// gives the same result.
        /// </summary>
        private void MarketTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (sender is TabControl)
                {
                    TabControl tabControl = sender as TabControl;
                    if (tabControl != null)
                    {
                        TabItem item = (TabItem)tabControl.SelectedItem;
                        if (item != null)
                        {
                            // Only a Tag whose text parses to 1 marks a mini-quote tab. Tabs
                            // without a Tag, such as the market, favourite and index tabs, reset
                            // IsMiniQuot to false; a non-numeric Tag makes int.Parse throw.
                            if (item.Tag != null && !string.IsNullOrEmpty(item.Tag.ToString()) && int.Parse(item.Tag.ToString()) == 1)
                            {
                                AppDataCenter2.SharedInstance.IsMiniQuot = true;
                            }
                            else
                                AppDataCenter2.SharedInstance.IsMiniQuot = false;

                            WareQuotListControl quotList = item.Content as WareQuotListControl;
                            DataGrid grid = quotList.WareQuotDataGrid;
                            // Copies the newly selected tab's current row to the window, so
                            // CurrentWare follows the tab switch; a tab with no selected row
                            // leaves it unchanged.
                            if (grid.SelectedItem != null && grid.SelectedItem is CoreWareModel)
                            {
                                if (superWindow != null)
                                {
                                    CoreWareModel curWare = (grid.SelectedItem as CoreWareModel);
                                    superWindow.CurrentWare = curWare;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sorts the list in place, then refreshes only the grid of the selected tab; grids on
        /// other tabs are not refreshed here.
        /// </summary>
        public void RankWareRefresh()
        {
            // coreWareList is the all-wares tab's list, the tab selected first.
            coreWareList.Sort(CoreWareModel.CompareWithIncrease);
            WareQuotListControl quotList = GetCurrentWareQuotListControl();
            if (quotList != null)
                quotList.WareQuotDataGrid.Items.Refresh();
        }

        #region contextMenu Operation 
        /// <summary>
        /// Any double-click on a grid opens the K-line of the current tab's selected row, read from
        /// the tab rather than from sender.
        /// </summary>
        private void wareQuotList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGrid)
            {//展示
                ShowKLineOfCurrentSelectedWare();
            }
        }

        /// <summary>
        /// Keeps superWindow.CurrentWare in step with the highlighted row; selections that are not
        /// a CoreWareModel, or a missing window, are ignored.
        /// </summary>
        private void WareQuotDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (sender != null)
            {
                if (sender is DataGrid)
                {
                    DataGrid grid = sender as DataGrid;
                    if (grid.SelectedItem != null)
                    {
                        if (grid.SelectedItem is CoreWareModel)
                        {
                            if (superWindow != null)
                            {
                                CoreWareModel curWare = (grid.SelectedItem as CoreWareModel);
                                superWindow.CurrentWare = curWare;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on the current tab's control rather than sender. It enables only the matching
        /// favourite action: add for a non-favourite ware, delete for a favourite. With no selected
        /// row, both items keep their previous state.
        /// </summary>
        private void quotList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            WareQuotListControl quotList = GetCurrentWareQuotListControl();
            if (quotList != null)
            {
                CoreWareModel curWare = quotList.WareQuotDataGrid.SelectedItem as CoreWareModel;
                if (curWare != null)
                {
                    if (CoreQuotControl.GetInstance.IsUserFavWare(curWare.M_cWare))
                    {
                        quotList.AddUserFav.IsEnabled = false;
                        quotList.DelUserFav.IsEnabled = true;
                    }
                    else
                    {
                        quotList.AddUserFav.IsEnabled = true;
                        quotList.DelUserFav.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The time-sharing and technical-analysis items both open the same K-line view, while the
        /// favourite items change CoreQuotControl's favourite set. Nothing happens when no row is
        /// selected.
        /// </summary>
        private void CTXMenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            WareQuotListControl quotList = GetCurrentWareQuotListControl();
            if (quotList != null)
            {
                CoreWareModel curWare = quotList.WareQuotDataGrid.SelectedItem as CoreWareModel;
                if (menuItem.Name != null && curWare != null)
                {
                    if (menuItem.Equals(quotList.Timesharing))
                    {
                        ShowKLineOfCurrentSelectedWare();
                    }
                    else if (menuItem.Equals(quotList.TechAnalysis))
                    {
                        ShowKLineOfCurrentSelectedWare();
                    }
                    else if (menuItem.Equals(quotList.AddUserFav))
                    {
                        CoreQuotControl.GetInstance.AddUserFavWare(curWare.M_cWare);
                    }
                    else if (menuItem.Equals(quotList.DelUserFav))
                    {
                        CoreQuotControl.GetInstance.DelUserFavWare(curWare.M_cWare);

                    }

                }
            }

        }
        #endregion

        /// <summary>
        /// Returns null when no tab is selected or its content is not a quote list; every caller in
        /// this page checks for that.
        /// </summary>
        internal WareQuotListControl GetCurrentWareQuotListControl()
        {
            object selectedContent = MarketTabControl.SelectedContent;
            if (selectedContent != null && selectedContent is WareQuotListControl)
            {
                return selectedContent as WareQuotListControl;
            }
            return null;
        }
        /// <summary>
        /// 显示选中的行情报价所对应的K线
        /// </summary>
        private void ShowKLineOfCurrentSelectedWare()
        {
            //顶部菜单选项需清除被点击的样式
            superWindow.ClearTimeSpanButtonSelectedState();
            // The button state changes even when, below, no row turns out to be selected.
            superWindow.KLineTimeSpanButton.IsSelected = true;

            WareQuotListControl quotList = GetCurrentWareQuotListControl();
            if (quotList != null)
            {
                int index = quotList.WareQuotDataGrid.SelectedIndex;
                if (index != -1)
                {
                    var curWare = quotList.WareQuotDataGrid.SelectedItem as CoreWareModel;
                    superWindow.CurrentWare = curWare;

                    IPRQuotKLinePage kLinePage = new IPRQuotKLinePage(curWare);

                    // IsMiniQuot was set by the last tab selection, so the page goes to
                    // AppDataCenter2 for mini-quote tabs and to AppDataCenter otherwise.
                    if (AppDataCenter2.SharedInstance.IsMiniQuot)
                        AppDataCenter2.SharedInstance.KLineCtrl = kLinePage;
                    else
                        AppDataCenter.SharedInstance.KLineCtrl = kLinePage;

                    // Replaces whatever the top area showed with a frame that hosts the new page;
                    // navigation UI is hidden so no back/forward bar appears.
                    superWindow.TopGrid.Children.Clear();

                    Frame contentFrame = new Frame();
                    contentFrame.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
                    contentFrame.Navigate(kLinePage);
                    superWindow.TopGrid.Children.Add(contentFrame);
                }
            }
        }
    }
}
