/*
 * A data grid that commits any pending cell edit when an arrow key is pressed, marks Enter as
 * handled, and leaves out the base mouse-wheel handling.
 */
using PELVONOR;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TradeClient.UserInterface.CustomViews
{
    public class ExDataGrid  :  DataGrid
    {
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Left ||
                e.Key == Key.Right ||
                e.Key == Key.Up ||
                e.Key == Key.Down)
            {
                // If the commit throws, the edit is rolled back and the message, plus any inner
                // message, is shown; the key still reaches the base handler below.
                try
                {
                    // ... Try to commit.
                    CommitEdit();

                }
                catch (Exception ex)
                {
                    // ... Cancel edit if commit fails.
                    CancelEdit();

                    // ... Show error message.
                    string err = ex.Message;
                    if (ex.InnerException != null)
                        err += "\n\n" + ex.InnerException.Message;
                    MessageBox.Show(err);
                }
            }
            else if (e.Key == Key.Return)
            {
                PELVONORLog.Info("ExDataGrid....Enter..Action!");
                // Marks Enter as consumed, so later handlers that skip handled events do not act
                // on it.
                e.Handled = true;
            }
            // ... Let base handle key.
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// The body is empty and base is not called, so the grid's own wheel handling never runs
        /// here.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
        }
    }
}
