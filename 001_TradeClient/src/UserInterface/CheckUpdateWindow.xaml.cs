/*
 * A startup splash window that checks the network and the client version, then hands off to the
 * login window. On load it records the MAC address, builds a list of twenty front-server lines,
 * and asks one randomly chosen line for per-line connection load. If that succeeds, the shared
 * line list is replaced with the reported lines and a BackgroundWorker takes over: it runs the
 * version check and animates progress. The version-check callback signals the worker through
 * _isCheckUpdateFinish, and the worker waits for that signal at step 25. If the load request
 * fails, a message is shown and the login window opens directly; isAlreadyShowDialog keeps this to
 * a single dialog.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LitJson;
using TradeClient.Controllers;
using TradeClient.NetWork;
using TradeClient.DataCenter;
using TradeClient.Utils;
using System.ComponentModel;
using System.Configuration;
using System.Threading;

#endregion

namespace TradeClient.UserInterface {
	public partial class CheckUpdateWindow : Window {
        /// <summary>
        /// Passed to IPRUtil.ShowWindow, together with the loginWindow reference, on every path
        /// that opens the login window.
        /// </summary>
        private const string IPRLoginWindowClassName = "TradeClient.UserInterface.IPRLoginWindow";

        /// <summary>
        /// Set to true by the version-check callback when no update is needed or the firm id does
        /// not match; worker_DoWork keeps sleeping at step 25 until it is true.
        /// </summary>
        private bool _isCheckUpdateFinish = false;
		/// <summary>
		/// Set on the first failure so that only one "no usable address" message is shown and the
		/// login window is opened only once.
		/// </summary>
		private bool isAlreadyShowDialog = false;
		private HttpManager httpManager = null;
		private IPRLoginWindow loginWindow = null;
		/// <summary>
		/// Keyed by line id ("srv1" to "srv20"); filled by AddFontService and read by
		/// OnRequestSuccess to recover host and ports for the ids returned by the load server.
		/// </summary>
		Dictionary<string, ServiceInfo> ServiceDic = new Dictionary<string, ServiceInfo>();

		public CheckUpdateWindow() {
			InitializeComponent();
		    httpManager = HttpManager.getHttpManager();
		    // Registers this window in the shared data center; UpdateMainAppExeIfNeeded and
		    // HandlerServerErrorException set the entry back to null.
		    AppDataCenter.SharedInstance.CheckUpdateWindow = this;
			Loaded += IPRSplashWindow_Loaded;
		}

		/// <summary>
		/// The order matters: the line list must be built before SendHttpRequest picks a random
		/// entry from it.
		/// </summary>
		private void IPRSplashWindow_Loaded(object sender, RoutedEventArgs e) {
			CheckUpdateLabel.Content = Properties.Resources.MyAppName;
			MouseLeftButtonDown += (a, b) => {
				DragMove();
			};
			Cancel.Click += (a, b) => {
				// If confirmed, Environment.Exit ends the whole process, not just this window.
				if (IPRUtil.IsConfirm("确定退出系统", "提示框")) {
					Environment.Exit(0);
				}
			};

			GetLocalOutAndMacIp();
			GetFontServiceList();
		    SendHttpRequest();
		}

		private void worker_DoWork (object sender, DoWorkEventArgs e)
		{
            ///模拟耗时
			long second= 150000; //单位：100纳秒 进度条占用操作时间，解决一瞬间打开。
            // Starts the version request from the worker thread; its callback later sets
            // _isCheckUpdateFinish or starts the update.
            CheckVersionUpdate();//原有自动更新功能

			for (int i = 0; i < 100; i++) {
			    BackgroundWorker helperBW = sender as BackgroundWorker;
			    helperBW.ReportProgress (i);  //回报目前状态
				// At step 25 the loop sleeps in 15 ms slices until the flag is set; the extra i++
				// then skips 26, so the next report is 27.
				if (i == 25) {
                    do
                    {
                        Thread.Sleep(new TimeSpan(second));
                    } while (!_isCheckUpdateFinish);
					i++;
				}else
			    	Thread.Sleep(new TimeSpan(second));
			}
		}
        private void CheckVersionUpdate()
		{
			var localVersion = IPRUtil.GetCurrentVersion ();
			var serviceControl = new DBServiceControl
			{
				resultCheckVersion=jsonString=>
				{
					// An empty reply or one containing "ErrMsg" shows a message and ends the
					// process with exit code 1.
					if (string.IsNullOrEmpty(jsonString)||jsonString.Contains("ErrMsg"))
					{
						MessageBox.Show("获取更新信息失败");

						Environment.Exit(1);
					}
					else if (!IPRUtil.HasWritePermissionOnDir(AppDomain.CurrentDomain.BaseDirectory))
					{
						MessageBox.Show("没有文件读写权限，请右键以管理员身份身份运行！");

						Environment.Exit(1);
					}
					else
					{
						JsonData data = JsonMapper.ToObject(jsonString);
						var otaVersion = string.Format("{0}", data["Ota_version"]);
						var updateUrl = string.Format("{0}", data["Update_url"]);
						// int.Parse throws if Firmid, TradeDate or Date is not an integer string;
						// nothing here catches that.
						var companyId = int.Parse(string.Format("{0}", data["Firmid"]));
                        int tradeDate = int.Parse(string.Format("{0}", data["TradeDate"]));
                        int date = int.Parse(string.Format("{0}", data["Date"]));
                        AppDataCenter.SharedInstance.CurrentTradeDate = tradeDate;
                        AppDataCenter.SharedInstance.CurrentDate = date;
                        // If setting TraderDate throws, it is set to 0 instead.
                        try
                        {
                            BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.TraderDate = int.Parse(string.Format("{0}", data["Date"]));
                        }
                        catch(Exception ex)
                        {
                            BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.TraderDate = 0;
                        }
                       
						// On a firm id mismatch the update is skipped and the flag is set, so the
						// worker continues on to the login window.
						if (companyId != IPRConfig.CURRENT_UPDATE_FIRMER_ID)
						{
							MessageBox.Show("当前会员ID与更新会员ID不一致，更新失败");
							_isCheckUpdateFinish = true;
						}
						else
							UpdateMainAppExeIfNeeded(localVersion, otaVersion,updateUrl);
					}
				}
			};
			serviceControl.AllHttpRequest(new Dictionary<string, object>
			{
				{ "version", localVersion },
				{ "currentFirmId", (long)IPRConfig.CURRENT_UPDATE_FIRMER_ID }
			}, IPRHttpStruct.REQUESTPACKAGE_VERSION);
		}

		/// <summary>
		/// Updates the main app exe if needed.
		/// </summary>
		private void UpdateMainAppExeIfNeeded(string localVersion,string otaVersion,string updateUrl) {
		    AppDataCenter.SharedInstance.CheckUpdateWindow = null;
		    // Compares the local version against the OTA version to decide whether an update is
		    // needed.
		    bool isneedUpdate = IPRUtil.IsNewerVersion(localVersion, otaVersion);
			if (isneedUpdate) {
			    string notice = "系统检测到有新版本:" + otaVersion + ",如果立即更新则会首先退出所有已打开的该客户端,然后执行更新,确定立即更新?";
			    if (IPRUtil.IsConfirm (notice, "更新提示")) {
					try {
						// Kills every process with the configured name except the current one; any
						// failure is rethrown with a prefixed message.
						Process[] arrayProcess = Process.GetProcessesByName(IPRConfig.CHECK_UPDATE_KILL_APPNAME);
						foreach (Process p in arrayProcess) {
							if (Process.GetCurrentProcess().Id == p.Id) {
							//过滤掉启动器
							}else
							{
								p.Kill ();
							}
						}
					}catch(Exception ex) {
						throw new Exception("清杀已打开该客户端出错："+ex.Message);
					}
					// 先显示更新窗口再关闭本窗口：关掉最后一个窗口会让程序退出
					AutoUpdateWindow auto=new AutoUpdateWindow(updateUrl);
					auto.Show ();
					Close ();
				} else {
					// Declining the update ends the current process immediately.
					Process.GetCurrentProcess().Kill();
				}
			} else {
                //无新版本情况，执行
			    _isCheckUpdateFinish = true;
			
			}
		}
		#region Request Font Service Info
		/// <summary>
		/// Gets myInstantMessenger.the font service info list.
		/// </summary>
		private void GetFontServiceList() {
			InfoLabel.Content = "正在检查网络..."; 
			var serviceList = new List<ServiceInfo>();
			// Each call adds to both the list and ServiceDic; these ids must match the "message"
			// values the load server returns.
			AddFontService(serviceList, "srv1", "上饶联通", "srlt.tradeline.example");
			AddFontService(serviceList, "srv2", "东城电信", "dcdx.tradeline.example");
			AddFontService(serviceList, "srv3", "东莞联通", "dglt.tradeline.example");
			AddFontService(serviceList, "srv4", "长沙电信", "cs.tradeline.example");
			AddFontService(serviceList, "srv5", "樟木头电信", "zmtdx.tradeline.example");
			AddFontService(serviceList, "srv6", "深圳电信", "szdx.tradeline.example");
			AddFontService(serviceList, "srv7", "南昌电信", "ncdx.tradeline.example");
			AddFontService(serviceList, "srv8", "山东枣庄", "sdzz.tradeline.example");
			AddFontService(serviceList, "srv9", "上饶电信", "sr.tradeline.example");
			AddFontService(serviceList, "srv10", "大朗机房", "dl.tradeline.example");


			AddFontService(serviceList, "srv11", "东莞联通2", "dglt2.tradeline.example");
			AddFontService(serviceList, "srv12", "樟木头电信2", "zmtdx2.tradeline.example");
			AddFontService(serviceList, "srv13", "长沙电信2", "csdx2.tradeline.example");
			AddFontService(serviceList, "srv14", "东城电信2", "dcdx2.tradeline.example");
			AddFontService(serviceList, "srv15", "深圳电信2", "szdx2.tradeline.example");
			AddFontService(serviceList, "srv16", "东莞电信2", "dgdx2.tradeline.example");
			AddFontService(serviceList, "srv17", "大朗机房2", "ncdx2.tradeline.example");
			AddFontService(serviceList, "srv18", "上饶电信2", "srdx2.tradeline.example");
			AddFontService(serviceList, "srv19", "上饶联通2", "srlt2.tradeline.example");
			AddFontService(serviceList, "srv20", "山东枣庄2", "sdzz2.tradeline.example");


			//通讯负载地址
			AppDataCenter.SharedInstance.FontServiceInfoList = serviceList;
		}

		private void AddFontService(List<ServiceInfo> serviceList, string id, string name, string host) {
			// App.config 的 FrontServerHost 把线路指向别的主机（如本机的模拟服务器），没有时用代码里的地址
			var info = new ServiceInfo(id, name, ConfigurationManager.AppSettings["FrontServerHost"] ?? host);
			serviceList.Add(info);
			// The indexer overwrites an entry with a duplicate id in the dictionary, while the
			// list keeps both entries.
			ServiceDic[id] = info;
		}
        #endregion
        #region HTTP均衡负载
        /// <summary>
        /// 1.通讯 2.长链
        /// </summary>
        private void SendHttpRequest ()
		{
         
			// Removing the handlers first keeps exactly one subscription of each when this method
			// runs again from ReapeatReqServer; removing a handler that is not attached does
			// nothing.
			httpManager.OnSuccess -= OnRequestSuccess;
			httpManager.OnFailed -= OnRequestFailed;
            httpManager.OnFailedWithSender -= OnFailedWithSender;
            // The upper bound is exclusive, so twenty entries give an index from 0 to 19; an empty
            // list would make indexing at 0 throw.
            int rand = new Random().Next(0, AppDataCenter.SharedInstance.FontServiceInfoList.Count);
            httpManager.startHttpRequest("http://"+ AppDataCenter.SharedInstance.FontServiceInfoList[rand].Host + ":9000/app/querymaxconn", "");
			httpManager.OnSuccess += OnRequestSuccess;
			httpManager.OnFailed += OnRequestFailed;
            httpManager.OnFailedWithSender += OnFailedWithSender;
		}

		/// <summary>
		/// Raises the request success event.
		/// </summary>
		private void OnRequestSuccess (string resultData,byte[] temp)
        {
            // The raw response bytes are decoded as UTF-8 and newlines are removed before JSON
            // parsing.
            string dataStr = Encoding.UTF8.GetString(temp);//data 为从网络上获取得到的 byte[] 数组 
            dataStr = dataStr.Replace("\n", "");
          
            List<ServiceInfo> jsondataServiceInfoList =new List<ServiceInfo>();
            // The outward IP is taken from the X-Real-IP header of the response.
            IPRConfig.LOCAL_OUT_IP = httpManager.HttpWeb_.GetResponse().Headers["X-Real-IP"];
            // Parsing happens before the "ErrMsg" check, so text that is not JSON throws here.
            JsonData jsondata = JsonMapper.ToObject(dataStr); 
            if (dataStr.Contains("ErrMsg"))
			{
				MessageBox.Show("请求均衡网络负载异常");
			}
			else
			{
                if (jsondata !=null && jsondata.IsArray){
                    try
                    {
                        // Each object element becomes a ServiceInfo. For example,
                        // {"message":"srv3","currConn":"10","maxConn":"100"} gets srv3's host,
                        // ports and IsUsed from ServiceDic; an element with an unknown id is kept
                        // but has no host.
                        for (int i = 0; i < jsondata.Count; i++)
                        {
                            JsonData item = jsondata[i];
                            if (item !=null && item.IsObject)
                            {
                                ServiceInfo info = new ServiceInfo();
                                info.message = item["message"].ToString();
                                info.currConn = int.Parse(item["currConn"].ToString());
                                info.maxConn = int.Parse(item["maxConn"].ToString());
                                if (ServiceDic.ContainsKey(info.message))
                                {
                                    info.HostName = ServiceDic[info.message].HostName;
                                    info.Host = ServiceDic[info.message].Host;
                                    info.IsUsed = ServiceDic[info.message].IsUsed;
                                    info.HTTPPort = ServiceDic[info.message].HTTPPort;
                                    info.TradePort = ServiceDic[info.message].TradePort;
                                    info.QuotPort = ServiceDic[info.message].QuotPort;
                                    info.MiniQuotPort = ServiceDic[info.message].MiniQuotPort;
                                }
                                jsondataServiceInfoList.Add(info);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }

                // The shared list now holds only the lines the server reported, even if that is
                // none.
                AppDataCenter.SharedInstance.FontServiceInfoList = jsondataServiceInfoList;
                bool isSetConfig = IPRUtil.SetServiceConfig();
                var worker = new BackgroundWorker();
                worker.DoWork += worker_DoWork;//后台运行函数
                // When the worker finishes, the login window opens and the splash closes.
                worker.RunWorkerCompleted += (a, b) => {
                    IPRUtil.ShowWindow<IPRLoginWindow>(ref loginWindow, IPRLoginWindowClassName);
                    Close();
                };//完成后跳转事件
                worker.ProgressChanged += (sender, e) =>
                {
                    // Progress 0 to 25 shows the update check label; for example, 27 falls into
                    // the second band (26 to 50) and 99 into the last.
                    if (e.ProgressPercentage <= 25)
                        InfoLabel.Content = "检查更新...";
                    else if (e.ProgressPercentage <= 50)
                        InfoLabel.Content = "加载日志组件";
                    else if (e.ProgressPercentage <= 75)
                        InfoLabel.Content = "加载本地配置";
                    else if (e.ProgressPercentage <= 100)
                        InfoLabel.Content = "加载通讯组件";
                };//设置呈现进度  
                // This must be true before RunWorkerAsync, or ReportProgress throws
                // InvalidOperationException.
                worker.WorkerReportsProgress = true; //汇报进度
                worker.RunWorkerAsync();
            }
        }

		/// <summary>
		/// Raises the request failed event.
		/// </summary>
		private void OnRequestFailed (string resultData)
		{
            // Both failure events lead to the same jump to the login window.
            DirectToLoginWindow();
		}

        private void OnFailedWithSender(string resultData,object sender)
        {
            DirectToLoginWindow();

        }


        #region 处理请求失败直接跳转到登录界面
        private void DirectToLoginWindow()
        {
            // Runs on the main thread; the flag keeps the message to one even if both failure
            // events fire.
            IPRUtil.MainThreadInvoke(() => {
                if (!isAlreadyShowDialog)
                {
                    isAlreadyShowDialog = true;
                    MessageBox.Show("无可用通讯地址,请手动选择");
                    IPRUtil.ShowWindow<IPRLoginWindow>(ref loginWindow, IPRLoginWindowClassName);
                    Close();
                }
            });
        }
        #endregion


        #region 硬件固件
        /// <summary>
        /// Gets the private and public.
        /// </summary>
        private void GetLocalOutAndMacIp() {
			// Stores the first MAC address that GetMacString finds.
			IPRConfig.LOCAL_MAC_IP = GetMacString ();//local mac地址 
		}
		/// <summary>
		/// Requests the http info. 此获取的ip可能在指定网络下的数据
		/// </summary>
		private void RequestHttpInfo() {
			StreamReader reader = null;
			Stream resStream = null;
			try
			{
			    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://ip.chinaz.com/getip.aspx");
				request.Method = "GET";
				request.ContentType = "text/html;charset=UTF-8";

				HttpWebResponse response = (HttpWebResponse)request.GetResponse();

				resStream = response.GetResponseStream();
				reader = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
				string result = reader.ReadToEnd();
				if (result.Contains ("ip")) {
					string result2s = result.Replace ("{","").Replace ("}","").Replace("'","");
					string[] result3s = result2s.Split (new char[] { ',' });
					foreach (string item in result3s) {
						if (item.Contains ("ip")) {
							string ipitem = item;
							IPRConfig.LOCAL_OUT_IP = ipitem.Split (new char[] { ':' }) [1].ToString ();
							break;
						}
					}
				}
				reader.Close ();
				resStream.Close ();
			}catch{

			}
		}



		/// <summary>
		/// Gets the mac string.
		/// </summary>
		/// <returns>The mac string.</returns>
		public static string GetMacString() {
			// Appends the physical address of each adapter that is up, followed by "|". For
			// example, "AABB|CCDD|" returns "AABB"; with no adapter up, the result is "".
			string macAddress = "";

			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface adapter in interfaces)
			{
				if (adapter.OperationalStatus == OperationalStatus.Up)
				{
					macAddress += adapter.GetPhysicalAddress ().ToString () + "|";
				}
			}
			return macAddress.Split (new char[]{'|' }) [0];

		}
		#endregion

		/// <summary>
		/// Reapeats the req server.
		/// </summary>
		private void ReapeatReqServer()
		{
		    // If the service config is set, the load request is repeated; otherwise the same
		    // one-time message and login path as DirectToLoginWindow is used.
		    var isSetConfig =IPRUtil.SetServiceConfig();
			if (isSetConfig)
				SendHttpRequest();
			else {
				Action action = () => {
					if(!isAlreadyShowDialog)
					{
						isAlreadyShowDialog = true;
					    MessageBox.Show("无可用通讯地址,请手动选择");
						IPRUtil.ShowWindow<IPRLoginWindow>(ref loginWindow, IPRLoginWindowClassName);
						Close();
					}		
				};
				IPRUtil.MainThreadInvoke(action);
			}
		}

		/// <summary>
		/// Sorts the font service list.
		/// </summary>
		private void SortFontServiceList() {
			if (AppDataCenter.SharedInstance.FontServiceInfoList != null && AppDataCenter.SharedInstance.FontServiceInfoList.Count > 0) {
				// Pings each line with an empty payload and a 1000 ms timeout; on success it
				// stores the round trip time and marks the line valid.
				Ping pingSender = new Ping();
				PingOptions options = new PingOptions();
				options.DontFragment = true;
				string data = "";
				byte[] buffer = Encoding.ASCII.GetBytes(data);
				int timeout = 1000;
				foreach (ServiceInfo service in AppDataCenter.SharedInstance.FontServiceInfoList)
				{
					PingReply reply = pingSender.Send(service.Host, timeout, buffer, options);
					if (reply.Status == IPStatus.Success)
					{
						service.ResponseTime = reply.RoundtripTime;
						service.IsValid = true;
					}
					else {
						service.IsValid = false;
					}
				}
			}
			// Sorts ascending, so the lines with the shortest response time come first.
			AppDataCenter.SharedInstance.FontServiceInfoList.Sort(CompareResponseTime);
		}


		/// <summary>
		/// Compares the response time.
		/// </summary>
		/// <returns>The response time.</returns>
		/// <param name="ser1">Ser1.</param>
		/// <param name="ser2">Ser2.</param>
		private int CompareResponseTime(ServiceInfo ser1,ServiceInfo ser2) {
			// Negative when ser1 responded faster; for example, 20 ms against 35 ms gives -15.
			return (int)(ser1.ResponseTime-ser2.ResponseTime);
		}




		/// <summary>
		/// Handlers the server error exception.
		/// </summary>
		public void HandlerServerErrorException() {
			// On the main thread, marks the update as not normal, clears this window's
			// registration, and opens the login window.
			IPRUtil.MainThreadInvoke(() => {
			    AppDataCenter.SharedInstance.IsNormalUpdate = false;
			    AppDataCenter.SharedInstance.CheckUpdateWindow = null;
                IPRUtil.ShowWindow<IPRLoginWindow>(ref loginWindow, IPRLoginWindowClassName);
				Close();
			});

		}
		#region HTTP线路切换
		/// <summary>
		/// Gets the font service info.获取线路切换
		/// </summary>
		private void GetFontServiceInfo() {
            var serviceControl = new DBServiceControl
            {
                resultGetServiceHandler = jsonString =>
                {
                    // Only a successful reply is parsed; each returned line is marked unused
                    // before SortTSServiceList runs.
                    if (IPRUtil.IsJsonStringSuccess(jsonString))
                    {
                        var serviceInfoList = IPRUtil.JsonToObject(jsonString, new List<ServiceInfo>());
                        if (serviceInfoList != null && serviceInfoList.Count > 0)
                        {
                            foreach (ServiceInfo info in serviceInfoList)
                            {
                                info.IsUsed = false;
                            }

                            SortTSServiceList();
                        }
                    }
                }
            };
            // Sends the server-list request with no parameters.
            serviceControl.AllHttpRequest(null, IPRHttpStruct.HTTP_REQUESTPACKAGE_SERVERS);
		}

        private void SortTSServiceList()
        {
        }
        #endregion


        #endregion
    }
}
