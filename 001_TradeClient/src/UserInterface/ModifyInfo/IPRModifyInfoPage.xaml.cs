/*
 * Lets the signed-in trader change the login password, the fund password, or personal and bank
 * details, with one of three grids shown at a time. On load it first makes sure the shared
 * supported-bank list is filled, fetching it through the main window if it is empty. It then makes
 * sure the shared user record exists, fetching it over HTTP if it is null, and only then fills the
 * form from that record. Password changes are checked locally and sent through a DBServiceControl
 * request, with the submit button's Tag choosing the kind. Info changes are checked, written into
 * a deep copy of the stored record and posted over HTTP, and a success reply replaces the shared
 * record and refreshes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using LitJson;
using PELVONOR.Utils;
using TradeClient.NetWork;
using TradeClient.Utils;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.Controllers;

namespace TradeClient.UserInterface.ModifyInfo
{
    /// <summary>
    /// IPRModifyInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class IPRModifyInfoPage : Page
    {
        /// <summary>
        /// Set by CheckTradePwdInput as a side effect of checking. Submit_Click reads it to build
        /// the request, and on success it becomes the cached login password.
        /// </summary>
        private String newTradePassword = null;
        /// <summary>
        /// Set by CheckFunPwdInput and used only in the request body; unlike the login password it
        /// is never cached after success.
        /// </summary>
        private String newFunPassword = null;

        public IPRModifyInfoPage()
        {
            InitializeComponent();
            // Simulates a click from Modify_pwd with no event args, so the page opens on the
            // login-password grid with that button marked.
            Modify_btn_Click(this.Modify_pwd, null);
        }

        /// <summary>
        /// 修改登录密码、修改资金密码及修改个人信息按钮点击
        /// </summary>
        private void Modify_btn_Click(object sender, RoutedEventArgs e)
        {
            // Every grid is hidden and every mark cleared first, so only the grid chosen below
            // ends up visible.
            PwdGrid.Visibility = System.Windows.Visibility.Hidden;
            InfoGrid.Visibility = System.Windows.Visibility.Hidden;
            FunPwdGrid.Visibility = System.Windows.Visibility.Hidden;
            Modify_pwd.Marked = false;
            Modify_info.Marked = false;
            Modify_Funpwd.Marked = false;

            // Any sender other than Modify_pwd or Modify_Funpwd, including Modify_info, falls
            // through to the info grid.
            if (Modify_pwd.Equals(sender))
                PwdGrid.Visibility = System.Windows.Visibility.Visible;
            else if (Modify_Funpwd.Equals(sender))
                FunPwdGrid.Visibility = System.Windows.Visibility.Visible;
            else
                InfoGrid.Visibility = System.Windows.Visibility.Visible;

            // Only a CBMarkButton sender gets marked; any other sender would show a grid with no
            // button marked.
            if (sender is CustomViews.CBMarkButton)
                ((CustomViews.CBMarkButton)sender).Marked = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the load chain: bank list, then user record, then form fill.
            CheckIsHaveBankListInfoAndUpdate();
        }

        /// <summary>
        /// 查看是否有支持银行列表信息，没有则通过HTTP获取信息更新UI，
        /// 有则查看是否有用户信息
        /// 并最后调用更新UI函数
        /// </summary>
        private void CheckIsHaveBankListInfoAndUpdate()
        {
            var bankList = AppDataCenter.SharedInstance.SupportBanks;

            // A null list and an empty list both count as missing. The success and failure
            // callbacks both go on to SelectUserInfo, so the form is still filled when the bank
            // list cannot be loaded; UpdateWithUserInfo then leaves the bank combo box empty.
            if (bankList == null || bankList.Count < 1)
            {
                IPRMainWindow.SharedInstance.SelectSupportBank((result, temp) =>
                {
                    SelectUserInfo();
                }, (a) =>
                {
                    SelectUserInfo();
                });
            }
            else
            {
                SelectUserInfo();
            }
        }

        private void SelectUserInfo()
        {
            UserInfo userinfo = AppDataCenter.SharedInstance.userInfo;

            if (userinfo == null)
            {
                // The body is JSON holding only the trader id. It is UTF-8 encoded, wrapped by
                // IPRUtil with the user-info message type and the "TC" prefix, and sent as a
                // string decoded with Encoding.Default.
                JsonData jsonData = new JsonData();
                jsonData["Traderid"] = AppDataCenter.SharedInstance.TraderId;
                var body = Encoding.UTF8.GetBytes(jsonData.ToJson());
                var b = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(body, IPRCommunication.IPR_HTTP_USERINFO, "TC");

                HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, Encoding.Default.GetString(b));
                // On success the reply is decompressed and its body JSON extracted. Only a success
                // status replaces the cached user record and refills the form; any other reply
                // leaves the form as it is.
                HttpManager.getHttpManager().OnSuccess += (result, temp) =>
                {
                    temp = IPRUtil.Decompress(temp);
                    String jsonStr = IPRUtil.ParseBodyJsonString(temp);
                    if (IPRUtil.IsJsonStringSuccess(jsonStr))
                    {
                        AppDataCenter.SharedInstance.userInfo = IPRUtil.JsonToObject<UserInfo>(jsonStr, typeof(UserInfo));
                        UpdateWithUserInfo();
                    }
                };
                HttpManager.getHttpManager().OnFailed += (a) =>
                {
                    // The form is refreshed before the alert; while the shared record is still
                    // null, this clears every field.
                    UpdateWithUserInfo();
                    IPRApp.SharedInstance.ShowAlert("网络错误，请检查网络");
                };
            }
            else
            {
                UpdateWithUserInfo();
            }
        }

        /// <summary>
        /// 根据userinfo更新UI上银行列表的显示选中、各项信息的Text显示
        /// </summary>
        private void UpdateWithUserInfo()
        {
            // Reads the shared record rather than taking a parameter, so it shows whatever the
            // latest successful reply stored.
            UserInfo userinfo = AppDataCenter.SharedInstance.userInfo;
            if (userinfo != null)
            {
                BindingList<CustomComboBoxItem> bankList =
                    AppDataCenter.SharedInstance.SupportBanks;
                CustomComboBoxItem selectedBankItem = null;
                if (bankList != null)
                {
                    // Compares each item's Value with the user's Bank_name after trimming both,
                    // case-sensitively, and stops at the first match. For example, a Value of "ABC
                    // " matches a Bank_name of "ABC".
                    foreach (CustomComboBoxItem cb in bankList)
                    {
                        if (cb.Value.ToString().Trim().Equals(userinfo.Bank_name.Trim()))
                        {
                            selectedBankItem = cb;
                            break;
                        }
                    }
                    if (selectedBankItem != null)
                    {
                        // The combo box holds only the matched bank, selected at index 0. When
                        // nothing matches or there is no list it stays empty, and
                        // ModifyInfo_button_Click then rejects the form as having no bank name.
                        InOut_bank_combobox.Items.Clear();
                        InOut_bank_combobox.Items.Add(selectedBankItem);
                        InOut_bank_combobox.SelectedIndex = 0;
                    }
                    else
                    {
                        InOut_bank_combobox.Items.Clear();
                    }
                }
                else
                {
                    InOut_bank_combobox.Items.Clear();
                }

                Bank_account_text.Text = userinfo.Bank_no;
                InOutBankAccountNameTBX.Text = userinfo.Account_name;
                Turename_text.Text = userinfo.Username;
                Open_account_text.Text = userinfo.Bank_address;
                Phone_text.Text = userinfo.Phone;
                Postcode_text.Text = userinfo.Postcode;
                Email_text.Text = userinfo.Email;
                Address_text.Text = userinfo.Address;
            }
            else
            {
                // A null record clears every field and the bank box, so nothing from an earlier
                // record is left showing.
                Bank_account_text.Text = null;
                InOutBankAccountNameTBX.Text = null;
                InOut_bank_combobox.Items.Clear();
                Turename_text.Text = null;
                Open_account_text.Text = null;
                Phone_text.Text = null;
                Postcode_text.Text = null;
                Email_text.Text = null;
                Address_text.Text = null;
            }
        }

        /// <summary>
        /// 检查登录密码修改的输入是否正确
        /// </summary>
        /// <returns>正确返回true，否则返回false</returns>
        private Boolean CheckTradePwdInput()
        {
            // All three inputs are trimmed, so leading and trailing spaces never count as part of
            // a password. The new value is stored in the field before any check so Submit_Click
            // can reuse it.
            String Old = Old_password.Password.Trim();
            newTradePassword = New_password.Password.Trim();
            String Confirm = Confirm_password.Password.Trim();

            // Checks run in order and stop at the first failure with a single alert: empty old,
            // empty new, empty confirm, new and confirm not equal, then old not equal to the
            // cached login password.
            if (String.IsNullOrEmpty(Old))
            {
                IPRApp.SharedInstance.ShowAlert("旧登录密码不能为空！");
                return false;
            }
            if (String.IsNullOrEmpty(newTradePassword))
            {
                IPRApp.SharedInstance.ShowAlert("新登录密码不能为空！");
                return false;
            }
            if (String.IsNullOrEmpty(Confirm))
            {
                IPRApp.SharedInstance.ShowAlert("确认登录密码不能为空！");
                return false;
            }
            if (!newTradePassword.Equals(Confirm))
            {
                IPRApp.SharedInstance.ShowAlert("新登录密码和确认登录密码不一致！");
                return false;
            }
            // Exact, case-sensitive comparison with the password held in AppDataCenter, which
            // Submit_Click updates after a successful change.
            if (!Old.Equals(AppDataCenter.SharedInstance.PassWord))
            {
                IPRApp.SharedInstance.ShowAlert("旧登录密码输入错误！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查资金密码修改的输入是否正确
        /// </summary>
        /// <returns>正确返回true，否则返回false</returns>
        private Boolean CheckFunPwdInput()
        {
            // Same trimming and order as the login-password check, but the old fund password is
            // only checked for emptiness, never compared locally.
            String FunOld = FunOld_password.Password.Trim();
            newFunPassword = FunNew_password.Password.Trim();
            String FunConfirm = FunConfirm_password.Password.Trim();

            if (String.IsNullOrEmpty(FunOld))
            {
                IPRApp.SharedInstance.ShowAlert("旧资金密码不能为空！");
                return false;
            }
            if (String.IsNullOrEmpty(newFunPassword))
            {
                IPRApp.SharedInstance.ShowAlert("新资金密码不能为空！");
                return false;
            }
            if (String.IsNullOrEmpty(FunConfirm))
            {
                IPRApp.SharedInstance.ShowAlert("确认资金密码不能为空！");
                return false;
            }
            if (!newFunPassword.Equals(FunConfirm))
            {
                IPRApp.SharedInstance.ShowAlert("新资金密码和确认资金密码不一致！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 提交按钮点击，检查输入，成功则发送修改密码请求
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is Button)
            {
                // The Tag must parse as an integer: 1 means login password and 2 means fund
                // password. Any other integer leaves isCheck false, so nothing is sent, and a
                // non-numeric Tag makes int.Parse throw.
                int ModifyPwdType = int.Parse((sender as Button).Tag.ToString());
                bool isCheck = false;
                if (ModifyPwdType == 1)
                    isCheck = CheckTradePwdInput();
                else if (ModifyPwdType == 2)
                    isCheck = CheckFunPwdInput();

                if (isCheck)
                {
                    String nickname = AppDataCenter.SharedInstance.UserName;
                    Int64 traderId = AppDataCenter.SharedInstance.TraderId;

                    // Each submit creates its own DBServiceControl, and the result handler is set
                    // before the request is issued. A success status updates the cached password
                    // only for a login-password change and then shows the server's SuccMsg; a
                    // failed status shows nothing from here.
                    DBServiceControl mDSC = new DBServiceControl();
                    mDSC.ResultModifyPWDHandler = (jsonString) =>
                    {
                        ResultStatus rs = IPRUtil.JsonToObject<ResultStatus>(jsonString, new ResultStatus());
                        if (IPRUtil.IsResultStatusSuccess(rs))
                        {
                            if (ModifyPwdType == 1)
                                AppDataCenter.SharedInstance.PassWord = newTradePassword;
                            IPRApp.SharedInstance.ShowAlert(rs.SuccMsg);
                        }
                    };
                    // Optype is 0 for the login password and 1 for the fund password. The old
                    // password is read again from its box and trimmed the same way as during the
                    // check.
                    Dictionary<string, object> requestDic = new Dictionary<string, object>();
                    requestDic.Add("traderId", traderId);
                    requestDic.Add("nickname", nickname);
                    if (ModifyPwdType == 1)
                    {
                        requestDic.Add("oldpwd", Old_password.Password.Trim());
                        requestDic.Add("pwd", newTradePassword);
                        requestDic.Add("Optype", 0);
                    }
                    else if (ModifyPwdType == 2)
                    {
                        requestDic.Add("oldpwd", FunOld_password.Password.Trim());
                        requestDic.Add("pwd", newFunPassword);
                        requestDic.Add("Optype", 1);
                    }
                    mDSC.AllHttpRequest(requestDic, IPRHttpStruct.REQUESTPACKAGE_CUSTOM_RESET_PASSWD);
                }
            }
        }

        /// <summary>
        /// 用户基本信息修改点击事件。
        /// </summary>
        private void ModifyInfo_button_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first failure: bank chosen, account number,
            // account name, opening branch, phone length of exactly 11, phone format, then email
            // format. For example, the 10-digit "1381234567" fails the length check and never
            // reaches the format check.
            if (InOut_bank_combobox.SelectedValue == null)
            {
                IPRApp.SharedInstance.ShowAlert("银行名称不能为空!");
            }
            else if (IPRUtil.IsStringValueNull(Bank_account_text.Text.Trim()))
            {
                IPRApp.SharedInstance.ShowAlert("银行账号不能为空!");
            }
            else if (String.IsNullOrEmpty(InOutBankAccountNameTBX.Text.Trim()))
            {
                IPRApp.SharedInstance.ShowAlert("银行账户名称不能为空!");
            }
            else if (PELVONOR.Utils.PELVONORUtil.IsStringValueNull(Open_account_text.Text))
            {
                IPRApp.SharedInstance.ShowAlert("开户支行不能为空!");
            }
            else
            {
                String Phone = Phone_text.Text.Trim();
                if (String.IsNullOrEmpty(Phone) || Phone.Length != 11)
                {
                    IPRApp.SharedInstance.ShowAlert("请检查手机号长度");
                    return;
                }
                else if (!ValidatorHelper.IsMobilePhoneCN(Phone))
                {
                    IPRApp.SharedInstance.ShowAlert("手机号格式错误");
                    return;
                }
                else if (!PELVONOR.Utils.PELVONORUtil.IsEmailFormat(Email_text.Text))
                {
                    IPRApp.SharedInstance.ShowAlert("电子邮箱格式不正确!");
                }
                else
                {
                    // Edits go into a deep copy, so the shared record changes only when the server
                    // confirms. Fields that are not on the form, such as Bank_name and Username,
                    // keep their cached values. The bank fields are trimmed, while phone, email,
                    // address and postcode are sent as typed.
                    UserInfo oldUserinfo = AppDataCenter.SharedInstance.userInfo;
                    UserInfo newuserInfo = IPRUtil.DeepCopy<UserInfo>(oldUserinfo);
                    newuserInfo.Nickname = AppDataCenter.SharedInstance.UserName;
                    newuserInfo.Phone = Phone_text.Text;
                    newuserInfo.Account_name = InOutBankAccountNameTBX.Text.Trim();
                    newuserInfo.Bank_address = Open_account_text.Text.Trim();
                    newuserInfo.Bank_no = Bank_account_text.Text.Trim();
                    newuserInfo.Email = Email_text.Text;
                    newuserInfo.Address = Address_text.Text;
                    newuserInfo.Postcode = Postcode_text.Text;
                    newuserInfo.Traderid = AppDataCenter.SharedInstance.TraderId;

                    // Serialized with Newtonsoft, UTF-8 encoded, and wrapped with the
                    // custom-update message type and the "TC" prefix, like the user-info request.
                    String jsonString = JsonConvert.SerializeObject(newuserInfo);

                    byte[] body = Encoding.UTF8.GetBytes(jsonString);
                    var b = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(body, IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CUSTOM_UPDATE, "TC");

                    HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, Encoding.Default.GetString(b));
                    // A success reply replaces the shared record with the one the server returned,
                    // then refreshes the form and confirms.
                    HttpManager.getHttpManager().OnSuccess += (result, temp) =>
                    {
                        temp = IPRUtil.Decompress(temp);
                        String jsonStr = IPRUtil.ParseBodyJsonString(temp);
                        if (IPRUtil.IsJsonStringSuccess(jsonStr))
                        {
                            AppDataCenter.SharedInstance.userInfo = IPRUtil.JsonToObject<UserInfo>(jsonStr, typeof(UserInfo));
                            UpdateWithUserInfo();
                            IPRApp.SharedInstance.ShowAlert("修改成功");
                        }
                    };
                    HttpManager.getHttpManager().OnFailed += (a) =>
                    {
                        // The form is reloaded from the cached record, so unsaved edits on the
                        // form are replaced by the stored values before the alert.
                        UpdateWithUserInfo();
                        IPRApp.SharedInstance.ShowAlert("网络错误，请检查网络");
                    };
                }
            }
        }
    }
}
