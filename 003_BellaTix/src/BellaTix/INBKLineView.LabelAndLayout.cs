/*
 * Turns user input into chart-state changes: it finishes a label drawing, leaves drawing mode,
 * works out which items fit on screen and their price range, keeps drawing anchors aligned when
 * the item count changes, and moves a drawing while it is dragged. These methods share state on
 * the view rather than passing values. The visible window (ShowKLineStartIndex, ShowKLineItemCnt)
 * feeds the price range, LastKLineItemCnt carries the previous count from one rebuild to the next,
 * and the drag offsets are captured on the first move and reused on the moves that follow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

// Type this “using BellaTix;” before using with INBKLine control .

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        #region 画线算法

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawLabelWithContent(string content, float fontSize, Color color)
        {
            // Draw Label
            if (klineGrid.m_iLineType == BellaTix.Constant.INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                // Trend poly lines take no label, so the method returns here. No record is touched
                // and the drawing mode stays as it was.
                return;
            }

            UpdateDrawingStatus();
            // Expects the newest entry in DrawingsRecordList to be a label record. Last() throws
            // on an empty list, and the cast throws if the newest entry is another record type.
            BellaTix.Constant.INBKLineConstant.UserDrawLabelRecord navigationPoint = (BellaTix.Constant.INBKLineConstant.UserDrawLabelRecord)DrawingsRecordList.Last();
            navigationPoint.Content = content;
            navigationPoint.FontSize = fontSize;
            navigationPoint.FontColor = color;
            // The text, size and colour are set before the push, so PushKlinesToGrids sees the
            // finished label.
            PushKlinesToGrids();
            // Both the view and PELVONORGrid keep their own DrawLineType_. They are reset together
            // so neither stays in drawing mode alone.
            DrawLineType_ = BellaTix.Constant.INBKLineConstant.DrawLineType.None;
            INBKLine.Views.PELVONORGrid.DrawLineType_ = DrawLineType_;
            klineGrid.DrawStatus_ = BellaTix.Constant.INBKLineConstant.DrawingStatus.None;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDrawStatusNone()
        {
            // Does the same reset that ends DrawLabelWithContent but leaves every drawing record
            // unchanged. It clears the view and PELVONORGrid line types together, plus the grid's
            // drawing status.
            DrawLineType_ = BellaTix.Constant.INBKLineConstant.DrawLineType.None;
            INBKLine.Views.PELVONORGrid.DrawLineType_ = DrawLineType_;
            klineGrid.DrawStatus_ = BellaTix.Constant.INBKLineConstant.DrawingStatus.None;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double CalculationValues()
        {
            // Derives the layout from the control's actual size. For example, a content width of
            // 800 with ItemWidth 6 and ItemGap 2 gives ItemSpace 8. With RightOffsetCount 2 and
            // ScaleXGapX 50, ShowKLineItemCnt = (800 - 100) / 8 = 87.5, truncated to 87.
            FrameHeight = (float)GetActualHeight(this);
            FrameWidth = (float)GetActualWidth(this);
            ContentFrameHeight = FrameHeight - ContentOffsetY - ContentBottomOffsetY;
            ContentFrameWidth = FrameWidth - ContentOffsetX - ContentRightOffsetX;
            ItemSpace = ItemWidth + ItemGap;
            ShowKLineItemCnt = (int)((ContentFrameWidth - RightOffsetCount * ScaleXGapX) / ItemSpace);
            ScaleYCnt = (int)(ContentFrameHeight / ScaleYGapY);
            ScaleXCnt = (int)(ContentFrameWidth / ScaleXGapX);

            // The layout fields are refreshed even when there are no models, but the price range
            // is left as it was. Every path returns 0.0.
            if (null == KlinesModels)
            {
                return 0.0;
            }

            AllKLineItemCnt = GetItemModelCount(KlinesModels);

            // A negative start index skips this block, so ShowKLineItems keeps its previous range.
            if (ShowKLineStartIndex >= 0)
            {
                if (ShowKLineStartIndex >= GetItemModelCount(KlinesModels))
                {
                    ShowKLineStartIndex = 0;
                }

                // Keeps the window inside the data. With 100 items, 87 visible and a start of 30,
                // 30 + 87 > 100, so the start becomes 100 - 87 = 13. A start at or past the end
                // was already reset to 0.
                if (ShowKLineStartIndex + MinimumInt(ShowKLineItemCnt, GetItemModelCount(KlinesModels)) > GetItemModelCount(KlinesModels))
                {
                    ShowKLineStartIndex = GetItemModelCount(KlinesModels) - MinimumInt(ShowKLineItemCnt, GetItemModelCount(KlinesModels));
                    ShowKLineStartIndex = ((ShowKLineStartIndex < 0) ? 0 : ShowKLineStartIndex);
                }

                // When the frame is narrower than its offsets the count can be negative, and
                // GetRange would throw on a negative count.
                ShowKLineItemCnt = ((ShowKLineItemCnt < 0) ? 0 : ShowKLineItemCnt);
                ShowKLineItems = KlinesModels.GetRange(ShowKLineStartIndex, MinimumInt(ShowKLineItemCnt, GetItemModelCount(KlinesModels)));
            }

            int showItemCount = GetItemModelCount(ShowKLineItems);
            for (int index = 0; index < showItemCount; index++)
            {
                INBKLineItemModel item = ShowKLineItems[index];
                // The first visible item seeds the high and low, so values from an earlier window
                // cannot leak in. If no items are visible, the previous high and low remain.
                if (index == 0)
                {
                    HighestPrice = (float)GetItemHigh(item);
                    LowestPrice = (float)GetItemLow(item);
                }
                HighestPrice = MaximumFloat((float)GetItemHigh(item), HighestPrice);
                LowestPrice = MinimumFloat((float)GetItemLow(item), LowestPrice);
            }

            BetweenHighAndLowPriceDotVal = HighestPrice - LowestPrice;
            // ScaleYCnt is an int divided into a float, so a zero count gives Infinity or NaN
            // instead of an exception.
            StepScaleYPriceVal = BetweenHighAndLowPriceDotVal / ScaleYCnt;
            return 0.0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void RebuildHistoryAndDrawings()
        {
            FrameHeight = (float)GetActualHeight(this);
            FrameWidth = (float)GetActualWidth(this);
            ItemSpace = ItemWidth + ItemGap;

            if (KlinesModels == null)
            {
                return;
            }

            int itemCount = GetItemModelCount(KlinesModels);
            // Always shows the newest items. For example, with 120 items and room for 87, the
            // start is 120 - 87 = 33. When everything fits, the start is 0.
            ShowKLineItemCnt = MinimumInt((int)((FrameWidth - ContentOffsetX - ContentRightOffsetX - RightOffsetCount * ScaleXGapX) / ItemSpace), itemCount);
            ShowKLineStartIndex = itemCount - ShowKLineItemCnt;

            // On the first call LastKLineItemCnt has no earlier count to compare against, so
            // anchors are not shifted.
            if (IsFirstInit)
            {
                IsFirstInit = false;
            }
            else if (DrawingsRecordList != null && GetUserDrawRecordCount(DrawingsRecordList) > 0 && LastKLineItemCnt != itemCount)
            {
                // Each reference point's item index moves by the change in item count. If
                // LastKLineItemCnt is 100 and there are now 120 items, a point at index 40 becomes
                // 60. A smaller count gives a negative shift.
                int addedCount = itemCount - LastKLineItemCnt;
                int recordCount = GetUserDrawRecordCount(DrawingsRecordList);
                for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
                {
                    int pointCount = GetReferencePointCount(DrawingsRecordList[recordIndex].points);
                    for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
                    {
                        BellaTix.Constant.INBKLineConstant.ReferencePoint point = DrawingsRecordList[recordIndex].points[pointIndex];
                        SetReferencePointIndex(point, GetReferencePointIndex(point) + addedCount);
                    }
                }
            }

            ResetHistoryDataRecords();
            if (itemCount > LastKLineItemCnt)
            {
                // The entry keyed by the current TimeSpan is written only when the count grew.
                HistoryDataRecordDic[(int)TimeSpan] = itemCount;
            }
            // Stored so the next rebuild can work out how many items were added.
            LastKLineItemCnt = itemCount;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void ClampShowStartIndex()
        {
            // Pulls the start back so the window ends at the last item. The final clamp keeps it
            // at 0 when there are fewer items than the window holds.
            if (KlinesModels != null && ShowKLineStartIndex + ShowKLineItemCnt > GetItemModelCount(KlinesModels))
            {
                ShowKLineStartIndex = GetItemModelCount(KlinesModels) - ShowKLineItemCnt;
            }
            ShowKLineStartIndex = ((ShowKLineStartIndex < 0) ? 0 : ShowKLineStartIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void UpdateDraggedDrawing()
        {
            // Reads the item index and price under the mouse, plus the prices at the drag's begin
            // point and current point. The record being moved is chosen by dragRecord.InBufIndex.
            int stayItemIndex = ReadMouseStayItemIndex(klineGrid);
            float stayPrice = ReadMouseStayPrice(klineGrid);
            Point beginPoint = klineGrid.BeginTouchPoint;
            Point mousePoint = GetMouseEventPosition(INBKLine.Views.PELVONORGrid.MouseEvent, klineGrid);
            float beginPrice = ReadStayPriceAt(klineGrid, (float)beginPoint.Y);
            float mousePrice = ReadStayPriceAt(klineGrid, (float)mousePoint.Y);
            BellaTix.Constant.INBKLineConstant.UserDrawRecord record = DrawingsRecordList[dragRecord.InBufIndex];
            BellaTix.Constant.INBKLineConstant.DrawLineType lineType = dragRecord.Type;

            switch (lineType)
            {
                case BellaTix.Constant.INBKLineConstant.DrawLineType.ChannelLineType:
                    // On the first move of a drag, the gap between the grab position and each of
                    // the three points is saved; later moves reuse those gaps, so the channel
                    // moves as one shape. If the begin price is 10.5 and a point sits at 10.0, the
                    // gap is 0.5, and a mouse price of 11.0 puts that point at 10.5. The X gaps
                    // are measured from the item under the mouse at that first move, with
                    // gridRowIndex holding the third point's gap.
                    if (isDragStarted)
                    {
                        isDragStarted = false;
                        firstPointOffsetY = beginPrice - GetReferencePointPrice(record.points[0]);
                        secondPointOffsetY = beginPrice - GetReferencePointPrice(record.points[1]);
                        thirdPointOffsetY = beginPrice - GetReferencePointPrice(record.points[2]);
                        firstPointOffsetX = stayItemIndex - GetReferencePointIndex(record.points[0]);
                        secondPointOffsetX = stayItemIndex - GetReferencePointIndex(record.points[1]);
                        gridRowIndex = stayItemIndex - GetReferencePointIndex(record.points[2]);
                    }
                    SetReferencePointPrice(record.points[0], mousePrice - firstPointOffsetY);
                    SetReferencePointPrice(record.points[1], mousePrice - secondPointOffsetY);
                    SetReferencePointPrice(record.points[2], mousePrice - thirdPointOffsetY);
                    SetReferencePointIndex(record.points[0], stayItemIndex - firstPointOffsetX);
                    SetReferencePointIndex(record.points[1], stayItemIndex - secondPointOffsetX);
                    SetReferencePointIndex(record.points[2], stayItemIndex - gridRowIndex);
                    break;
                case BellaTix.Constant.INBKLineConstant.DrawLineType.GoldenSectionLineType:
                    {
                        if (isDragStarted)
                        {
                            isDragStarted = false;
                            firstPointOffsetY = beginPrice - GetReferencePointPrice(record.points[0]);
                            secondPointOffsetY = beginPrice - GetReferencePointPrice(record.points[1]);
                            firstPointOffsetX = stayItemIndex - GetReferencePointIndex(record.points[0]);
                            secondPointOffsetX = stayItemIndex - GetReferencePointIndex(record.points[1]);
                        }
                        // Each point gets a hit rectangle whose origin is the point's screen
                        // position and whose size is CrossRectWidth by CrossRectHeight. The first
                        // point is checked before the second.
                        float firstX = ReadXInRecordIndex(klineGrid, GetReferencePointIndex(record.points[0]));
                        float firstY = ReadYInRecordPrice(klineGrid, GetReferencePointPrice(record.points[0]));
                        float secondX = ReadXInRecordIndex(klineGrid, GetReferencePointIndex(record.points[1]));
                        float secondY = ReadYInRecordPrice(klineGrid, GetReferencePointPrice(record.points[1]));
                        Rect firstRect = new Rect(firstX, firstY, klineGrid.CrossRectWidth, klineGrid.CrossRectHeight);
                        Rect secondRect = new Rect(secondX, secondY, klineGrid.CrossRectWidth, klineGrid.CrossRectHeight);
                        if (firstRect.Contains(mousePoint))
                        {
                            // When one point is grabbed, only its price follows the mouse and its
                            // item index stays fixed. The whole figure moves only when neither
                            // rectangle holds the mouse.
                            SetReferencePointPrice(record.points[0], mousePrice - firstPointOffsetY);
                        }
                        else if (secondRect.Contains(mousePoint))
                        {
                            SetReferencePointPrice(record.points[1], mousePrice - secondPointOffsetY);
                        }
                        else
                        {
                            SetReferencePointPrice(record.points[0], mousePrice - firstPointOffsetY);
                            SetReferencePointPrice(record.points[1], mousePrice - secondPointOffsetY);
                            SetReferencePointIndex(record.points[0], stayItemIndex - firstPointOffsetX);
                            SetReferencePointIndex(record.points[1], stayItemIndex - secondPointOffsetX);
                        }
                        break;
                    }
                case BellaTix.Constant.INBKLineConstant.DrawLineType.HorizontalLine:
                    // Horizontal lines are not changed by this method.
                    break;
                case BellaTix.Constant.INBKLineConstant.DrawLineType.VerticalLine:
                case BellaTix.Constant.INBKLineConstant.DrawLineType.AmericaLineType:
                default:
                    // For these types the single control point chosen by ControlPointInListIndex
                    // snaps straight to the item and price under the mouse, with no saved offsets.
                    SetReferencePointIndex(record.points[dragRecord.ControlPointInListIndex], stayItemIndex);
                    SetReferencePointPrice(record.points[dragRecord.ControlPointInListIndex], stayPrice);
                    break;
            }
        }

        #endregion
    }
}
