/*
 * Defines a content control with two dependency properties, IsBusy defaulting to false and Text
 * defaulting to a loading message; its look comes from a style for this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace INBUI.CustomControl
{
    /// <summary>
    /// 加载提示：IsBusy 时在内容上盖一层并显示 Text
    /// </summary>
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(BusyIndicator), new PropertyMetadata("正在加载..."));

        static BusyIndicator()
        {
            // Makes WPF look up the style keyed by BusyIndicator instead of ContentControl's, so a
            // style for this type supplies its template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
