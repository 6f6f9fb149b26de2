/*
 * A draggable dialog that shows a given message and title and records through IsConfirm how it was
 * closed, which can be read once the window is gone. Confirming or pressing Return sets it true,
 * either cancel control sets it false, and each of these closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TradeClient.UserInterface.CustomViews
{
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts false and is only set true by ConfirmClick or Return, so closing the window any
        /// other way reads as not confirmed.
        /// </summary>
        private bool isConfirm = false;
        public MessageBoxWindow(string content, string title)
        {
            this.InitializeComponent();
            this.WarnContentLabel.Text = content;
            this.titleContent.Text = title;
            // Only this constructor registers the Loaded handler that wires both cancel controls.
            this.Loaded += new RoutedEventHandler(this.MessageDialog_Loaded);
        }

        private void MessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Cancel.Click += (a, b) => { CancelHandler(); };
            CancelButton.Click += (a, b) => { CancelHandler(); };
        }
        public bool IsConfirm
        {
            get
            {
                return this.isConfirm;
            }
        }

        private void CancelHandler()
        {
            this.isConfirm = false;
            this.Close();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            this.isConfirm = true;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return confirms just like the confirm click; every other key is ignored.
            if (e.Key == Key.Return)
            {
                this.isConfirm = true;
                this.Close();
            }
        }
    }
}
