/*
 * Manages the indicator panes stacked under the candlestick chart in ContentGrid, the mouse
 * tooltip over candles, and passes theme, quote, title and stop-trader label requests on to
 * klineGrid. Panes are removed either by type, through a name fragment matched against children
 * and row definitions, or all at once, keeping only klineGrid and the first row. The tooltip maps
 * the pointer's X to a visible candle and its Y to a price, and opens only on a hit. The static
 * members set in the static constructor are shared by every view. The small static helpers at the
 * end cast object arguments to WPF types, so a wrong type throws InvalidCastException.
 */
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
            // These are static, so a change made through any one view, such as DrawStopTraderLab,
            // applies to every INBKLineView.
            IsDeleteUserDrawRecord = false;
            IsShowStopTraderLab = false;
        }

        /// <summary>
        /// Drops records of the given type from TechRecordList, then removes the panes and rows for
        /// that type by matching a name fragment.
        /// </summary>
        public void DelateTechGrid(INBKLineConstant.TechType type)
        {
            int i = 0;
            INBKLineConstant.TechRecord item;
            string name;
            int childIndex;
            FrameworkElement child;
            int gridIndex = 0;
            RowDefinition grid;


            for (i = 0; i < TechRecordList.Count; i++)
            {
                item = TechRecordList[i];
                if (item.Type == type)
                {
                    TechRecordList.Remove(item);
                }
            }

            // Maps the type to the fragment used in pane names; KD and any type not listed both
            // map to "2Grid".
            switch (type)
            {
                case INBKLineConstant.TechType.KDJ:
                    name = "KDJGrid";
                    break;
                case INBKLineConstant.TechType.RSI:
                    name = "RSIGrid";
                    break;
                case INBKLineConstant.TechType.MACD:
                    name = "MACDGrid";
                    break;
                case INBKLineConstant.TechType.Volume:
                    name = "VolumeGrid";
                    break;
                case INBKLineConstant.TechType.BOLL:
                    name = "BOLLGrid";
                    break;
                case INBKLineConstant.TechType.WR:
                    name = "WRGrid";
                    break;
                case INBKLineConstant.TechType.PSY:
                    name = "PSYGrid";
                    break;
                case INBKLineConstant.TechType.BIAS:
                    name = "BIASGrid";
                    break;
                case INBKLineConstant.TechType.BRAR:
                    name = "BRARGrid";
                    break;
                case INBKLineConstant.TechType.CCI:
                    name = "CCIGrid";
                    break;
                case INBKLineConstant.TechType.DMI:
                    name = "DMIGrid";
                    break;
                case INBKLineConstant.TechType.CR:
                    name = "CRGrid";
                    break;
                case INBKLineConstant.TechType.KD:
                    name = "2Grid";
                    break;
                case INBKLineConstant.TechType.DMA:
                    name = "DMAGrid";
                    break;
                case INBKLineConstant.TechType.TRIX:
                    name = "TRIXGrid";
                    break;
                case INBKLineConstant.TechType.TREND_VOL:
                    name = "TREND_VOLGrid";
                    break;
                default:
                    name = "2Grid";
                    break;
            }

            // The match is a substring test, so a name such as "RSIGrid1" also matches "RSIGrid".
            // Every child is cast to FrameworkElement, so any other element type throws.
            for (childIndex = 0; childIndex < ContentGrid.Children.Count; childIndex++)
            {
                child = (FrameworkElement)ContentGrid.Children[childIndex];
                if (child.Name.Contains(name))
                {
                    ContentGrid.Children.Remove(child);
                    // Removal shifts the later children down by one; stepping back re-reads the
                    // same index so the next child is not skipped.
                    childIndex--;
                }
            }
            for (gridIndex = 0; gridIndex < ContentGrid.RowDefinitions.Count; gridIndex++)
            {
                grid = ContentGrid.RowDefinitions[gridIndex];
                if (grid.Name.Contains(name))
                {
                    ContentGrid.RowDefinitions.Remove(grid);
                    // Same step-back as for the children, so adjacent matching rows are all
                    // removed.
                    gridIndex--;
                }
            }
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
        /// Removes every child of ContentGrid but the chart, and every row below the chart's. The
        /// panes are not found by the names DelateTechGrid matches ("VolumeGrid" and the like):
        /// they are named otherwise, e.g. "VOLU" + n or "SpliterGridRow" + n, or from the hidden
        /// string table.
        /// </summary>
        private void RemoveTechPanes()
        {
            // Walks backwards so RemoveAt never shifts an index that is still to be visited.
            for (int childIndex = ContentGrid.Children.Count - 1; childIndex >= 0; childIndex--)
            {
                if (ContentGrid.Children[childIndex] != klineGrid)
                {
                    ContentGrid.Children.RemoveAt(childIndex);
                }
            }
            // Trims from the end until a single row definition is left; an empty collection is
            // left as it is.
            while (ContentGrid.RowDefinitions.Count > 1)
            {
                ContentGrid.RowDefinitions.RemoveAt(ContentGrid.RowDefinitions.Count - 1);
            }
        }

        /// <summary>
        /// The brush is replaced first so that PushKlinesToGrids redraws the panes with the new
        /// theme.
        /// </summary>
        public void ChangeTheme(int themeId)
        {
            PELVONORGrid.rhColor = new PELVONORColorBrush(themeId);
            PushKlinesToGrids();
        }

        /// <summary>
        /// Shows the candle tooltip only when the pointer is over a visible candle's body range,
        /// not just its column.
        /// </summary>
        private void UpdateMouseToolTip()
        {
            var kLineItemWidth = ItemSpace;
            var originX = ContentOffsetX;
            // Divides by the slot width and truncates. For example, with ItemSpace 8,
            // ContentOffsetX 20 and X 61, (61 - 20) / 8 = 5.125, which gives index 5.
            var mouseStayIndex = (int)((currentPoint.X - originX) / kLineItemWidth);

            // Points past the last visible candle, or left of the first, leave the popup as it
            // was.
            if (mouseStayIndex < 0 || mouseStayIndex >= ShowKLineItems.Count)
            {
                return;
            }
            MouseStayKlineModel = ShowKLineItems[mouseStayIndex];

            // Converts the pointer's Y into a price on klineGrid's scale so it can be compared
            // with the candle's low and high.
            float stayPrice = ReadYStayPrice(klineGrid, (float)currentPoint.Y);
            // The bounds are inclusive. With low 10.0 and high 12.5, a stay price of 12.5 opens
            // the tooltip and 12.6 does not.
            if (stayPrice >= (float)GetItemLow(MouseStayKlineModel) && stayPrice <= (float)GetItemHigh(MouseStayKlineModel))
            {
                if (!IsDeleteUserDrawRecord)
                {
                    ToolTipPopup.Placement = PlacementMode.MousePoint;
                    ToolTipPopup.HorizontalOffset = 15;
                    ToolTipPopup.VerticalOffset = 10;
                    // The content is refreshed even when the view is not focused; only opening the
                    // popup depends on focus.
                    UpdateToolTipShowModel(itemToolTipView, MouseStayKlineModel);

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

        /// <summary>
        /// Stores the shared flag before ApplyStopTraderLab runs on klineGrid. ReDrawStopTraderLab
        /// reapplies with the flag as it stands.
        /// </summary>
        public void DrawStopTraderLab(bool isShow)
        {
            IsShowStopTraderLab = isShow;
            ApplyStopTraderLab(klineGrid);
        }

        public void ReDrawStopTraderLab()
        {
            ApplyStopTraderLab(klineGrid);
        }

        public void SetTitle(string wareName, string period)
        {
            ApplyGridTitle(klineGrid, wareName, period);
        }

        /// <summary>
        /// Takes the view as object and casts it, so passing anything other than an INBKLineView
        /// throws.
        /// </summary>
        internal static void InvokeRefreshCallback(object a)
        {
            ((INBKLineView)a).RebuildHistoryAndDrawings();
        }

        internal static void InvokeDrawCallback(object a)
        {
            ((INBKLineView)a).Draw();
        }

        /// <summary>
        /// Returns the property's effective value on the object, whatever source set it.
        /// </summary>
        internal static object GetDependencyValue(object a, object b)
        {
            return ((DependencyObject)a).GetValue((DependencyProperty)b);
        }

        internal static void SetDependencyValue(object a, object b, object c)
        {
            ((DependencyObject)a).SetValue((DependencyProperty)b, c);
        }

        /// <summary>
        /// These return System.Drawing colours, not System.Windows.Media colours.
        /// </summary>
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

        /// <summary>
        /// Same result as GetRowDefinitions: the grid's own live collection, not a copy.
        /// </summary>
        internal static object FetchRowDefinitions(object a)
        {
            return ((Grid)a).RowDefinitions;
        }

        /// <summary>
        /// Sets the Grid.Row attached property; it takes effect only while the element sits in a
        /// Grid.
        /// </summary>
        internal static void SetGridRow(object a, int b)
        {
            Grid.SetRow((UIElement)a, b);
        }

        internal static object GetPanelChildren(object a)
        {
            return ((Panel)a).Children;
        }

        /// <summary>
        /// Returns the index at which UIElementCollection.Add placed the element.
        /// </summary>
        internal static int AddChildElement(object a, object b)
        {
            return ((UIElementCollection)a).Add((UIElement)b);
        }

        internal static object FetchPanelChildren(object a)
        {
            return ((Panel)a).Children;
        }

        /// <summary>
        /// Adds the handler without removing any earlier one, so repeated calls make it run once
        /// per call.
        /// </summary>
        internal static void AddLoadedHandler(object a, object b)
        {
            ((FrameworkElement)a).Loaded += (RoutedEventHandler)b;
        }
    }
}
