/*
 * A WPF button with an extra bool Marked dependency property that styles and bindings can read,
 * and whose default style is looked up under its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace TradeClient.UserInterface.CustomViews
{
    public class CBMarkButton : Button
    {
        public static readonly DependencyProperty MarkedProperty;

        static CBMarkButton()
        {
            // Registered with no change callback, so the default comes from the bool type (false)
            // and a change starts no code here.
            MarkedProperty = DependencyProperty.Register("Marked", typeof(bool), typeof(CBMarkButton), new PropertyMetadata((PropertyChangedCallback)null));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CBMarkButton), new FrameworkPropertyMetadata(typeof(CBMarkButton)));
        }
        public bool Marked
        {
            get
            {
                return (bool)GetValue(MarkedProperty);
            }
            set
            {
                SetValue(MarkedProperty, value);
            }
        }
    }
}
