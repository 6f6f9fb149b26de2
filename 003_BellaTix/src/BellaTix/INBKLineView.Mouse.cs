/*
 * Handles mouse input for the K-line chart page and turns it into chart state changes. A
 * left-button release with no movement toggles the crosshair mode and its info popup. Mouse moves
 * map the pointer X to a K-line item, report it, and while isDragging is true either move a
 * selected drawing, apply the active drawing tool, or pan ShowKLineStartIndex, asking for older
 * data at index 0. The handlers share isDragging, IsMove, dragStartPoint, dragRecord,
 * DrawLineType_ and ShowStepCnt, and the mouse handlers finish by relaying the event through the
 * Relay methods. PushKlinesToGrids hands KlinesModels to every PELVONORGrid and redraws it under
 * syncLock.
 */
using BellaTix.Constant;
using BellaTix.INBKLine.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using BellaTix.Popups;

namespace BellaTix
{
    // KLine整体页面
    public partial class INBKLineView : Grid
    {
        #region override
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // A press with no movement counts as a click: with no tool it turns the crosshair on
            // and shows infoPopup, and in crosshair mode it turns both off again.
            if (isDragging)
            {
                if (!IsMove && DrawLineType_ == INBKLineConstant.DrawLineType.None)
                {
                    // The new mode is copied to PELVONORGrid.DrawLineType_ before
                    // PushKlinesToGrids, so the grids redraw with it.
                    DrawLineType_ = INBKLineConstant.DrawLineType.CrossXLine;
                    PELVONORGrid.DrawLineType_ = DrawLineType_;
                    infoPopup.Visibility = Visibility.Visible;
                    PushKlinesToGrids();
                }
                else if (!IsMove && DrawLineType_ == INBKLineConstant.DrawLineType.CrossXLine)
                {
                    DrawLineType_ = INBKLineConstant.DrawLineType.None;
                    PELVONORGrid.DrawLineType_ = DrawLineType_;
                    PushKlinesToGrids();
                    infoPopup.Visibility = Visibility.Collapsed;
                }
            }

            // These flags are cleared on every release, click or not, so the next press starts
            // with no movement recorded.
            IsMove = false;
            isDragging = false;
            PELVONORGrid.IsTouch = false;
            HandleDrawingInput();
            // If a drawing was being dragged, the grids are redrawn once more and the record is
            // cleared, so later drags pan instead of moving that drawing.
            if (dragRecord.Type != INBKLineConstant.DrawLineType.None)
            {
                PushKlinesToGrids();
                dragRecord.Type = INBKLineConstant.DrawLineType.None;
            }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            currentPoint = GetMouseEventPosition(e, this);
            PELVONORGrid.MouseEvent = e;

            if (KlneViewLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                // Trend charts index KlinesModels by ReadTrendStepX, e.g. ContentOffsetX 10, step
                // 5, X 32 gives (22/5)=4.4, truncated to 4. The int cast truncates toward zero, so
                // a point up to one step left of the offset also maps to 0.
                int index = (int)((currentPoint.X - ContentOffsetX) / ReadTrendStepX(klineGrid));
                if (KlinesModels != null && index >= 0 && index < KlinesModels.Count)
                {
                    MouseStayKlineModel = KlinesModels[index];
                    if (MouseStayKlineModelDelegate != null)
                    {
                        MouseStayKlineModelDelegate(MouseStayKlineModel);
                    }
                    if (infoPopup.Visibility == Visibility.Visible)
                    {
                        UpdateItemShowModel(infoPopup, MouseStayKlineModel, klineGrid);
                    }
                }
            }
            else
            {
                // Other chart types index ShowKLineItems by ItemSpace, e.g. X = ContentOffsetX +
                // 25 with ItemSpace 8 gives index 3.
                int index = (int)((currentPoint.X - ContentOffsetX) / ItemSpace);
                if (index >= 0 && index < ShowKLineItems.Count)
                {
                    MouseStayKlineModel = ShowKLineItems[index];
                    if (MouseStayKlineModelDelegate != null)
                    {
                        MouseStayKlineModelDelegate(MouseStayKlineModel);
                    }
                    if (infoPopup.Visibility == Visibility.Visible)
                    {
                        UpdateItemShowModel(infoPopup, MouseStayKlineModel, klineGrid);
                    }
                }
            }

