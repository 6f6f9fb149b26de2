/*
 * A bordered WPF control acting as a two-state button. The constructor builds a Grid holding a
 * bold white label and a stretched image, and starts with the unselected gradient as Background.
 * Title is copied into the label only when Loaded fires, so a Title set after that is not shown
 * until the control loads again. Setting IsSelected swaps Background between the two gradient
 * brushes.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace TradeClient.UserInterface.CustomViews
{
    class IPRButton : Border
    {
        private String _Title;
        public String Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private bool _isSelected = false;

        /// <summary>
        /// Both brushes run from top to bottom. Because they are public fields, replacing one takes
        /// effect only at the next IsSelected assignment.
        /// </summary>
        public Brush NomalBackgroudImgBrush = new LinearGradientBrush(
             new GradientStopCollection() { 
                new GradientStop( (Color)ColorConverter.ConvertFromString("#343434"), 0.0),
                new GradientStop( (Color)ColorConverter.ConvertFromString("#272727"), 1.0)
            }, new Point(0.0, 0.0), new Point(0.0, 1.0));
        public Brush SelectedBackgroudImgBrush = new LinearGradientBrush(
             new GradientStopCollection() { 
                new GradientStop( (Color)ColorConverter.ConvertFromString("#FFFFCB3E"), 0.0),
                new GradientStop( (Color)ColorConverter.ConvertFromString("#FFD28226"), 1.0)
            }, new Point(0.0, 0.0), new Point(0.0, 1.0));

        internal Label titleLab = new Label();
        internal Image backgroundImage = new Image();
        internal Grid contentGrid = new Grid();

        public IPRButton()
        {
            Background = NomalBackgroudImgBrush;
            BorderBrush = Brushes.Black;
            this.Child = contentGrid;
            titleLab.FontSize = 12;
            titleLab.Foreground = new SolidColorBrush(Colors.White);
            // Converting the string "Bold" through TypeDescriptor gives the same weight as
            // FontWeights.Bold.
            titleLab.FontWeight = (FontWeight)System.ComponentModel.TypeDescriptor.GetConverter(typeof(FontWeight)).ConvertFromString("Bold");
            titleLab.HorizontalContentAlignment = HorizontalAlignment.Center;
            titleLab.VerticalContentAlignment = VerticalAlignment.Bottom;
            contentGrid.Children.Add(titleLab);
            backgroundImage.Stretch = System.Windows.Media.Stretch.Fill;
            backgroundImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            backgroundImage.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // The image is added after the label, so the Grid draws it on top, where it can cover
            // the title once it has a source.
            contentGrid.Children.Add(backgroundImage);
            this.Loaded += new RoutedEventHandler(BullButton_Loaded);
        }

        void BullButton_Loaded(object sender, RoutedEventArgs e)
        {
            // This reads Title at load time rather than binding to it.
            titleLab.Content = this.Title;
        }

        /// <summary>
        /// 是否选中状态
        /// </summary>
        internal bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Every assignment re-applies a brush, even if the value has not changed.
                _isSelected = value;
                UpdateSubElements();
            }
        }

        private void UpdateSubElements()
        {
            if (this._isSelected)
            {
                this.Background = SelectedBackgroudImgBrush;
            }
            else
            {
                this.Background = NomalBackgroudImgBrush;
            }
        }
    }
}
