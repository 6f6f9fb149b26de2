/*
 * Hit-tests user drawings on the K-line chart against the current mouse position, and keeps a
 * lazily seeded table of per-period starting data indexes. FindSelectedDrawing walks
 * DrawingsRecordList in order. For the first drawing hit, it writes that drawing's type, list
 * position and sometimes its control point into dragRecord. Channel and golden section drawings go
 * to their own hit tests, which convert stored index/price points into klineGrid pixels. Those
 * tests read the mouse from PELVONORGrid.MouseEvent and map prices to Y with the highest price at
 * the top.
 */
using BellaTix.INBKLine.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static BellaTix.Constant.INBKLineConstant;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        public void ResetDrawRecordRefPointIndex()
        {
            
        }

        /// <summary>
        /// 取得某週期起始資料 KLine index 
        /// </summary>
        /// <param name="timespan"></param>
        /// <returns></returns>
        public int GetStartReqIndex(int timespan)
        {
            // Seeds the table on first use so the lookup below has keys; on a freshly seeded
            // table, a timespan outside the ten seeded keys makes the indexer throw
            // KeyNotFoundException.
            ResetHistoryDataRecords();
            return HistoryDataRecordDic[timespan];
        }

        private void ResetHistoryDataRecords()
        {
            // The table is built only when none exists, so values already stored are kept; each
            // seeded key starts at index 0.
            if (HistoryDataRecordDic == null)
            {
                HistoryDataRecordDic = new Dictionary<int, int>();
                HistoryDataRecordDic[1] = 0;
                HistoryDataRecordDic[5] = 0;
                HistoryDataRecordDic[15] = 0;
                HistoryDataRecordDic[30] = 0;
                HistoryDataRecordDic[60] = 0;
                HistoryDataRecordDic[120] = 0;
                HistoryDataRecordDic[240] = 0;
                HistoryDataRecordDic[1500] = 0;
                HistoryDataRecordDic[1600] = 0;
                HistoryDataRecordDic[1700] = 0;
            }
        }

        /// <summary>
        /// 判断鼠标是否选中了绘图
        /// </summary>
        /// <returns></returns>
        private bool FindSelectedDrawing()
        {
            // The mouse position is read once, as a K-line item index and a price, and both are
            // reused for every record.
            int mouseStayIndex = ReadMouseStayItemIndex(klineGrid);
            float mouseStayPrice = ReadMouseStayPrice(klineGrid);
            int recordCount = DrawingsRecordList.Count;
            // Records are checked in list order and the first hit returns, so where drawings
            // overlap the earlier one in the list is picked.
            for (int i = 0; i < recordCount; i++)
            {
                var item = DrawingsRecordList[i];
                //选中的类型也要区分
                switch (item.type)
                {
                    case DrawLineType.ChannelLineType:
                        if (HitTestChannelLine(item))
                        {
                            dragRecord.Type = item.type;
                            dragRecord.InBufIndex = i;
                            item.isSelected = true;
                            return true;
                        }
                        break;
                    case DrawLineType.HorizontalLine:
                        var hitPoint = item.points[0];
                        // The tolerance is in price units, not pixels: with the mouse at price
                        // 100, a line at 115 is hit and one at 121 is not.
                        if (hitPoint.Price >= mouseStayPrice - 20f && hitPoint.Price <= mouseStayPrice + 20f)
                        {
                            dragRecord.Type = item.type;
                            dragRecord.InBufIndex = i;
                            dragRecord.ControlPointInListIndex = 0;
                            item.isSelected = true;
                            return true;
                        }
                        break;
                    case DrawLineType.GoldenSectionLineType:
                        if (HitTestGoldenSectionLine(item))
                        {
                            dragRecord.Type = item.type;
                            dragRecord.InBufIndex = i;
                            item.isSelected = true;
                            return true;
                        }
                        break;
                    default:
                        // Other drawing types are hit only when the mouse sits on the exact K-line
                        // item of one of their control points; that point's position in the list
                        // is saved for dragging.
                        int count = item.points.Count;
                        for (int index = 0; index < count; index++)
                        {
                            var controlPoint = item.points[index];
                            if (controlPoint.Index == mouseStayIndex)
                            {
                                dragRecord.Type = item.type;
                                dragRecord.InBufIndex = i;
                                dragRecord.ControlPointInListIndex = index;
                                return true;
                            }
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// 黄金分割线命中检测
        /// </summary>
        /// <returns></returns>
        private bool HitTestGoldenSectionLine(UserDrawRecord record)
        {
            if (record.points.Count < 2)
            {
                return false;
            }
            //第一个点
            var hitPoint = record.points[0];
            //第二个点
            var hitPoint2 = record.points[1];
            double maxSampleY = HighestPrice, minSampleY = LowestPrice;
            double itemSpace = ItemSpace;
            double frameHeight = FrameHeight;
            // Equal extremes would make the price-to-Y division below divide by zero, and a frame
            // with no height has no lines to hit.
            if (maxSampleY == minSampleY)
            {
                return false;
            }
            if (frameHeight <= 0d)
            {
                return false;
            }
            double halfSpace = itemSpace / 2d;
            //后台记录数据的坐标转换 (y轴方向反过来)
            double posX = ContentOffsetX + (hitPoint.Index - ShowKLineStartIndex) * itemSpace + halfSpace;
            double posX2 = ContentOffsetX + (hitPoint2.Index - ShowKLineStartIndex) * itemSpace + halfSpace;
            // Y is truncated to whole pixels; with highest 200, lowest 100 and height 300, price
            // 150 gives (50 / 100) × 300 = 150.
            double posY = (int)((maxSampleY - hitPoint.Price) / (maxSampleY - minSampleY) * frameHeight);
            double posY2 = (int)((maxSampleY - hitPoint2.Price) / (maxSampleY - minSampleY) * frameHeight);
            System.Windows.Point previousPoint = new System.Windows.Point(posX, posY);
            System.Windows.Point nextPoint = new System.Windows.Point(posX2, posY2);

            //命中检测据此
            var mousePoint = GetMouseEventPosition(PELVONORGrid.MouseEvent, klineGrid);
            // Each golden ratio line sits at the first point's Y plus that scale's fraction of the
            // vertical span between the two points.
            float vec_h = (float)(nextPoint.Y - previousPoint.Y);
            foreach (var scale in PELVONORGrid.GoldScales)
            {
                float height = (float)(vec_h * scale);
                float lineY = (float)(previousPoint.Y + height);
                // Only Y is compared, within 10 pixels either way, so the mouse's horizontal
                // position does not change the result.
                if (mousePoint.Y + 10d >= lineY && mousePoint.Y - 10d <= lineY)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 通道线命中检测
        /// </summary>
        /// <returns></returns>
        private bool HitTestChannelLine(UserDrawRecord record)
        {
            if (DrawingsRecordList.Count == 0)
            {
                return false;
            }
            // A channel needs exactly three points: two for the base line and one that the
            // parallel line passes through.
            if (record.points.Count != 3)
            {
                return false;
            }
            var hitPoint = record.points[0];
            var hitPoint2 = record.points[1];
            var hitPoint3 = record.points[2];
            double maxSampleY = HighestPrice, minSampleY = LowestPrice;
            double itemSpace = ItemSpace;
            double frameHeight = klineGrid.FrameHeight;
            if (maxSampleY <= minSampleY)
            {
                return false;
            }
            //后台记录数据的坐标转换 (y轴方向反过来)
            var posX = ContentOffsetX + (hitPoint.Index - ShowKLineStartIndex) * itemSpace;
            var posY = (maxSampleY - hitPoint.Price) / (maxSampleY - minSampleY) * frameHeight;
            //第二个点
            var posX2 = ContentOffsetX + (hitPoint2.Index - ShowKLineStartIndex) * itemSpace;
            var posY2 = (maxSampleY - hitPoint2.Price) / (maxSampleY - minSampleY) * frameHeight;
            System.Windows.Point previousPoint = new System.Windows.Point(posX, posY);
            System.Windows.Point nextPoint = new System.Windows.Point(posX2, posY2);
            //第三个点 
            var posX3 = ContentOffsetX + (hitPoint3.Index - ShowKLineStartIndex) * itemSpace;
            var posY3 = (maxSampleY - hitPoint3.Price) / (maxSampleY - minSampleY) * frameHeight;
            // Shifting the third point by the vector from the second point to the first gives a
            // second point on the parallel line.
            System.Windows.Point parallelStart = new System.Windows.Point(posX - posX2 + posX3, posY - posY2 + posY3);

            var mousePoint = GetMouseEventPosition(PELVONORGrid.MouseEvent, klineGrid);
            //两条直线的变化率
            var rate1 = (nextPoint.Y - previousPoint.Y) / (nextPoint.X - previousPoint.X);
            var rate2 = (mousePoint.Y - previousPoint.Y) / (mousePoint.X - previousPoint.X);
            var rate3 = (mousePoint.Y - parallelStart.Y) / (mousePoint.X - parallelStart.X);
            // Slopes are scaled by 100 and truncated, with a tolerance of 1: a base slope of 0.5
            // gives 50, so mouse slopes that truncate to 49 through 51 count as hits.
            var rateInt1 = (int)(rate1 * 100d);
            var rateInt2 = (int)(rate2 * 100d);
            var rateInt3 = (int)(rate3 * 100d);
            if (rateInt2 >= rateInt1 - 1 && rateInt2 <= rateInt1 + 1)
            {
                return true;
            }
            // This is reached only when the base line missed, so the parallel line alone decides
            // the result.
            if (rateInt3 < rateInt1 - 1 || rateInt3 > rateInt1 + 1)
            {
                return false;
            }
            return true;
        }
    }
}
