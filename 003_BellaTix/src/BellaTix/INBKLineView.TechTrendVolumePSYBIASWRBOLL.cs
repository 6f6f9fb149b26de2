/*
 * Adds one technical-indicator panel (volume, PSY, BIAS or WR) under the main K-line chart, or
 * shows the BOLL line. The volume, PSY, BIAS and WR methods follow the same sequence. First they
 * call DeleteAllTechGrid and add a TechRecord of their type to TechRecordList. Then they append
 * two rows to ContentGrid: a fixed-height row holding a GridSplitter, and a star-sized row holding
 * the indicator view. Last they call Draw. All row names come from the shared rowCounter, which
 * each call advances twice.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using BellaTix.INBKLine.Views;
using BellaTix.Constant;
using System.Windows.Threading;
using System.Drawing;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using KLineVolumeView;
using Charting.PsychologicalLine;
using IndicatorCharts;
using GridCharts;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        #region 技术指标
        //成交量
        public void DrawTechTrendVolume()
        {
            string guid;

            // DeleteAllTechGrid runs before anything is appended. Whatever it clears is gone
            // before the new record and rows exist, so the rows added below are not affected by
            // it.
            DeleteAllTechGrid();

            // Pre-increment gives a fresh number. If rowCounter is 4, the splitter row is named
            // "VOLU5" and the chart row below gets "VOLU6", so the two rows never share a name.
            guid = "VOLU" + (++rowCounter);

            // The record carries only the indicator type; TechRecordList gains exactly one entry
            // per panel added here.
            INBKLineConstant.TechRecord tech = new INBKLineConstant.TechRecord();
            tech.Type = INBKLineConstant.TechType.Volume;
            TechRecordList.Add(tech);

            // The splitter row has a fixed pixel height equal to SpliterHeight, so the bar keeps
            // its size while the star rows share the remaining space.
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = guid });

            GridSplitter splitter = new GridSplitter();
            // The left margin of ContentOffsetX starts the bar at the same x offset as the content
            // rather than at the grid's left edge.
            splitter.Margin = new Thickness()
            {
                Left = ContentOffsetX,
                Bottom = 0,
                Right = 0,
                Top = 0
            };
            splitter.Height = SpliterHeight;
            splitter.Background = System.Windows.Media.Brushes.Black;
            splitter.ResizeDirection = GridResizeDirection.Rows;
            splitter.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            splitter.VerticalAlignment = VerticalAlignment.Center;
            // PreviousAndNext lets dragging resize the row above the splitter and the chart row
            // added right after it.
            splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            // Count - 1 is the index of the row just added, so this must come after
            // RowDefinitions.Add. Moved earlier, it would point at the previous row.
            splitter.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);
            splitter.Name = guid;
            // With focus off, the splitter can be dragged with the mouse but is skipped by
            // keyboard focus.
            splitter.Focusable = false;

            ContentGrid.Children.Add(splitter);

            // The second increment names the chart row and its view with the same string, which
            // keeps the pair matched.
            guid = "VOLU" + (++rowCounter);
            // A star height of 1 shares the free space with other star rows, while MinHeight stops
            // dragging from shrinking the panel below TechGidMinHeight.
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = guid, MinHeight = TechGidMinHeight });

            // The view gets this control through its constructor and is placed in the last row,
            // the star row just added.
            KLineVolumeGrid trendGrid = new KLineVolumeGrid(this);
            trendGrid.Name = guid;
            trendGrid.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);

            ContentGrid.Children.Add(trendGrid);

            // Draw runs only once the view is in ContentGrid, so the new panel is included in the
            // redraw.
            Draw();
        }

        //心理线指标
        public void DrawTechPSY()
        {
            string guid;

            // PSY is not added for the TREND_POLY line type. The return comes before
            // DeleteAllTechGrid, so in that mode no record or row is added and DeleteAllTechGrid
            // is not called. The volume method has no such check.
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;

            DeleteAllTechGrid();

            guid = "PSY" + (++rowCounter);

            INBKLineConstant.TechRecord tech = new INBKLineConstant.TechRecord();
            tech.Type = INBKLineConstant.TechType.PSY;
            TechRecordList.Add(tech);

            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = guid });

            GridSplitter splitter = new GridSplitter();
            splitter.Margin = new Thickness()
            {
                Left = ContentOffsetX,
                Bottom = 0,
                Right = 0,
                Top = 0
            };
            splitter.Height = SpliterHeight;
            splitter.Background = System.Windows.Media.Brushes.Black;
            splitter.ResizeDirection = GridResizeDirection.Rows;
            splitter.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            splitter.VerticalAlignment = VerticalAlignment.Center;
            splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            splitter.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);
            splitter.Name = guid;
            splitter.Focusable = false;

            ContentGrid.Children.Add(splitter);

            guid = "PSY" + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = guid, MinHeight = TechGidMinHeight });

            // PSY uses a ValueGrid; the setup steps around it are the same as for volume.
            ValueGrid PSYGrid = new ValueGrid(this);
            PSYGrid.Name = guid;
            PSYGrid.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);

            ContentGrid.Children.Add(PSYGrid);

            Draw();
        }
        //乖离率
        public void DrawTechBIAS()
        {
            string guid;

            // The same TREND_POLY guard as PSY: nothing is cleared or added in that mode.
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;

            DeleteAllTechGrid();

            guid = "BIAS" + (++rowCounter);

            INBKLineConstant.TechRecord tech = new INBKLineConstant.TechRecord();
            tech.Type = INBKLineConstant.TechType.BIAS;
            TechRecordList.Add(tech);

            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = guid });

            GridSplitter splitter = new GridSplitter();
            splitter.Margin = new Thickness()
            {
                Left = ContentOffsetX,
                Bottom = 0,
                Right = 0,
                Top = 0
            };
            splitter.Height = SpliterHeight;
            splitter.Background = System.Windows.Media.Brushes.Black;
            splitter.ResizeDirection = GridResizeDirection.Rows;
            splitter.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            splitter.VerticalAlignment = VerticalAlignment.Center;
            splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            splitter.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);
            splitter.Name = guid;
            splitter.Focusable = false;

            ContentGrid.Children.Add(splitter);

            guid = "BIAS" + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = guid, MinHeight = TechGidMinHeight });

            // BIAS is drawn by an IndicatorGridView, placed in the new star row like the other
            // panels.
            IndicatorGridView BIASGrid = new IndicatorGridView(this);
            BIASGrid.Name = guid;
            BIASGrid.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);

            ContentGrid.Children.Add(BIASGrid);

            Draw();
        }

        //威廉线
        public void DrawTechWR()
        {
            string guid;

            // WR has the same TREND_POLY guard, returning before any panel is touched.
            if (klineGrid.m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
                return;

            DeleteAllTechGrid();

            guid = "WR" + (++rowCounter);

            INBKLineConstant.TechRecord tech = new INBKLineConstant.TechRecord();
            tech.Type = INBKLineConstant.TechType.WR;
            TechRecordList.Add(tech);

            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(SpliterHeight, GridUnitType.Pixel), Name = guid });

            GridSplitter splitter = new GridSplitter();
            splitter.Margin = new Thickness()
            {
                Left = ContentOffsetX,
                Bottom = 0,
                Right = 0,
                Top = 0
            };
            splitter.Height = SpliterHeight;
            splitter.Background = System.Windows.Media.Brushes.Black;
            splitter.ResizeDirection = GridResizeDirection.Rows;
            splitter.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            splitter.VerticalAlignment = VerticalAlignment.Center;
            splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            splitter.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);
            splitter.Name = guid;
            splitter.Focusable = false;

            ContentGrid.Children.Add(splitter);

            guid = "WR" + (++rowCounter);
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), Name = guid, MinHeight = TechGidMinHeight });

            // WR uses IndicatorGrid, which differs from the IndicatorGridView used for BIAS.
            IndicatorGrid WRGrid = new IndicatorGrid(this);
            WRGrid.Name = guid;
            WRGrid.SetValue(Grid.RowProperty, ContentGrid.RowDefinitions.Count - 1);

            ContentGrid.Children.Add(WRGrid);

            Draw();
        }


        //布林线
        public void DrawTechBOLL()
        {
            // BOLL adds no row, splitter or TechRecord here; all of its work goes to ShowBOLLLine.
            ShowBOLLLine();
        }
        #endregion
    }
}
