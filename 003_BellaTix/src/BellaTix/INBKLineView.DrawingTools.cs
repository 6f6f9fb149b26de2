/*
 * Turns chart input into stored user drawings and exposes the commands that arm each drawing tool,
 * toggle the grid and change K-line width. The public Draw* tool methods set the same tool value
 * on the view's DrawLineType_ and on PELVONORGrid.DrawLineType_. HandleDrawingInput later reads
 * that value together with klineGrid.DrawStatus_ and mouse positions read from klineGrid. It
 * appends reference points to a UserDrawRecord in DrawingsRecordList. Multi-step tools build one
 * record over several calls, so each later step appends to the last record in the list. Finished
 * tools clear both tool values back to None.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BellaTix.Constant;
using System.Drawing;
using BellaTix.INBKLine.Views;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        /// <summary>
        /// Records one step of the active drawing tool. Each point stores a price and an item index
        /// read from klineGrid. Single-step tools (horizontal, vertical, trend) add a full record
        /// and clear the tool in one call. Golden section and channel tools add to the same record
        /// over two or three calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleDrawingInput()
        {
            // With no K-line models the method returns before creating a record or changing any
            // tool or status value.
            if (KlinesModels == null)
                return;

            // The cross line stores no record; it only clears the tool and pushes K-line data to
            // the grids.
            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.CrossLine)
            {
                // DrawLineType_ and PELVONORGrid.DrawLineType_ are reset together so the view and
                // the grid agree that no tool is active.
                DrawLineType_ = INBKLineConstant.DrawLineType.None;
                PELVONORGrid.DrawLineType_ = DrawLineType_;
                PushKlinesToGrids();
                return;
            }

            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.HorizontalLine
                || PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.VerticalLine)
            {
                // The record's type comes from the view's DrawLineType_, which matches
                // PELVONORGrid.DrawLineType_ because the Draw* methods set both at once. These
                // lines need one point: the price and item index at the mouse's current position.
                INBKLineConstant.UserDrawRecord drawingsRecord = new INBKLineConstant.UserDrawRecord();
                drawingsRecord.type = DrawLineType_;
                INBKLineConstant.ReferencePoint m_ref = new INBKLineConstant.ReferencePoint();
                SetReferencePointPrice(m_ref, ReadMouseStayPrice(klineGrid));
                SetReferencePointIndex(m_ref, ReadMouseStayItemIndex(klineGrid));
                drawingsRecord.points.Add(m_ref);
                DrawingsRecordList.Add(drawingsRecord);
                // Clearing both values means a later call with no new tool falls through every
                // branch and records nothing.
                DrawLineType_ = INBKLineConstant.DrawLineType.None;
                PELVONORGrid.DrawLineType_ = DrawLineType_;
                return;
            }

            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.TrendLine)
            {
                // A trend line is stored whole in one call: the begin-touch point as its start and
                // the current mouse position as its end.
                INBKLineConstant.UserDrawRecord drawingsRecord = new INBKLineConstant.UserDrawRecord();
                drawingsRecord.type = DrawLineType_;
                INBKLineConstant.ReferencePoint beginPoint = new INBKLineConstant.ReferencePoint();
                SetReferencePointPrice(beginPoint, ReadMouseBeginTouchPrice(klineGrid));
                SetReferencePointIndex(beginPoint, ReadMouseBeginTouchItemIndex(klineGrid));
                drawingsRecord.points.Add(beginPoint);
                INBKLineConstant.ReferencePoint endPoint = new INBKLineConstant.ReferencePoint();
                SetReferencePointPrice(endPoint, ReadMouseStayPrice(klineGrid));
                SetReferencePointIndex(endPoint, ReadMouseStayItemIndex(klineGrid));
                drawingsRecord.points.Add(endPoint);
                DrawingsRecordList.Add(drawingsRecord);
                DrawLineType_ = INBKLineConstant.DrawLineType.None;
                PELVONORGrid.DrawLineType_ = DrawLineType_;
                return;
            }

            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.GoldenSectionLineType)
            {
                // On Begin a new record holding only the start point is appended. The tool stays
                // armed so the End call can complete it.
                if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
                {
                    INBKLineConstant.UserDrawRecord drawingsRecord = new INBKLineConstant.UserDrawRecord();
                    drawingsRecord.type = DrawLineType_;
                    INBKLineConstant.ReferencePoint beginPoint = new INBKLineConstant.ReferencePoint();
                    SetReferencePointPrice(beginPoint, ReadMouseBeginTouchPrice(klineGrid));
                    SetReferencePointIndex(beginPoint, ReadMouseBeginTouchItemIndex(klineGrid));
                    drawingsRecord.points.Add(beginPoint);
                    DrawingsRecordList.Add(drawingsRecord);
                    return;
                }
                if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.End)
                {
                    // Enumerable.Last assumes the record from the Begin step is still the final
                    // entry. An empty list throws InvalidOperationException, and a record appended
                    // in between would receive this point instead.
                    INBKLineConstant.UserDrawRecord m_drawingsRecord = System.Linq.Enumerable.Last(DrawingsRecordList);
                    INBKLineConstant.ReferencePoint endPoint = new INBKLineConstant.ReferencePoint();
                    SetReferencePointPrice(endPoint, ReadMouseStayPrice(klineGrid));
                    SetReferencePointIndex(endPoint, ReadMouseStayItemIndex(klineGrid));
                    m_drawingsRecord.points.Add(endPoint);
                    DrawLineType_ = INBKLineConstant.DrawLineType.None;
                    PELVONORGrid.DrawLineType_ = DrawLineType_;
                    // DrawStatus_ is reset together with the tool so a new golden section starts
                    // again from Begin.
                    klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.None;
                    PushKlinesToGrids();
                }
                // Any other status, such as None, leaves the list and the tool unchanged.
                return;
            }

            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.ChannelLineType)
            {
                // A channel takes three calls. Unlike the trend and golden tools, its first point
                // uses the current mouse position rather than the begin-touch position.
                if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
                {
                    INBKLineConstant.UserDrawRecord drawingsRecord = new INBKLineConstant.UserDrawRecord();
                    drawingsRecord.type = DrawLineType_;
                    INBKLineConstant.ReferencePoint firstPoint = new INBKLineConstant.ReferencePoint();
                    SetReferencePointPrice(firstPoint, ReadMouseStayPrice(klineGrid));
                    SetReferencePointIndex(firstPoint, ReadMouseStayItemIndex(klineGrid));
                    drawingsRecord.points.Add(firstPoint);
                    DrawingsRecordList.Add(drawingsRecord);
                    return;
                }
                // During1 appends the second point to the record made at Begin and pushes K-line
                // data to the grids while the tool stays armed.
                if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.During1)
                {
                    INBKLineConstant.UserDrawRecord m_drawingsRecord = System.Linq.Enumerable.Last(DrawingsRecordList);
                    INBKLineConstant.ReferencePoint secondPoint = new INBKLineConstant.ReferencePoint();
                    SetReferencePointPrice(secondPoint, ReadMouseStayPrice(klineGrid));
                    SetReferencePointIndex(secondPoint, ReadMouseStayItemIndex(klineGrid));
                    m_drawingsRecord.points.Add(secondPoint);
                    PushKlinesToGrids();
                    return;
                }
                if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.End)
                {
                    INBKLineConstant.UserDrawRecord m_drawingsRecord = System.Linq.Enumerable.Last(DrawingsRecordList);
                    INBKLineConstant.ReferencePoint thirdPoint = new INBKLineConstant.ReferencePoint();
                    // The third point is not read from the mouse. It is converted from
                    // klineGrid._end2: Y gives the price and X gives the item index.
                    SetReferencePointPrice(thirdPoint, ReadStayPriceAt(klineGrid, (float)klineGrid._end2.Y));
                    SetReferencePointIndex(thirdPoint, ReadStayIndexAt(klineGrid, (float)klineGrid._end2.X));
                    m_drawingsRecord.points.Add(thirdPoint);
                    DrawLineType_ = INBKLineConstant.DrawLineType.None;
                    PELVONORGrid.DrawLineType_ = DrawLineType_;
                    klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.None;
                    PushKlinesToGrids();
                }
                // Statuses other than Begin, During1 and End change nothing.
                return;
            }

            // A label is stored as UserDrawLabelRecord and only on Begin. The tool is not cleared
            // here.
            if (PELVONORGrid.DrawLineType_ == INBKLineConstant.DrawLineType.Label
                && klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
            {
                INBKLineConstant.UserDrawLabelRecord labelRecord = new INBKLineConstant.UserDrawLabelRecord();
                labelRecord.type = DrawLineType_;
                INBKLineConstant.ReferencePoint labelPoint = new INBKLineConstant.ReferencePoint();
                SetReferencePointPrice(labelPoint, ReadMouseBeginTouchPrice(klineGrid));
                SetReferencePointIndex(labelPoint, ReadMouseBeginTouchItemIndex(klineGrid));
                System.Windows.Point mouseEvent = GetMouseEventPosition(PELVONORGrid.MouseEvent, klineGrid);
                double x = mouseEvent.X;
                // Scale is the click's offset inside its item, measured in item widths. For
                // example, with ItemSpace 10, ShowKLineStartIndex 100, index 103 and x 35, the
                // result is (35 − 30) / 10 = 0.5.
                SetReferencePointScale(labelPoint, (float)(x - (GetReferencePointIndex(labelPoint) - ShowKLineStartIndex) * ItemSpace) / ItemSpace);
                labelRecord.points.Add(labelPoint);
                DrawingsRecordList.Add(labelRecord);
                // The label delegate is raised only when one is set, and only after the record is
                // appended, so a handler finds it as the last entry.
                if (DrawLabelDelegate != null)
                {
                    RaiseDrawLabel(DrawLabelDelegate, this);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void PrepareGraphics(System.Drawing.Graphics g)
        {
        }

        /// <summary>
        /// Toggles grid display and reapplies it to every PELVONORGrid child, followed by one full
        /// redraw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawGrid()
        {
            // The TREND_POLY line type ignores this command, just as it ignores the four
            // tool-arming methods below.
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;
            // gridToggle and PELVONORGrid.IsShowGrid are both flipped on each call, so they stay
            // in step only if nothing else sets one of them.
            gridToggle = !gridToggle;
            PELVONORGrid.IsShowGrid = !PELVONORGrid.IsShowGrid;
            // Only children that are PELVONORGrid are updated; other children of ContentGrid are
            // skipped.
            foreach (object current in ContentGrid.Children)
            {
                PELVONORGrid grid = current as PELVONORGrid;
                if (grid != null)
                {
                    // Each grid is updated through DrawGrid2 inside the loop. Draw runs only once,
                    // after all grids are done.
                    DrawGrid2(grid);
                }
            }
            Draw();
        }

        /// <summary>
        /// Only arms the trend tool; nothing is recorded until HandleDrawingInput runs with the
        /// begin-touch and current positions set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTrendLine()
        {
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;
            DrawLineType_ = INBKLineConstant.DrawLineType.TrendLine;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }

        /// <summary>
        /// Arms the cross line. Unlike the other tools, it creates no record when
        /// HandleDrawingInput handles it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawCrossLine()
        {
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;
            DrawLineType_ = INBKLineConstant.DrawLineType.CrossLine;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }

        /// <summary>
        /// Arms the vertical line tool. Its single point is taken on the next HandleDrawingInput
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawVerticalLine()
        {
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;
            DrawLineType_ = INBKLineConstant.DrawLineType.VerticalLine;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }

        /// <summary>
        /// Arms the horizontal line tool; like the vertical tool, it records one point and then
        /// disarms.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawHorizontalLine()
        {
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;
            DrawLineType_ = INBKLineConstant.DrawLineType.HorizontalLine;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }

        /// <summary>
        /// Widens K-lines by raising MT4WIDTH_IDX by one. The steps run in a fixed order: item
        /// widths are updated, history and drawings are rebuilt, then the chart is redrawn. No
        /// limit on the index is applied in this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EnlargeKLine()
        {
            MT4WIDTH_IDX++;
            UpdateItemWidths();
            RebuildHistoryAndDrawings();
            Draw();
        }

        /// <summary>
        /// Mirror of EnlargeKLine: lowers MT4WIDTH_IDX by one and runs the same update, rebuild and
        /// redraw sequence, with no limit applied here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LessenKLine()
        {
            MT4WIDTH_IDX--;
            UpdateItemWidths();
            RebuildHistoryAndDrawings();
            Draw();
        }
    }
}
