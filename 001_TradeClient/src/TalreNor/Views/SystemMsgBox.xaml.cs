/*
 * Modal message dialog: each ShowMsg overload fills the title and content text boxes (the model
 * overloads also the date) and then blocks in ShowDialog until the window closes. The confirm and
 * close buttons both close it, while cancel does nothing. Clicking the checkbox records its
 * checked state and the current date in an ini file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PELVONOR;
using PELVONOR.Utils;
using TradeClient.Utils;
using TradeClient.Model;
using TradeClient.DataCenter;
using TradeClient.UserInterface.CustomViews;


namespace TalreNor.Views
{
    /// <summary>
    /// SystemMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class SystemMsgBox : CBHeaderWindow
    {
        public SystemMsgBox()
        {
            InitializeComponent();
        }
        private void WinCloseBtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //确定
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //取消
        private void CancelClick(object sender, RoutedEventArgs e)
        {
        }
        public void ShowMsg(string content)
        {
            // Splits on every colon, and only exactly two parts are used: "Notice:Market closed"
            // gives title "Notice" and content "Market closed", while "a:b:c" or text without a
            // colon leaves the boxes as they are, and the dialog still shows.
            string[] texts = content.Split(':');
            if (texts.Count() == 2)
            {
                this.TitleTxtBox.Text = texts[0];
                this.ContentTxtBox.Text = texts[1];
            }
            this.ShowDialog();
        }
        public void ShowMsg(SysMessageModel msgMol)
        {
            this.TitleTxtBox.Text = msgMol.m_Title;
            this.DateTxtBox.Text = msgMol.M_DateText;
            this.ContentTxtBox.Text = msgMol.m_Summary;
            this.ShowDialog();
        }
        public void ShowMsg(SysMessageModel msgMol,bool isShow) 
        {
            this.TitleTxtBox.Text = msgMol.m_Title;
            // Collapsed removes the checkbox from the layout rather than only hiding it.
            if (isShow)
            {
                TipCheckBox.Visibility = System.Windows.Visibility.Visible;
            }
            else 
            {
                TipCheckBox.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.DateTxtBox.Text = msgMol.M_DateText;
            this.ContentTxtBox.Text = msgMol.m_Summary;
            this.ShowDialog();
        }
        //忽略
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                // A fresh IniFileConfig is built on each click, and both values go under the
                // SYS_MESSAGE section.
                IniFileConfig iniFileConfig = new IniFileConfig("QUAVOZA_sysmessage_True.ini");
                // IsChecked is a nullable bool, so a checked or unchecked box stores "True" or
                // "False".
                String nd = checkBox.IsChecked.ToString();
                iniFileConfig.IniWriteValue("SYS_MESSAGE", "IS_SHOW", nd);
                String date = PELVONORUtil.GetCurrentDate();
                iniFileConfig.IniWriteValue("SYS_MESSAGE", "SETTING_DATE", date);
            }

        }

    }
}
