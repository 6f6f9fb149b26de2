/*
 * Builds a user report summary for a date range chosen by the trader. The Query button checks the
 * two dates, shows a busy indicator and sends one report request. Its callback fills eight grids
 * from the JSON reply and adds a totals row to the trade grid. It then lays all grids out under a
 * title and date line in a single FlowDocument, which an idle-time step renders as an in-memory
 * XPS document into the viewer. The window reuses that same FlowDocument for every query, and the
 * Export button reads it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;
using TradeClient.Utils;
using WPFSqliteDemo.PrintExport;
using System.Windows.Threading;


namespace TradeClient.UserInterface.SelectFunction
{
    /// <summary>
    /// UserChartSumWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserChartSumWindow : CBHeaderWindow
    {
        /// <summary>
        /// The one document shared by print preview and export; each query clears its blocks and
        /// rebuilds them, while the styles added by InitStyle stay in its resources.
        /// </summary>
        private readonly FlowDocument m_doc;
        /// <summary>
        /// 样式Style
        /// </summary>
        private Style borderedTable = new Style();
        private Style borderedCell = new Style();
        /// <summary>
        /// Running maximum of grid column counts, starting at 1; it is never lowered, so a later
        /// query keeps the widest count any earlier query on this window produced.
        /// </summary>
        private int MaxCollumCout = 1;
        private string TitleName = "用户报表汇总";

        public UserChartSumWindow()
        {
            InitializeComponent();

            // Must exist before InitStyle runs, since InitStyle registers its styles in this
            // document's resources.
            m_doc = new FlowDocument();
            m_doc.ColumnWidth = 450;
            m_doc.PageWidth = 950;
            m_doc.FontSize = 14;
            m_doc.FontFamily = new System.Windows.Media.FontFamily("宋体");
            TextOptions.SetTextFormattingMode(m_doc, TextFormattingMode.Display);
            m_doc.PagePadding = new Thickness(50);
            InitStyle();
        }

        /// <summary>
        /// Called once from the constructor only, because adding the same resource key a second
        /// time would throw.
        /// </summary>
        private void InitStyle()
        {
            borderedTable.TargetType = typeof(Table);
            borderedTable.Setters.Add(new Setter { Property = Table.CellSpacingProperty, Value = 0.0 });
            borderedTable.Setters.Add(new Setter { Property = Table.BorderThicknessProperty, Value = new Thickness(1) });
            borderedTable.Setters.Add(new Setter { Property = Table.BorderBrushProperty, Value = Brushes.Black });
            borderedTable.Setters.Add(new Setter { Property = Table.MarginProperty, Value = new Thickness(0, 10, 0, 0) });

            borderedCell.TargetType = typeof(TableCell);
            borderedCell.Setters.Add(new Setter { Property = Table.BorderThicknessProperty, Value = new Thickness(0.5) });
            borderedCell.Setters.Add(new Setter { Property = Table.BorderBrushProperty, Value = Brushes.Black });
            borderedCell.Setters.Add(new Setter { Property = Table.PaddingProperty, Value = new Thickness(3) });

            //添加样式到资源
            m_doc.Resources.Add("BorderedTable", borderedTable);
            m_doc.Resources.Add("BorderedCell", borderedCell);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults the range to the seven days ending yesterday, written in the same
            // yyyy-MM-dd form that the ordering check in Query_Click relies on.
            StartDate.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
            EndDate.Text = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        }

        private void Query_Click(object sender, RoutedEventArgs e)
        {
            string beginTime = StartDate.Text.Trim();
            string endTime = EndDate.Text.Trim();

            if (string.IsNullOrEmpty(beginTime) || string.IsNullOrEmpty(endTime))
            {
                IPRApp.SharedInstance.ShowAlert("开始日期和截止日期不能为空");
                return;
            }
            else if (beginTime.CompareTo(endTime) > 0)
            {
                IPRApp.SharedInstance.ShowAlert("开始日期不能大于截止日期!");
                return;
            }

            // Every path through the callback below turns this indicator off again, including the
            // failure branch and the catch.
            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            ChartCondition chartCdt = new ChartCondition();
            chartCdt.Deal_num = AppDataCenter.SharedInstance.TraderId;
            chartCdt.BeginTime = beginTime;
            chartCdt.EndTime = endTime;
            DBServiceControl control = new DBServiceControl();
            // The handler is attached before AllHttpRequest is called, so a reply is never
            // delivered to an unset callback.
            control.resultSelectUserChartSumHandler = jsonString =>
            {
                if (IPRUtil.IsJsonStringSuccess(jsonString)) //判断返回的json是否正确
                {
                    try
                    {
                        MyJsonData jsonData = MyJsonMapper.ToObject(jsonString);
                        // Each reply key is cast to MyJsonData and serialized back to JSON before
                        // being typed as a list; any exception in this block leaves the grids
                        // partly filled and only clears the busy indicator.
                        ChildDataGrid1.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["TagMoneys"]).ToJson(), new List<OnlineBuyInitWare>());
                        ChildDataGrid2.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["ShareWares"]).ToJson(), new List<OnlineBuyInitWare>());
                        ChildDataGrid3.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["Phs"]).ToJson(), new List<OnlineBuyInitWare>());
                        ChildDataGrid4.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["Bsums"]).ToJson(), new List<OnlineBuyInitWare>());

                        List<OnlineBuyInitWare> lsContacts = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["Contacts"]).ToJson(), new List<OnlineBuyInitWare>());
                        // The totals row is appended to the same list the grid shows, so it
                        // appears as the last row on screen, in print and in export.
                        if (lsContacts != null)
                        {
                            OnlineBuyInitWare totalModel = new OnlineBuyInitWare();
                            Int64 M_nBrokerage = 0;
                            // Contract counts are added as unsigned 32-bit values, unlike the
                            // money columns, which are summed in scaled Int64.
                            UInt32 M_nContNum = 0;
                            Int64 M_nDealMoney = 0;
                            foreach (OnlineBuyInitWare item in lsContacts)
                            {
                                M_nContNum += item.M_nContNum;
                                // Amounts (yuan, as shown) are summed as integers scaled by 1000, so
                                // "12.35" adds 12350 (rounded, as 2.01 * 1000 is 2009.9999999999998).
                                // A value that fails to parse throws into the catch below.
                                M_nBrokerage += Int64.Parse(((Double.Parse(item.M_nBrokerage)) * 1000).ToString("0"));
                                M_nDealMoney += Int64.Parse(((Double.Parse(item.M_nDealMoney)) * 1000).ToString("0"));

                            }
                            // The sums are back in yuan, like the detail rows above them.
                            totalModel.M_nBrokerage = IPRUtil.GetShowPriceString(M_nBrokerage.ToString());
                            totalModel.M_nContNum = M_nContNum;
                            totalModel.M_nDealMoney = IPRUtil.GetShowPriceString(M_nDealMoney.ToString());
                            lsContacts.Add(totalModel);
                        }

                        // Set even when lsContacts is null, which clears the grid.
                        ChildDataGrid5.ItemsSource = lsContacts;
                        ChildDataGrid6.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["Serials"]).ToJson(), new List<OnlineBuyInitWare>());
                        ChildDataGrid7.ItemsSource = IPRUtil.JsonToObject<List<WarePickup>>(((MyJsonData)jsonData["Wpus"]).ToJson(), new List<WarePickup>());
                        ChildDataGrid8.ItemsSource = IPRUtil.JsonToObject<List<OnlineBuyInitWare>>(((MyJsonData)jsonData["Traderwares"]).ToJson(), new List<OnlineBuyInitWare>());

                        //汇总导出
                        Dictionary<string, DataGrid> allDataSorce = new Dictionary<string, DataGrid>();
                        allDataSorce.Add("资金账户报表", ChildDataGrid1);
                        allDataSorce.Add("申购明细表", ChildDataGrid2);
                        allDataSorce.Add("申购配号表", ChildDataGrid3);
                        allDataSorce.Add("中签结果表", ChildDataGrid4);
                        allDataSorce.Add("交易明细表", ChildDataGrid5);
                        allDataSorce.Add("交易流水表", ChildDataGrid6);
                        allDataSorce.Add("商品提货表", ChildDataGrid7);
                        allDataSorce.Add("持有汇总表", ChildDataGrid8);
                        PrintPreviewDataGrid(allDataSorce, TitleName, beginTime, endTime);

                        IPRUtil.HandlerResultWaitLoading(busyCtrl);
                    }
                    catch
                    {
                        IPRUtil.HandlerResultWaitLoading(busyCtrl);
                    }
                }
                else
                {
                    IPRUtil.HandlerResultWaitLoading(busyCtrl);
                }
            };
            control.AllHttpRequest(new Dictionary<string, object> { { "UserChart", chartCdt } },
                                        NetWork.IPRHttpStruct.REQUESTPACKAGE_TRADER_ALL_REPORT);
        }

        public void PrintPreviewDataGrid(Dictionary<string, DataGrid> dataGridDic, string titleName, string beginTime, string endTime)
        {
            // Clearing first keeps repeated queries from stacking reports in one document.
            m_doc.Blocks.Clear();

            foreach (DataGrid grid in dataGridDic.Values)
            {
                MaxCollumCout = Math.Max(MaxCollumCout, grid.Columns.Count);
            }
            // Title and date tables go in before the grids, so they lead the document.
            InitTitleAndTime(titleName, beginTime, endTime, MaxCollumCout);
            DataExportToFile.FlowDocumentShowMulDataGrid(m_doc, dataGridDic, borderedTable, borderedCell);
            // ApplicationIdle is below render priority, so pending layout and rendering are
            // processed before the XPS is built from the document.
            this.Dispatcher.BeginInvoke(new Action(this.LoadXps), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// maxColCount is only stored in the two tables' Tag properties here; nothing in this
        /// method reads it back.
        /// </summary>
        private void InitTitleAndTime(string titleName, string beginTime, string endTime, int maxColCount)
        {
            // The empty paragraph adds blank space above the title.
            Paragraph p = new Paragraph(new Run(""));
            m_doc.Blocks.Add(p);
            //Title
            Table titleTable = new Table();
            titleTable.TextAlignment = TextAlignment.Center;
            titleTable.FontSize = 22;
            titleTable.FontWeight = FontWeights.Black;
            titleTable.Margin = new Thickness(0, 5, 0, 0);
            titleTable.Tag = maxColCount;
            titleTable.Name = "HeaderTitle";
            TableRowGroup titleRg = new TableRowGroup();
            TableRow titleRow = new TableRow();
            // A single cell holds the title, so it sits centred across the whole table width.
            titleRow.Cells.Add(new TableCell(new Paragraph(new Run(titleName))));
            titleRg.Rows.Add(titleRow);
            titleTable.RowGroups.Add(titleRg);
            m_doc.Blocks.Add(titleTable);

            //时间
            Table timeTable = new Table();
            timeTable.TextAlignment = TextAlignment.Left;
            timeTable.FontSize = 16;
            timeTable.FontWeight = FontWeights.Black;
            timeTable.Margin = new Thickness(0, 10, 0, 0);
            timeTable.Tag = maxColCount;
            TableRowGroup childTableRg = new TableRowGroup();
            // Four fixed columns (100 + 150 + 100 + 150 = 500 units) give label, value, label,
            // value for the start and end dates on one row.
            TableColumn tableColumn1 = new TableColumn { Width = new GridLength(100) };
            TableColumn tableColumn2 = new TableColumn { Width = new GridLength(150) };
            TableColumn tableColumn3 = new TableColumn { Width = new GridLength(100) };
            TableColumn tableColumn4 = new TableColumn { Width = new GridLength(150) };
            timeTable.Columns.Add(tableColumn1);
            timeTable.Columns.Add(tableColumn2);
            timeTable.Columns.Add(tableColumn3);
            timeTable.Columns.Add(tableColumn4);

            TableRow childTableRow = new TableRow();
            childTableRow.Cells.Add(new TableCell(new Paragraph(new Run("开始日期:"))));
            childTableRow.Cells.Add(new TableCell(new Paragraph(new Run(beginTime))));
            childTableRow.Cells.Add(new TableCell(new Paragraph(new Run("截止日期:"))));
            childTableRow.Cells.Add(new TableCell(new Paragraph(new Run(endTime))));
            childTableRg.Rows.Add(childTableRow);
            timeTable.RowGroups.Add(childTableRg);

            m_doc.Blocks.Add(timeTable);
        }

        public void LoadXps()
        {
            // The package lives only in memory; nothing is written to disk.
            MemoryStream stream = new MemoryStream();
            Package package = Package.Open(stream,
                FileMode.Create, FileAccess.ReadWrite);
            Uri documentUri = new Uri("pack://InMemoryDocument.xps");

            // AddPackage throws if the URI is already registered, so the package from the previous
            // query is removed first; each call replaces it under the same fixed URI.
            PackageStore.RemovePackage(documentUri);
            PackageStore.AddPackage(documentUri, package);

            XpsDocument doc = new XpsDocument(package,
                System.IO.Packaging.CompressionOption.Fast, documentUri.AbsoluteUri);

            System.Windows.Xps.XpsDocumentWriter docWriter = XpsDocument.CreateXpsDocumentWriter(doc);
            // The flow document's paginator is wrapped with the application name before writing,
            // so the pages the writer produces come from that wrapper.
            docWriter.Write(new PaginatorHeaderFooter(((IDocumentPaginatorSource)m_doc).DocumentPaginator, TradeClient.Properties.Resources.MyAppName));

            // The fixed sequence is taken before Close and handed to the viewer, which keeps
            // showing it after the XPS document is closed.
            docViewer.Document = doc.GetFixedDocumentSequence();
            doc.Close();
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the last query put into m_doc; before any query its blocks are
            // still empty.
            DataExportToFile.DataGridToExcel(m_doc, TitleName);
        }
    }
}
