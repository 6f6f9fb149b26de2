/*
 * Each of the four public methods replaces the chart's indicator area with one indicator pane. It
 * returns at once when the main chart's line type is LineType_TREND_POLY. Otherwise it calls
 * DeleteAllTechGrid, records the chosen TechType in TechRecordList, adds a fixed-height splitter
 * row and a star-sized indicator row to ContentGrid, puts a GridSplitter and a chart control in
 * them, and ends with Draw(). The methods differ only in the resource string used for row names,
 * the TechType stored and the chart class created. All share rowCounter, which grows by two per
 * completed call so each new row and element gets a fresh name, and each row definition must be
 * added before its element because the element's row index comes from the current row count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BellaTix.INBKLine.Views;
using static BellaTix.Constant.INBKLineConstant;
using KLineRendering;
using TrendGridCharts;

namespace BellaTix
{
	public partial class INBKLineView : Grid
	{
		/// <summary>
		/// Builds the MACD pane with an IndicatorGrid as its chart; the same steps are repeated in
		/// the other three methods, so a layout change made here has to be mirrored in them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawTechMACD()
		{
			String rowName = default(String);
			TechRecord techRecord = default(TechRecord);
			GridSplitter splitter = default(GridSplitter);
			IndicatorGrid techGrid = default(IndicatorGrid);

			// In LineType_TREND_POLY mode nothing changes: no record, no rows, no redraw, and
			// rowCounter keeps its value.
			if (this.klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
			{
				return;
			}
			// The existing panes are cleared before anything is added, so the new splitter and
			// indicator rows go after whatever DeleteAllTechGrid leaves in ContentGrid.
			DeleteAllTechGrid();

			// rowCounter is incremented inside the expression, so if it holds 3 on entry this name
			// uses 4 and the indicator row's name below uses 5.
			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(140), (rowCounter = rowCounter + 1));
			techRecord = new TechRecord();
			techRecord.Type = TechType.MACD;
			// Only the type is set on the new record before it is added to TechRecordList.
			TechRecordList.Add(techRecord);

			RowDefinition splitterRow = new RowDefinition();
			// The splitter row is exactly SpliterHeight pixels tall, the same height given to the
			// splitter itself, so the splitter fills its row.
			SetRowHeight(splitterRow, new GridLength((double)SpliterHeight, GridUnitType.Pixel));
			SetContentElementName(splitterRow, rowName);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), splitterRow);

			splitter = new GridSplitter();
			SetMargin(splitter, new Thickness() { Left = (double)ContentOffsetX, Bottom = 0, Right = 0, Top = 0 });
			SetElementHeight(splitter, SpliterHeight);
			SetControlBackground(splitter, GetBlackBrush());
			// Resizing rows with PreviousAndNext behaviour means a drag resizes the row above the
			// splitter and the indicator row added right after it.
			SetSplitterResizeDirection(splitter, GridResizeDirection.Rows);
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
			splitter.VerticalAlignment = VerticalAlignment.Center;
			SetSplitterResizeBehavior(splitter, GridResizeBehavior.PreviousAndNext);
			// The row count is read after splitterRow was added, so count - 1 is that row: with
			// two rows before, the grid now has three and the splitter goes into row 2.
			SetGridRow(splitter, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			SetElementName(splitter, rowName);
			// Keeps the splitter from taking keyboard focus.
			SetFocusableState(splitter, false);
			AddChildElement(GetPanelChildren(ContentGrid), splitter);

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(140), (rowCounter = rowCounter + 1));
			RowDefinition techRow = new RowDefinition();
			// One star unit shares the leftover height with any other star rows, and the minimum
			// keeps the pane at least TechGidMinHeight tall when the splitter is dragged.
			SetRowHeight(techRow, new GridLength(1d, GridUnitType.Star));
			SetContentElementName(techRow, rowName);
			SetRowMinHeight(techRow, TechGidMinHeight);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), techRow);

			techGrid = new IndicatorGrid(this);
			SetElementName(techGrid, rowName);
			// Again count - 1 is the row just added, directly below the splitter row.
			SetGridRow(techGrid, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			AddChildElement(GetPanelChildren(ContentGrid), techGrid);

			// Called last, so the redraw runs after the new record and both rows exist.
			Draw();
		}

		/// <summary>
		/// Same sequence as DrawTechMACD, but the names use resource entry 152, the record type is
		/// KDJ and the chart is a KLineCharts2.KLineGrid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawTechKDJ()
		{
			String rowName = default(String);
			TechRecord techRecord = default(TechRecord);
			GridSplitter splitter = default(GridSplitter);
			KLineCharts2.KLineGrid techGrid = default(KLineCharts2.KLineGrid);

			if (this.klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
			{
				return;
			}
			DeleteAllTechGrid();

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(152), (rowCounter = rowCounter + 1));
			techRecord = new TechRecord();
			techRecord.Type = TechType.KDJ;
			TechRecordList.Add(techRecord);

			RowDefinition splitterRow = new RowDefinition();
			SetRowHeight(splitterRow, new GridLength((double)SpliterHeight, GridUnitType.Pixel));
			SetContentElementName(splitterRow, rowName);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), splitterRow);

			splitter = new GridSplitter();
			SetMargin(splitter, new Thickness() { Left = (double)ContentOffsetX, Bottom = 0, Right = 0, Top = 0 });
			SetElementHeight(splitter, SpliterHeight);
			SetControlBackground(splitter, GetBlackBrush());
			SetSplitterResizeDirection(splitter, GridResizeDirection.Rows);
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
			splitter.VerticalAlignment = VerticalAlignment.Center;
			SetSplitterResizeBehavior(splitter, GridResizeBehavior.PreviousAndNext);
			SetGridRow(splitter, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			SetElementName(splitter, rowName);
			SetFocusableState(splitter, false);
			AddChildElement(GetPanelChildren(ContentGrid), splitter);

			// The second increment makes the indicator row's name one higher than the splitter's,
			// keeping the pair distinct.
			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(152), (rowCounter = rowCounter + 1));
			RowDefinition techRow = new RowDefinition();
			SetRowHeight(techRow, new GridLength(1d, GridUnitType.Star));
			SetContentElementName(techRow, rowName);
			SetRowMinHeight(techRow, TechGidMinHeight);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), techRow);

			techGrid = new KLineCharts2.KLineGrid(this);
			SetElementName(techGrid, rowName);
			SetGridRow(techGrid, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			AddChildElement(GetPanelChildren(ContentGrid), techGrid);

			Draw();
		}

		/// <summary>
		/// Same sequence with resource entry 162, type RSI and a TrendGrid chart.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawTechRSI()
		{
			String rowName = default(String);
			TechRecord techRecord = default(TechRecord);
			GridSplitter splitter = default(GridSplitter);
			TrendGrid techGrid = default(TrendGrid);

			// As in the other methods, trend mode returns before DeleteAllTechGrid, so any panes
			// already shown stay in place.
			if (this.klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
			{
				return;
			}
			DeleteAllTechGrid();

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(162), (rowCounter = rowCounter + 1));
			techRecord = new TechRecord();
			techRecord.Type = TechType.RSI;
			TechRecordList.Add(techRecord);

			RowDefinition splitterRow = new RowDefinition();
			SetRowHeight(splitterRow, new GridLength((double)SpliterHeight, GridUnitType.Pixel));
			SetContentElementName(splitterRow, rowName);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), splitterRow);

			splitter = new GridSplitter();
			SetMargin(splitter, new Thickness() { Left = (double)ContentOffsetX, Bottom = 0, Right = 0, Top = 0 });
			SetElementHeight(splitter, SpliterHeight);
			SetControlBackground(splitter, GetBlackBrush());
			SetSplitterResizeDirection(splitter, GridResizeDirection.Rows);
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
			splitter.VerticalAlignment = VerticalAlignment.Center;
			SetSplitterResizeBehavior(splitter, GridResizeBehavior.PreviousAndNext);
			SetGridRow(splitter, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			SetElementName(splitter, rowName);
			SetFocusableState(splitter, false);
			AddChildElement(GetPanelChildren(ContentGrid), splitter);

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(162), (rowCounter = rowCounter + 1));
			RowDefinition techRow = new RowDefinition();
			SetRowHeight(techRow, new GridLength(1d, GridUnitType.Star));
			SetContentElementName(techRow, rowName);
			SetRowMinHeight(techRow, TechGidMinHeight);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), techRow);

			// TrendGrid receives this view in its constructor, like the charts created in the
			// other methods.
			techGrid = new TrendGrid(this);
			SetElementName(techGrid, rowName);
			SetGridRow(techGrid, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			AddChildElement(GetPanelChildren(ContentGrid), techGrid);

			Draw();
		}

		/// <summary>
		/// Same sequence with resource entry 172, type Volume and a KLineCharts.KLineGrid chart, a
		/// different class from the KLineCharts2.KLineGrid used for KDJ.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawTechVolume()
		{
			String rowName = default(String);
			TechRecord techRecord = default(TechRecord);
			GridSplitter splitter = default(GridSplitter);
			KLineCharts.KLineGrid techGrid = default(KLineCharts.KLineGrid);

			// Reads the same klineGrid field the other methods check, only without the this.
			// prefix.
			if (klineGrid.m_iLineType == KLineType.LineType_TREND_POLY)
			{
				return;
			}
			DeleteAllTechGrid();

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(172), (rowCounter = rowCounter + 1));
			techRecord = new TechRecord();
			techRecord.Type = TechType.Volume;
			TechRecordList.Add(techRecord);

			RowDefinition splitterRow = new RowDefinition();
			SetRowHeight(splitterRow, new GridLength((double)SpliterHeight, GridUnitType.Pixel));
			SetContentElementName(splitterRow, rowName);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), splitterRow);

			splitter = new GridSplitter();
			SetMargin(splitter, new Thickness() { Left = (double)ContentOffsetX, Bottom = 0, Right = 0, Top = 0 });
			SetElementHeight(splitter, SpliterHeight);
			SetControlBackground(splitter, GetBlackBrush());
			SetSplitterResizeDirection(splitter, GridResizeDirection.Rows);
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
			splitter.VerticalAlignment = VerticalAlignment.Center;
			SetSplitterResizeBehavior(splitter, GridResizeBehavior.PreviousAndNext);
			SetGridRow(splitter, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			SetElementName(splitter, rowName);
			SetFocusableState(splitter, false);
			AddChildElement(GetPanelChildren(ContentGrid), splitter);

			rowName = (String)ConcatObjects(ResourceTable.Lookup.GetString(172), (rowCounter = rowCounter + 1));
			RowDefinition techRow = new RowDefinition();
			SetRowHeight(techRow, new GridLength(1d, GridUnitType.Star));
			SetContentElementName(techRow, rowName);
			SetRowMinHeight(techRow, TechGidMinHeight);
			AddRowDefinition(FetchRowDefinitions(ContentGrid), techRow);

			techGrid = new KLineCharts.KLineGrid(this);
			SetElementName(techGrid, rowName);
			SetGridRow(techGrid, GetRowDefinitionCount(FetchRowDefinitions(ContentGrid)) - 1);
			// The chart is added after its row definition, so the index set just above points at
			// that row.
			AddChildElement(GetPanelChildren(ContentGrid), techGrid);

			// Draw() follows the layout change here too, after both rows are in place.
			Draw();
		}
	}
}
