/*
 * Shows a message text in a dialog window derived from CBHeaderWindow. The content constructor
 * stores the text in msg, and the Loaded handler copies it into WarnContentLabel when the window
 * is loaded. Dragging with the left mouse button moves the window, and the close button, the
 * confirm button and the Return key each close it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TradeClient.UserInterface.CustomViews
{
    /// <summary>
    /// 提示信息对话框
    /// </summary>
    public partial class MessageDialog : CBHeaderWindow
    {
        private string msg; //对话框内容

        #region 构造方法

        public MessageDialog()
        {
            this.InitializeComponent();
            // Centres the dialog over its Owner; the content constructor does not set this, so
            // that dialog keeps the default startup location.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

        }

        public MessageDialog(string content)
        {
            this.InitializeComponent();
            this.msg = content;
            // The stored text reaches the label only when Loaded fires; the parameterless
            // constructor registers no handler, so its label keeps whatever text the XAML gives
            // it.
            this.Loaded += new RoutedEventHandler(MessageDialog_Loaded);
        }    

        #endregion

        private void MessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            WarnContentLabel.Text = this.msg;

            this.UpdateLayout();        //强制更新布局从而得到实际宽高
        }

        #region 事件处理
        /// <summary>
        /// 授权自定义窗体可以被移动
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this left-button-down handler
            // provides.
            this.DragMove();
        }

        //窗口关闭
        private void WinCloseBtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //点击了确定
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 计算文本字符串与统一文本块之间的配适大小
        /// </summary>
        /// <param name="tb">目标文本块</param>
        /// <param name="candidate">文本字符串</param>
        private Size CalcFitSizeOfTextBlockWithString(System.Windows.Controls.TextBlock tb, string candidate) {
            var ft = new FormattedText(candidate,
                                    System.Globalization.CultureInfo.CurrentUICulture,
                                    FlowDirection.LeftToRight,
                                    new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                                    tb.FontSize,
                                    Brushes.Black);
            if (!double.IsNaN(tb.ActualWidth))
            {
                ft.MaxTextWidth = tb.ActualWidth;
            }
            return new Size(ft.Width, ft.Height);
        }
        #endregion

        private void CBHeaderWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return closes the dialog; other keys are ignored and e.Handled is left
            // unchanged.
            if (e.Key == Key.Return)
                Close();
        }
    }
}
