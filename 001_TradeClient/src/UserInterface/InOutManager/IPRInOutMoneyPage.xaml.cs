/*
 * Runs a WPF page for moving money between a trading account and a bank: signing or ending the
 * bank link, deposits, withdrawals, and today's or a date range's transfer records. The
 * constructor chains user info, then the supported bank list, then a form fill and a sign-state
 * query, with each step moving on after success or failure. Most server replies come back through
 * DidFinishedRequest, which picks its handling from the header Type. That handling refreshes the
 * shared record list, the page labels or the sign state, and the sign state in turn picks which
 * tab InOut_Click shows. Deposit and withdrawal build their own JSON bodies, send them through
 * HttpManager and attach handlers to its events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LitJson;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;
using TradeClient.Utils;
using System.Text;
using INBUI.CustomControl;
using ZenreRel;
using TradeClient.NetWork;
using static TradeClient.NetWork.IPRHttpStruct;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace TradeClient.UserInterface.InOutManager
{
    /// <summary>
    /// IPRInOutMoneyPage.xaml 的交互逻辑
    /// </summary>
    public partial class IPRInOutMoneyPage : Page
    {
        WebBrowser browser = new WebBrowser();
        /// <summary>
        /// Starts as type 0, state 0, so the page opens on the sign tab until the sign-state query
        /// returns. The sign and end-link requests and the reply handler read and write both
        /// values.
        /// </summary>
        private SignAccount signAccount = new SignAccount() { Sign_type = 0, Sign_state = 0 };
        /// <summary>
        /// One list is shared by both record grids and refilled on every history reply, so
        /// switching mode or loading another page replaces its rows rather than adding to them.
        /// </summary>
        private BindingList<InOutMoneyModel> dataSourceDataList = new BindingList<InOutMoneyModel>();

        /// <summary>
        /// First page number sent with every fresh query; more_Click counts up from the page label
        /// instead.
        /// </summary>
        private int DefultIdx = 1;
        /// <summary>
        /// Rows asked for per page, also used to turn the server's total row count into a page
        /// count.
        /// </summary>
        private int DefultSize = 100;
        /// <summary>
        /// Fixed once when the page is built, so today-mode queries keep using this date as both
        /// start and end for the life of the page.
        /// </summary>
        private string CurrentDay;
        /// <summary>
        /// Accepts a whole number with an optional one- or two-digit fraction: "10", "10.5" and
        /// "10.25" match, while "10.", ".5" and "10.123" do not.
        /// </summary>
        private Regex regex = new Regex(@"^(\d+)(\.\d{1,2})?$");
        /// <summary>
        /// Time of the last deposit attempt that passed the 10-second check. A zero start lets the
        /// first attempt through.
        /// </summary>
        private TimeSpan currentInTime = new TimeSpan(0);
        /// <summary>
        /// Same 10-second window as above, kept apart so deposits and withdrawals are throttled
        /// separately.
        /// </summary>
        private TimeSpan currentTime = new TimeSpan(0);

        /// <summary>
        /// Sets the default seven-day range (today and the six days before), then shows today mode
        /// and the sign tab before any server data arrives. It then starts the user-info chain and,
        /// on its own, a balance query that has no failure callback.
        /// </summary>
        public IPRInOutMoneyPage()
        {
            InitializeComponent();

            //取当天时间，默认近七天数据时用
            CurrentDay = System.DateTime.Now.ToString("yyyy-MM-dd");
            //默认开始时间时当天往前推6天算7天
            //新的日期控件需要转一下格式才能正常显示
            StartDate.Text = System.DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
            EndDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
            //默认显示活期数据
            UpdateSelectTypeClickWithButton(Today_Inout);
            // Shows the sign tab right away, using signAccount's starting 0/0 state, so a tab is
            // visible before the server's real sign state arrives.
            InOut_Click(signBankButton, null);
            // Fills the forms and asks for the sign state only after user info and the bank list
            // exist, since UpdateUserView reads both.
            this.CheckIsUserInfoAndUpdate();
            CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId, null);
        }

        /// <summary>
        /// Switches between today and history mode. Both mark flags and the shared list are reset
        /// first, so only the chosen button stays marked and no rows from the other mode remain.
        /// </summary>
        private void UpdateSelectTypeClickWithButton(Object sender)
        {
            Today_Inout.Marked = false;
            History_Inout.Marked = false;
            dataSourceDataList.Clear();

            if (Today_Inout.Equals(sender))
            {
                Today_Inout.Marked = true;
                HistoryGrid.Visibility = Visibility.Hidden;
                TodayInoutDataGrid.Visibility = Visibility.Visible;
            }
            else
            {
                History_Inout.Marked = true;
                HistoryGrid.Visibility = Visibility.Visible;
                TodayInoutDataGrid.Visibility = Visibility.Hidden;

                // History mode starts at page 1 of 1, so more_Click does nothing (2 > 1) until
                // Query_Click loads real page counts.
                pageIndexLabel.Content = "1";
                totalCountLabel.Content = "1";
            }
        }

        /// <summary>
        /// Reloads only in today mode. In history mode the click does nothing, and the user must
        /// press Query again.
        /// </summary>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (Today_Inout.Marked == true)
            {
                Inout_Type_Click(Today_Inout, null);
            }
        }

        /// <summary>
        /// Hides every panel and clears every tab mark, then shows only the panel and buttons for
        /// the clicked tab. The sign-state reply handler also calls this to force a tab.
        /// </summary>
        private void InOut_Click(object sender, RoutedEventArgs e)
        {
            signBankGrid.Visibility = Visibility.Hidden;
            termBankGrid.Visibility = Visibility.Hidden;
            OutMoneyGrid2.Visibility = Visibility.Hidden;
            InMoneyGrid.Visibility = Visibility.Hidden;
            signingBankGrid.Visibility = Visibility.Hidden;
            termingBankGrid.Visibility = Visibility.Hidden;

            signBankButton.Marked = false;
            termBankButton.Marked = false;
            inMoneyButton.Marked = false;
            outMoneyButton.Marked = false;

            // While on the sign tab only its own button shows. Type 1 with state 1 gets the
            // in-progress panel, and every other pair gets the sign form.
            if (signBankButton.Equals(sender))
            {
                signBankButton.Marked = true;
                signBankButton.Visibility = Visibility.Visible;
                termBankButton.Visibility = Visibility.Hidden;
                inMoneyButton.Visibility = Visibility.Hidden;
                outMoneyButton.Visibility = Visibility.Hidden;
                
                if (signAccount.Sign_type == 1 && signAccount.Sign_state == 1)
                    signingBankGrid.Visibility = Visibility.Visible;
                else
                    signBankGrid.Visibility = Visibility.Visible;
            }
            else if (termBankButton.Equals(sender))
            {
                termBankButton.Marked = true;
                // Type 0 with state 1 shows the in-progress end-link panel and hides the deposit
                // and withdrawal buttons. Any other pair shows the end-link form with the deposit,
                // withdrawal and end-link buttons.
                if (signAccount.Sign_type == 0 && signAccount.Sign_state == 1)
                {
                    termingBankGrid.Visibility = Visibility.Visible;
                    signBankButton.Visibility = Visibility.Hidden;
                    termBankButton.Visibility = Visibility.Visible;
                    inMoneyButton.Visibility = Visibility.Hidden;
                    outMoneyButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    termBankGrid.Visibility = Visibility.Visible;
                    signBankButton.Visibility = Visibility.Hidden;
                    termBankButton.Visibility = Visibility.Visible;
                    inMoneyButton.Visibility = Visibility.Visible;
                    outMoneyButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Deposit or withdrawal tab. If the sender matches neither button, no panel or
                // mark is set, but the end-link, deposit and withdrawal buttons still show.
                if (inMoneyButton.Equals(sender))
                {
                    inMoneyButton.Marked = true;
                    InMoneyGrid.Visibility = Visibility.Visible;
                }
                else if (outMoneyButton.Equals(sender))
                {
                    outMoneyButton.Marked = true;
                    OutMoneyGrid2.Visibility = Visibility.Visible;
                }
                // Hiding the sign button here keeps the user from going back to signing while the
                // account is linked.
                signBankButton.Visibility = Visibility.Hidden;
                termBankButton.Visibility = Visibility.Visible;
                inMoneyButton.Visibility = Visibility.Visible;
                outMoneyButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 根据计算的条件，优先加载TradeClient的用户信息
        /// </summary>
        private void CheckIsUserInfoAndUpdate()
        {
            // Loads user info only when it is missing. Both the success and the failure callback
            // go on to the bank-list step, so the chain never stops here.
            if (AppDataCenter.SharedInstance.userInfo == null)
            {
                IPRMainWindow.SharedInstance.SelectUserInfo((ret, data) =>
                {
                    this.CheckIsHaveBankListInfoAndUpdate();
                }, (str) =>
                {
                    this.CheckIsHaveBankListInfoAndUpdate();
                });
            }
            else
            {
                this.CheckIsHaveBankListInfoAndUpdate();
            }
        }
        private void CheckIsHaveBankListInfoAndUpdate()
        {
            BindingList<CustomComboBoxItem> tempCtn = AppDataCenter.SharedInstance.SupportBanks;
            // A null or empty bank list triggers a reload, and again both outcomes carry on to the
            // form fill.
            if (tempCtn == null || tempCtn.Count < 1)
            {
                IPRMainWindow.SharedInstance.SelectSupportBank((ret, data) =>
                {
                    this.UpdateUserInfoAndRequestNewInfo();
                }, (str) => { this.UpdateUserInfoAndRequestNewInfo(); });
            }
            else
            {
                this.UpdateUserInfoAndRequestNewInfo();
            }
        }

        /// <summary>
        /// 刷新用户信息之后，更新页面
        /// </summary>
        void UpdateUserInfoAndRequestNewInfo()
        {
            // The form fill runs before the sign-state request, so the tab it later picks shows
            // panels that already hold data.
            this.UpdateUserView();
            // The reply comes to DidFinishedRequest under REQUESTPACKAGE_SIGN_LOOK_BY_ID, which
            // sets signAccount and picks a tab.
            CoreMoneyControl.GetInstance.SelectSignAccountState(DidFinishedRequest, DidFailRequest);
        }

        /// <summary>
        /// 更新用户信息
        /// </summary>
        private void UpdateUserView()
        {
            // Does nothing without user info, so all the forms keep their old contents.
            UserInfo userInfo = AppDataCenter.SharedInstance.userInfo;
            if (userInfo != null)
            {
                Out_bank2.Items.Clear();
                In_bank.Items.Clear();
                CustomComboBoxItem temp = null;
                // The bank boxes are filled only when the bank list has items. Otherwise Out_bank2
                // and In_bank stay empty, and both submit handlers stop at their bank check.
                if (AppDataCenter.SharedInstance.SupportBanks != null && AppDataCenter.SharedInstance.SupportBanks.Count > 0)
                {
                    foreach (CustomComboBoxItem one in AppDataCenter.SharedInstance.SupportBanks)
                    {
                        CustomComboBoxItem item = one;
                        // Matches the list item's Value to the user's bank name, with spaces
                        // trimmed on both sides, and stops at the first match. That one bank is
                        // the only choice for both withdrawal and deposit.
                        if (item.Value.ToString().Trim().Equals(userInfo.Bank_name.Trim()))
                        {
                            temp = item;
                            this.Out_bank2.Items.Add(item);
                            this.Out_bank2.SelectedIndex = 0;
                            break;
                        }
                    }

                    // The sign form gets every supported bank, not just the user's own, so a
                    // different bank can be chosen when signing.
                    this.signInBankCombox.Items.Clear();
                    foreach (CustomComboBoxItem one in AppDataCenter.SharedInstance.SupportBanks)
                    {
                        CustomComboBoxItem item = one;
                        this.signInBankCombox.Items.Add(item);
                    }
                }

                // Deposit uses the same matched bank item. If no bank matched, In_bank stays
                // empty.
                if (temp != null)
                {
                    this.In_bank.Items.Add(temp);
                    this.In_bank.SelectedIndex = 0;
                }

                signInBankUserNameTextBox.Text = userInfo.Account_name;

                In_account.Items.Clear();
                // Each account box holds exactly one item, the user's bank number, so deposit and
                // withdrawal always use the account on file.
                In_account.Items.Add(new CustomComboBoxItem(userInfo.Bank_no, userInfo.Bank_no));
                In_account.SelectedIndex = 0;
                signInAccount.Content = userInfo.Traderid;
                signInName.Content = userInfo.Username;
                signInCertNoTextBox.Text = userInfo.Id_no;
                signInBankCombox.SelectedIndex = 0;
                signInAccountTypeComBox.Items.Clear();
                // Item text is the readable account type, and its value is the type code turned
                // into a string.
                signInAccountTypeComBox.Items.Add(new CustomComboBoxItem(userInfo.Account_type_String, userInfo.Account_type.ToString()));
                signInAccountTypeComBox.SelectedIndex = 0;
                signInBankCreateTextBox.Text = userInfo.Bank_address;
                signInBankDescTextBox.Text = userInfo.Description;
                termAccountLabel.Content = userInfo.Traderid;
                termNameLabel.Content = userInfo.Username;

                // The deposit card-type box is bound through ItemsSource with the raw type value,
                // unlike the other boxes that get items added directly.
                BindingList<CustomComboBoxItem> comboxCtn = new BindingList<CustomComboBoxItem>();
                comboxCtn.Add(new CustomComboBoxItem(userInfo.Account_type_String, userInfo.Account_type));

                In_money_card_type.ItemsSource = comboxCtn;
                In_money_card_type.Items.Refresh();
                In_money_card_type.SelectedIndex = 0;

                Out_account2.Items.Clear();
                Out_account2.Items.Add(new CustomComboBoxItem(userInfo.Bank_no, userInfo.Bank_no));
                Out_account2.SelectedIndex = 0;

                // The available balance comes from the first account-money entry.
                // Submit_Out_Click2 later checks the requested amount against this text.
                if (AppDataCenter.SharedInstance.AccountMoneyList != null && AppDataCenter.SharedInstance.AccountMoneyList.Count > 0)
                {
                    if (AppDataCenter.SharedInstance.AccountMoneyList[0] != null)
                        Out_money_Available2.Text = AppDataCenter.SharedInstance.AccountMoneyList[0].M_nCanUseMoney;
                }
            }
        }

        /// <summary>
        /// Http请求服务器返回的数据请求成功将通过此方法通知
        /// </summary>
        /// <param name="retMsg">返回结果，通常是JSON字符串</param>
        /// <param name="temp"></param>
        internal void DidFinishedRequest(String retMsg, byte[] temp)
        {
            // The header is read from the raw bytes before decompression, because its Type field
            // decides how to handle the body that follows.
            byte[] head = new byte[HEADER_LENGTH];
            Array.Copy(temp, head, HEADER_LENGTH);
            HEAD headHttp = (HEAD)IPRUtil.BytesToStruct(head, typeof(HEAD));
            // The whole buffer, header included, goes to Decompress, and the JSON body is taken
            // from what that returns.
            temp = IPRUtil.Decompress(temp);
            String jsonString = IPRUtil.ParseBodyJsonString(temp);

            // Replies that fail the success check are ignored with no alert. DidFailRequest only
            // logs.
            if (IPRUtil.IsJsonStringSuccess(jsonString))
            {
                JsonData jd = JsonMapper.ToObject(jsonString);
                // Transfer-apply replies show only the server's SuccMsg, when present.
                if (headHttp.Type == IPRCommunication.BULL_INOUTMONEY_APPLY)
                {
                    if (jsonString.Contains("SuccMsg"))
                        IPRApp.SharedInstance.ShowAlert(String.Format("{0}", jd["SuccMsg"]));
                }
                else if (headHttp.Type == IPRCommunication.REQUESTPACKAGE_INOUTMONEY_HISTORY)
                {
                    // A history reply holds the rows under InoutHistory and the paging data under
                    // Page. The shared list is emptied first, so each reply replaces what is
                    // shown.
                    IList ls = jd["InoutHistory"];
                    dataSourceDataList.Clear();
                    for (int i = 0; i < ls.Count; i++)
                    {
                        JsonData result = (JsonData)ls[i];

                        InOutMoneyModel model = new InOutMoneyModel();
                        model.Serial = String.Format("{0}", result["Serial"]);
                        // A direction of 0 becomes the deposit label, and any other value becomes
                        // the withdrawal label.
                        model.In_or_out = (int)result["In_or_out"] == 0 ? "存款" : "取款";
                        model.Apply_time = String.Format("{0}", result["Serial_time"]);
                        // Amount and trader ID are read as text and parsed into long values, so
                        // numbers the JSON layer stores as int or long both work.
                        model.Amount = long.Parse(result["Amount"].ToString());
                        model.Trader = long.Parse(result["Trader"].ToString());
                        model.Bank_name = String.Format("{0}", result["Account_name"]);
                        model.Account_no = String.Format("{0}", result["Account_no"]);
                        model.Status = (int)result["State"];
                        model.Description = String.Format("{0}", result["Check_msg"]);
                        model.Err_code = result["Err_code"].ToString();
                        model.Err_reason = result["Err_reason"].ToString();
                        dataSourceDataList.Add(model);

                    }
                    // The page label shows the server's page index, so more_Click counts on from
                    // what the server returned.
                    IDictionary pageLs = jd["Page"];
                    pageIndexLabel.Content = String.Format("{0}", pageLs["PageIndex"]);
                    int TotalCount = int.Parse(String.Format("{0}", pageLs["TotalCount"]));
                    // Rounds up to whole pages: TotalCount 250 with size 100 gives 250 % 100 = 50
                    // > 0, so 2 + 1 = 3 pages. 200 gives exactly 2, and 0 gives 0.
                    int PageShow = TotalCount % DefultSize > 0 ? TotalCount / DefultSize + 1 : TotalCount / DefultSize;
                    totalCountLabel.Content = String.Format("{0}", PageShow);

                    // The rows are bound to whichever grid is visible, so a reply that arrives
                    // after a mode switch shows up in the grid now on screen.
                    if (TodayInoutDataGrid.Visibility == Visibility.Visible)
                        TodayInoutDataGrid.ItemsSource = dataSourceDataList;
                    else
                        HistoryInOutDataGrid.ItemsSource = dataSourceDataList;

                }
                else if (headHttp.Type == IPRCommunication.REQUESTPACKAGE_SIGN_LOOK_BY_ID)
                {
                    JsonData data = JsonMapper.ToObject(jsonString);
                    // Stores the server's sign type and state, which InOut_Click reads when it
                    // picks a panel.
                    signAccount.Sign_type = (int)data["Sign_type"];
                    signAccount.Sign_state = (int)data["Sign_state"];

                    // Type 0/state 0 (never signed) and type 1 with any nonzero state go to the
                    // sign tab. Type 0/state 1 goes to the end-link tab. Every other pair, such as
                    // type 1/state 0, goes to the withdrawal tab.
                    if ((signAccount.Sign_type == 0 && signAccount.Sign_state == 0) || (signAccount.Sign_type == 1 && signAccount.Sign_state != 0))
                    {
                        InOut_Click(signBankButton, null);
                    }
                    else if (signAccount.Sign_type == 0 && signAccount.Sign_state == 1)
                    {
                        InOut_Click(termBankButton, null);
                    }
                    else
                    {
                        InOut_Click(outMoneyButton, null);
                    }

                    // Reloads user info after each sign-state change so the forms show the newly
                    // linked bank details. No failure callback is given.
                    IPRMainWindow.SharedInstance.SelectUserInfo((ret, data2) =>
                    {
                        this.UpdateUserView();
                    }, null);
                }
                else
                {
                    // For any other reply type, only a SuccMsg is shown, when present.
                    if (jsonString.Contains("SuccMsg"))
                        IPRApp.SharedInstance.ShowAlert(String.Format("{0}", jd["SuccMsg"]));
                }
            }
        }

        /// <summary>
        /// Http请求服务器返回的数据请求失败将通过此方法通知
        /// </summary>
        /// <param name="error">错误原因，通常解析返回结果失败</param>
        internal void DidFailRequest(String error) { CCLog.Info(error); }


        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <remarks>活期入账、定期入账、活期出账、定期出账</remarks>
        /// <param name="sender">发出此点击响应者.</param>
        /// <param name="e"></param>
        private void Inout_Type_Click(Object sender, RoutedEventArgs e)
        {
            // Switching modes always clears the rows, but only today mode queries at once. History
            // waits for Query_Click.
            this.UpdateSelectTypeClickWithButton(sender);
            // Asks for page 1 with today's date as both start and end.
            if (Today_Inout.Equals(sender))
            {
                CoreMoneyControl.GetInstance.ApplyInoutMoney(this.DefultIdx, this.DefultSize, this.CurrentDay, this.CurrentDay, DidFinishedRequest, DidFailRequest);
            }
        }

        /// <summary>
        /// Runs a history query for the chosen range, always from page 1. The reply goes to the
        /// history branch of DidFinishedRequest.
        /// </summary>
        private void Query_Click(object sender, RoutedEventArgs e)
        {
            // A picker with no selected date yields null, so an empty field is caught by the null
            // check below.
            String startDate = StartDate.SelectedDate.HasValue ? StartDate.SelectedDate.Value.ToString("yyyy-MM-dd") : null;
            String endDate = EndDate.SelectedDate.HasValue ? EndDate.SelectedDate.Value.ToString("yyyy-MM-dd") : null;
            // Both dates use the fixed-width yyyy-MM-dd form, so comparing them as strings gives
            // the same order as comparing the dates. A start after the end is rejected before any
            // request is sent.
            if (startDate == null || endDate == null || IPRUtil.IsStringValueNull(startDate) || IPRUtil.IsStringValueNull(endDate))
            {
                IPRApp.SharedInstance.ShowAlert("开始日期和结束日期不能为空!");
            }
            else if (startDate.CompareTo(endDate) > 0)
            {
                IPRApp.SharedInstance.ShowAlert("开始日期不能大于结束日期!");
            }
            else
                CoreMoneyControl.GetInstance.ApplyInoutMoney(DefultIdx, DefultSize, startDate, endDate, DidFinishedRequest, DidFailRequest);
        }

        //查询历史出入金
        private void more_Click(object sender, RoutedEventArgs e)
        {

            // The next page is the page label plus one. For page 3 of 3, 4 > 3, so the click does
            // nothing.
            int pageIdx = int.Parse(pageIndexLabel.Content.ToString()) + 1;
            if (pageIdx > int.Parse(this.totalCountLabel.Content.ToString()))
                return;

            // Today mode pages through today's records. History mode uses the dates in the pickers
            // now, even if they changed since the last Query.
            if (this.TodayInoutDataGrid.Visibility == Visibility.Visible)
                CoreMoneyControl.GetInstance.ApplyInoutMoney(pageIdx, this.DefultSize, this.CurrentDay, this.CurrentDay, DidFinishedRequest, DidFailRequest);
            else
            {
                // Reads SelectedDate.Value directly, so both pickers must hold a date. The 1-of-1
                // labels set on the mode switch keep this from running before a Query has loaded
                // more than one page.
                String startDate = StartDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                String endDate = EndDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                CoreMoneyControl.GetInstance.ApplyInoutMoney(pageIdx, DefultSize, startDate, endDate, DidFinishedRequest, DidFailRequest);
            }


        }

        /// <summary>
        /// 签约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignInClick(object sender, RoutedEventArgs e)
        {
            // Checks in order: a bank is selected, the shown trader ID is numeric, and the entered
            // bank account is numeric. The first failure shows an alert and stops.
            object item = signInBankCombox.SelectedItem;
            if (item == null || !(item is CustomComboBoxItem))
            {
                IPRApp.SharedInstance.ShowAlert("签约银行信息错误");
                return;
            }

            string traderID = signInAccount.Content.ToString();
            if (string.IsNullOrEmpty(traderID) || !IPRUtil.IsNumber(traderID))
            {
                IPRApp.SharedInstance.ShowAlert("交易账户信息未正确获取");
                return;
            }

            string account = signInBankNoTextBox.Text.Trim();
            if (string.IsNullOrEmpty(account) || !IPRUtil.IsNumber(account))
            {
                IPRApp.SharedInstance.ShowAlert("签约银行帐号不能为空且必须为数字");
                return;
            }

            // The ID type and account type come from the stored user info rather than the form, so
            // user info must be loaded before signing.
            SigningIn signingIn = new SigningIn();
            signingIn.Account_name = signInBankUserNameTextBox.Text.Trim();
            signingIn.No_type = AppDataCenter.SharedInstance.userInfo.Id_type;
            signingIn.Account_no = account;
            signingIn.Account_open = signInBankCreateTextBox.Text;
            signingIn.Account_type = AppDataCenter.SharedInstance.userInfo.Account_type;
            signingIn.Bank_code = ((CustomComboBoxItem)item).Value.ToString();
            signingIn.Trader = long.Parse(traderID);
            signingIn.Description = signInBankDescTextBox.Text;
            signingIn.No_id = signInCertNoTextBox.Text;
            signingIn.Reason = "";
            // The request carries type 1, state 0, which marks it as a sign request.
            signingIn.Sign_state = 0;
            signingIn.Sign_type = 1;
            // On success the reply is handled like any other, and then the sign state is queried
            // again so the page moves to the panel for the new state.
            CoreMoneyControl.GetInstance.SigningIn(signingIn, (ret, data) =>
            {
                DidFinishedRequest(ret, data);
                CoreMoneyControl.GetInstance.SelectSignAccountState(DidFinishedRequest, DidFailRequest);
            }, DidFailRequest);
        }

        /// <summary>
        /// 解约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TermClik(object sender, RoutedEventArgs e)
        {
            // Only a non-empty funds password is checked. The trimmed value is what gets hashed.
            string passwd = termPasswdTextBox.Password.Trim();
            if (string.IsNullOrEmpty(passwd))
            {
                IPRApp.SharedInstance.ShowAlert("请输入资金密码！");
                return;
            }

            TermReq termreq = new TermReq();
            // The trader ID is parsed from the label UpdateUserView filled.
            termreq.Trader = long.Parse(termAccountLabel.Content.ToString());
            // The password goes out as a 16-character MD5 digest, AES-encrypted and
            // Base64-encoded, the same way as in the deposit and withdrawal requests.
            termreq.Nickpwd = INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16(passwd));
            termreq.Reason = termDescTextBox.Text;
            // Type 0, state 0 marks this as an end-link request.
            termreq.Sign_state = 0;
            termreq.Sign_type = 0;
            // As with signing, the sign state is queried again after the reply so the tabs follow
            // the new state.
            CoreMoneyControl.GetInstance.Termination(termreq, (ret, data) =>
            {
                DidFinishedRequest(ret, data);
                CoreMoneyControl.GetInstance.SelectSignAccountState(DidFinishedRequest, DidFailRequest);
            }, DidFailRequest);
        }

        /// <summary>
        /// The checks nest in order: first-time flag, bank, account, amount, password, then the
        /// 10-second throttle. Each failure shows one alert, and only the last branch sends
        /// anything.
        /// </summary>
        private void Submit_In_Click(object sender, RoutedEventArgs e)
        {
            // The first deposit or withdrawal attempt only shows a reminder and clears the shared
            // flag, so the user has to submit again to send the request.
            if (AppDataCenter.SharedInstance.Is_First_Inout == true)
            {
                AppDataCenter.SharedInstance.Is_First_Inout = false;
                IPRApp.SharedInstance.ShowAlert("尊敬的客户,系统检查到您是第一次出入金,为了您的账户安全，请及时在信息栏修改资金密码");
            }
            else
            {
                if (In_bank.SelectedValue == null)
                {
                    IPRApp.SharedInstance.ShowAlert("请确认入金银行名称!");
                }
                else if (In_account.SelectedValue == null)
                {
                    IPRApp.SharedInstance.ShowAlert("请确认入金银行账号!");
                }
                else
                {
                    // An empty amount, one the regex rejects, or one not above 0 all show the same
                    // alert. For example, "0.00" matches the regex but fails the > 0 test.
                    String money = Req_in_money.Text.Trim();
                    if (String.IsNullOrEmpty(money))
                    {
                        IPRApp.SharedInstance.ShowAlert("入金金额请输入正整数或保留两位小数!");
                    }
                    else if (!String.IsNullOrEmpty(money) && (regex.IsMatch(money) == false || double.Parse(money) <= 0))
                    {
                        IPRApp.SharedInstance.ShowAlert("入金金额请输入正整数或保留两位小数!");
                    }
                    else
                    {
                        String inNickpwd = InNickPasswd.Password.ToString();
                        if (string.IsNullOrEmpty(inNickpwd))
                        {
                            IPRApp.SharedInstance.ShowAlert("请输入资金密码！");
                        }
                        else
                        {
                            // Ticks are turned into a TimeSpan to get seconds. The window is
                            // checked and restarted only after validation passes, so rejected
                            // input doesn't start the throttle.
                            TimeSpan current = new TimeSpan(System.DateTime.Now.Ticks);
                            if (current.TotalSeconds - currentInTime.TotalSeconds < 10)
                            {
                                IPRApp.SharedInstance.ShowAlert("入金操作太频繁，请10秒后再试");
                            }
                            else
                            {
                                // The time is stored before sending, so a request that later fails
                                // still blocks deposits for 10 seconds.
                                currentInTime = current;

                                try
                                {
                                    // In_or_out 0 marks a deposit. The bank and account are the
                                    // selected values as strings.
                                    JsonData jd = new JsonData();
                                    jd["Bank_name"] = (JsonData)In_bank.SelectedValue.ToString();
                                    jd["Account_no"] = (JsonData)In_account.SelectedValue.ToString();
                                    jd["In_or_out"] = (JsonData)0;
                                    // The amount is multiplied by 1000 and converted to a whole
                                    // number: "12.34" becomes 12340.
                                    jd["Amount"] = (JsonData)Convert.ToInt64(double.Parse(money) * 1000);
                                    jd["Trader"] = (JsonData)AppDataCenter.SharedInstance.TraderId;
                                    jd["Apply_from"] = (JsonData)0;
                                    jd["Nickpwd"] = (JsonData)INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16(inNickpwd));
                                    jd["Phone"] = (JsonData)AppDataCenter.SharedInstance.userInfo.Phone;
                                    string data = jd.ToJson();

                                    // The UTF-8 JSON body is wrapped with the apply type and the
                                    // "TC" prefix, then handed to startHttpRequest as a string
                                    // decoded with the system default encoding.
                                    byte[] send = System.Text.Encoding.UTF8.GetBytes(data);
                                    byte[] bodyByte = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(send, IPRCommunication.BULL_INOUTMONEY_APPLY, "TC");
                                    string url = IPRConfig.IN_MONEY_URL;

                                    // Uses the main window's busy overlay. Both the success and
                                    // failure handlers clear it.
                                    IPRMainWindow.SharedInstance.busyCtrl.IsBusy = true;
                                    IPRMainWindow.SharedInstance.busyCtrl.Text = "正在交易...";
                                    HttpManager.getHttpManager().startHttpRequest(url, System.Text.Encoding.Default.GetString(bodyByte));
                                    // The handlers are attached to the shared HttpManager after
                                    // startHttpRequest is called, and each submit adds another
                                    // pair.
                                    HttpManager.getHttpManager().OnSuccess += (ioRetMsg, ioDataBytes) =>
                                    {
                                        IPRMainWindow.SharedInstance.busyCtrl.IsBusy = false;
                                        string jsonString;
                                        try
                                        {
                                            jsonString = System.Text.Encoding.Default.GetString(ioDataBytes);
                                            Uri pageUri;
                                            // A reply that reads as an absolute http or https
                                            // address opens in a web window. Any other text
                                            // throws, which sends it to the error path below.
                                            if (!Uri.TryCreate(jsonString, UriKind.Absolute, out pageUri) || (pageUri.Scheme != Uri.UriSchemeHttp && pageUri.Scheme != Uri.UriSchemeHttps))
                                                throw new FormatException();
                                            new InMoneyWebWindow { Url = pageUri.AbsoluteUri }.Show();
                                        }

                                        catch
                                        {
                                            // Anything that is not a link is read as a compressed
                                            // body, and only an ErrMsg is shown. A success body
                                            // without a link shows nothing.
                                            jsonString = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(ioDataBytes));
                                            if (jsonString.Contains("ErrMsg"))
                                            {
                                                jsonString = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(ioDataBytes));
                                                JsonData jd1 = JsonMapper.ToObject(jsonString);
                                                IPRApp.SharedInstance.ShowAlert(String.Format("{0}", jd1["ErrMsg"]));
                                            }
                                        }
                                    };
                                    // A failed request only clears the busy overlay and shows no
                                    // message.
                                    HttpManager.getHttpManager().OnFailed += (ioFailedResultms) =>
                                    {
                                        IPRMainWindow.SharedInstance.busyCtrl.IsBusy = false;
                                    };

                                }
                                catch (Exception ex)
                                {
                                    IPRApp.SharedInstance.ShowAlert(ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs each check in order (throttle, first-time flag, bank, balance, amount, password),
        /// then asks the user to confirm in a dialog before sending.
        /// </summary>
        private void Submit_Out_Click2(object sender, RoutedEventArgs e)
        {
            // The throttle runs before any validation, so any click that passes it restarts the
            // 10-second window, even if a later check rejects the input.
            TimeSpan current = new TimeSpan(System.DateTime.Now.Ticks);
            if (current.TotalSeconds - currentTime.TotalSeconds < 10)
            {
                IPRApp.SharedInstance.ShowAlert("操作频繁,出金正在处理中,请稍后再试");
            }
            else
            {
                currentTime = current;

                // As with deposit, the first attempt only shows the reminder and clears the shared
                // flag.
                if (AppDataCenter.SharedInstance.Is_First_Inout == true)
                {
                    AppDataCenter.SharedInstance.Is_First_Inout = false;
                    IPRApp.SharedInstance.ShowAlert("尊敬的客户,系统检查到您是第一次出入金,为了您的账户安全，请及时在信息栏修改资金密码");
                }
                else
                {
                    if (Out_bank2.SelectedValue == null)
                    {
                        IPRApp.SharedInstance.ShowAlert("请选择出金银行!");
                    }
                    else
                    {
                        // A missing or empty balance list, or a first entry whose available money
                        // can't be parsed, shows the low-funds alert.
                        List<AccountMoneyResult> accoutMoney = AppDataCenter.SharedInstance.AccountMoneyList;
                        if (accoutMoney == null || accoutMoney.Count < 1)
                        {
                            IPRApp.SharedInstance.ShowAlert("账户资金不足!");
                        }
                        else
                        {
                            AccountMoneyResult model = accoutMoney[0];
                            double avaiableAsset = 0;
                            if (!double.TryParse(model.M_nCanUseMoney, out avaiableAsset))
                            {
                                IPRApp.SharedInstance.ShowAlert("账户资金不足!");
                            }
                            else
                            {
                                // The amount must match the regex, be above 0, and be no more than
                                // the shown available balance. For example, an available 100.5
                                // with a request of 100.51 is rejected.
                                String money = Req_out_money2.Text.Trim();
                                if (String.IsNullOrEmpty(money))
                                {
                                    IPRApp.SharedInstance.ShowAlert("申请金额请输入正整数或保留两位小数!");
                                }
                                else if (!String.IsNullOrEmpty(money) && (regex.IsMatch(money) == false || double.Parse(money) <= 0))
                                {
                                    IPRApp.SharedInstance.ShowAlert("申请金额请输入正整数或保留两位小数!");
                                }
                                else if (!String.IsNullOrEmpty(money) && double.Parse(money) > double.Parse(this.Out_money_Available2.Text))
                                {
                                    IPRApp.SharedInstance.ShowAlert("申请金额不能大于账户余额!");
                                }
                                else
                                {
                                    String outNickpwd = OutNickPasswd2.Password.ToString();
                                    if (string.IsNullOrEmpty(outNickpwd))
                                    {
                                        IPRApp.SharedInstance.ShowAlert("请输入资金密码！");
                                    }
                                    else
                                    {
                                        // Focus is moved off the password box before the modal
                                        // dialog opens.
                                        this.Out_bank2.Focus();
                                        // ShowDialog blocks until the dialog closes. Only the
                                        // confirm event sets the flag, so closing the dialog any
                                        // other way cancels the withdrawal.
                                        bool isConfirm = false;
                                        OperaConfirmWindow confirmWindow = new OperaConfirmWindow("出金金额：", money) { Owner = Window.GetWindow(this) };
                                        confirmWindow.onConfirmEventHandler += (a, b) => { isConfirm = true; };
                                        confirmWindow.ShowDialog();
                                        if (!isConfirm)
                                        {
                                            return;
                                        }

                                        // In_or_out 1 marks a withdrawal. The account name and
                                        // number come from the stored user info, and only the bank
                                        // comes from the form.
                                        JsonData jd = new JsonData();
                                        jd["In_or_out"] = (JsonData)1;
                                        // Scaled the same way as deposits: "5.5" becomes 5500.
                                        jd["Amount"] = (JsonData)Convert.ToInt64(double.Parse(money) * 1000);
                                        jd["Trader"] = (JsonData)AppDataCenter.SharedInstance.TraderId;
                                        jd["Apply_from"] = (JsonData)0;
                                        jd["Nickpwd"] = (JsonData)INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16(outNickpwd));
                                        jd["Account_name"] = (JsonData)AppDataCenter.SharedInstance.userInfo.Account_name;
                                        jd["Account_no"] = (JsonData)AppDataCenter.SharedInstance.userInfo.Bank_no;
                                        jd["Bank_name"] = (JsonData)Out_bank2.SelectedValue.ToString();
                                        string data = jd.ToJson();

                                        byte[] send = System.Text.Encoding.UTF8.GetBytes(data);
                                        byte[] bodyByte = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(send, IPRCommunication.BULL_INOUTMONEY_APPLY, "TC");
                                        // Uses this page's own busy overlay through the IPRUtil
                                        // helpers, and both handlers below release it.
                                        IPRUtil.RequestWaitLoading(busyCtrl,"正在交易...");
                                        HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_OUT_MONEY_URL, System.Text.Encoding.Default.GetString(bodyByte));
                                        // As with deposit, this subscribes to the shared manager's
                                        // events, adding a new pair on each submit.
                                        HttpManager.getHttpManager().OnSuccess += (ioRetMsg, ioDataBytes) =>
                                        {
                                            IPRUtil.HandlerResultWaitLoading(busyCtrl);
                                            String jsonString = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(ioDataBytes));
                                            // On success this shows SuccMsg, reloads the balance
                                            // and reloads today's records. Replies that fail the
                                            // check show nothing.
                                            if (IPRUtil.IsJsonStringSuccess(jsonString))
                                            {
                                                JsonData result = JsonMapper.ToObject(jsonString);
                                                if (jsonString.Contains("SuccMsg"))
                                                    IPRApp.SharedInstance.ShowAlert(String.Format("{0}", result["SuccMsg"]));
                                                CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId, null);
                                                this.Inout_Type_Click(Today_Inout, null);
                                            }
                                        };
                                        HttpManager.getHttpManager().OnFailed += (ioFailedResultms) =>
                                        {
                                            IPRUtil.HandlerResultWaitLoading(busyCtrl);
                                        };
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects the first text change if it leaves the box unparseable as a double, then cuts
        /// the text to 20 characters. Only the first change in the event is checked.
        /// </summary>
        private void Req_money_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null && sender is TextBox)
            {
                int maxLength = 20;

                TextBox textBox = sender as TextBox;
                // Copies the change list into an array so the first change's offset and added
                // length can be read.
                TextChange[] con = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(con, 0);
                int startPosition = con[0].Offset;

                // Only insertions are checked. For "12" with "a" typed at offset 2, "12a" fails to
                // parse, so the "a" is removed and the caret goes back to offset 2.
                if (con[0].AddedLength > 0)
                {
                    Double result = 0;
                    if (!Double.TryParse(textBox.Text, out result))
                    {
                        textBox.Text = textBox.Text.Remove(startPosition, con[0].AddedLength);
                        textBox.Select(startPosition, 0);
                    }
                }

                // Longer text, such as a paste, is cut to 20 characters with the caret at the end.
                if (textBox.Text.Length > maxLength)
                {
                    textBox.Text = textBox.Text.Substring(0, maxLength);
                    textBox.SelectionStart = textBox.Text.Length;
                }
            }
        }

        /// <summary>
        /// Sets Handled to false for digit and decimal-point keys from the number pad or the top
        /// row, refuses a second point, and marks every other key handled.
        /// </summary>
        private void Money_textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender != null && sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                // Number-pad digits and the pad's decimal key are allowed, and a second point is
                // refused when the text already has one.
                if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
                {
                    if (textBox.Text.Contains(".") && e.Key == Key.Decimal)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else if (((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod) && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    // Top-row digits and the period key count only when the modifier state is not
                    // exactly Shift, so Shift+8 for "*" is blocked. A second period is refused
                    // here as well.
                    if (textBox.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    // Any other key, including letters and symbols, is marked handled.
                    e.Handled = true;
                }
            }
        }
    }
}
