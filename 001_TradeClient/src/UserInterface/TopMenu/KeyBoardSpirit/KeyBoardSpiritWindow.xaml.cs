/*
 * Quick ware search popup. Typing filters the quote controller's market ware list down to
 * non-index wares whose M_cWare contains the text. Up and Down move the selection, and Enter or a
 * double-click sends the chosen code to the main window and closes the popup. Clearing the text
 * also closes it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TradeClient.Controllers;
using TradeClient.Model;

namespace TradeClient.UserInterface.TopMenu.KeyBoardSpirit
{
    /// <summary>
    /// KeyBoardSpiritWindow.xaml 的交互逻辑
    /// </summary>
    public partial class KeyBoardSpiritWindow : Window
    {
        /// <summary>
        /// Points to the quote controller's collection. Each text change queries it again, so the
        /// filter sees current contents.
        /// </summary>
        ObservableCollection<CoreWareModel> WaresList = null;

        public KeyBoardSpiritWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WaresList = CoreQuotControl.GetInstance.MarketWaresList;
            WareIdTextBox.Focus();

            CloseButton.Click += delegate
            {
                this.Close();
            };

            this.MouseLeftButtonDown += delegate
            {
                try
                {
                    this.DragMove();
                }
                catch (Exception)
                {
                }
            };

            WareIdTextBox.TextChanged += delegate
            {
                string text = WareIdTextBox.Text.Trim();

                // The text is trimmed first, so whitespace-only input closes the popup too.
                if (string.IsNullOrEmpty(text))
                {
                    Close();
                    return;
                }

                // Preselecting index 0 means Enter picks the first match without any arrow keys.
                WareListBox.ItemsSource = WaresList.Where(a => a.IsIndexMarketWare == false && a.M_cWare.Contains(text));
                WareListBox.SelectedIndex = 0;
            };


            WareIdTextBox.KeyDown += (x, y) =>
            {
                if (y.Key == Key.Return)
                    HandlerKeyEnter();
            };


            // Handled at window level in the preview phase, so the arrows work while focus is in
            // the text box. The index is clamped. For example, with 3 items, Down at index 2 stays
            // at 2 and Up at index 0 stays at 0; a SelectedIndex of -1 moves to 0 on Down.
            this.PreviewKeyDown += (x, y) =>
            {
                if (y.Key == Key.Up)
                {
                    if (WareListBox.Items.Count > 0)
                    {
                        int index = WareListBox.SelectedIndex;
                        index--;
                        if (index < 0)
                            index = 0;

                        WareListBox.SelectedIndex = index;
                    }
                }
                else if (y.Key == Key.Down)
                {
                    if (WareListBox.Items.Count > 0)
                    {
                        int index = WareListBox.SelectedIndex;
                        index++;
                        if (index > WareListBox.Items.Count - 1)
                            index = WareListBox.Items.Count - 1;

                        WareListBox.SelectedIndex = index;
                    }
                }
            };
        }

        void WareListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Focus goes back to the text box so typing keeps filtering while the list is in use.
            WareIdTextBox.Focus();
            if (e.Key == Key.Return)
                HandlerKeyEnter();
        }

        /// <summary>
        /// When an item is selected, sets IsDownSectionDown on the main window and passes the
        /// ware's code to GetAndSetSelectedTimeSpanButton. The popup closes whether or not anything
        /// was selected.
        /// </summary>
        private void HandlerKeyEnter()
        {
            CoreWareModel model = WareListBox.SelectedItem as CoreWareModel;
            if (model != null)
            {
                DataCenter.AppDataCenter.SharedInstance.MainWindow.IsDownSectionDown = true;
                DataCenter.AppDataCenter.SharedInstance.MainWindow.GetAndSetSelectedTimeSpanButton(model.M_cWare);
            }
            Close();
        }

        void WareListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            HandlerKeyEnter();
        }
    }
}
