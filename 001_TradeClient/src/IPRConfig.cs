using System;

namespace TradeClient
{
    /// <summary>
    /// 客户端配置
    /// </summary>
    public class IPRConfig
    {
        /// <summary>
        ///测试服务器 TestCodeUtil.TYPE.TESTTYPE :服务器测试 TestCodeUtil.TYPE.NORMALTYPE
        ///真实服务器 TestCodeUtil.TYPE.TRUETYPE：真实服务器
        /// </summary>
        public const SERVERTYPE SERVER_TEST_OR_TRUE_TYPE = SERVERTYPE.TRUETYPE;
        /// <summary>
        /// 用户数据用户目录
        /// </summary>
        public const string IPRSAVEDATADIR = @"QUAVOZA_Data_True";
        /// <summary>
        /// 用户登录保存的信息
        /// </summary>
        public const string USER_INFO_FILE_NAME = "QUAVOZA_client_True.ini";
        /// <summary>
        /// 用户自选合约保存
        /// </summary>
        public const string WARE_SELECTED_FILE_NAME = "QUAVOZA_userfavs_True.ini";
        /// <summary>
        /// 系统公告
        /// </summary>
        public const string SYS_MESSAGE_CFG_FILE_NAME = "QUAVOZA_sysmessage_True.ini";
        /// <summary>
        /// 更新HTTP端口
        /// </summary>
        internal const string UPDATE_ZIP_HTTP_PORT = "86";
        /// <summary>
        /// 用户加密登录SECTION
        /// </summary>
        public const string USER_SECTION = "USER";
        /// <summary>
        /// 用户登录名KEY
        /// </summary>
        public const string USER_NAME_KEY = "NAME";
        /// <summary>
        /// 用户登录密码KEY
        /// </summary>
        public const string USER_PAS_KEY = "PAS";
        /// <summary>
        /// 服务器选择主包括模拟及真实环境
        /// </summary>
        public const string USER_SERV_CFG_SECTION = "USER_SERV";
        /// <summary>
        /// 用户服务器选择KEY
        /// </summary>
        public const string USER_SERV_CFG_TYPE_KEY = "USER_SERV_TYPE";
        /// <summary>
        /// 存储登录用户自选合约的SECTION
        /// </summary>
        public const string WARE_LIST_SECTION = "LIST";
        /// <summary>
        /// 存储用户自选的KEY
        /// </summary>
        public const string WARE_LIST_KEY = "SELECTED";
        /// <summary>
        /// 自选数量KEY
        /// </summary>
        public const string WARE_LIST_ITEM_COUNT_KEY = "COUNT";
        /// <summary>
        /// 系统公告SECTION
        /// </summary>
        public const string SYS_MESSAGE_SECTION = "SYS_MESSAGE";
        /// <summary>
        /// 系统公告是否显示
        /// </summary>
        public const string SYS_MESSAGE_IS_SHOW = "IS_SHOW";
        /// <summary>
        /// 系统公告设置日期
        /// </summary>
        public const string SYS_MESSAGE_SETTING_DATE = "SETTING_DATE";
        /// <summary>
        /// 行情连接用户名
        /// </summary>
        internal const string QUOT_USER = "hquser";
        /// <summary>
        /// 行情连接密码
        /// </summary>
        internal const string QUOT_PASS = "YOUR_QUOT_PASSWORD";
        /// <summary>
        /// 加载标题
        /// </summary>
        internal const string LOADING_TITLE = "正在加载...";
        /// <summary>
        /// 注册
        /// </summary>
        internal const string LOADING_TITLE_REGISTER = "正在注册...";
        /// <summary>
        /// HTTP一个一次请求超时时间数量
        /// </summary>
        internal const int TIMEOUNT_COUNT = 10;
        /// <summary>
        /// 合约标准手
        /// </summary>
        public const int WARE_PRICE_HAND = 1000;
       /// <summary>
        /// 首次登录到系统完善信息弹出提示信息
       /// </summary>
        public const string FIRST_LOGIN_ALERT = "尊敬的客户,系统检查到您是第一次登录,为了您的账户安全，请及时在信息栏修改登录密码";
        /// <summary>
        /// 首次出入金提示
        /// </summary>
        public const string FIRST_INOUT_ALERT = "尊敬的客户,系统检查到您是第一次出入金,为了您的账户安全，请及时在信息栏修改资金密码";
        /// <summary>
        /// 入金操作太频繁，请10秒后再试
        /// </summary>
        public const string IN_ALERT_INFO = "入金操作太频繁，请10秒后再试";
        //操作频繁,出金正在处理中,请稍后再试
        public const string OUT_ALERT_INFO = "操作频繁,出金正在处理中,请稍后再试";

