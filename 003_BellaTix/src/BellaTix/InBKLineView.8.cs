using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using BellaTix.Indicator;
using System.Windows.Threading;
using BellaTix.Popups;
using BellaTix.Constant;
using BellaTix.INBKLine.Views;
using System.Windows.Media;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        /// <summary>
        /// Sets the shared defaults before any instance is made. The dependency properties are
        /// registered once, where they are declared.
        /// </summary>
        static INBKLineView()
        {
            DefaultThemeId = 4;
            IsDeleteUserDrawRecord = false;
            IsShowStopTraderLab = false;
        }

        /// <summary>
        /// Removes one indicator type: its records, then its pane. Only one pane is shown at a
        /// time, so that is every pane below the chart.
        /// </summary>
        public void DelateTechGrid(INBKLineConstant.TechType type)
        {
            int i = 0;
            INBKLineConstant.TechRecord item;

            for (i = 0; i < TechRecordList.Count; i++)
            {
                item = TechRecordList[i];
                if (item.Type == type)
                {
                    TechRecordList.Remove(item);
                }
            }
            RemoveTechPanes();
        }

        /// <summary>
        /// Removes every indicator record and every pane below the chart.
        /// </summary>
        public void DeleteAllTechGrid()
        {
            TechRecordList.Clear();
            RemoveTechPanes();
        }

        /// <summary>
        /// 移除K线图以外的指标面板、分割条和它们的行（面板名由资源表给出，不能按名字找）
        /// </summary>
        private void RemoveTechPanes()
        {
            for (int childIndex = ContentGrid.Children.Count - 1; childIndex >= 0; childIndex--)
            {
                if (ContentGrid.Children[childIndex] != klineGrid)
                {
                    ContentGrid.Children.RemoveAt(childIndex);
                }
            }
            while (ContentGrid.RowDefinitions.Count > 1)
            {
                ContentGrid.RowDefinitions.RemoveAt(ContentGrid.RowDefinitions.Count - 1);
            }
        }

        /// <summary>
        /// A new brush set is made for the theme, then the bars are pushed to the grids again so
        /// that they are redrawn with the new colours.
        /// </summary>
        public void ChangeTheme(int themeId)
        {
            PELVONORGrid.rhColor = new PELVONORColorBrush(themeId);
            PushKlinesToGrids();
        }

        private void UpdateMouseToolTip()
        {
            var kLineItemWidth = ItemSpace;
            var originX = ContentOffsetX;
            // The bar index is the horizontal distance from the content origin divided by one
            // bar's width; with an origin of 40, a width of 8 and a pointer at X = 100, the index
            // is (100 - 40) / 8 = 7.5, cast to 7.
            var mouseStayIndex = (int)((currentPoint.X - originX) / kLineItemWidth);

            // A pointer left of the first bar or past the last shown bar gives an index outside
            // the list, so no tooltip is opened.
            if (mouseStayIndex < 0 || mouseStayIndex >= ShowKLineItems.Count)
            {
                return;
            }
            MouseStayKlineModel = ShowKLineItems[mouseStayIndex];

            float stayPrice = ReadYStayPrice(klineGrid, (float)currentPoint.Y);
            // The tooltip opens only when the price under the pointer lies between the bar's low
            // and high, that is, only when the pointer is on the bar itself and not on the empty
            // space above or below it.
            if (stayPrice >= (float)GetItemLow(MouseStayKlineModel) && stayPrice <= (float)GetItemHigh(MouseStayKlineModel))
            {
                // While IsDeleteUserDrawRecord is set the tooltip stays hidden, even over a bar.
                if (!IsDeleteUserDrawRecord)
                {
                    ToolTipPopup.Placement = PlacementMode.MousePoint;
                    ToolTipPopup.HorizontalOffset = 15;
                    ToolTipPopup.VerticalOffset = 10;
                    UpdateToolTipShowModel(itemToolTipView, MouseStayKlineModel);

                    // The popup is only opened while the control has focus, so it does not appear
                    // over another window or control.
                    if (IsElementFocused(this))
                    {
                        ToolTipPopup.IsOpen = true;
                    }
                }
            }
        }


        /// <summary>
        /// 更新行情
        /// </summary>
        public void UpdateWareQuot()
        {
            RefreshQuotView(klineGrid);
        }

        public void DrawStopTraderLab(bool isShow)
        {
            // The flag is stored first because ApplyStopTraderLab reads it when it draws the
            // label.
            IsShowStopTraderLab = isShow;
            ApplyStopTraderLab(klineGrid);
        }

        /// <summary>
        /// Redraws the label with the flag value that is already set.
        /// </summary>
        public void ReDrawStopTraderLab()
        {
            ApplyStopTraderLab(klineGrid);
        }

        public void SetTitle(string wareName, string period)
        {
            ApplyGridTitle(klineGrid, wareName, period);
        }

        /// <summary>
        /// The callback state must be an INBKLineView; any other object makes the cast throw.
        /// </summary>
        internal static void InvokeRefreshCallback(object a)
        {
            ((INBKLineView)a).RebuildHistoryAndDrawings();
        }

        internal static void InvokeDrawCallback(object a)
        {
            ((INBKLineView)a).Draw();
        }

        internal static object GetDependencyValue(object a, object b)
        {
            return ((DependencyObject)a).GetValue((DependencyProperty)b);
        }

        internal static void SetDependencyValue(object a, object b, object c)
        {
            ((DependencyObject)a).SetValue((DependencyProperty)b, c);
        }

        internal static System.Drawing.Color GetBlackColor()
        {
            return System.Drawing.Color.Black;
        }

        internal static System.Drawing.Color GetWhiteColor()
        {
            return System.Drawing.Color.White;
        }

        internal static void SetVerticalAlignment(object a, VerticalAlignment b)
        {
            ((FrameworkElement)a).VerticalAlignment = b;
        }

        internal static void SetHorizontalAlignment(object a, HorizontalAlignment b)
        {
            ((FrameworkElement)a).HorizontalAlignment = b;
        }

        internal static object GetRowDefinitions(object a)
        {
            return ((Grid)a).RowDefinitions;
        }

        internal static void SetRowHeight(object a, GridLength b)
        {
            ((RowDefinition)a).Height = b;
        }

        internal static void AddRowDefinition(object a, object b)
        {
            ((RowDefinitionCollection)a).Add((RowDefinition)b);
        }

        internal static void SetFocusVisualStyle(object a, object b)
        {
            ((FrameworkElement)a).FocusVisualStyle = (System.Windows.Style)b;
        }

        internal static object FetchRowDefinitions(object a)
        {
            return ((Grid)a).RowDefinitions;
        }

        internal static void SetGridRow(object a, int b)
        {
            Grid.SetRow((UIElement)a, b);
        }

        internal static object GetPanelChildren(object a)
        {
            return ((Panel)a).Children;
        }

        internal static int AddChildElement(object a, object b)
        {
            return ((UIElementCollection)a).Add((UIElement)b);
        }

        internal static object FetchPanelChildren(object a)
        {
            return ((Panel)a).Children;
        }

        internal static void AddLoadedHandler(object a, object b)
        {
            ((FrameworkElement)a).Loaded += (RoutedEventHandler)b;
        }
    }
}
