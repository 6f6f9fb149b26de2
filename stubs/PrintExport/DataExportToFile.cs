// Small working replacement for the outside sample code WPFSqliteDemo.PrintExport, which is not on
// NuGet. Written from its callers in UserChartSumWindow, with only the members they call: the report
// tables are built into the FlowDocument, exported to a CSV file that Excel opens, and each printed
// page gets the title at the top and its page number at the bottom.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;

namespace WPFSqliteDemo.PrintExport
{
    public static class DataExportToFile
    {
        /// <summary>
        /// Adds one section per grid: its name, then a table of the grid's column headers and rows.
        /// </summary>
        public static void FlowDocumentShowMulDataGrid(FlowDocument doc, Dictionary<string, DataGrid> grids, Style tableStyle, Style cellStyle)
        {
            foreach (KeyValuePair<string, DataGrid> grid in grids)
            {
                doc.Blocks.Add(new Paragraph(new Run(grid.Key)) { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 20, 0, 0) });
                TableRowGroup rows = new TableRowGroup();
                rows.Rows.Add(CreateRow(grid.Value.Columns.Select(c => c.Header), cellStyle));
                foreach (object item in grid.Value.Items)
                {
                    rows.Rows.Add(CreateRow(grid.Value.Columns.Select(c => c.OnCopyingCellClipboardContent(item)), cellStyle));
                }
                Table table = new Table { Style = tableStyle };
                table.RowGroups.Add(rows);
                doc.Blocks.Add(table);
            }
        }

        private static TableRow CreateRow(IEnumerable<object> values, Style cellStyle)
        {
            TableRow row = new TableRow();
            foreach (object value in values)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}", value)))) { Style = cellStyle });
            }
            return row;
        }

        /// <summary>
        /// Saves the document's paragraphs and table rows as CSV (UTF-8 with BOM, so Excel reads the
        /// Chinese text), to a file the user picks.
        /// </summary>
        public static void DataGridToExcel(FlowDocument doc, string title)
        {
            SaveFileDialog dialog = new SaveFileDialog { FileName = title, DefaultExt = ".csv", Filter = "Excel (*.csv)|*.csv" };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            StringBuilder csv = new StringBuilder();
            foreach (Block block in doc.Blocks)
            {
                Table table = block as Table;
                if (table == null)
                {
                    csv.AppendLine(CsvField(TextOf(block.ContentStart, block.ContentEnd)));
                    continue;
                }
                foreach (TableRow row in table.RowGroups.SelectMany(g => g.Rows))
                {
                    csv.AppendLine(string.Join(",", row.Cells.Select(c => CsvField(TextOf(c.ContentStart, c.ContentEnd)))));
                }
            }
            File.WriteAllText(dialog.FileName, csv.ToString(), new UTF8Encoding(true));
        }

        private static string TextOf(TextPointer start, TextPointer end)
        {
            return new TextRange(start, end).Text.Trim();
        }

        private static string CsvField(string text)
        {
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// Pages of another paginator with a header line (the title) and a footer line (the page number).
    /// </summary>
    public class PaginatorHeaderFooter : DocumentPaginator
    {
        private readonly DocumentPaginator paginator;
        private readonly string header;

        public PaginatorHeaderFooter(DocumentPaginator paginator, string header)
        {
            this.paginator = paginator;
            this.header = header;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage page = paginator.GetPage(pageNumber);
            if (page == DocumentPage.Missing)
            {
                return page;
            }
            DrawingVisual text = new DrawingVisual();
            using (DrawingContext dc = text.RenderOpen())
            {
                dc.DrawText(Line(header), new Point(50, 20));
                dc.DrawText(Line("第 " + (pageNumber + 1) + " 页"), new Point(50, page.Size.Height - 35));
            }
            ContainerVisual visual = new ContainerVisual();
            visual.Children.Add(page.Visual);
            visual.Children.Add(text);
            return new DocumentPage(visual, page.Size, page.BleedBox, page.ContentBox);
        }

        private static FormattedText Line(string text)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("宋体"), 12, Brushes.Black, 1.0);
        }

        public override void ComputePageCount()
        {
            paginator.ComputePageCount();
        }

        public override bool IsPageCountValid
        {
            get { return paginator.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return paginator.PageCount; }
        }

        public override Size PageSize
        {
            get { return paginator.PageSize; }
            set { paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return paginator.Source; }
        }
    }
}
