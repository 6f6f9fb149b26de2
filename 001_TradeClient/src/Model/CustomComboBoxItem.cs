/*
 * Pairs a display string with any value so a combo box can show text and return the value.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 下拉框项：显示 Text，携带 Value
    /// </summary>
    public class CustomComboBoxItem
    {
        public string Text { get; set; }

        public object Value { get; set; }

        public CustomComboBoxItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        /// <summary>
        /// When no template is set, WPF shows ToString, so Text is displayed.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
