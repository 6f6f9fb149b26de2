/*
 * Drives a registration window. On load it fills the ID-type and bank-account-type combo boxes,
 * then chains two HTTP requests: the firm list first, and the bank list only after the firm list
 * succeeds. Each request builds a JSON body, wraps it with
 * IPRUtil.BuildBodyAndAddPrefixWithDataAndType and a REQUEST_CODE, and posts it through the shared
 * HttpManager. Its OnSuccess handler decompresses and parses the reply before checking
 * IsJsonStringSuccess. Registering runs CheckUserTypeInfo, copies the form into the RegisterSender
 * that is also the DataContext, posts it, and returns to the login window on success. Requesting
 * an SMS code starts a 60-second countdown that disables the request button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PELVONOR;
using TradeClient.NetWork;
using PELVONOR.Utils;
using PELVONOR.UI;
using TradeClient.Controllers;
using TradeClient.Utils;
using TradeClient.Model;
using LitJson;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel;
using TradeClient.UserInterface.CustomViews;
using System.Text;


namespace TradeClient.UserInterface
{
    /// <summary>
    /// RegisterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPRRegisterWindow : Window
    {
        /// <summary>
        /// Seconds left in the SMS countdown. BeginCountDown sets it to 60, the worker thread
        /// decrements it, and the UI-thread label update reads it.
        /// </summary>
        private int           secondTick             = 0; 
        /// <summary>
        /// Holds the registration fields. The constructor assigns it to DataContext, so the XAML
        /// bindings and RegHttpServer share this one instance.
        /// </summary>
        private RegisterSender    _regBindingData    = new RegisterRealSender();
        private RegisterSender    RegBindingData
        {
            get
            {
                return _regBindingData;
            }
        }

        /// <summary>
        /// Firms parsed from the firm-list reply. It is cleared and refilled on each successful
        /// reply, alongside the items added to FirmerCombox.
        /// </summary>
        private BindingList<FirmModel> firmerList = new BindingList<FirmModel>();

        public IPRRegisterWindow()
        {
            InitializeComponent();
            IPRApp.SharedInstance.OwnerWindow = this;
            this.DataContext = RegBindingData;
        }

        private void RealityRegisterWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Pressing the left mouse button anywhere on the window drags it.
            this.MouseLeftButtonDown += (a, b) => {                
                DragMove();
            };

            // Only ID types whose code in IPRConfig.ID_TYPE equals 10 are offered. ID_TYPE_NAME is
            // read with the same index, so the two arrays must stay aligned. Index 0 is selected
            // afterwards, which relies on at least one match.
            for (int idIdx = 0; idIdx < IPRConfig.ID_TYPE.Length; ++idIdx) {

                if(IPRConfig.ID_TYPE[idIdx] == 10)
                    IdTypeCombox.Items.Add(new CustomComboBoxItem(IPRConfig.ID_TYPE_NAME[idIdx], IPRConfig.ID_TYPE[idIdx]));

            }
            IdTypeCombox.SelectedIndex = 0;

            IPRUtil.InitComboxOfConfig(Reg_BankAccountTypeCBox, IPRConfig.BANK_ACCOUNT_TYPE, IPRConfig.BANK_ACCOUNT_TYPE_NAME);

            // Starts the firm request; the bank request follows from its success handler.
            ReqFirmerInfo();
        }

        /// <summary>
        /// 请求会员信息
        /// </summary>
        private void ReqFirmerInfo()
        {
            JsonData jsData = new JsonData();
            // The request body carries only Choosed = true, and the reply is read as a JSON array
            // of firms.
            jsData["Choosed"] = true;
            String jsStr = jsData.ToJson();
            byte[] jsonB = Encoding.UTF8.GetBytes(jsStr);

            byte[] dataB = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(jsonB, (byte)REQUEST_CODE.REQUEST_CODE_GET_FIRM_LIST, "");
            // The prefixed body is turned into a string with Encoding.Default before posting,
            // whereas RegHttpServer uses UTF-8.
            var dataStr = Encoding.Default.GetString(dataB);

            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, dataStr);
            // Reply bytes are decompressed before ParseBodyJsonString extracts the JSON text. A
            // reply that fails IsJsonStringSuccess leaves the lists untouched, and no bank request
            // is made.
            HttpManager.getHttpManager().OnSuccess += (ret, data) => {
                data = IPRUtil.Decompress(data);

                // 解析 结果
                string jsString = IPRUtil.ParseBodyJsonString(data);
                if (IPRUtil.IsJsonStringSuccess(jsString))
                {
                    firmerList.Clear();
                    JsonData reqJsD = JsonMapper.ToObject(jsString);
                    foreach (var item in reqJsD)
                    {
                        // Each array element is re-serialized and mapped to FirmModel. The combo
                        // item shows Username and carries Firmid as its value, which
                        // CheckUserTypeInfo and RegHttpServer read back.
                        String encodeJson = ((JsonData)item).ToJson();
                        FirmModel firmer = JsonMapper.ToObject<FirmModel>(encodeJson);
                        firmerList.Add(firmer);
                        FirmerCombox.Items.Add(new CustomComboBoxItem(firmer.Username, firmer.Firmid));
                    }

                    // Chaining the call here means the bank list is requested only after a
                    // successful firm reply; busyCtrl is cleared in the bank handlers.
                    ReqBankInfo();
                }
                
            };
            // A failed firm request only clears the busy indicator, and the bank list is then not
            // requested from this path.
            HttpManager.getHttpManager().OnFailed += (string a) => {
                busyCtrl.IsBusy = false;
            };
        }

        /// <summary>
        /// 请求银行信息
        /// </summary>
        private void ReqBankInfo() {
            JsonData jsData = new JsonData();
            jsData["Choosed"] = true;
            String jsStr = jsData.ToJson();
            byte[] jsonB = Encoding.UTF8.GetBytes(jsStr);

            byte[] dataB = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(jsonB, (byte)REQUEST_CODE.REQUEST_CODE_GET_BANK_LIST, "");
            var dataStr = Encoding.Default.GetString(dataB);

            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, dataStr);
            HttpManager.getHttpManager().OnSuccess += (ret, data) => {
                busyCtrl.IsBusy = false;
                data = IPRUtil.Decompress(data);

                // 解析 结果
                string jsString = IPRUtil.ParseBodyJsonString(data);
                if (IPRUtil.IsJsonStringSuccess(jsString))
                {
                    // The reply must be a JSON object with a Banks array. If it is not, or Banks
                    // is missing, the bank combo keeps whatever it had.
                    JsonData reqJsD = JsonMapper.ToObject(jsString);
                    if (reqJsD.IsObject) {
                        JsonData items = reqJsD["Banks"];
                        if (items != null && items.IsArray) {
                            BindingList<CustomComboBoxItem> bankCollection = new BindingList<CustomComboBoxItem>();
                            for (int itemIdx = 0; itemIdx < items.Count; ++itemIdx) {
                                var item = items[itemIdx];
                                // Elements that are not JSON objects are skipped rather than
                                // failing the whole list.
                                if (item != null && item.IsObject) {
                                    // Each bank is shown by Bank_name and carries the raw
                                    // Bank_code JsonData as its value; RegHttpServer reads it back
                                    // through GetComboBoxSelectItemStringValue.
                                    bankCollection.Add(new CustomComboBoxItem((item["Bank_name"]).ToString(), item["Bank_code"]));
                                }
                            }
                            // Replacing ItemsSource swaps in the new collection as a whole rather
                            // than appending to existing items.
                            BankTypeCombox.ItemsSource = bankCollection;
                            BankTypeCombox.Items.Refresh();
                        }
                    }
                }

            };
            HttpManager.getHttpManager().OnFailed += (string a) => {
                busyCtrl.IsBusy = false;
            };
        }

        private void ChecUserNameButton_Click(object sender, RoutedEventArgs e)
        {
            // Sends the trimmed login name as Nickname, with the check-data request code and the
            // "search" argument. The server's SuccMsg is shown only when the reply passes
            // IsJsonStringSuccess.
            String userName = UserNameText.Text.Trim();

            if (String.IsNullOrEmpty(userName)) {
                IPRApp.SharedInstance.ShowAlert("请输入登录名!");
                return;
            }

            JsonData jsData = new JsonData();
            jsData["Nickname"] = userName;
            String jsStr = jsData.ToJson();
            byte[] jsonB = Encoding.UTF8.GetBytes(jsStr);

            byte[] dataB = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(jsonB, (byte)REQUEST_CODE.REQUEST_CODE_SERVER_UPDATE_CHECK_DATA, "search");
            var dataStr = Encoding.Default.GetString(dataB);

            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, dataStr);
            HttpManager.getHttpManager().OnSuccess += (retMsg, dataBytes) => {
                busyCtrl.IsBusy = false;
                dataBytes = IPRUtil.Decompress(dataBytes);

                // 解析 结果
                string jsString = IPRUtil.ParseBodyJsonString(dataBytes);
           
                if (IPRUtil.IsJsonStringSuccess(jsString))
                {
                    JsonData reqJsD = JsonMapper.ToObject(jsString);
                    IPRApp.SharedInstance.ShowAlert(string.Format("{0}", reqJsD["SuccMsg"]));
                    return;
                }

            };
            HttpManager.getHttpManager().OnFailed += (a) => {
                busyCtrl.IsBusy = false;
            };
            // The busy indicator is set after the request starts, and both handlers above clear
            // it.
            busyCtrl.IsBusy = true;
        }

        /// <summary>
        /// Validates the form from top to bottom and stops at the first failure, showing its alert
        /// and returning false, so the user sees one problem at a time. Example: the password
        /// "abc12" passes IsNumOrAZ but fails the length check because 5 &lt; 6.
        /// </summary>
        private bool CheckUserTypeInfo()
        {
            int firmerId = IPRUtil.GetComboBoxSelectItemIntValue(FirmerCombox);
            // A value of 0 or less is treated as no firm chosen.
            if (firmerId <= 0) {
                IPRApp.SharedInstance.ShowAlert("请首选选择所属会员!");
                return false;
            }

            String userName = UserNameText.Text.Trim();
            if (String.IsNullOrEmpty(userName)) {
                IPRApp.SharedInstance.ShowAlert("请输入登录名!");
                return false;
            }

            if (Reg_true_nameTBX.Text.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("客户名称不能为空!");
                return false;
            }
               
            if(Reg_passwd.Password.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("登录密码不能为空!");
                return false;
            }
            if(!Reg_passwd.Password.IsNumOrAZ())
            {
                IPRApp.SharedInstance.ShowAlert("登录密码只能为数字和字母!");
                return false;
            }
            // Length is measured after Trim, while the equality check against the confirmation
            // compares the untrimmed passwords.
            if (Reg_passwd.Password.Trim().Length < 6)
            {
                IPRApp.SharedInstance.ShowAlert("登录密码不能小于6位!");
                return false;
            }
            if (Reg_confirm_passwd.Password.IsStringValueNull())
            {                
                IPRApp.SharedInstance.ShowAlert("确认密码不能为空!");
                return false;
            }          
            if(!Reg_confirm_passwd.Password.Equals(Reg_passwd.Password))
            {
                IPRApp.SharedInstance.ShowAlert("登录密码和确认密码不一致!");
                return false;
            }

            if (FunReg_passwd.Password.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("资金密码不能为空!");
                return false;
            }
            if (!FunReg_passwd.Password.IsNumOrAZ())
            {
                IPRApp.SharedInstance.ShowAlert("资金密码只能为数字和字母!");
                return false;
            }
            if (FunReg_passwd.Password.Trim().Length < 6)
            {
                IPRApp.SharedInstance.ShowAlert("资金密码不能小于6位!");
                return false;
            }
            if (FunReg_confirm_passwd.Password.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("资金确认密码不能为空!");
                return false;
            }
            if (!FunReg_confirm_passwd.Password.Equals(FunReg_passwd.Password))
            {
                IPRApp.SharedInstance.ShowAlert("资金密码和资金确认密码不一致!");
                return false;
            }
            if(!Reg_emailTBX.Text.IsEmailFormat())
            {
                IPRApp.SharedInstance.ShowAlert("Email格式不正确!");
                return false;
            }

            // The QQ number and the postcode are both checked with PELVONORUtil.CheckPhoneNo.
            if (!PELVONORUtil.CheckPhoneNo(QQTBX.Text.ToString()))
            {
                IPRApp.SharedInstance.ShowAlert("QQ格式不正确!");
                return false;
            }

            if (!PELVONORUtil.CheckPhoneNo(PostCodeTB.Text.ToString()))
            {
                IPRApp.SharedInstance.ShowAlert("邮政编码格式不正确!");
                return false;
            }

            if (Reg_IdTBX.Text.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("证件号码不能为空!");
                return false;
            }

            // Each bank combo needs both a selected value and non-blank display text.
            if (Reg_BankAccountTypeCBox.SelectedValue == null || String.IsNullOrEmpty(Reg_BankAccountTypeCBox.Text.Trim()))
            {
                IPRApp.SharedInstance.ShowAlert("请选择您的银行账户类型!");
                return false;
            }

            if (BankTypeCombox.SelectedValue == null || String.IsNullOrEmpty(BankTypeCombox.Text.Trim()))
            {
                IPRApp.SharedInstance.ShowAlert("银行名称不能为空!");
                return false;
            }
            if (String.IsNullOrEmpty(Reg_OpenNameTBX.Text.Trim())) {
                IPRApp.SharedInstance.ShowAlert("银行账户客户名称不能为空!");
                return false;
            }
            if (Reg_AccountTBX.Text.Trim().IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("银行账号不能为空!");
                return false;
            }
            if (Reg_OpenTBX.Text.IsStringValueNull())
            {
                IPRApp.SharedInstance.ShowAlert("开户行不能为空!");
                return false;
            }
               
               
            String phoneNo = Reg_phoneTBX.Text.Trim();
            String msgVerifyCode = Reg_verify_codeTBX.Text.Trim();
            // The phone number must be exactly 11 characters before the pattern check. For
            // example, a 10-digit number stops here and never reaches IsMobilePhoneCN.
            if (string.IsNullOrEmpty(phoneNo) || phoneNo.Length != 11) // 手机长度的验证
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("请检查手机号长度");
                return false;
            }

            if (!ValidatorHelper.IsMobilePhoneCN(phoneNo)) // 手机的规则验证
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("手机号格式错误");
                return false;
            }

            // The SMS code must be exactly 6 characters and numeric. For example, "12a456" passes
            // the length check but fails IsNumeric.
            if (string.IsNullOrEmpty(msgVerifyCode) || msgVerifyCode.Length != 6) // 验证码的长度验证
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("请检查验证码长度");
                return false;
            }

            if (!ValidatorHelper.IsNumeric(msgVerifyCode)) // 验证码的类型验证
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("验证码格式错误");
                return false;
            }
             
            return true;
        }

        /// <summary>
        /// Registration is sent only when every field check passes.
        /// </summary>
        private void button_Reg_Click(object sender, RoutedEventArgs e)
        {

            if (!CheckUserTypeInfo()) {
                return;
            }

            RegHttpServer();
        }

        private void RegHttpServer(){

            // Fields that are not on the form get fixed values: usercode, broker and Sys_type are
            // 0, agent is "0", and msn is empty.
            RegBindingData.Reg_usercode = 0;
            RegBindingData.Reg_passwd = Reg_passwd.Password;
            RegBindingData.FunReg_passwd = FunReg_passwd.Password;                 
            RegBindingData.Reg_confirm_passwd = Reg_confirm_passwd.Password;
            RegBindingData.Reg_true_name = Reg_true_nameTBX.Text.ToString().Trim();
            RegBindingData.Reg_phone = Reg_phoneTBX.Text.ToString().Trim();
            RegBindingData.Reg_email = Reg_emailTBX.Text.ToString().Trim();
            RegBindingData.Reg_firmId = IPRUtil.GetComboBoxSelectItemIntValue(FirmerCombox);
            // Gender is 0 when the male radio button is checked and 1 otherwise, including when
            // neither button is checked.
            RegBindingData.Reg_gender = Reg_genderMan.IsChecked == true ? 0 : 1;
            RegBindingData.Reg_id_type = IPRUtil.GetComboBoxSelectItemIntValue(IdTypeCombox);
            RegBindingData.Reg_id_no = Reg_IdTBX.Text.ToString().Trim();
            RegBindingData.Reg_bank = IPRUtil.GetComboBoxSelectItemStringValue(BankTypeCombox);
            RegBindingData.Reg_account = Reg_AccountTBX.Text.ToString().Trim();
            RegBindingData.Reg_open = Reg_OpenTBX.Text;
            RegBindingData.Reg_BankAccountName = Reg_OpenNameTBX.Text.Trim();
            RegBindingData.Reg_BankAccountType = IPRUtil.GetComboBoxSelectItemIntValue(Reg_BankAccountTypeCBox);
            RegBindingData.Reg_address = AddressTB.Text;
            RegBindingData.Reg_qq = QQTBX.Text;
            RegBindingData.Reg_msn = "";
            RegBindingData.Reg_broker = 0;
            RegBindingData.Reg_agent = "0";
            RegBindingData.Sys_type = 0;
            RegBindingData.Reg_postCode = PostCodeTB.Text.ToString();
            RegBindingData.Reg_verify_code = Reg_verify_codeTBX.Text.Trim();
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "正在注册...";

            PELVONORLog.Info("注册信息：" + RegBindingData.Description());

            // The login name is passed to the serializer separately instead of being stored on
            // RegBindingData.
            byte[] regData = RegBindingData.ToJsonBytes(UserNameText.Text.Trim());
            PELVONORLog.Info("Json字符长度：" + regData.Length);

            byte type = (byte)REQUEST_CODE.REQUEST_CODE_REGISTER_NEW;
            byte[] dataB = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(regData, type, "");
            // This request turns the prefixed body into a string with UTF-8, unlike the lookups
            // above, which use Encoding.Default.
            var dataStr = Encoding.UTF8.GetString(dataB);

            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, dataStr);
            HttpManager.getHttpManager().OnSuccess += (retMsg,dataBytes) => {

                dataBytes = IPRUtil.Decompress(dataBytes);
                busyCtrl.IsBusy = false;
                // 解析 结果
                string jsString = IPRUtil.ParseBodyJsonString(dataBytes);

                // On success the server's SuccMsg is shown and the window returns to login through
                // button_Back_Click, which ignores its null arguments.
                if (IPRUtil.IsJsonStringSuccess(jsString))
                {
                    JsonData reqJsD = JsonMapper.ToObject(jsString);
                    IPRApp.SharedInstance.ShowAlert(string.Format("{0}", reqJsD["SuccMsg"]));
                    button_Back_Click(null, null);
                }

            };

            // On failure the busy indicator is cleared and the failure message is appended to the
            // alert.
            HttpManager.getHttpManager().OnFailed += (failMsg) => {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("注册失败，" + failMsg);
            };

        }

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetMessageVerfiyCodeButtonClick(object sender, RoutedEventArgs e)
        {
            String mobile = this.Reg_phoneTBX.Text.Trim();
            // The number is checked with the same IsMobilePhoneCN rule used at submit time.
            // Invalid input shows an alert and sends nothing.
            if (ValidatorHelper.IsMobilePhoneCN(mobile))
            {
                busyCtrl.IsBusy = true;
                CoreLoginControl.SharedLoginControl.SendPhoneVerifyCode(mobile, (retMsg, dataBytes) =>
                {
                    busyCtrl.IsBusy = false;
                    dataBytes = IPRUtil.Decompress(dataBytes);
                    // The countdown starts as soon as a reply reaches this callback, before the
                    // JSON success check. A reply that fails IsJsonStringSuccess therefore also
                    // disables the button for 60 seconds.
                    this.BeginCountDown();
                    // 解析 结果
                    string jsString = IPRUtil.ParseBodyJsonString(dataBytes);

                    if (IPRUtil.IsJsonStringSuccess(jsString))
                    {
                        JsonData reqJsD = JsonMapper.ToObject(jsString);
                        IPRApp.SharedInstance.ShowAlert(string.Format("{0}", reqJsD["SuccMsg"]));
                    }
                }, (failMsg) =>
                {
                    // The failure callback marshals to the UI thread before touching the alert and
                    // busyCtrl.
                    IPRUtil.DoActionInUIThread(() => {
                        IPRApp.SharedInstance.ShowAlert("请求失败:[" + failMsg + "]");                        
                        busyCtrl.IsBusy = false;
                    });
                });

            }
            else
            {
                IPRApp.SharedInstance.ShowAlert("请输入正确的手机号");
                
            }
        }
        
        /// <summary>
        /// 验证码的 获取的  倒计时
        /// </summary>
        private void BeginCountDown()
        {
            // Trace: 60 is shown, the counter drops to 59, then the thread sleeps one second. The
            // last pass shows 1 and leaves 0, so 60 labels appear over about 60 seconds.
            this.secondTick = 60;
            this.GetMessageVerfiyCodeButton.IsEnabled = false;
            BackgroundWorker bkWorker;
            bkWorker = new BackgroundWorker();
            // DoWork runs on a thread-pool thread, so label updates go through DoActionInUIThread
            // while the counter itself is changed on this thread.
            bkWorker.DoWork +=
              new DoWorkEventHandler((wsender, we) =>
              {
                  do
                  {
                      IPRUtil.DoActionInUIThread(() =>
                      {
                          this.waitTickText.Content = string.Format("还有{0}s可以再次获取验证码", this.secondTick);
                      });
                      this.secondTick--;
                      Thread.Sleep(1000);
                  } while (this.secondTick > 0);
              });
            // RunWorkerCompleted is raised on the UI thread that started the worker, so the button
            // and label are touched directly here.
            bkWorker.RunWorkerCompleted +=
                    (wsender, we) =>
                    {
                        this.GetMessageVerfiyCodeButton.IsEnabled = true;
                        this.waitTickText.Content = null;
                    };
            bkWorker.RunWorkerAsync();
        }

        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            // The work is marshalled to the UI thread because this method is also called from the
            // registration success handler. The new login window is shown before this one closes.
            INBUIHelper.RunOnUIThread(() => {
                new IPRLoginWindow().Show();
                this.Close();
            });
        }

        #region - 银行账户认证

        private void button_UploadCert_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button_UploadFile_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
   }
}
