/*
 * Paging bar that keeps the current page number and size in a PageUtil. Its prev/next buttons and
 * the page-number and page-size combo boxes update that state, then raise SendRequest so the owner
 * reloads data for the new page. SendRequest is called directly, so the owner must subscribe
 * before the user can interact.
 */
using System.Windows;
using System.Windows.Controls;
using TradeClient.Controllers;
using TradeClient.UserInterface;
using TradeClient.Utils;
using PELVONOR;


namespace TradeClient.UserInterface.CustomViews
{
    public partial class UserPageControl : UserControl
    {
        /// <summary>
        /// Page sizes offered in the size combo box; the first, 100, is also the starting size.
        /// </summary>
        public static int[] SIZE = { 100, 50, 20, 10 };

        public PageUtil page = null;
        public UserPageControl()
        {
            InitializeComponent();
            IPRUtil.InitPageSizeComboBox(pageSize, SIZE, pageSize_SelectionChanged);
            if (page == null)
            {
                // Starts on page 1 using SIZE[0].
                page = new PageUtil(1, SIZE[0], SIZE[0]);
            }
        }

        public void InitUserPageControl()
        {
           
        }
        public event SendRequestHandler SendRequest;


        private void prev_Click(object sender, RoutedEventArgs e)
        {
            // On page 1 an alert says it is already the first page.
            if (page.Num > 1)
            {                
                page.Num--;      
                SendRequest();            
            }
            else
            {
                IPRApp.SharedInstance.ShowAlert("已经是第一页");
            }
        }

        private void next_Click(object sender, RoutedEventArgs e)
        {
           
         
            // At Last, an alert says it is already the last page.
            if (page.Last > page.Num)
            {
                page.Num++;         
                SendRequest();          
            }
            else
            {
                IPRApp.SharedInstance.ShowAlert("已经是最后一页");
            }
        }

        private void pageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Back to page 1, because the old page number may be past the end once the size
            // changes.
            page.Num = 1;
            page.Size = IPRUtil.GetComboBoxSelectItemIntValue(pageSize);
            SendRequest();
        }

        public void pageNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            page.Num =IPRUtil.GetComboBoxSelectItemIntValue(pageNum);
            SendRequest();
        }


    
    }
}