        //每次给服务器申请的成交列表数据数量
        public const short DEAL_DETAIL_REQ_NUM = 1440;
        /// <summary>
        /// 开收最高最低价初始值
        /// </summary>
        public const string QUOT_PRICE_ZERO = @"-";
        /// <summary>
        /// 网站主页
        /// </summary>
        internal const string HOME_PAGE_URL = "http://www.exchange-home.example";
        
        /// <summary>
        /// 根据具体系统设置行情系统及交易系统的服务器及端口
        /// </summary>
        internal static string HTTP_SERVER_IP = "";
        /// <summary>
        /// HTTP port used by every URL property except HTTP_SERVER_URL_CHECK_UPDATE, which uses
        /// UPDATE_ZIP_HTTP_PORT instead; it is a string because the properties concatenate it
        /// directly.
        /// </summary>
        internal static string PORT_HTTP = "";
        /// <summary>
        /// Trade and quote socket hosts and ports pair up by name: SOCKET_SERVER_TRADE_URL with
        /// SOCKET_PORT_TRADE, SOCKET_SERVER_QUOT_URL with SOCKET_PORT_QUOT; none of the URL
        /// properties in this class read them.
        /// </summary>
        internal static string SOCKET_SERVER_TRADE_URL = "";
        internal static string SOCKET_SERVER_QUOT_URL = "";
        internal static int SOCKET_PORT_TRADE = 0;
        internal static int SOCKET_PORT_QUOT = 0;
        /// <summary>
        /// The _MINI quote host and port form a second pair beside the main quote endpoint; like
        /// the others they stay empty and zero until assigned.
        /// </summary>
        internal static string SOCKET_SERVER_QUOT_URL_MINI = "";
        internal static int SOCKET_PORT_QUOT_MINI = 0;
        
        /// <summary>
        /// 预选合约分隔符
        /// </summary>
        public static char[] WARE_SEP = new char[] { '|' };

