/*
 * Lets the user pick a price or quantity by clicking labels in the quotation panel, and highlights
 * the label under the mouse. Only labels tagged "SelectedPrice" or "SelectedNum" take part. A
 * click parses the label text and hands the number to the owning order page held in superWindow.
 * On mouse enter, a recursive walk of the logical tree under rootGrid clears the border of every
 * tagged label, and then the entered label gets a one-pixel red border; mouse leave only clears
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;
using BellaTix;
using TradeClient.UserInterface;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// IPRExchangeQuotation.xaml 的交互逻辑
    /// </summary>
    public partial class IPRExchangeQuotation : UserControl
    {
        /// <summary>
        /// The owning page must set this before clicks have any effect; while it is null, clicks
        /// are ignored.
        /// </summary>
        internal IPROrderPage superWindow = null;

        public IPRExchangeQuotation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击label控件事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null && sender is Label)
            {
                Label lab = sender as Label;
                if (lab != null && lab.Content != null)
                {
                    string labText = lab.Content.ToString();
                    // Assumes the label has a Tag, since ToString is called on it without a null
                    // check.
                    string tag = lab.Tag.ToString();
                    if (superWindow != null)
                    {
                        if (tag == "SelectedPrice")
                        {
                            try
                            {
                                // Parses with the current culture; text that is not a number, such
                                // as "--", throws, and the empty catch leaves the selected price
                                // unchanged.
                                double price = double.Parse(labText);
                                superWindow.CurrentSelectedPrice = price;
                            }
                            catch
                            {

                            }
                        }
                        else if (tag == "SelectedNum")
                        {
                            try
                            {
                                // int.Parse rejects decimals, so text such as "10.5" leaves the
                                // quantity unchanged.
                                int number = int.Parse(labText);
                                superWindow.CurrentSelectedNum = number;
                            }
                            catch
                            {
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置Label的边框样式
        /// </summary>
        /// <param name="root"></param>
        private void SetLabelBorderStyle(DependencyObject root)//把root下带标记的Label边框全部设置为空
        {
            IEnumerable children = LogicalTreeHelper.GetChildren(root);//得到子节点
            foreach (var child in children)
            {
                if (child is DependencyObject)
                {
                    // Compares the type name instead of using "is Label", so classes derived from
                    // Label are not matched.
                    if (((DependencyObject)child).DependencyObjectType.Name == "Label")//如果是Label，就设置属性
                    {
                        Label lab = (Label)child;
                        string tag = "";
                        if (((Label)child).Tag != null)//如果元素设置了tag标记
                        {
                            tag = ((Label)child).Tag.ToString();
                        }
                        if (tag == "SelectedPrice" || tag == "SelectedNum")
                        {
                            lab.BorderBrush = null;
                            lab.BorderThickness = new Thickness(0);
                        }
                    }
                    // Recurses into every DependencyObject child, including matched labels, so
                    // tagged labels nested at any depth under root are reached.
                    SetLabelBorderStyle((DependencyObject)child);//递归
                }
            }
        }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Clearing every label first removes any highlight left behind, so only one red border
            // shows at a time.
            SetLabelBorderStyle(this.rootGrid);
            if (sender != null && sender is Label)
            {
                Label lab = sender as Label;
                string tag = lab.Tag.ToString();
                if (tag == "SelectedPrice" || tag == "SelectedNum")
                {
                    lab.BorderBrush = Brushes.Red;
                    lab.BorderThickness = new Thickness(1);
                }
            }
        }

        private void Label_MouseLeave(object sender, MouseEventArgs e)
        {
            SetLabelBorderStyle(this.rootGrid);
        }
    }
}
