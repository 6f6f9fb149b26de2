/*
 * Runs a delegate on the WPF application's UI thread, or directly when the caller is already on
 * that thread or no Application exists.
 */
using System;
using System.Windows;

namespace PELVONOR.UI
{
    public static class INBUIHelper
    {
        /// <summary>
        /// 在界面线程上执行；已在界面线程或没有界面时直接执行
        /// </summary>
        public static void RunOnUIThread(Action action)
        {
            Application app = Application.Current;
            if (app == null || app.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // BeginInvoke only queues the action, so this returns before it runs and any
                // exception it throws surfaces on the UI thread.
                app.Dispatcher.BeginInvoke(action);
            }
        }
    }
}
