/*
 * Builds a numeric spinner in code: a text box spanning two rows beside an up and a down repeat
 * button. _value is the shared state. Typing updates it when the text parses, and the buttons step
 * it by Change through the clamping Value setter. That setter writes the text back, which raises
 * TextChanged and onTextChanged again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace INBUI.CustomControl
{
    /// <summary>
    /// 带上下按钮的数字输入框：Value 在 Minimum 与 Maximum 之间，每按一次增减 Change
    /// </summary>
    public class TextBoxUpDown : UserControl
    {
        public TextBox textBox;

        public event RoutedEventHandler onTextChanged;

        public event RoutedEventHandler onGotFocus;

        private decimal _value;

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; } = decimal.MaxValue;

        public decimal Change { get; set; } = 1;

        public TextBoxUpDown()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());

            textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            Grid.SetRowSpan(textBox, 2);
            textBox.TextChanged += (s, e) =>
            {
                decimal v;
                // Text that does not parse leaves _value at the last good number, and typed
                // numbers are not clamped to Minimum and Maximum.
                if (decimal.TryParse(textBox.Text, out v))
                {
                    _value = v;
                }
                if (onTextChanged != null) onTextChanged(this, e);
            };
            textBox.GotFocus += (s, e) => { if (onGotFocus != null) onGotFocus(this, e); };

            RepeatButton up = new RepeatButton { Content = "▲", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            RepeatButton down = new RepeatButton { Content = "▼", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            // A held RepeatButton repeats Click; near decimal.MaxValue the addition throws
            // OverflowException.
            up.Click += (s, e) => { Value = _value + Change; };
            down.Click += (s, e) => { Value = _value - Change; };
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);

            grid.Children.Add(textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
            // Must come after textBox is created, since the setter writes its text; no handlers
            // are attached yet.
            Value = 0;
        }

        public decimal Value
        {
            get { return _value; }
            set
            {
                // Example: with Minimum 0 and Maximum 10, 12 becomes 10 and -3 becomes 0.
                _value = Math.Min(Maximum, Math.Max(Minimum, value));
                textBox.Text = ValueString;
            }
        }

        public string ValueString
        {
            get { return _value.ToString(); }
        }

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
