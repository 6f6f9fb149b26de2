/*
 * Toolbars with a trimmed default look, plus a strip of drawing tools for the K-line chart. Once
 * loaded, CustomToolBar hides the template's overflow area and removes the main panel's margin.
 * DrawUtilToolBar fills itself with 14 icon buttons and, on each click, passes the clicked
 * button's position to the shared K-line control's DrawAction.
 */
using System;
using System.Windows.Controls;
using PELVONOR.Utils;
using System.Windows.Media;
using System.Windows;
using TradeClient.DataCenter;

namespace PELVONOR.Views.Custom
{
    public class CustomToolBar : ToolBar
    {
        public CustomToolBar()
        {
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.Loaded += new RoutedEventHandler(CustomToolBar_Loaded);
        }

        /// <summary>
        /// Template parts can only be found once the template has been applied, which is the case
        /// by Loaded; the null checks keep this harmless for templates that lack these part names.
        /// </summary>
        private void CustomToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                // Collapsing the overflow grid hides the overflow toggle, so items that don't fit
                // are not offered in a dropdown.
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }
    }

    public class DrawUtilToolBar : CustomToolBar
    {
        private const int BtnCnt = 14;

        private const string kOpera = "opera";
        private const string kDraw = "draw";

        public ToolBarButton selectedBtn = null;

        /// <summary>
        /// Icon number for each button: button i uses /Images/quota_{images[i]+1}.png, so for
        /// button 8 the value 11 gives quota_12.png. Only the first 14 entries are read.
        /// </summary>
        private int[] images = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 17, 18, 19, 20 };
        /// <summary>
        /// Tooltips in button order; a tooltip's index is also the index passed to DrawAction.
        /// </summary>
        private String[] tips = new String[14] { "缩进", "十字准线", "网格线", "删除", "放大", "缩小", "趋势线", "通道线", "横线", "纵线", "黄金分割线", "标签", "阴阳烛", "美国线" };

        public DrawUtilToolBarHandler DrawUtilToolBarDelegate = null;

        public delegate void DrawUtilToolBarHandler(int idx);

        public DrawUtilToolBar()
            : base()
        {
            setupButtons();
        }

        private void setupButtons()
        {
            for( int i=0; i<BtnCnt; i++)
            {
                ToolBarButton button = new ToolBarButton();
                String iconPath = String.Format("/Images/quota_{0}.png",images[i]+1);
                button.Background = PELVONORImgUtil.LoadImgBrushWithPath(iconPath);
                button.ToolTip = tips[i];
                // Only the first four buttons, indexes 0 to 3, are checkable.
                if (i <= 3)
                {
                    button.canCheck = true;
                }

                button.Click += new System.Windows.RoutedEventHandler(ButtonClick);            
                this.Items.Add(button);           
            }
        }

        //当前被点击的index
        private void SelectedIndexAt(int index,String group)
        {
            // Only checkable buttons in the clicked button's group are touched. setupButtons gives
            // no button a group, so group arrives as null and this loop changes nothing for them.
            for (int i = 0; i < this.Items.Count; i++)
            {
                var toolBarBtn = this.Items[i] as ToolBarButton;
                if (group != null && toolBarBtn.group.Equals(group))
                {
                    if (toolBarBtn.canCheck)
                    {
                        if (i == index)
                            toolBarBtn.BorderThickness = new Thickness(1.0);
                        else
                            toolBarBtn.BorderThickness = new Thickness(1.0);
                    }
                }
            }
        }

        public class ToolBarButton : Button
        {
            bool _canCheck;
            bool _isChecked;
            string _group;

            public ToolBarButton()
                : base()
            {
                BorderBrush = new SolidColorBrush(Colors.Transparent);
                // FindResource throws when no ToolsBarStyle resource can be found; at construction
                // the button is not yet in a tree, so the lookup reaches application resources.
                this.Style = FindResource("ToolsBarStyle") as System.Windows.Style;
                ApplyTemplate();
                Width = 24;
                Height = 24;
            }

            public bool canCheck
            {
                get{ return _canCheck;}
                set { _canCheck = value;}
            }

            public bool isChecked
            {
                get{ return _isChecked;}
                set { _isChecked = value;}
            }

            public string group
            {
                get{ return _group;}
                set { _group = value;}
            }
        }
        #region button click event handle

        private void ButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is DrawUtilToolBar.ToolBarButton)
            {
                var btn = sender as ToolBarButton;
                // The index is the button's position among Items, which matches the order in
                // setupButtons, so it ranges from 0 to 13.
                int index = this.Items.IndexOf(btn);
                String group = btn.group;
                SelectedIndexAt(index, group);
                //作画
                if (AppDataCenter.SharedInstance.KLineCtrl != null)
                {
                     AppDataCenter.SharedInstance.KLineCtrl.DrawAction(index);
                }
                // Marks the click as handled so it does not bubble further.
                e.Handled = true;
            }
        }
        #endregion
    }
}
