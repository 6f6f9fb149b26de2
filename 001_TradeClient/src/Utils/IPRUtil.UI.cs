/*
 * Adds WPF helpers to the partial IPRUtil. They run actions on the UI dispatcher, show or reuse
 * windows, drive confirm and busy prompts, build context menus, hit-test list items, and fill
 * combo boxes and the page selector. DoActionInUIThread blocks the caller until the action has
 * run, while the other two runners hand the action to INBUIHelper.RunOnUIThread. The combo helpers
 * store CustomComboBoxItem entries, and the GetComboBoxSelectItem helpers read their Value back.
 * PageChange detaches the page selector's handler while rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using INBUI.CustomControl;
using PELVONOR.UI;
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.Utils
{
    /// <summary>
    /// 界面相关的工具方法
    /// </summary>
    public static partial class IPRUtil
    {
        #region 界面线程

        /// <summary>
        /// 在界面线程上执行并等它结束；已在界面线程或没有界面时直接执行
        /// </summary>
        public static void DoActionInUIThread(Action action)
        {
            Application app = Application.Current;
            // With no Application, or when already on the dispatcher thread, the action runs
            // inline; this also avoids a null reference when WPF is not running.
            if (app == null || app.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Invoke waits for the action to finish and rethrows its exception on this thread.
                app.Dispatcher.Invoke(action);
            }
        }

        public static void MainThreadInvoke(Action action)
        {
            DoActionInUIThread(action);
        }

        public static void DoBeginInvokeInUIThread(Action action)
        {
            INBUIHelper.RunOnUIThread(action);
        }

        public static void RunOnUIThread(Action action)
        {
            INBUIHelper.RunOnUIThread(action);
        }

        #endregion

        #region 窗口与提示

        /// <summary>
        /// 显示窗口：className 为名的同类窗口已打开时激活它，否则新建。T 不加 Window 约束，
        /// 因为约束在加载 IPRUtil 时就要 WPF 程序集，不含界面的方法也就不能在没有 WPF 的地方调用
        /// </summary>
        public static void ShowWindow<T>(ref T window, string className) where T : class, new()
        {
            // A window is reused only if it is a T and its full type name equals className;
            // otherwise a new one is created on every call.
            Window opened = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is T && w.GetType().FullName == className);
            // The casts go through object because T has no Window constraint. A T that is not a
            // Window makes the next line throw InvalidCastException. The caller's variable
            // receives the reused or new instance.
            window = (T)(object)opened ?? new T();
            Window shown = (Window)(object)window;
            shown.Show();
            // Activate brings an already open window to the front.
            shown.Activate();
        }

        /// <summary>
        /// 确认框（IPRApp.ShowConfirm 的 MessageBoxWindow），按了确定返回 true
        /// </summary>
        public static bool IsConfirm(string content, string title)
        {
            return Controllers.IPRApp.SharedInstance.ShowConfirm(content, title);
        }

        public static void RequestWaitLoading(BusyIndicator busy, string text)
        {
            busy.Text = text;
            busy.IsBusy = true;
        }

        public static void HandlerResultWaitLoading(BusyIndicator busy)
        {
            busy.IsBusy = false;
        }

        public static ContextMenu CreateContextMenu(Dictionary<string, RoutedEventHandler> items, bool isOpen)
        {
            ContextMenu menu = new ContextMenu();
            // Items follow the dictionary's enumeration order, each with its own click handler.
            foreach (KeyValuePair<string, RoutedEventHandler> item in items)
            {
                MenuItem menuItem = new MenuItem { Header = item.Key };
                menuItem.Click += item.Value;
                menu.Items.Add(menuItem);
            }
            // Passing true opens the menu at once.
            menu.IsOpen = isOpen;
            return menu;
        }

        /// <summary>
        /// 列表中鼠标位置下的数据项，没有时为 null
        /// </summary>
        public static object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            // The point is taken relative to itemsControl. The hit element is usually a part
            // inside an item's container.
            DependencyObject element = itemsControl.InputHitTest(point) as DependencyObject;
            while (element != null && element != itemsControl)
            {
                // ItemFromContainer returns UnsetValue for elements that are not item containers,
                // so the loop climbs the visual tree until it finds one or reaches the list
                // itself.
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (item != DependencyProperty.UnsetValue)
                {
                    return item;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        #endregion

        #region 下拉框与分页

        /// <summary>
        /// 以名称显示、以编码为值填充下拉框，选中第一项
        /// </summary>
        public static void InitComboxOfConfig(ComboBox comboBox, int[] values, string[] names)
        {
            comboBox.Items.Clear();
            // Values and names are paired by index; extra entries in the longer array are dropped.
            for (int i = 0; i < values.Length && i < names.Length; i++)
            {
                comboBox.Items.Add(new CustomComboBoxItem(names[i], values[i]));
            }
            comboBox.SelectedIndex = 0;
        }

        public static void InitPageSizeComboBox(ComboBox comboBox, int[] sizes, SelectionChangedEventHandler handler)
        {
            foreach (int size in sizes)
            {
                comboBox.Items.Add(new CustomComboBoxItem(size.ToString(), size));
            }
            comboBox.SelectedIndex = 0;
            // The handler is attached after the first item is selected, so the initial selection
            // does not trigger it.
            comboBox.SelectionChanged += handler;
        }

        public static int GetComboBoxSelectItemIntValue(ComboBox comboBox)
        {
            CustomComboBoxItem item = comboBox.SelectedItem as CustomComboBoxItem;
            // Returns 0 when nothing is selected or the item is not a CustomComboBoxItem.
            // Convert.ToInt32 throws on a non-numeric value.
            return item == null ? 0 : Convert.ToInt32(item.Value);
        }

        public static string GetComboBoxSelectItemStringValue(ComboBox comboBox)
        {
            CustomComboBoxItem item = comboBox.SelectedItem as CustomComboBoxItem;
            // Returns an empty string in the same cases where the int variant returns 0.
            return item == null ? "" : string.Format("{0}", item.Value);
        }

        /// <summary>
        /// 按记录总数更新分页：总页数，以及页码下拉框（不触发其选择事件）
        /// </summary>
        public static PageUtil PageChange(int total, UserPageControl pageControl)
        {
            // page.Last and page.Num come from PageUtil after Total is set.
            PageUtil page = pageControl.page;
            page.Total = total;
            // Detaching stops Clear and the SelectedIndex change below from raising the page
            // handler.
            pageControl.pageNum.SelectionChanged -= pageControl.pageNum_SelectionChanged;
            pageControl.pageNum.Items.Clear();
            for (int i = 1; i <= page.Last; i++)
            {
                pageControl.pageNum.Items.Add(new CustomComboBoxItem(i.ToString(), i));
            }
            // Pages are 1-based. Example: Last 3 and Num 2 give items "1", "2", "3" with index 1
            // selected.
            pageControl.pageNum.SelectedIndex = page.Num - 1;
            pageControl.pageNum.SelectionChanged += pageControl.pageNum_SelectionChanged;
            return page;
        }

        #endregion
    }
}
