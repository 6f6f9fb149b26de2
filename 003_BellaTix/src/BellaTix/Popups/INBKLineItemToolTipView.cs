/*
 * A WPF tooltip view for one K-line item. UpdateShowModel fills the date, time, open, close, high
 * and low labels from the item under the mouse, formatting each one with INBKLineConstant helpers.
 * A static INBKLineItemView is created once, when the class is first used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace BellaTix.Popups
{
	/// <summary>
	/// INBKLineItemToolTipView.xaml 的交互逻辑
	/// </summary>
	public partial class INBKLineItemToolTipView : UserControl
	{
        static INBKLineItemView _sharedInstance = new INBKLineItemView();
        public static INBKLineItemView SharedInstance
        {
            get { return _sharedInstance; }
        }
        
		public INBKLineItemToolTipView()
		{
			this.InitializeComponent();
		}

        private void  CellMouseEnter(object sender, MouseButtonEventArgs e)
	    {
	    }
        /// <summary>
        /// 数据更新
        /// </summary>
        public void UpdateShowModel(INBKLineItemModel MouseStayKlineModel)
        { 
            DateLab.Content   = BellaTix.Constant.INBKLineConstant.DateToYYYYMMDDFromUInt32(MouseStayKlineModel.Date);
            // In this class, DateTime is the time label declared in the XAML, not System.DateTime.
            DateTime.Content  = BellaTix.Constant.INBKLineConstant.TimeToHHMMStringFromUInt32(MouseStayKlineModel.Time);
            // Each price goes through string.Format first, so GetShowPriceString receives the
            // number's default text form rather than the number itself.
            OpenLab.Content   = BellaTix.Constant.INBKLineConstant.GetShowPriceString(string.Format("{0}",MouseStayKlineModel.Open ));
            CloseLab.Content  = BellaTix.Constant.INBKLineConstant.GetShowPriceString(string.Format("{0}",MouseStayKlineModel.Close));
            HighLab.Content   = BellaTix.Constant.INBKLineConstant.GetShowPriceString(string.Format("{0}",MouseStayKlineModel.High ));
            LowLab.Content    = BellaTix.Constant.INBKLineConstant.GetShowPriceString(string.Format("{0}",MouseStayKlineModel.Low  ));
        }
	}
}