            if (isDragging)
            {
                IsMove = true;
                // 移动画线
                if (DrawLineType_ == INBKLineConstant.DrawLineType.None && dragRecord.Type != INBKLineConstant.DrawLineType.None)
                {
                    // The early return also skips the lastDragPoint update and RelayMouseMove for
                    // this move.
                    UpdateDraggedDrawing();
                    Draw();
                    return;
                }

                if (DrawLineType_ != INBKLineConstant.DrawLineType.None)
                {
                    // While a drawing tool is active the drag feeds the tool and the chart does
                    // not pan.
                    CommitDrawLineType();
                }
                else if (currentPoint.X - dragStartPoint.X < 0)
                {
                    // 进行拖动显示前一根，后一根
                    ShowStepCnt = Math.Abs((int)(dragStartPoint.X - currentPoint.X) / (int)ItemSpace);
                    // The anchor only moves once at least one whole item has been crossed, so
                    // small moves add up: with ItemSpace 8, 5 px gives 0 steps, and 20 px gives 2
                    // steps and a new anchor.
                    if (ShowStepCnt > 0)
                    {
                        dragStartPoint = currentPoint;
                    }
                    // Dragging left shows later items; ShowStepCnt keeps this value and is reused
                    // by OnMouseWheel.
                    ShowKLineStartIndex += ShowStepCnt;
                    ClampShowStartIndex();
                    Draw();
                }
                else
                {
                    ShowStepCnt = Math.Abs((int)(currentPoint.X - dragStartPoint.X) / (int)ItemSpace);
                    if (ShowStepCnt > 0)
                    {
                        dragStartPoint = currentPoint;
                    }
                    // Dragging right shows earlier items.
                    ShowKLineStartIndex -= ShowStepCnt;
                    ClampShowStartIndex();
                    // Reaching index 0 after clamping asks once for older data;
                    // IsRequestHistoryData blocks repeat requests, ReqKlineStart moves ahead by
                    // ReqKlineCount, and no redraw happens here.
                    if (ShowKLineStartIndex == 0)
                    {
                        // 请求数据
                        if (RequestHistoryDataDelegate == null || IsRequestHistoryData)
                        {
                            return;
                        }
                        IsRequestHistoryData = true;
                        RaiseRequestHistoryData(RequestHistoryDataDelegate);
                        ReqKlineStart += ReqKlineCount;
                        return;
                    }
                    Draw();
                }
            }
            else if (DrawLineType_ == INBKLineConstant.DrawLineType.CrossXLine
                || DrawLineType_ == INBKLineConstant.DrawLineType.CrossLine
                || DrawLineType_ == INBKLineConstant.DrawLineType.GoldenSectionLineType
                || DrawLineType_ == INBKLineConstant.DrawLineType.ChannelLineType)
            {
                // Without a drag, crosshair and tool modes redraw on every move so the overlay
                // follows the pointer.
                PushKlinesToGrids();
            }

            lastDragPoint = currentPoint;
            RelayMouseMove(this, e);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {

            RelayMouseEnter(this, e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the control ends a drag, but IsMove stays set until the next button release.
            if (isDragging)
            {
                isDragging = false;
            }

            RelayMouseLeave(this, e);
        }



        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // Wheel up steps back by ShowStepCnt and wheel down steps forward. The step is
            // whatever the last drag left, so if that was 0 the wheel does not scroll.
            if (e.Delta >= 0)
            {
                ShowKLineStartIndex -= ShowStepCnt;
            }
            else
            {
                ShowKLineStartIndex += ShowStepCnt;
            }

            ClampShowStartIndex();
            Draw();
            RelayMouseWheel(this, e);
        }
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {

            RelayMouseDown(this, e);
        }
        #endregion