        /// <summary>
        /// 入金HTTP地址
        /// </summary>
        internal static string IN_MONEY_URL
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/pay/newpos";
            }
        }
        /// <summary>
        /// HTTP请求的HTTP地址
        /// </summary>
        internal static string HTTP_SERVER_URL
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/tcrun";
            }
        }
        internal static string HTTP_SERVER_URL_CHECK_UPDATE
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + UPDATE_ZIP_HTTP_PORT + "/app/tcrun";
            }
        }
        /// <summary>
        /// 转账请求URL
        /// </summary>
        internal static string HTTP_IN_MONEY_URL
        {
            get
            {
                // Both money-transfer URLs sit under the /kftpay prefix on the main HTTP port;
                // only the last path segment differs between this and HTTP_OUT_MONEY_URL.
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/kftpay/proxy_online_bank_direct";
            }
        }
        /// <summary>
        /// 出金URL
        /// </summary>
        internal static string HTTP_OUT_MONEY_URL
        {
            get{
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/kftpay/pay_to_bank_account";
            }
        }
        /// <summary>
        /// 上传URL
        /// </summary>
        internal static string HTTP_UPLOAD_SERVER_URL
        {
            get
            {
                // As with the other endpoints, this reads HTTP_SERVER_IP and PORT_HTTP at the
                // moment of the call, so a URL string fetched before the host is configured stays
                // incomplete even after the host is set.
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/upload";
            }
        }
        /// <summary>
        /// 发送短信验证码URL
        /// </summary>
        internal static string HTTP_MESSAGE_VERFIY_URL
        {
            get
            {
                // The SMS send and code check URLs sit at the server root rather than under /app,
                // so they differ from most other paths here by prefix.
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/sendsms";
            }
        }
        /// <summary>
        /// 验证验证码
        /// </summary>
        internal static string HTTP_MESSAGE_VERFIY_CODE_URL
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/verifycode";
            }
        }
        /// <summary>
        /// 注册客户
        /// </summary>
        internal static string HTTP_REGISTER_USER_URL
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/webreg";
            }
        }
        
        /// <summary>
        /// 公告URL
        /// </summary>
        internal static string HTTP_SYS_MESSAGE_URL
        {
            get
            {
                // Produces the same string as SYS_MSG_DETAIL_URL; each property holds its own copy
                // of the /app/renderKindEditor path, so changing one leaves the other unchanged.
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/renderKindEditor";
            }
        }

        /// <summary>
        /// 首次URL
        /// </summary>
        internal static string HTTP_FIRST_LOGIN_URL
        {
            get
            {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/firstlogin";
            }
        }
      

        /// <summary>
        /// 系统消息详情Url
        /// </summary>
        internal static string SYS_MSG_DETAIL_URL
        {
            get {
                return "http://" + HTTP_SERVER_IP + ":" + PORT_HTTP + "/app/renderKindEditor";
            }           
        }
        /// <summary>
        /// APP数据目录
        /// </summary>
        private static string APP_DATA_FLODER = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// 预报单本地存储目录
        /// </summary>
        public static string PRE_ORDER_LOCAL_FLODER = APP_DATA_FLODER + @"\OrderXml\";
        /// <summary>
        /// 预报单结束目录名
        /// </summary>
        public static string PRE_ORDER_LOCAL_PATH_END = @"\" + DateTime.Now.ToString("yyyyMMdd") + ".xml";
        /// <summary>
        /// HTTP请求超时时间
        /// </summary>
        public static int TIMEOUT = 30;
        /// <summary>
        /// 加载超时提示
        /// </summary>
        public static string TIMEOUTMESSAGE = "加载超时...";
        /// <summary>
        /// 接收数据有误
        /// </summary>
        public static string HTTP_ACCEPT_DATA_ERROR = "系统接收数据有误，等待处理!";
        /// <summary>
        /// 请求频繁提示
        /// </summary>
        public static string REQ_FREQUENT_ERROR = "请求过于频繁,请稍后再试";
        /// <summary>
        /// 是否写日志到文件
        /// </summary>
        internal static bool LOG_2_FILE = false;
        /// <summary>
        /// 请求历史k 线的记录数
        /// </summary>
        public static uint ReqKLineCount = 1024;
        /// <summary>
        /// 订单表格高度
        /// </summary>
        public static int TRADER_GRID_HEIGHT = 400;
        /// <summary>
        /// 外部出口IP地址
        /// </summary>
        public static string LOCAL_OUT_IP = "127.0.0.1";
        /// <summary>
        /// 本机的MAC地址
        /// </summary>
        public static string LOCAL_MAC_IP = "";
        /// <summary>
        /// 当前升级的服务器ID
        /// </summary>
        public static int CURRENT_UPDATE_FIRMER_ID = int.Parse(Properties.Resources.CURRENT_UPDATE_FIRMER_ID.Trim());
        /// <summary>
        /// 应用程序的主进程
        /// </summary>
        public static string CHECK_UPDATE_KILL_APPNAME = "VelviVio";


        #region 服务器类型和身份认证类型

        /// <summary>
        /// 服务器类型编码
        /// </summary>
        public static int[] SERVER_TYPE = new int[] { 0, 1 };

        /// <summary>
        /// 服务器类型名称
        /// </summary>
        public static string[] SERVER_TYPE_NAME = new string[] { "模拟盘", "真实盘" };

        /// <summary>
        /// 身份认证类型编码
        /// </summary>
        public static int[] ID_TYPE = new int[] { TIMEOUNT_COUNT, 0x10 };

        /// <summary>
        /// 身份认证类型名称
        /// </summary>
        public static string[] ID_TYPE_NAME = new string[] { "身份证", "营业执照" };

        #endregion

        /// <summary>
        /// 银行账户类型编码
        /// </summary>
        public static int[] BANK_ACCOUNT_TYPE = new int[] { 0, 1 };

        /// <summary>
        /// 银行账户类型名称
        /// </summary>
        public static string[] BANK_ACCOUNT_TYPE_NAME = new string[] { "借记卡", "薪金卡" };
    }
}
