/*
 * Draws the time axis under a K-line chart: clock labels for the trend-poly view, or grid ticks
 * with time or date labels taken from the visible K-line items, plus a highlighted label under the
 * crosshair. The constructor builds the trend labels once, from the trading-section list. Draw
 * picks one of two modes from the grid's line type. CalcSubRects fills m_subRects and m_titleRect,
 * and DrawDateLabels places its row under m_subRects[2], so CalcSubRects has to run first. The
 * internal static helpers cast their object arguments to GDI+ or model types and forward the call,
 * so a wrong type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BellaTix.Constant;
using BellaTix.Indicator;

namespace BellaTix.INBKLine.Views
{
    public class PELVONORTimeGrid : PELVONORGrid
    {
        /// <summary>
        /// Three stacked panes, filled by CalcSubRects: a main pane of half the usable height and
        /// two panes of a quarter each.
        /// </summary>
        private Rectangle[] m_subRects;
        /// <summary>
        /// Selected item as an offset from m_pos.m_Begin; -1 means nothing is selected.
        /// </summary>
        private int m_selectedIndex;
        private Rectangle m_titleRect;
        /// <summary>
        /// Chooses the date format in FormatDateValue, the sample width in DrawDateLabels and the
        /// title height in CalcSubRects.
        /// </summary>
        private int m_kType;
        /// <summary>
        /// Indexed by Draw from 0 to PolyLineVerticalLineCount + 1, which is one label per inner
        /// tick plus one at each end.
        /// </summary>
        private string[] m_timeLabels;

        /// <summary>
        /// Time-share labels: one every TrendGridCount minutes from the first trading section.
        /// </summary>
        public PELVONORTimeGrid(INBKLineView view) : base(view)
        {
            m_subRects = new Rectangle[3];
            m_selectedIndex = -1;
            // The two extra slots hold the labels at the left and right edges, which get no tick
            // line.
            m_timeLabels = new string[view.PolyLineVerticalLineCount + 2];
            DataSource.PELVONORDataSourceCenter center = DataSource.PELVONORDataSourceCenter.SharedInstance;
            // Find returns the first section with SectType 2 and a positive StartTime, or null
            // when none matches; with null, every label stays an empty string.
            DataSource.PELVONORTradeSection open = center.TradeSectionList.Find(s => s.SectType == 2 && s.StartTime > 0);
            // Treats StartTime as minutes and packs it as HHMMSS. For example, 570 gives 9 * 10000
            // + 30 * 100 = 93000.
            int time = open == null ? 0 : open.StartTime / 60 * 10000 + open.StartTime % 60 * 100;
            for (int i = 0; i < m_timeLabels.Length; i++)
            {
                // Unpacks hours as time / 10000 and minutes as time / 100 % 100, so 93000 prints
                // as "09:30".
                m_timeLabels[i] = open == null ? "" : string.Format("{0:00}:{1:00}", time / 10000, time / 100 % 100);
                // Each later label advances from the previous packed time through
                // GetNextPriodTime, so the labels follow the trading sections rather than simple
                // addition.
                time = center.GetNextPriodTime(time, (int)view.TrendGridCount);
            }
        }

        public override void Draw(Graphics graphic)
        {
            // Nothing is drawn without visible items, in either mode.
            if (PELVONORViewCtl.ShowKLineItems == null)
            {
                return;
            }

            if (GetListCount(PELVONORViewCtl.ShowKLineItems) == 0)
            {
                return;
            }

            if (PELVONORViewCtl.klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                // Inner ticks only (i from 1), each 5 px tall from the top of m_rc. With
                // TrendGridCount 30 and a step of 2 px, they fall every 60 px.
                for (var i = 1; i <= PELVONORViewCtl.PolyLineVerticalLineCount; i++)
                {
                    float lineX = m_rc.X + i * (PELVONORViewCtl.TrendGridCount * GetTrendStepX());
                    DrawFloatLine(graphic, PELVONORGrid.rhColor.clKLineUp, lineX, m_rc.Y, lineX, m_rc.Y + 5);
                }

                for (var i = 0; i < PELVONORViewCtl.PolyLineVerticalLineCount + 2; i++)
                {
                    float labelX = m_rc.X + i * (PELVONORViewCtl.TrendGridCount * GetTrendStepX());
                    var label = m_timeLabels[i];
                    // The label on the right edge shifts 31 px left, while the others shift 15 px.
                    if (i == PELVONORViewCtl.PolyLineVerticalLineCount + 1)
                    {
                        DrawTextAt(graphic, label, PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clNumberBrush, labelX - 31f,
                            PELVONORViewCtl.ScaleSmallXYWidth);
                    }
                    else
                    {
                        DrawTextAt(graphic, label, PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clNumberBrush, labelX - 15f,
                            PELVONORViewCtl.ScaleSmallXYWidth);
                    }
                }

                // The trend-poly mode ends here, so the tick grid and the user analysis lines
                // below are drawn only in the K-line mode.
                return;
            }

            // Number of grid intervals of width 2 * ScaleXGapX that the items span. For example,
            // 100 items at ItemSpace 6 with ScaleXGapX 50 give 600 / 100 = 6. It is clamped to at
            // least 1.
            var count = (int)(GetListCount(PELVONORViewCtl.ShowKLineItems) * PELVONORViewCtl.ItemSpace /
                              (2f * PELVONORViewCtl.ScaleXGapX));
            if (count <= 0)
            {
                count = 1;
            }

            // Items per label: twice the third value of the MT4ITEMWIDTHRATE row for the current
            // width index. Line i takes its label from item i * step.
            var step = 2 * (int)INBKLineConstant.MT4ITEMWIDTHRATE[PELVONORViewCtl.MT4WIDTH_IDX * 3 + 2];
            var elements = GetListCount(PELVONORViewCtl.ShowKLineItems);

            // The bound is inclusive, so up to count + 1 lines are drawn, each offset by half an
            // item to sit on the item's centre.
            for (var i = 0; i <= count; i++)
            {
                var number = PELVONORViewCtl.ContentOffsetX + PELVONORViewCtl.ScaleXGapX * i * 2f + PELVONORViewCtl.ItemSpace / 2f;
                var p1 = new PointF(number, 0f);
                var p2 = new PointF(number, PELVONORViewCtl.ScaleSmallXYWidth);
                DrawPointFLine(graphic, PELVONORGrid.rhColor.clGrid, p1, p2);

                // The line for this i is already drawn, but once i * step runs past the items
                // there is no item to label, so the loop stops.
                if (i * step >= elements)
                {
                    break;
                }

                var timeText = (string)FormatTime(GetItemTime(PELVONORViewCtl.ShowKLineItems[i * step]));
                var dateText = (string)FormatDateMonthDay(GetItemDate(PELVONORViewCtl.ShowKLineItems[i * step]));

                string t;
                // A TimeSpan below 1500 shows each item's time of day; otherwise it shows the
                // month and day.
                if (PELVONORViewCtl.TimeSpan < 1500)
                {
                    t = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0), timeText);
                }
                else
                {
                    t = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0), dateText);
                }

                // The text starts one FontSize left of the unshifted grid x, without the half-item
                // offset the line uses.
                DrawTextAt(graphic, t, PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clNumberBrush,
                    PELVONORViewCtl.ContentOffsetX + PELVONORViewCtl.ScaleXGapX * i * 2f - PELVONORViewCtl.FontSize,
                    PELVONORViewCtl.ScaleSmallXYWidth);
            }

            DrawUserAnalyTechLines(graphic);
        }

        /// <summary>
        /// Like the K-line branch of Draw, but it spreads the labels by item count / interval count
        /// and prints date and time together in a single label.
        /// </summary>
        public void Draw_bak(Graphics graphic)
        {
            if (PELVONORViewCtl.ShowKLineItems == null)
            {
                return;
            }

            if (GetListCount(PELVONORViewCtl.ShowKLineItems) == 0)
            {
                return;
            }

            var count = (int)(GetListCount(PELVONORViewCtl.ShowKLineItems) * PELVONORViewCtl.ItemSpace /
                              (2f * PELVONORViewCtl.ScaleXGapX));
            if (count <= 0)
            {
                count = 1;
            }

            // Even spacing: 100 items over 6 intervals give a step of 16.
            var step = (int)((double)GetListCount(PELVONORViewCtl.ShowKLineItems) / (double)count);
            if (step == 33)
            {
                step = 32;
            }

            var elements = GetListCount(PELVONORViewCtl.ShowKLineItems);

            for (var i = 0; i <= count; i++)
            {
                var number = PELVONORViewCtl.ContentOffsetX + PELVONORViewCtl.ScaleXGapX * i * 2f + PELVONORViewCtl.ItemSpace / 2f;
                var p1 = new PointF(number, 0f);
                var p2 = new PointF(number, PELVONORViewCtl.ScaleSmallXYWidth);
                DrawPointFLine(graphic, whitePen, p1, p2);

                if (i * step >= elements)
                {
                    // Returns rather than breaks; nothing follows the loop.
                    return;
                }

                var timeText = (string)FormatTime(GetItemTime(PELVONORViewCtl.ShowKLineItems[i * step]));
                var dateText = (string)FormatDateMonthDay(GetItemDate(PELVONORViewCtl.ShowKLineItems[i * step]));
                var t = (string)FormatString3(ResourceTable.Lookup.qJTUhRopRO(90), dateText, timeText);

                DrawTextAt(graphic, t, font, PELVONORGrid.rhColor.clNumberBrush,
                    PELVONORViewCtl.ContentOffsetX + PELVONORViewCtl.ScaleXGapX * i * 2f - 3f * GetFontSize(font),
                    PELVONORViewCtl.ScaleSmallXYWidth);
            }
        }

        private void CalcSubRects(Graphics graphics, Rectangle a_rc)
        {
            // The 7-pt label font's height sets the left title margin (4 lines) and the reserved
            // bottom row (1 line).
            var labelFont = new Font((FontFamily)GetSansSerifFamily(), 7f, FontStyle.Regular);
            var lineHeight = (int)GetFontHeight(labelFont);
            var tempX = a_rc.X + 4 * lineHeight;
            var subWidth = a_rc.Width - 4 * lineHeight - 2;

            // After the bottom label row, the height splits into half, a quarter and a quarter.
            // With height 200 and line height 12: 188 / 2 = 94, then 47 and 47. Integer division
            // can leave a few pixels unassigned.
            m_subRects[0] = new Rectangle(tempX, a_rc.Y, subWidth, (a_rc.Height - lineHeight) / 2);
            m_subRects[1] = new Rectangle(tempX, a_rc.Y + m_subRects[0].Height, subWidth,
                (a_rc.Height - lineHeight) / 4);
            m_subRects[2] = new Rectangle(tempX, m_subRects[1].Y + m_subRects[1].Height, subWidth,
                (a_rc.Height - lineHeight) / 4);

            // Converts the selection to an absolute item index before UpdateScreen runs, so it can
            // be mapped back against the new visible range.
            var selectedItem = -1;
            if (m_selectedIndex != -1)
            {
                selectedItem = m_pos.m_Begin + m_selectedIndex;
            }

            // With no data, the screen update runs with a length of 0.
            if (m_kData == null)
            {
                UpdateScreen(m_pos, m_subRects[0].Width, 0);
            }
            else
            {
                UpdateScreen(m_pos, m_subRects[0].Width, GetListCount(m_kData));
            }

            if (m_selectedIndex != -1)
            {
                // A selection that fell outside m_Begin..m_End is cleared; otherwise it is rebased
                // on the new m_Begin.
                if (selectedItem < m_pos.m_Begin || selectedItem > m_pos.m_End)
                {
                    m_selectedIndex = -1;
                }
                else
                {
                    m_selectedIndex = selectedItem - m_pos.m_Begin;
                }
            }

            // The title area is 18 lines tall, or 19 lines for m_kType 4 to 7.
            if (m_kType < 4 || m_kType > 7)
            {
                m_titleRect = new Rectangle(a_rc.X + 1, a_rc.Y + lineHeight, tempX - 1, lineHeight * 18);
            }
            else
            {
                m_titleRect = new Rectangle(a_rc.X + 1, a_rc.Y + lineHeight, tempX - 1, lineHeight * 19);
            }
        }

        private void DrawDateLabels(Graphics graphics)
        {
            if (m_kData == null)
            {
                return;
            }

            if (GetListCount(m_kData) == 0)
            {
                return;
            }

            var labelFont = new Font((FontFamily)GetSansSerifFamily(), 7f, FontStyle.Regular);
            var lineHeight = (int)GetFontHeight(labelFont);
            var valueRect = new Rectangle(m_subRects[2].X, m_subRects[2].Y + m_subRects[2].Height,
                m_subRects[2].Width, lineHeight);

            // Estimates the label width as font size times the character count of a sample string
            // chosen by m_kType.
            int needValueWidth;
            switch (m_kType)
            {
                case 1:
                case 2:
                    needValueWidth = (int)GetFontSize(font) * GetStringLength(ResourceTable.Lookup.qJTUhRopRO(1778));
                    break;
                case 3:
                    needValueWidth = (int)GetFontSize(font) * GetStringLength(ResourceTable.Lookup.qJTUhRopRO(1760));
                    break;
                default:
                    needValueWidth = (int)GetFontSize(font) * GetStringLength(ResourceTable.Lookup.qJTUhRopRO(1802));
                    break;
            }

            // Items between labels: the needed width plus half again, in item units of m_Ratio
            // pixels, plus 1. For example, 60 * 1.5 / 6 + 1 = 16.
            var itemWidth = (int)(needValueWidth * 1.5 / m_pos.m_Ratio) + 1;
            var kLineItemCnt = m_pos.m_End - m_pos.m_Begin + 1;
            // Uses End - Begin, one less than the item count. With 99 / 16 = 6, the loop draws
            // labels 1 to 5 between the two edge labels.
            var labelCount = (m_pos.m_End - m_pos.m_Begin) / itemWidth;
            var y = valueRect.Y;

            // The first label sits at the first item's centre and is left-aligned to its tick, not
            // centered.
            var x = (int)(valueRect.X + m_pos.m_Ratio / 2f);
            DrawIntLine(graphics, PELVONORGrid.rhColor.clGrid, x, valueRect.Y, x, valueRect.Y + 5);
            var label = FormatDateValue(m_kType, GetItemDate(m_kData[m_pos.m_Begin]));
            DrawTextAt(graphics, label, labelFont, PELVONORGrid.rhColor.clNumberBrush, x, y);

            for (var i = 1; i < labelCount; i++)
            {
                x = (int)(valueRect.X + i * itemWidth * m_pos.m_Ratio + m_pos.m_Ratio / 2f);
                DrawIntLine(graphics, PELVONORGrid.rhColor.clGrid, x, valueRect.Y, x, valueRect.Y + 5);
                label = FormatDateValue(m_kType, GetItemDate(m_kData[i * itemWidth + m_pos.m_Begin]));
                // The middle labels are centered on their tick by shifting half the estimated
                // width.
                x -= needValueWidth / 2;
                DrawTextAt(graphics, label, labelFont, PELVONORGrid.rhColor.clNumberBrush, x, y);
            }

            // With no room for a single interval, only the first label is drawn.
            if (labelCount <= 0)
            {
                return;
            }

            // Centre of the last visible item: kLineItemCnt * ratio minus half a ratio.
            x = valueRect.X + (int)(kLineItemCnt * m_pos.m_Ratio - m_pos.m_Ratio / 2f);
            DrawIntLine(graphics, PELVONORGrid.rhColor.clGrid, x, valueRect.Y, x, valueRect.Y + 5);
            label = FormatDateValue(m_kType, GetItemDate(m_kData[m_pos.m_End]));

            // The last label is right-aligned to its tick when other labels precede it or when it
            // would cross the row's right edge.
            if (labelCount > 1 || x + needValueWidth > valueRect.X + valueRect.Width)
            {
                x -= needValueWidth;
            }

            DrawTextAt(graphics, label, labelFont, PELVONORGrid.rhColor.clNumberBrush, x, y);
        }

        private string FormatDateValue(int kType, long lValue)
        {
            string strResult;

            // Slices the formatted number by fixed positions; a string shorter than a case needs
            // comes back unchanged.
            switch (kType)
            {
                case 1:
                case 2:
                {
                    // Cases 1 and 2: the first 4, then 2, then 2 characters, joined with separator
                    // 58.
                    strResult = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0), lValue);
                    if (GetStringLength(strResult) < 8)
                    {
                        return strResult;
                    }

                    var buffer = new string[5];
                    buffer[0] = (string)SubstringRange(strResult, 0, 4);
                    buffer[1] = ResourceTable.Lookup.qJTUhRopRO(58);
                    buffer[2] = (string)SubstringRange(strResult, 4, 2);
                    buffer[3] = ResourceTable.Lookup.qJTUhRopRO(58);
                    buffer[4] = (string)SubstringRange(strResult, 6, 2);
                    return (string)ConcatArray(buffer);
                }
                case 3:
                {
                    // Case 3 drops the last two digits first, then splits 4 and 2.
                    strResult = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0), lValue / 100L);
                    if (GetStringLength(strResult) < 6)
                    {
                        return strResult;
                    }

                    return (string)ConcatThree(SubstringRange(strResult, 0, 4),
                        ResourceTable.Lookup.qJTUhRopRO(58),
                        SubstringRange(strResult, 4, 2));
                }
                default:
                {
                    // Default: at least 12 characters are needed. The first 4 are dropped, and the
                    // next 8 are split into pairs joined by separators 58, 1828 and 52; characters
                    // after those 8 are ignored.
                    strResult = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0), lValue);
                    if (GetStringLength(strResult) < 12)
                    {
                        return strResult;
                    }

                    strResult = (string)SubstringFrom(strResult, 4);

                    var buffer2 = new string[7];
                    buffer2[0] = (string)SubstringRange(strResult, 0, 2);
                    buffer2[1] = ResourceTable.Lookup.qJTUhRopRO(58);
                    buffer2[2] = (string)SubstringRange(strResult, 2, 2);
                    buffer2[3] = ResourceTable.Lookup.qJTUhRopRO(1828);
                    buffer2[4] = (string)SubstringRange(strResult, 4, 2);
                    buffer2[5] = ResourceTable.Lookup.qJTUhRopRO(52);
                    buffer2[6] = (string)SubstringRange(strResult, 6, 2);
                    return (string)ConcatArray(buffer2);
                }
            }
        }

        /// <summary>
        /// Both overrides are empty, so calls through the base type draw nothing for this strip.
        /// </summary>
        public override void DrawContentRect(Graphics graphic)
        {
        }

        public override void DrawCoordinateRect(Graphics graphic)
        {
        }

        public override void DrawCrossXLine(Graphics graphic)
        {
            // A zero X or Y coordinate is treated as no pointer, so no label is drawn.
            if (MousePoint.X == 0)
            {
                return;
            }

            if (MousePoint.Y == 0)
            {
                return;
            }

            var iMin5Index = GetMousePointStayItemsIndex();
            // X of the hovered item's centre, relative to the first visible item.
            var labelTextLeft = PELVONORViewCtl.ContentOffsetX +
                                (iMin5Index - PELVONORViewCtl.ShowKLineStartIndex) * PELVONORViewCtl.ItemSpace +
                                PELVONORViewCtl.ItemSpace / 2f;

            // Index checks against KlinesModels, not ShowKLineItems, before the item is read.
            if (iMin5Index < 0)
            {
                return;
            }

            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }

            if (iMin5Index >= GetListCount(PELVONORViewCtl.KlinesModels))
            {
                return;
            }

            string labelText;
            // As in Draw, the span threshold chooses between a 100-px background with date and
            // time and a 62-px background with date only.
            if (PELVONORViewCtl.TimeSpan < 1500)
            {
                FillRect(graphic, PELVONORGrid.rhColor.clFlotBackBrush,
                    new Rectangle((int)labelTextLeft, 1, 100, PELVONORViewCtl.TimeGridHeight));
                labelText = (string)FormatString3(ResourceTable.Lookup.qJTUhRopRO(90),
                    FormatDateYyyyyMmDd(GetItemDate(PELVONORViewCtl.KlinesModels[iMin5Index])),
                    FormatTime(GetItemTime(PELVONORViewCtl.KlinesModels[iMin5Index])));
            }
            else
            {
                FillRect(graphic, PELVONORGrid.rhColor.clFlotBackBrush,
                    new Rectangle((int)labelTextLeft, 1, 62, PELVONORViewCtl.TimeGridHeight));
                labelText = (string)FormatString(ResourceTable.Lookup.qJTUhRopRO(0),
                    FormatDateYyyyyMmDd(GetItemDate(PELVONORViewCtl.KlinesModels[iMin5Index])));
            }

            // The text sits 3 px down, over the background filled just before it.
            DrawTextAtPoint(graphic, labelText, PELVONORViewCtl.KLineFont, brush, new PointF(labelTextLeft, 3f));
        }

        internal static int GetListCount(object a)
        {
            // Accepts only a List<INBKLineItemModel>; any other object makes the cast throw.
            return ((List<INBKLineItemModel>)a).Count;
        }

        internal static void DrawFloatLine(object a, object b, float c, float d, float e, float f)
        {
            ((Graphics)a).DrawLine((Pen)b, c, d, e, f);
        }

        internal static void DrawTextAt(object a, object b, object c, object d, float e, float f)
        {
            ((Graphics)a).DrawString((string)b, (Font)c, (Brush)d, e, f);
        }

        internal static void DrawPointFLine(object a, object b, PointF c, PointF d)
        {
            ((Graphics)a).DrawLine((Pen)b, c, d);
        }

        /// <summary>
        /// Raw packed values; FormatTime and the date helpers convert them through
        /// INBKLineConstant.
        /// </summary>
        internal static uint GetItemTime(object a)
        {
            return ((INBKLineItemModel)a).Time;
        }

        internal static object FormatTime(uint a)
        {
            return INBKLineConstant.TimeToHHMMStringFromUInt32(a);
        }

        internal static uint GetItemDate(object a)
        {
            return ((INBKLineItemModel)a).Date;
        }

        internal static object FormatDateMonthDay(uint a)
        {
            return INBKLineConstant.DateToMMDDFromUInt32(a);
        }

        internal static object FormatString(object a, object b)
        {
            return string.Format((string)a, b);
        }

        internal static object FormatString3(object a, object b, object c)
        {
            return string.Format((string)a, b, c);
        }

        internal static float GetFontSize(object a)
        {
            return ((Font)a).Size;
        }

        internal static object GetSansSerifFamily()
        {
            return FontFamily.GenericSansSerif;
        }

        internal static float GetFontHeight(object a)
        {
            return ((Font)a).GetHeight();
        }

        internal static void UpdateScreen(object a, int width, int kDataLen)
        {
            ((PELVONORIndicatorPos)a).GetScreen(width, kDataLen);
        }

        internal static int GetStringLength(object a)
        {
            return ((string)a).Length;
        }

        internal static void DrawIntLine(object a, object b, int c, int d, int e, int f)
        {
            ((Graphics)a).DrawLine((Pen)b, c, d, e, f);
        }

        /// <summary>
        /// The usual Substring bounds apply; FormatDateValue checks lengths first, so its slices
        /// stay in range.
        /// </summary>
        internal static object SubstringRange(object a, int b, int c)
        {
            return ((string)a).Substring(b, c);
        }

        internal static object ConcatArray(object a)
        {
            return string.Concat((string[])a);
        }

        internal static object ConcatThree(object a, object b, object c)
        {
            return string.Concat((string)a, (string)b, (string)c);
        }

        internal static object SubstringFrom(object a, int b)
        {
            return ((string)a).Substring(b);
        }

        internal static void FillRect(object a, object b, Rectangle c)
        {
            ((Graphics)a).FillRectangle((Brush)b, c);
        }

        internal static object FormatDateYyyyyMmDd(uint a)
        {
            return INBKLineConstant.DateToYYYYMMDDFromUInt32(a);
        }

        internal static void DrawTextAtPoint(object a, object b, object c, object d, PointF e)
        {
            ((Graphics)a).DrawString((string)b, (Font)c, (Brush)d, e);
        }
    }
}
