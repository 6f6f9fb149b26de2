/*
 * Builds and runs a modal dialog that lists the K-line chart's user drawings and technical
 * indicator panes, one checkbox per type with a count, and on OK removes the records of the
 * checked types. ShowWinDialog reads DrawingsRecordList and TechRecordList from the shared
 * AppDataCenter chart view. It merges records of one type into a single checkbox through the
 * GetCheckBoxWithType overloads, adds the boxes to RefGrid and NormGrid, and then blocks in
 * ShowDialog. Button_OK_Click calls ConfigVisual, which walks the same checkbox lists, deletes
 * matching records from the view and redraws it. The two KLineCheckBox lists carry the selection
 * and the counts from ShowWinDialog to ConfigVisual.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using BellaTix.Constant;
using TradeClient.DataCenter;

namespace TradeClient.UserInterface.CustomViews
{
    public partial class DeleteSketchWindow : CBHeaderWindow
    {
        public class CCheckBox : System.Windows.Controls.CheckBox
        {
            public string name { get; set; }
            public int count { get; set; }
        }

        /// <summary>
        /// A box stands for either a drawing type or an indicator type. Only the field that matches
        /// its list is set, and the other keeps its default. Each list is searched only by its own
        /// field, so the two never collide.
        /// </summary>
        public class KLineCheckBox : System.Windows.Controls.CheckBox
        {
            public INBKLineConstant.DrawLineType sketchtype { get; set; }
            public INBKLineConstant.TechType techtype { get; set; }
            public string name { get; set; }
            public int count { get; set; }
        }

        List<CCheckBox> SketchChecks = new List<CCheckBox>();
        List<KLineCheckBox> KlineSketchChecks = new List<KLineCheckBox>();
        List<KLineCheckBox> KlineTechChecks = new List<KLineCheckBox>();
        public DeleteSketchWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the existing box for a drawing type, or creates, registers and returns a new
        /// one, so all records of a type share one box. For records TrendLine, Label, TrendLine
        /// this yields two boxes, which ShowWinDialog counts to 2 and 1.
        /// </summary>
        KLineCheckBox GetCheckBoxWithType(INBKLineConstant.DrawLineType type)
        {
            foreach (KLineCheckBox cb in KlineSketchChecks)
            {
                if (cb.sketchtype == type)
                {
                    return cb;
                }
            }
            KLineCheckBox cb1 = new KLineCheckBox();
            cb1.sketchtype = type;
            // Clearing FocusVisualStyle removes the dashed keyboard-focus rectangle around the
            // box.
            cb1.FocusVisualStyle = null;
            KlineSketchChecks.Add(cb1);
            return cb1;
        }
        /// <summary>
        /// The same lookup-or-create for indicator types, kept in a separate list.
        /// </summary>
        KLineCheckBox GetCheckBoxWithType(INBKLineConstant.TechType type)
        {
            foreach (KLineCheckBox cb in KlineTechChecks)
            {
                if (cb.techtype == type)
                {
                    return cb;
                }
            }
            KLineCheckBox cb1 = new KLineCheckBox();
            cb1.techtype = type;
            cb1.FocusVisualStyle = null;
            KlineTechChecks.Add(cb1);
            return cb1;
        }

        public void ShowWinDialog()
        {
            // Without the chart control there are no lists to read. The method logs and returns
            // without showing the dialog, so ConfigVisual, which is reached only through OK, never
            // runs with a null control.
            if (AppDataCenter.SharedInstance.KLineCtrl == null)
            {
                TradeClient.Utils.CCLog.Info("K线控件还没有正常初始化");
                return;
            }
            List<INBKLineConstant.UserDrawRecord> list = AppDataCenter.SharedInstance.KLineCtrl.kLineView.DrawingsRecordList;
            KLineCheckBox cb;
            if (list.Count > 0)
            {
                foreach (INBKLineConstant.UserDrawRecord reord in list)
                {
                    cb = GetCheckBoxWithType(reord.type);
                    // count starts at 0 on a new box and grows by one per record; name is
                    // rewritten with the same text for every record of a type.
                    cb.count++;
                    switch (reord.type)
                    {
                        case INBKLineConstant.DrawLineType.TrendLine:
                            cb.name = "趋势线";
                            break;
                        case INBKLineConstant.DrawLineType.ChannelLineType:
                            cb.name = "通道线";
                            break;
                        case INBKLineConstant.DrawLineType.HorizontalLine:
                            cb.name = "横线";
                            break;
                        case INBKLineConstant.DrawLineType.VerticalLine:
                            cb.name = "纵线";
                            break;
                        case INBKLineConstant.DrawLineType.Label:
                            cb.name = "标签";
                            break;
                        case INBKLineConstant.DrawLineType.GoldenSectionLineType:
                            cb.name = "黄金分割线";
                            break;
                        case INBKLineConstant.DrawLineType.FibonacciLine:
                            cb.name = "斐波那契线";
                            break;
                        case INBKLineConstant.DrawLineType.AreaAnalysis:
                            cb.name = "分析区域";
                            break;
                        default:
                            cb.name = "其他";
                            break;
                    }
                }

                // Drawing boxes are added to RefGrid only after every record has been counted, so
                // each box appears once with its final count. Three trend lines, for example, give
                // the name followed by ' (3)个'.
                foreach (KLineCheckBox cb1 in KlineSketchChecks)
                {
                    cb1.Content = cb1.name + " (" + cb1.count + ")个";
                    cb1.IsChecked = false;
                    RefGrid.Children.Add(cb1);
                }
            }
            else
            {
                // An empty drawing list shows a single placeholder label instead of boxes.
                System.Windows.Controls.Label nulllabel = new System.Windows.Controls.Label();
                nulllabel.Content = "无";
                RefGrid.Children.Add(nulllabel);
            }

            List<INBKLineConstant.TechRecord> list1 = AppDataCenter.SharedInstance.KLineCtrl.kLineView.TechRecordList;
            if (list1.Count > 0)
            {
                foreach (INBKLineConstant.TechRecord reord in list1)
                {
                    cb = GetCheckBoxWithType(reord.Type);
                    cb.count++;
                    switch (reord.Type)
                    {
                        case INBKLineConstant.TechType.Volume:
                            cb.name = "成交量";
                            break;
                        case INBKLineConstant.TechType.MACD:
                            cb.name = "MACD指标";
                            break;
                        case INBKLineConstant.TechType.KDJ:
                            cb.name = "KDJ指标";
                            break;
                        case INBKLineConstant.TechType.RSI:
                            cb.name = "RSI指标";
                            break;
                        case INBKLineConstant.TechType.BOLL:
                            cb.name = "BOLL指标";
                            break;
                        case INBKLineConstant.TechType.WR:
                            cb.name = "WR指标";
                            break;
                        case INBKLineConstant.TechType.PSY:
                            cb.name = "PSY指标";
                            break;
                        case INBKLineConstant.TechType.BIAS:
                            cb.name = "BIAS指标";
                            break;
                        case INBKLineConstant.TechType.BRAR:
                            cb.name = "BRAR指标";
                            break;
                        case INBKLineConstant.TechType.CCI:
                            cb.name = "CCI指标";
                            break;
                        case INBKLineConstant.TechType.DMI:
                            cb.name = "DMI指标";
                            break;
                        case INBKLineConstant.TechType.CR:
                            cb.name = "CR指标";
                            break;
                        case INBKLineConstant.TechType.DMA:
                            cb.name = "DMA指标";
                            break;
                        case INBKLineConstant.TechType.TRIX:
                            cb.name = "TRIX指标";
                            break;
                        default:
                            cb.name = "其他指标";
                            break;
                    }
                    // Indicator boxes are labelled inside the loop, so their text is refreshed on
                    // each record and ends with the full count.
                    cb.Content = cb.name + " (" + cb.count + ")个";
                    cb.IsChecked = false;
                    // The Parent check adds each box to NormGrid only on its first record, since
                    // WPF refuses to add an element that already has a parent.
                    if (cb.Parent == null)
                        NormGrid.Children.Add(cb);
                }
            }
            else
            {
                System.Windows.Controls.Label nulllabel = new System.Windows.Controls.Label();
                nulllabel.Content = "无";
                NormGrid.Children.Add(nulllabel);
            }
            // Blocks until the window closes; by then ConfigVisual has run if OK was pressed.
            ShowDialog();
        }

        private void ConfigVisual()
        {

            INBKLineConstant.UserDrawRecord reord;
            INBKLineConstant.TechRecord reord1;
            BellaTix.INBKLineView kLineView = AppDataCenter.SharedInstance.KLineCtrl.kLineView;

            // For each checked indicator type, DelateTechGrid is called once for every matching
            // record found while scanning TechRecordList.
            foreach (KLineCheckBox cb in KlineTechChecks)
            {
                if (cb.IsChecked == true)
                {
                    for (int i = 0; i < kLineView.TechRecordList.Count; i++)
                    {
                        reord1 = kLineView.TechRecordList[i];
                        if (cb.techtype == reord1.Type)
                        {
                            kLineView.DelateTechGrid(reord1.Type);
                        }
                    }
                }
            }

            foreach (KLineCheckBox cb in KlineSketchChecks)
            {
                if (cb.IsChecked == true)
                {
                    // Removing at index i shifts the next record into i, which i++ then skips, so
                    // one scan can miss adjacent matches. The scan is repeated count times, which
                    // is enough because each pass removes at least one match while any remain.
                    // With three trend lines in a row, the first pass removes two and the second
                    // removes the last.
                    int co = cb.count;
                    for (int j = 0; j < co; j++)
                    {
                        for (int i = 0; i < kLineView.DrawingsRecordList.Count; i++)
                        {
                            reord = kLineView.DrawingsRecordList[i];
                            if (cb.sketchtype == reord.type)
                            {
                                kLineView.DrawingsRecordList.Remove(reord);
                            }
                        }
                    }

                }
            }
            // A single redraw after all removals so the chart shows the changes.
            kLineView.Draw();
        }

        #region

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only when the handler runs for the window itself, and DragMove is
            // called while the left button is still down, as it requires.
            if (sender == this)
            {
                this.DragMove();
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // OK applies the selection before closing; Cancel and the close button close without
            // touching the chart.
            ConfigVisual();
            Close();
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
