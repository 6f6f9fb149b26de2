/*
 * Declares four delegate types nested in the partial INBKLineView grid, giving the callback
 * signatures its other parts can use.
 */
using BellaTix.Constant;
using BellaTix.INBKLine.Views;
using BellaTix.Popups;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms;

namespace BellaTix
{
    public partial class INBKLineView : Grid
    {
        /// <summary>
        /// Passes the whole view, not a model.
        /// </summary>
        public delegate void DrawLabelHandler(INBKLineView view);
        public delegate void MouseStayKLineModelHandler(INBKLineItemModel model);
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        public delegate void RequestHistoryDataHandler();
        /// <summary>
        /// Quantity is a float.
        /// </summary>
        public delegate void DoOrderHandler(string wareId, float qty, int buyOrsell);
    }
}