        #region 事件
        private void UpdateItemWidths()
        {
            // MT4ITEMWIDTHRATE is read as triples of gap share, width share and visible count, and
            // MT4WIDTH_IDX is clamped to a valid triple.
            if ((float)MT4WIDTH_IDX >= INBKLineConstant.MT4ITEMWIDTHRATE.Length / 3)
            {
                MT4WIDTH_IDX = INBKLineConstant.MT4ITEMWIDTHRATE.Length / 3 - 1;
            }
            if (MT4WIDTH_IDX <= 0)
            {
                MT4WIDTH_IDX = 0;
            }

            float totalW = INBKLineConstant.MT4ITEMWIDTHRATE[MT4WIDTH_IDX * 3];
            int total = (int)(totalW + INBKLineConstant.MT4ITEMWIDTHRATE[MT4WIDTH_IDX * 3 + 1]);
            int viewCnt = (int)INBKLineConstant.MT4ITEMWIDTHRATE[MT4WIDTH_IDX * 3 + 2];

            // Example: triple (1, 3, 50) with ScaleXGapX 500 gives totalWidth 10 and total 4, so
            // ItemGap is 2.5 and ItemWidth is 7.5.
            float totalWidth = ScaleXGapX / viewCnt;
            ItemGap = totalWidth * INBKLineConstant.MT4ITEMWIDTHRATE[MT4WIDTH_IDX * 3] / total;
            ItemWidth = totalWidth * INBKLineConstant.MT4ITEMWIDTHRATE[MT4WIDTH_IDX * 3 + 1] / total;
        }




        #endregion

        private void CommitDrawLineType()
        {
            // The active tool is copied to PELVONORGrid.DrawLineType_ and the grids are redrawn so
            // its preview shows.
            PELVONORGrid.DrawLineType_ = DrawLineType_;

            PushKlinesToGrids();
        }

        private void ResetGrids()
        {
            // MarkBeginTouchPoint runs on each PELVONORGrid in ContentGrid; other children are
            // skipped.
            foreach (var obj in ContentGrid.Children)
            {
                if (obj is PELVONORGrid)
                {

                    MarkBeginTouchPoint((PELVONORGrid)obj);
                }
            }
        }

        /// <summary>
        /// 绘制，刷新K线图
        /// </summary>
        private void PushKlinesToGrids()
        {
            // Grids can sit in ContentGrid or directly in this panel, so both are scanned. Each
            // grid gets the same KlinesModels reference and is redrawn while syncLock is held.
            lock (syncLock)
            {
                foreach (var obj in ContentGrid.Children)
                {
                    if (obj is PELVONORGrid)
                    {

                        ((PELVONORGrid)obj).m_kData = KlinesModels;
                        DrawGrid2((PELVONORGrid)obj);
                    }
                }
                foreach (var obj in this.Children)
                {
                    if (obj is PELVONORGrid)
                    {

                        ((PELVONORGrid)obj).m_kData = KlinesModels;
                        DrawGrid2((PELVONORGrid)obj);
                    }
                }
            }

        }


        /// <summary>
        /// 根据画线类型推进画线状态
        /// </summary>
        private void UpdateDrawingStatus()
        {
            // Each call moves a drawing one step on klineGrid.DrawStatus_: channel lines go None,
            // Begin, During1, End over three calls, and golden-section lines go None, Begin, End.
            // An End status stays unchanged.
            switch (DrawLineType_)
            {
                case INBKLineConstant.DrawLineType.ChannelLineType:
                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.None)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.Begin;
                        return;
                    }

                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.During1;
                        return;
                    }

                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.During1)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.End;
                        return;
                    }

                    return;
                case INBKLineConstant.DrawLineType.GoldenSectionLineType:
                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.None)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.Begin;
                        return;
                    }

                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.End;
                        return;
                    }
                    return;
                default:
                    // The default branch checks PELVONORGrid.DrawLineType_ rather than
                    // DrawLineType_, and only a Label moves from None to Begin to End; any other
                    // type is left unchanged.
                    if (PELVONORGrid.DrawLineType_ != INBKLineConstant.DrawLineType.Label)
                    {
                        return;
                    }

                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.None)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.Begin;
                        return;
                    }

                    if (klineGrid.DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
                    {
                        klineGrid.DrawStatus_ = INBKLineConstant.DrawingStatus.End;
                        return;
                    }
                    return;
            }
        }

    }
}
