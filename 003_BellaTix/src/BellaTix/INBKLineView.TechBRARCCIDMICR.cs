/*
 * Replaces the indicator panes under the chart with a single BRAR, CCI, DMI or CR pane. Each
 * method returns without changes when klineGrid's line type is LineType_TREND_POLY. Otherwise it
 * clears the existing indicator rows with DeleteAllTechGrid and appends a TechRecord with its
 * TechType to TechRecordList. It then adds two rows to ContentGrid, a fixed-height splitter row
 * followed by a star-sized indicator row, and calls Draw. Both rows take names from NAME_TECH plus
 * the shared rowCounter, which is incremented once per row, so the splitter and its pane get
 * consecutive, distinct names.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using static BellaTix.Constant.INBKLineConstant;
using BellaTix.Constant;
using BellaTix.INBKLine.Views;
using Charting.CommodityChannel;
using Charting.Indicators;
using Charting.RelativeStrength;
using KLineIndicators;

namespace BellaTix
{
    /// <summary>
    /// INBKLineView界面类
    /// </summary>

    public partial class INBKLineView : Grid
    {
        #region 单指标BR AR

        /// <summary>
        /// Shows only the BRAR indicator, hosted in a RelativeStrengthView; the other three methods
        /// repeat these steps and differ only in the TechType and the view class.
        /// </summary>
        public void DrawTechBRAR()
        {
            string name;
            TechRecord record;
            GridSplitter spliter;

            // Trend-poly charts get no indicator pane, so nothing is cleared or added for them.
            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }

            // Clearing first keeps one indicator at a time; without it, repeated calls would keep
            // stacking splitter and pane rows under the chart.
            DeleteAllTechGrid();

            //BR标准
            name = NAME_TECH + (++rowCounter);
            // The record is added before any rows are built, so the list already holds BRAR when
            // Draw runs at the end.
            record = new TechRecord();
            record.Type = TechType.BRAR;
            TechRecordList.Add(record);

            // This row is sized in pixels to exactly SpliterHeight, so the splitter fills it and
            // the row never grows when the window resizes.
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name });

            GridSplitter spliter1 = new GridSplitter();
            {
                // Only the left edge is inset, by ContentOffsetX; the splitter still stretches to
                // the right edge.
                spliter1.Margin = new Thickness() { Left = ContentOffsetX, Bottom = 0, Right = 0, Top = 0 };

                spliter = spliter1;
            }
            spliter.Height = SpliterHeight;
            spliter.Background = Brushes.Black;
            spliter.ResizeDirection = GridResizeDirection.Rows;
            spliter.HorizontalAlignment = HorizontalAlignment.Stretch;
            spliter.VerticalAlignment = VerticalAlignment.Center;
            // With PreviousAndNext, dragging moves the boundary between the row above the splitter
            // and the indicator row added below it.
            spliter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            // Count - 1 is the index of the row added just above, so the splitter lands in its own
            // row.
            Grid.SetRow(spliter, ContentGrid.RowDefinitions.Count - 1);
            spliter.Name = name;
            // Not focusable, so keyboard focus does not stop on the splitter.
            spliter.Focusable = false;
            ContentGrid.Children.Add(spliter);

            //绘制BRAR
            name = NAME_TECH + (++rowCounter);
            // Star sizing lets this row take the remaining height, while MinHeight stops a
            // splitter drag from squeezing it below TechGidMinHeight.
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight });

            // The view is given this INBKLineView and goes into the row just created, directly
            // below the splitter.
            RelativeStrengthView view = new RelativeStrengthView(this);
            view.Name = name;
            Grid.SetRow(view, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(view);

            // Called last, once the record, the splitter and the pane are all in place.
            Draw();
        } 
        #endregion

        #region 单指标CCI

        /// <summary>
        /// Same sequence as DrawTechBRAR, but records TechType.CCI and hosts a
        /// CommodityChannelView.
        /// </summary>
        public void DrawTechCCI()
        {
            string name;
            TechRecord record;
            GridSplitter spliter;

            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }

            DeleteAllTechGrid();

            //CCI标准
            name = NAME_TECH + (++rowCounter);
            record = new TechRecord();
            record.Type = TechType.CCI;
            TechRecordList.Add(record);

            // Fixed-height splitter row, just as in the BRAR case.
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name });

            GridSplitter spliter1 = new GridSplitter();
            {
                spliter1.Margin = new Thickness() { Left = ContentOffsetX, Bottom = 0, Right = 0, Top = 0 };

                spliter = spliter1;
            }
            spliter.Height = SpliterHeight;
            spliter.Background = Brushes.Black;
            spliter.ResizeDirection = GridResizeDirection.Rows;
            spliter.HorizontalAlignment = HorizontalAlignment.Stretch;
            spliter.VerticalAlignment = VerticalAlignment.Center;
            spliter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            Grid.SetRow(spliter, ContentGrid.RowDefinitions.Count - 1);
            spliter.Name = name;
            spliter.Focusable = false;
            ContentGrid.Children.Add(spliter);

            //绘制CCI
            name = NAME_TECH + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight });

            // The CCI pane goes into the star-sized row below the splitter.
            CommodityChannelView view = new CommodityChannelView(this);
            view.Name = name;
            Grid.SetRow(view, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(view);

            Draw();
        }
        #endregion

        #region 单指标DMI

        /// <summary>
        /// Same sequence as DrawTechBRAR, but records TechType.DMI and hosts a KLineIndicatorGrid.
        /// </summary>
        public void DrawTechDMI()
        {
            string name;
            TechRecord record;
            GridSplitter spliter;

            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }

            DeleteAllTechGrid();

            //DMI标准
            name = NAME_TECH + (++rowCounter);
            record = new TechRecord();
            record.Type = TechType.DMI;
            TechRecordList.Add(record);

            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name });

            GridSplitter spliter1 = new GridSplitter();
            {
                spliter1.Margin = new Thickness() { Left = ContentOffsetX, Bottom = 0, Right = 0, Top = 0 };

                spliter = spliter1;
            }
            spliter.Height = SpliterHeight;
            spliter.Background = Brushes.Black;
            spliter.ResizeDirection = GridResizeDirection.Rows;
            spliter.HorizontalAlignment = HorizontalAlignment.Stretch;
            spliter.VerticalAlignment = VerticalAlignment.Center;
            spliter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            Grid.SetRow(spliter, ContentGrid.RowDefinitions.Count - 1);
            spliter.Name = name;
            spliter.Focusable = false;
            ContentGrid.Children.Add(spliter);

            //绘制DMI
            name = NAME_TECH + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight });

            // The DMI pane is a KLineIndicatorGrid, given this view and placed in the last row.
            KLineIndicatorGrid view = new KLineIndicatorGrid(this);
            view.Name = name;
            Grid.SetRow(view, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(view);

            Draw();
        }
        #endregion
         
        #region 单指标CR

        /// <summary>
        /// Same sequence as DrawTechBRAR, but records TechType.CR and hosts an IndicatorGrid.
        /// </summary>
        public void DrawTechCR()
        {
            string name;
            TechRecord record;
            GridSplitter spliter;

            if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
            {
                return;
            }

            DeleteAllTechGrid();

            //CR标准
            name = NAME_TECH + (++rowCounter);
            record = new TechRecord();
            record.Type = TechType.CR;
            TechRecordList.Add(record);

            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = name });

            GridSplitter spliter1 = new GridSplitter();
            {
                spliter1.Margin = new Thickness() { Left = ContentOffsetX, Bottom = 0, Right = 0, Top = 0 };

                spliter = spliter1;
            }
            spliter.Height = SpliterHeight;
            spliter.Background = Brushes.Black;
            spliter.ResizeDirection = GridResizeDirection.Rows;
            spliter.HorizontalAlignment = HorizontalAlignment.Stretch;
            spliter.VerticalAlignment = VerticalAlignment.Center;
            spliter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            Grid.SetRow(spliter, ContentGrid.RowDefinitions.Count - 1);
            spliter.Name = name;
            spliter.Focusable = false;
            ContentGrid.Children.Add(spliter);

            //绘制CR
            name = NAME_TECH + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = name, MinHeight = TechGidMinHeight });

            // The CR pane is an IndicatorGrid, given this view and placed in the row below its
            // splitter.
            IndicatorGrid view = new IndicatorGrid(this);
            view.Name = name;
            Grid.SetRow(view, ContentGrid.RowDefinitions.Count - 1);
            ContentGrid.Children.Add(view);

            // Draw runs only after both new rows exist, as in the other three methods.
            Draw();
        }
        #endregion
    }
}
