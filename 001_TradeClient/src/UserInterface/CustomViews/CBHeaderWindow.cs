/*
 * Gives a window a templated header that drags the window, plus a close button routed through an
 * overridable method. The static constructor points the default style key at this type, so WPF
 * looks up its template in the theme dictionary. OnApplyTemplate then finds the named template
 * parts and attaches handlers, skipping any part the template lacks.
 */
using System.Windows;
using System.Windows.Controls;

namespace TradeClient.UserInterface.CustomViews
{
    /// <summary>
    /// 自带标题栏的窗口：标题栏（Themes/Generic.xaml）可拖动，关闭按钮走 CBClose
    /// </summary>
    public class CBHeaderWindow : Window
    {
        static CBHeaderWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CBHeaderWindow), new FrameworkPropertyMetadata(typeof(CBHeaderWindow)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button closeButton = GetTemplateChild("PART_Close") as Button;
            if (closeButton != null)
            {
                closeButton.Click += (s, e) => { CBClose(); };
            }
            UIElement header = GetTemplateChild("PART_Header") as UIElement;
            if (header != null)
            {
                header.MouseLeftButtonDown += (s, e) =>
                {
                    DragMove();
                    e.Handled = true;
                };
            }
        }

        /// <summary>
        /// 标题栏关闭按钮
        /// </summary>
        protected virtual void CBClose()
        {
            Close();
        }
    }
}
