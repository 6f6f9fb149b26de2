/*
 * Code-behind for a demo-account registration window that works in three stages. A phone number
 * gets an SMS code, with a 60-second resend lock. The code is then checked with the server, and a
 * trade account is registered on a background worker that blocks until DidRegisterSuccess delivers
 * its id, user name and password. Finally the account is posted to the HTTP server, and the window
 * switches from the step grid to the success grid. The busy overlay is raised at the start of each
 * network step and cleared on every exit path.
 */
using System.Windows;
using System.Windows.Controls;
using TradeClient.Utils;
using TradeClient.Controllers;
using TradeClient.UserInterface.CustomViews;
using LitJson;
using TradeClient.Model;
using PELVONOR;
using TradeClient.NetWork;
using PELVONOR.Utils;
using System.Text;
using System.ComponentModel;
using System.Threading;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// IPRSimulationRegWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPRSimulationRegWindow : CBHeaderWindow
    {

        public IPRSimulationRegWindow()
        {
            InitializeComponent();
            IPRApp.SharedInstance.OwnerWindow = this;
            // The grids are reset on Loaded, after the XAML elements exist, so the window always
            // opens on the input step with no busy overlay.
            this.Loaded += (s, args) => { InitGridVisibility(); };
        }

        private void InitGridVisibility()
        {
            CancelButton.Visibility = Visibility.Hidden;
            SuccessGrid.Visibility = Visibility.Hidden;
            StepGrid.Visibility = Visibility.Visible;
            busyCtrl.IsBusy = false;
        }

        private void GetMessageVerfiyCodeButtonClick(object sender, RoutedEventArgs e)
        {
            string phoneNumber = ValidatePhoneNumber.Text.Trim();
            if (ValidatorHelper.IsMobilePhoneCN(phoneNumber))
            {
                busyCtrl.IsBusy = true;
                // The reply is decompressed and parsed as a JSON body. An empty body or the
                // literal text "null" counts as failure and shows retMsg. Otherwise SuccMsg is
                // checked before ErrMsg in the raw text, and only SuccMsg starts the resend
                // countdown.
                CoreLoginControl.SharedLoginControl.SendPhoneVerifyCode(phoneNumber, (retMsg, dataBytes) => {

                    dataBytes = IPRUtil.Decompress(dataBytes);
                    string bodyJson = IPRUtil.ParseBodyJsonString(dataBytes);
                    if (PELVONORUtil.IsStringValueNull(bodyJson) || bodyJson == "null")
                    {
                        IPRApp.SharedInstance.ShowAlert("获取验证码失败:[" + retMsg + "]");
                        busyCtrl.IsBusy = false;
                    }
                    else
                    {
                        JsonData jsonData = JsonMapper.ToObject(bodyJson);
                        if (bodyJson.Contains("SuccMsg"))
                        {
                            BeginCountDown();
                            IPRApp.SharedInstance.ShowAlert(string.Format("{0}", jsonData["SuccMsg"]));
                            busyCtrl.IsBusy = false;
                        }
                        else if (bodyJson.Contains("ErrMsg"))
                        {
                            IPRApp.SharedInstance.ShowAlert(string.Format("{0}", jsonData["ErrMsg"]));
                            busyCtrl.IsBusy = false;
                        }
                        CCLog.Info(retMsg + " " + bodyJson);
                    }

                }, (failMsg) => {
                    // The failure callback is marshalled to the UI thread before it touches the
                    // alert and the busy control.
                    IPRUtil.DoActionInUIThread(() => {
                        IPRApp.SharedInstance.ShowAlert("获取验证码失败:[" + failMsg + "]");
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
        /// Seconds left before a new code may be requested; it is only read and written by
        /// BeginCountDown.
        /// </summary>
        private int secondTick = 0;
        /// <summary>
        /// Disables the request button and counts down on a BackgroundWorker. With secondTick at
        /// 60, the label shows 60, 59 … 1, one step per second, and the loop exits when the value
        /// reaches 0. RunWorkerCompleted then re-enables the button and clears the label.
        /// </summary>
        private void BeginCountDown()
        {
            secondTick = 60;
            this.GetMessageVerfiyCodeButton.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (wsender, we) =>
            {
                do {
                    // Label updates are posted to the UI thread because DoWork runs on a pool
                    // thread.
                    IPRUtil.DoActionInUIThread(() => {
                        this.waitTickText.Content = string.Format("还有{0}s可以再次获取验证码", secondTick);
                    });
                    
                    secondTick --;
                    Thread.Sleep(1000);
                } while(secondTick > 0);
            };
            worker.RunWorkerCompleted += (wsender, we) =>
            {
                this.GetMessageVerfiyCodeButton.IsEnabled = true;
                this.waitTickText.Content = null;
            };
            worker.RunWorkerAsync();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // One button has two roles: it submits the code until the result grid is visible, then
            // it goes back to the login window ("返回登录").
            if (OkButton.Equals(sender))
            {
                if (SuccessGrid.Visibility == Visibility.Visible)
                {
                    CBClose();
                }
                else
                {
                    CheckMessageCodeIsValited();
                }
            }
        }

        /// <summary>
        /// The busy overlay is shown first, so each validation branch must clear it again. The
        /// checks run in order: phone length exactly 11, mobile-number format, code length exactly
        /// 6, then digits only. Only input that passes all four is sent to VerifyPhoneCode.
        /// </summary>
        private void CheckMessageCodeIsValited()
        {
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "正在注册...";
            string phoneNumber = ValidatePhoneNumber.Text.Trim();
            string verifyCode = ValidateCode.Text.Trim();
            if (string.IsNullOrEmpty(phoneNumber) || phoneNumber.Length != 11)
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("请检查手机号长度");
                
            }
            else if (!ValidatorHelper.IsMobilePhoneCN(phoneNumber))
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("手机号格式错误");
                
            }
            else if (string.IsNullOrEmpty(verifyCode) || verifyCode.Length != 6)
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("请检查校验码长度");
            }
            else if (!ValidatorHelper.IsNumeric(verifyCode))
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlert("验证码格式错误");
            }
            else
            {
                CoreLoginControl.SharedLoginControl.VerifyPhoneCode(phoneNumber, verifyCode, (retMsg, dataBytes) =>
                {
                    dataBytes = IPRUtil.Decompress(dataBytes);
                    string bodyJson = IPRUtil.ParseBodyJsonString(dataBytes);
                    // An empty or "null" body is treated as a failed check. A body containing
                    // SuccMsg moves on to trade registration and leaves the overlay up for that
                    // step.
                    if (PELVONORUtil.IsStringValueNull(bodyJson) || bodyJson == "null")
                    {
                        IPRApp.SharedInstance.ShowAlert("验证码校验失败:[" + retMsg + "]");
                        busyCtrl.IsBusy = false;
                    }
                    else
                    {
                        CCLog.Info(retMsg + " " + bodyJson);
                        JsonData jsonData = JsonMapper.ToObject(bodyJson);
                        if (bodyJson.Contains("SuccMsg"))
                        {
                            RegisterToTraderServer();
                        }
                        else
                        {
                            if (bodyJson.Contains("ErrMsg"))
                            {
                                IPRApp.SharedInstance.ShowAlert(string.Format("{0}", jsonData["ErrMsg"]));
                            }
                            busyCtrl.IsBusy = false;
                        }
                    }
                }, (failMsg) =>
                {
                    IPRUtil.DoActionInUIThread(() => { 
                        IPRApp.SharedInstance.ShowAlert("获取验证码失败:[" + failMsg + "]"); 
                        busyCtrl.IsBusy = false; });
                });
            }
        }
        
        /// <summary>
        /// Set before CoreSimulateRegister starts; the worker loop spins until DidRegisterSuccess
        /// clears it.
        /// </summary>
        private bool isWait = false;
        /// <summary>
        /// Runs the blocking trade-server registration off the UI thread. The worker polls isWait
        /// every 10 ms and closes the trade connection only after the callback arrives.
        /// RegisterToTraderServer counts as successful only if DidRegisterSuccess stored a non-zero
        /// id and non-null user and password. Otherwise the window returns to the input step and
        /// reports failure.
        /// </summary>
        private void RegisterToTraderServer()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (wsender, we) =>
            {
                isWait = true;
                CoreLoginControl.SharedLoginControl.CoreSimulateRegister(this);
                while (isWait) { Thread.Sleep(10); }
                // The trade connection of the demo registration is closed; the next login connects again.
                CoreLoginControl.SharedLoginControl.CloseTraderConnect();
            };
            worker.RunWorkerCompleted += (wsender, we) =>
            {
                if (traderId != 0 && user != null && passwd != null)
                {
                    RegAccountToHttpServer();
                }
                else
                {
                    busyCtrl.IsBusy = false;
                    InitGridVisibility();
                    IPRApp.SharedInstance.ShowAlert("模拟注册交易账号失败");
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Account data filled by DidRegisterSuccess and shown by UpdateForRegisterSuccess; 0 and
        /// null mean no account was received.
        /// </summary>
        private uint traderId = 0;
        private string user = null;
        private string passwd = null;

        #region 传入的是文本，转成bytes,就可以

        /// <summary>
        /// Builds the registration record from the trade account. The uint trader id is cast to int
        /// and also used as the true name, and the remaining fields get fixed defaults. The record
        /// is serialized with the user name, prefixed with the CUSTOM_ADD request type, and sent to
        /// HTTP_SERVER_URL as a UTF-8 string.
        /// </summary>
        private void RegAccountToHttpServer()
        {
            RegisterSender regModel = new RegisterSender();

            regModel.Reg_usercode = (int)traderId;
            regModel.Reg_passwd = passwd;
            regModel.Reg_confirm_passwd = passwd;
            regModel.Reg_true_name = traderId.ToString();
            regModel.Reg_phone = this.ValidatePhoneNumber.Text.Trim();
            regModel.Reg_email = "";
            regModel.Reg_firmId = 1;
            regModel.Reg_gender = 0;
            regModel.Reg_id_type = 1;
            regModel.Reg_id_no = "";
            regModel.Reg_bank = "";
            regModel.Reg_account = "";
            regModel.Reg_open = "";
            regModel.Reg_address = "暂无";
            regModel.Reg_qq = "0";
            regModel.Reg_msn = "";
            regModel.Reg_broker = 0;
            regModel.Reg_agent = "0";
            regModel.Reg_postCode = "0";
            regModel.Sys_type = 1;

            PELVONORLog.Info("注册信息：" + regModel.Description());

			byte[] jsonBytes = regModel.ToJsonBytes(user);

            PELVONORLog.Info("Json字节数：" + jsonBytes.Length);
            byte type = IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CUSTOM_ADD;
            byte[] bodyData = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(jsonBytes,type, "");
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, Encoding.UTF8.GetString(bodyData));
            // Both the success and failure handlers end in UpdateForRegisterSuccess, so the new
            // trade account is shown whatever the HTTP result is.
            HttpManager.getHttpManager().OnSuccess += (retMsg, dataBytes) =>
            {
                dataBytes = IPRUtil.Decompress(dataBytes);
                string bodyJson = IPRUtil.ParseBodyJsonString(dataBytes);
                CCLog.Info("注册http服务端" + bodyJson);
                busyCtrl.IsBusy = false;
                UpdateForRegisterSuccess();
            };

            HttpManager.getHttpManager().OnFailed += (failMsg) =>
            {
                busyCtrl.IsBusy = false;
                UpdateForRegisterSuccess();
            };
        }
        #endregion Register

        /// <summary>
        /// Switches OkButton to its "return to login" role and reveals the success grid with the
        /// trader id, user name and password.
        /// </summary>
        internal void UpdateForRegisterSuccess()
        {
            OkButton.Title = "返回登录";
            CancelButton.Visibility = Visibility.Visible;
            SuccessGrid.Visibility = Visibility.Visible;
            StepGrid.Visibility = Visibility.Hidden;
            traderIdLabel.Content = traderId;
            userNameLabel.Content = this.user;
            passwordLabel.Content = this.passwd;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            CBClose();
        }
        /// <summary>
        /// Every close through CBClose, whether from Cancel or from OkButton after success, opens a
        /// new login window before this one closes.
        /// </summary>
        protected override void CBClose()
        {
            new IPRLoginWindow().Show();
            base.CBClose();
        }
        /// <summary>
        /// Stores the registered account and then clears isWait. The flag is cleared last so the
        /// waiting worker sees the stored values once it leaves its loop.
        /// </summary>
        internal void DidRegisterSuccess(uint m_nTrader, string user, string pw)
        {
            traderId = m_nTrader;
            this.user = user;
            this.passwd = pw;
            isWait = false;
        }
    }
}
