/*
 * Gives the view's other parts static entry points that take plain object arguments, cast them to
 * the type they expect (INBKLineGrid, PELVONORGrid, item views, delegates, WPF elements, lists)
 * and forward to one member, so a wrong argument type throws InvalidCastException at the cast. The
 * mouse relays share one DispatcherTimer built by InitializeView. Enter, leave, wheel and button
 * presses stop it and close the tooltip popup. Move does the same and then restarts it, so
 * OnRefreshTimerTick fires only after the pointer has rested 500 ms. InitializeView must run
 * before any mouse relay, since they all dereference the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BellaTix.Constant;
using BellaTix.INBKLine.Views;
using BellaTix.Popups;

namespace BellaTix
{
    /// <summary>
    /// 视图各部分调用的对象参数静态方法，各自转到对应的成员
    /// </summary>
    public partial class INBKLineView : Grid
    {
        /// <summary>
        /// 鼠标停下后过一会儿显示K线提示
        /// </summary>
        internal static void InitializeView(object a)
        {
            INBKLineView view = (INBKLineView)a;
            // The interval is the rest time: a tick comes 500 ms after the last Start.
            view.refreshTimer = new DispatcherTimer() { Interval = System.TimeSpan.FromMilliseconds(500) };
            view.refreshTimer.Tick += view.OnRefreshTimerTick;
        }

        /// <summary>
        /// Stopping first and then starting resets the countdown, so steady movement keeps pushing
        /// the tick back; with moves every 100 ms no tick fires until the pointer stays still for
        /// 500 ms.
        /// </summary>
        internal static void RelayMouseMove(object a, object b)
        {
            RelayMouseLeave(a, b);
            ((INBKLineView)a).refreshTimer.Start();
        }

        /// <summary>
        /// ToolTipPopup may still be null, and then closing is skipped; refreshTimer must already
        /// have been set by InitializeView.
        /// </summary>
        internal static void RelayMouseLeave(object a, object b)
        {
            INBKLineView view = (INBKLineView)a;
            view.refreshTimer.Stop();
            if (view.ToolTipPopup != null)
            {
                view.ToolTipPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Entering, wheeling and pressing only cancel a pending tooltip, as leaving does, without
        /// restarting the timer.
        /// </summary>
        internal static void RelayMouseEnter(object a, object b)
        {
            RelayMouseLeave(a, b);
        }

        internal static void RelayMouseWheel(object a, object b)
        {
            RelayMouseLeave(a, b);
        }

        internal static void RelayMouseDown(object a, object b)
        {
            RelayMouseLeave(a, b);
        }

        internal static void ApplyGridTitle(object a, string b, string c)
        {
            ((INBKLineGrid)a).SetTitle(b, c);
        }

        internal static void ApplyShowAction(object a)
        {
            ((INBKLineGrid)a).SetShowAction();
        }

        internal static void ApplyStopTraderLab(object a)
        {
            ((INBKLineGrid)a).ShowStopTraderLab();
        }

        internal static void RefreshQuotView(object a)
        {
            ((INBKLineGrid)a).UpdateQuotView();
        }

        internal static void DrawGrid2(object a)
        {
            ((PELVONORGrid)a).DrawGrid2();
        }

        /// <summary>
        /// Stores the press point relative to the grid, read from the static
        /// PELVONORGrid.MouseEvent; ReadMouseBeginTouchItemIndex uses its X and
        /// ReadMouseBeginTouchPrice its Y, so this call must come first for them to see the current
        /// press.
        /// </summary>
        internal static void MarkBeginTouchPoint(object a)
        {
            ((PELVONORGrid)a).BeginTouchPoint = PELVONORGrid.MouseEvent.GetPosition((IInputElement)a);
        }

        internal static int ReadMouseStayItemIndex(object a)
        {
            return ((PELVONORGrid)a).GetMousePointStayItemsIndex();
        }

        internal static float ReadMouseStayPrice(object a)
        {
            return ((PELVONORGrid)a).GetMousePointStayPrice();
        }

        internal static int ReadMouseBeginTouchItemIndex(object a)
        {
            return ((PELVONORGrid)a).GetStayItemsIndex((float)((PELVONORGrid)a).BeginTouchPoint.X);
        }

        internal static float ReadMouseBeginTouchPrice(object a)
        {
            return ((PELVONORGrid)a).GetStayPrice((float)((PELVONORGrid)a).BeginTouchPoint.Y);
        }

        /// <summary>
        /// Same lookups as the two readers above, but for a coordinate the caller gives: x picks a
        /// record index, y a price.
        /// </summary>
        internal static int ReadStayIndexAt(object a, float x)
        {
            return ((PELVONORGrid)a).GetStayItemsIndex(x);
        }

        internal static float ReadStayPriceAt(object a, float y)
        {
            return ((PELVONORGrid)a).GetStayPrice(y);
        }

        internal static float ReadYStayPrice(object a, float y)
        {
            return ((PELVONORGrid)a).GetYStay_Price(y);
        }

        /// <summary>
        /// Opposite direction to the readers above: an index or a price goes in, a coordinate comes
        /// out.
        /// </summary>
        internal static float ReadXInRecordIndex(object a, int index)
        {
            return ((PELVONORGrid)a).GetItemX(index);
        }

        internal static float ReadYInRecordPrice(object a, float price)
        {
            return ((PELVONORGrid)a).GetPriceStay_Y(price);
        }

        internal static float ReadTrendStepX(object a)
        {
            return ((PELVONORGrid)a).GetTrendStepX();
        }

        /// <summary>
        /// b must be an INBKLineItemModel and c the PELVONORGrid the item is drawn in; the tooltip
        /// variant below takes only the model.
        /// </summary>
        internal static void UpdateItemShowModel(object a, object b, object c)
        {
            ((INBKLineItemView)a).UpdateShowModel((INBKLineItemModel)b, (PELVONORGrid)c);
        }

        internal static void UpdateToolTipShowModel(object a, object b)
        {
            ((INBKLineItemToolTipView)a).UpdateShowModel((INBKLineItemModel)b);
        }

        /// <summary>
        /// a is the delegate and b the view handed to it; a null delegate passes the cast but
        /// throws NullReferenceException when invoked, and the same holds for
        /// RaiseRequestHistoryData.
        /// </summary>
        internal static void RaiseDrawLabel(object a, object b)
        {
            ((DrawLabelHandler)a)((INBKLineView)b);
        }

        internal static void RaiseRequestHistoryData(object a)
        {
            ((RequestHistoryDataHandler)a)();
        }

        /// <summary>
        /// The position is relative to element b, not to the window.
        /// </summary>
        internal static Point GetMouseEventPosition(object a, object b)
        {
            return ((MouseEventArgs)a).GetPosition((IInputElement)b);
        }

        internal static bool IsElementFocused(object a)
        {
            return ((UIElement)a).IsFocused;
        }

        internal static double GetActualWidth(object a)
        {
            return ((FrameworkElement)a).ActualWidth;
        }

        internal static double GetActualHeight(object a)
        {
            return ((FrameworkElement)a).ActualHeight;
        }

        /// <summary>
        /// a must be a List&lt;INBKLineItemModel&gt;; an array or other IList fails the cast.
        /// </summary>
        internal static int GetItemModelCount(object a)
        {
            return ((List<INBKLineItemModel>)a).Count;
        }

        internal static uint GetItemHigh(object a)
        {
            return ((INBKLineItemModel)a).High;
        }

        internal static uint GetItemLow(object a)
        {
            return ((INBKLineItemModel)a).Low;
        }

        internal static int GetUserDrawRecordCount(object a)
        {
            return ((List<INBKLineConstant.UserDrawRecord>)a).Count;
        }

        internal static int GetReferencePointCount(object a)
        {
            return ((List<INBKLineConstant.ReferencePoint>)a).Count;
        }

        internal static int GetReferencePointIndex(object a)
        {
            return ((INBKLineConstant.ReferencePoint)a).Index;
        }

        internal static float GetReferencePointPrice(object a)
        {
            return ((INBKLineConstant.ReferencePoint)a).Price;
        }

        /// <summary>
        /// The assignment through the cast compiles only because ReferencePoint is a class, so the
        /// new Index, Price or Scale lands on the caller's object.
        /// </summary>
        internal static void SetReferencePointIndex(object a, int b)
        {
            ((INBKLineConstant.ReferencePoint)a).Index = b;
        }

        internal static void SetReferencePointPrice(object a, float b)
        {
            ((INBKLineConstant.ReferencePoint)a).Price = b;
        }

        internal static void SetReferencePointScale(object a, float b)
        {
            ((INBKLineConstant.ReferencePoint)a).Scale = b;
        }

        internal static int MinimumInt(int a, int b)
        {
            return Math.Min(a, b);
        }

        internal static float MinimumFloat(float a, float b)
        {
            return Math.Min(a, b);
        }

        internal static float MaximumFloat(float a, float b)
        {
            return Math.Max(a, b);
        }

        /// <summary>
        /// string.Concat treats a null argument as empty, so ConcatObjects(null, "x") gives "x";
        /// the result is a string typed as object.
        /// </summary>
        internal static object ConcatObjects(object a, object b)
        {
            return string.Concat(a, b);
        }

        /// <summary>
        /// Brushes.Black is a shared frozen WPF brush, so any number of controls can use it.
        /// </summary>
        internal static object GetBlackBrush()
        {
            return System.Windows.Media.Brushes.Black;
        }

        internal static int GetRowDefinitionCount(object a)
        {
            return ((RowDefinitionCollection)a).Count;
        }

        /// <summary>
        /// FrameworkContentElement and FrameworkElement are separate WPF base classes, so naming
        /// needs one setter for each.
        /// </summary>
        internal static void SetContentElementName(object a, string b)
        {
            ((FrameworkContentElement)a).Name = b;
        }

        internal static void SetElementName(object a, string b)
        {
            ((FrameworkElement)a).Name = b;
        }

        internal static void SetMargin(object a, Thickness b)
        {
            ((FrameworkElement)a).Margin = b;
        }

        internal static void SetElementHeight(object a, double b)
        {
            ((FrameworkElement)a).Height = b;
        }

        /// <summary>
        /// b must be a System.Windows.Media.Brush such as GetBlackBrush returns; the System.Drawing
        /// brushes in PELVONORColorBrush fail this cast.
        /// </summary>
        internal static void SetControlBackground(object a, object b)
        {
            ((Control)a).Background = (System.Windows.Media.Brush)b;
        }

        internal static void SetSplitterResizeDirection(object a, GridResizeDirection b)
        {
            ((GridSplitter)a).ResizeDirection = b;
        }

        internal static void SetSplitterResizeBehavior(object a, GridResizeBehavior b)
        {
            ((GridSplitter)a).ResizeBehavior = b;
        }

        internal static void SetFocusableState(object a, bool b)
        {
            ((UIElement)a).Focusable = b;
        }

        /// <summary>
        /// MinHeight keeps a splitter drag from shrinking the row below b.
        /// </summary>
        internal static void SetRowMinHeight(object a, double b)
        {
            ((RowDefinition)a).MinHeight = b;
        }
    }
}
