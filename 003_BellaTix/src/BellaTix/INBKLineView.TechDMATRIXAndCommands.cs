/*
 * Provides the chart-view commands for the K-line view: adding DMA or TRIX indicator panes,
 * switching the price line style, picking a drawing tool, toggling EMA and BOLL overlays,
 * shrinking the right margin and scrolling. Most commands do nothing while klineGrid is in
 * TREND_POLY mode. DrawTrend, DrawCandle and DrawKLineTrend set the line type without that check,
 * so they are how the view enters or leaves that mode. Indicator panes are built by clearing the
 * tech grids, recording a TechRecord, appending a pixel-height splitter row and a star-height
 * content row to ContentGrid, then calling Draw. Style changes go through PushKlinesToGrids, while
 * overlay toggles only redraw klineGrid through DrawGrid2.
 */
using System;
using System.Windows.Controls;
using BellaTix.Constant;
using System.Windows;
using static BellaTix.Constant.INBKLineConstant;
using System.Windows.Media;
using System.Windows.Resources;
using BellaTix.INBKLine.Views;
using Charting.Oscillators;
using LineIndicators;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        /// <summary>
        /// Adds an oscillator pane for DMA below the existing rows, with a splitter so the user can
        /// resize it against the row above.
        /// </summary>
        public void DrawTechDMA()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
                return;

            // Runs before the new record and rows are added, so the new pane is built after the
            // existing tech grids are cleared.
            DeleteAllTechGrid();
            // The pre-increment gives each row a fresh name. For example, if rowCounter is 4, the
            // splitter row becomes "SpliterGridRow5" and the content row "SpliterGridRow6". Each
            // element shares the name of the row it sits in.
            string name = "SpliterGridRow" + (++rowCounter);

            TechRecord item = new TechRecord();
            item.Type = TechType.DMA;
            TechRecordList.Add(item);

            RowDefinition rowDefinition = new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name };
            ContentGrid.RowDefinitions.Add(rowDefinition);

            GridSplitter gridSplitter = new GridSplitter();
            gridSplitter.Name = name;
            gridSplitter.ResizeDirection = GridResizeDirection.Rows;
            gridSplitter.Height = SpliterHeight;
            gridSplitter.Background = Brushes.Black;
            gridSplitter.VerticalAlignment = VerticalAlignment.Center;
            gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            gridSplitter.Margin = new Thickness(ContentOffsetX, 0, 0, 0);
            // PreviousAndNext makes a drag trade height between the row above and the new
            // indicator row below.
            gridSplitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            gridSplitter.Focusable = false;

            // The row just added is the last one, so Count - 1 places the splitter in it.
            Grid.SetRow(gridSplitter, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(gridSplitter);

            name = "SpliterGridRow" + (++rowCounter);
            // Star height lets the indicator row share the leftover space, and MinHeight stops a
            // splitter drag from collapsing it.
            RowDefinition rowDefinition2 = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight };
            ContentGrid.RowDefinitions.Add(rowDefinition2);

            OscillatorGrid element = new OscillatorGrid(this);
            element.Name = name;
            Grid.SetRow(element, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(element);

            Draw();
        }

        /// <summary>
        /// Builds the same splitter and content row layout as DrawTechDMA, but fills the content
        /// row with a LineIndicatorGrid for TRIX.
        /// </summary>
        public void DrawTechTRIX()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
                return;

            DeleteAllTechGrid();
            string name = "SpliterGridRow" + (++rowCounter);

            TechRecord item = new TechRecord();
            item.Type = TechType.TRIX;
            TechRecordList.Add(item);

            RowDefinition rowDefinition = new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name };
            ContentGrid.RowDefinitions.Add(rowDefinition);

            GridSplitter gridSplitter = new GridSplitter();
            gridSplitter.Name = name;
            gridSplitter.ResizeDirection = GridResizeDirection.Rows;
            gridSplitter.Height = SpliterHeight;
            gridSplitter.Background = Brushes.Black;
            gridSplitter.VerticalAlignment = VerticalAlignment.Center;
            gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;

            gridSplitter.Margin = new Thickness(ContentOffsetX, 0, 0, 0);
            gridSplitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            gridSplitter.Focusable = false;

            Grid.SetRow(gridSplitter, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(gridSplitter);

            name = "SpliterGridRow" + (++rowCounter);
            RowDefinition rowDefinition2 = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight };
            ContentGrid.RowDefinitions.Add(rowDefinition2);

            LineIndicatorGrid element = new LineIndicatorGrid(this);
            element.Name = name;
            Grid.SetRow(element, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(element);


            Draw();
        }

        public void DrawTrend()
        {
            // The line type is set before DrawTechTrendVolume and PushKlinesToGrids so that both
            // run in trend mode.
            klineGrid.m_iLineType = KLineType.LineType_TREND_POLY;
            DrawTechTrendVolume();
            PushKlinesToGrids();
        }

        public void DrawChannelLine() {
            if (klineGrid.m_iLineType != KLineType.LineType_TREND_POLY)
            {
                // Stores the tool on the view and on PELVONORGrid so both hold the same current
                // drawing mode.
                DrawLineType_ = DrawLineType.ChannelLineType;
                PELVONORGrid.DrawLineType_ = DrawLineType_;
            }
        }
        public void DrawGoldenSectionLine()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            DrawLineType_ = DrawLineType.GoldenSectionLineType;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }

        public void ShrinkageIn()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            // Toggles the mode. When on, four slots of right offset are reserved, and when off the
            // offset returns to zero. The history is rebuilt before Draw so the drawings use the
            // new offset.
            IsShrinkageIn = !IsShrinkageIn;
            if (IsShrinkageIn)
            {
                RightOffsetCount = 4;
            }
            else
            {
                RightOffsetCount = 0;
            }
            RebuildHistoryAndDrawings();
            Draw();
        }
        /// <summary>
        /// Flips the EMA overlay, whereas the overload below sets it to a given state. Neither
        /// pushes k-lines again, because only klineGrid is redrawn.
        /// </summary>
        public void ShowEMALine() {
            if (klineGrid.m_iLineType != KLineType.LineType_TREND_POLY)
            {
                klineGrid.IsShowEMALine = !klineGrid.IsShowEMALine;
                klineGrid.DrawGrid2();
            }
        }
        public void ShowEMALine(bool isShow)
        {
            if (klineGrid.m_iLineType != KLineType.LineType_TREND_POLY)
            {
                klineGrid.IsShowEMALine = isShow;
                klineGrid.DrawGrid2();
            }
        }
        /// <summary>
        /// Flips the BOLL overlay and redraws only klineGrid, doing nothing in trend mode.
        /// </summary>
        public void ShowBOLLLine()
        {
            if (klineGrid.m_iLineType != KLineType.LineType_TREND_POLY)
            {
                klineGrid.IsShowBOLLALine = !klineGrid.IsShowBOLLALine;
                klineGrid.DrawGrid2();
            }
        }
        public void ShowBOLLLine(bool isShow)
        {
            if (klineGrid.m_iLineType != KLineType.LineType_TREND_POLY)
            {
                klineGrid.IsShowBOLLALine = isShow;
                klineGrid.DrawGrid2();
            }
        }
        public void MoveLeft()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            // Moves the window back by one step. For example, a start of 100 with a step of 20
            // becomes 80, which is then clamped before drawing, so repeated presses cannot push
            // the start out of range.
            ShowKLineStartIndex -= ShowStepCnt;

            ClampShowStartIndex();
            Draw();
        }

        public void MoveRight()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            // Moves the window forward by one step, clamped the same way as MoveLeft.
            ShowKLineStartIndex += ShowStepCnt;

            ClampShowStartIndex();
            Draw();
        }

        public void DrawCandle()
        {
            // Has no trend-mode guard, so it also takes the view out of TREND_POLY back to
            // candles.
            klineGrid.m_iLineType = KLineType.LineType_K;
            PushKlinesToGrids();
        }

        public void DrawAmericaLine()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            // Unlike DrawCandle, this refuses to leave trend mode.
            klineGrid.m_iLineType = KLineType.LineType_USA;
            PushKlinesToGrids();
        }

        public void DrawKLineTrend()
        {
            // Sets the polyline type without a trend-mode check, so it also leaves TREND_POLY.
            klineGrid.m_iLineType = KLineType.LineType_POLY;
            PushKlinesToGrids();
        }

        public void DrawLabel()
        {
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }
            // Selects the label tool on both the view and PELVONORGrid, like the channel and
            // golden-section commands.
            DrawLineType_ = DrawLineType.Label;
            PELVONORGrid.DrawLineType_ = DrawLineType_;
        }
    }
}
