/*
 * A popup user control that shows a ware name, a period, and the current bid and offer prices. The
 * constructor takes a QuoteModel from the control's resources. UpdatePriceModel then copies prices
 * and a direction colour from a PELVONORGrid into that model, and each copy raises the model's
 * change notifications. SetTitle writes the two title texts directly.
 */
namespace BellaTix.Popups {
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using INBKLine.Views;
    using BellaTix.Constant;


    public partial class PELVONORMonitorQuotView : System.Windows.Controls.UserControl {
        
        public PELVONORMonitorQuotView.DoOrderHandler DoOrderDelegate;
        
        private QuoteModel QoutModel;
        
        private PELVONORGrid currentGrid;
        
        public PELVONORMonitorQuotView() {
            this.InitializeComponent();
            // FindResource can only find this resource after InitializeComponent has loaded the
            // XAML. It throws if the key is absent, and the cast throws if the resource is not a
            // QuoteModel.
            this.QoutModel = ((QuoteModel)(this.FindResource("viewModelResource")));
            this.StatusLab.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SetShowPricePanel(bool isShow) {
            if (isShow) {
                this.ShowPriceGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                this.ShowPriceGrid.Visibility = System.Windows.Visibility.Collapsed;
                // Each false call removes whatever row definition is first at that moment, so the
                // grid loses one row per call. Passing true only makes the panel visible and does
                // not add a row back.
                this.ContentGrid.RowDefinitions.RemoveAt(0);
            }
        }

        /// <summary>
        /// Expects the grid to have a PELVONORViewCtl with a WareQuot; the grid is kept for later
        /// use.
        /// </summary>
        public void UpdatePriceModel(PELVONORGrid grid) {
            // The grid replaces any earlier one. A null grid, or a missing PELVONORViewCtl or
            // WareQuot, throws on the next line.
            this.currentGrid = grid;
            // A zero price is shown as "--". Any other value becomes its plain number string (1234
            // becomes "1234") before the grid turns it into display text.
            if ((this.currentGrid.PELVONORViewCtl.WareQuot.m_nBidPrice != 0)) {
                this.QoutModel.BidPrice = this.currentGrid.GetWareShowPriceString(string.Format("{0}", this.currentGrid.PELVONORViewCtl.WareQuot.m_nBidPrice));
            }
            else {
                this.QoutModel.BidPrice = "--";
            }
            if ((this.currentGrid.PELVONORViewCtl.WareQuot.m_nOfferPrice != 0)) {
                this.QoutModel.OfferPrice = this.currentGrid.GetWareShowPriceString(string.Format("{0}", this.currentGrid.PELVONORViewCtl.WareQuot.m_nOfferPrice));
            }
            else {
                this.QoutModel.OfferPrice = "--";
            }
            // The sign of m_nGapUad picks one brush for both the buy and the sell text: positive
            // gives red, negative gives green, and zero gives blue. This overrides the model's
            // initial red/green pair.
            if ((this.currentGrid.PELVONORViewCtl.WareQuot.m_nGapUad > 0)) {
                this.QoutModel.BuyTextColor = ((SolidColorBrush)(INBKLineConstant.RedBrush));
                this.QoutModel.SellTextColor = ((SolidColorBrush)(INBKLineConstant.RedBrush));
            }
            else {
                if ((this.currentGrid.PELVONORViewCtl.WareQuot.m_nGapUad < 0)) {
                    this.QoutModel.BuyTextColor = ((SolidColorBrush)(INBKLineConstant.GreenBrush));
                    this.QoutModel.SellTextColor = ((SolidColorBrush)(INBKLineConstant.GreenBrush));
                }
                else {
                    this.QoutModel.BuyTextColor = ((SolidColorBrush)(INBKLineConstant.BlueBrush));
                    this.QoutModel.SellTextColor = ((SolidColorBrush)(INBKLineConstant.BlueBrush));
                }
            }
        }

        public void SetTitle(string wareName, string period) {
            this.TxtBlock1.Text = wareName;
            this.TxtBlock2.Text = period;
        }

        public delegate void DoOrderHandler(string wareId, float qty, int buyOrsell);
    }
}
