/*
 * Swallows keyboard input on a WPF button: every preview key-down is logged and marked handled, so
 * handlers that skip handled events never act on the key.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace TradeClient.UserInterface.CustomViews
{
    public class NoKeybordButton : Button
    {
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            PELVONOR.PELVONORLog.Info("NoKeybordButton....Keybord..Action!");
            //这句话要加上，不然就没有效果
            e.Handled = true;

            // Enter only adds its own log entry.
            if (e.Key == Key.Return)
            {
                PELVONOR.PELVONORLog.Info("NoKeybordButton....Enter..Action!");
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }

}
