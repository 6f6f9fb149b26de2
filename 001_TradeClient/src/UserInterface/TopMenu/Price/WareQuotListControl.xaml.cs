/*
 * A market tab's quote list: the market key is kept in Tag, and context-menu clicks are forwarded
 * to whatever handler has been assigned to OnContexMenuItemClick.
 */
using System.Windows;
using System.Windows.Controls;

namespace TradeClient.UserInterface.TopMenu.Price
{
    /// <summary>
    /// 一个市场标签页的行情列表，右键菜单交给 OnContexMenuItemClick
    /// </summary>
    public partial class WareQuotListControl : UserControl
    {
        /// <summary>
        /// While null, menu clicks are ignored.
        /// </summary>
        public RoutedEventHandler OnContexMenuItemClick = null;

        /// <summary>
        /// key 为市场编号（-1 为全部商品），记在 Tag 上
        /// </summary>
        public WareQuotListControl(int key)
        {
            InitializeComponent();
            this.Tag = key;
        }

        private void ContexMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (OnContexMenuItemClick != null)
            {
                OnContexMenuItemClick(sender, e);
            }
        }
    }
}
