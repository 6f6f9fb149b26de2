/*
 * Holds the details of one server entry: host, descriptive label, several port strings, usage and
 * validity flags, response time and connection counts. Only Status raises a change notification,
 * through the inherited OnChangedProperties, so other setters update silently. LoadPercent is
 * computed on each read from currConn and maxConn rather than stored. The three-argument
 * constructor fills in fixed default port strings, while the parameterless one leaves every field
 * at its type default.
 */
using System;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// 行情，下单，图片服务器的信息
    /// </summary>
    public class ServiceInfo : Utils.NotifyProperty
    {
        private string status;
        public string Status
        {
            get { return this.status; }
            // The value is stored before the notification is raised, so anything reacting to
            // "Status" reads the new value; the literal must match the property name.
            set { this.status = value; this.OnChangedProperties("Status"); }
        } 
        /// <summary>
        /// IP地址
        /// </summary>
        private string _Host;//ip

        /// <summary>
        /// IP地址
        /// </summary>
        public string Host
        {
            get { return _Host; }
            set { _Host = value; }
        }

        private string _port;//端口

        /// <summary>
        /// 端口
        /// </summary>
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }

        private int _type;

        /// <summary>
        /// 未知
        /// </summary>
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }  

        private string _HostName;//描述
        /// <summary>
        /// 描述
        /// </summary>
        public string HostName
        {
            get { return _HostName; }
            set { _HostName = value; }
        }

        private bool _IsUsed;//是否正在使用

        /// <summary>
        /// 是否正在使用
        /// </summary>
        public bool IsUsed
        {
            get { return _IsUsed; }
            set { _IsUsed = value; }
        }

        private long _ResponseTime;//响应时间

        /// <summary>
        /// 响应时间
        /// </summary>
        public long ResponseTime
        {
            get { return _ResponseTime; }
            set { _ResponseTime = value; }
        }

        /// <summary>
        /// Starts false and stays false until a caller sets it; neither constructor changes it.
        /// </summary>
        private bool _IsValid = false;//IP是否有效

        /// <summary>
        /// IP是否有效
        /// </summary>
        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        private string _HTTPPort;
        /// <summary>
        /// HTTP服务器端口试用 默认为85
        /// </summary>
        public string HTTPPort
        {
            get { return _HTTPPort; }
            set { _HTTPPort = value; }
        }

        private string _TradePort;
        /// <summary>
        /// 交易服务器端口试用 默认为9988
        /// </summary>
        public string TradePort
        {
            get { return _TradePort; }
            set { _TradePort = value; }
        }

        private string _QuotPort;
        /// <summary>
        /// 行情服务器端口试用 默认为8888
        /// </summary>
        public string QuotPort
        {
            get { return _QuotPort; }
            set { _QuotPort = value; }
        }

        private string _MiniQuotPort;
        /// <summary>
        /// 行情服务器端口试用 默认为8889
        /// </summary>
        public string MiniQuotPort
        {
            get { return _MiniQuotPort; }
            set { _MiniQuotPort = value; }
        }
        /// <summary>
        /// 消息
        /// </summary>
        private string _msg;
        /// <summary>
        /// 消息
        /// </summary>
        public string message
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// 当前连接数
        /// </summary>
        private int _currConn = 0;
        /// <summary>
        /// 当前连接数
        /// </summary>
        public int currConn
        {
            get { return _currConn; }
            set { _currConn = value; }
        }
        /// <summary>
        /// 最大连接数
        /// </summary>
        private int _maxConn = 0;
        /// <summary>
        /// 最大连接数
        /// </summary>
        public int maxConn
        {
            get { return _maxConn; }
            set { _maxConn = value; }
        }

        /// <summary>
        /// 负载
        /// </summary>
        public string LoadPercent
        {
            get
            {
                // Multiplying by 1d turns the division into floating point, because integer
                // division would give 0 for any load below full. For example, currConn 3 and
                // maxConn 8 give 3.0 / 8 = 0.375, times 100 is 37.5, formatted as "37.50%". Any
                // maxConn of zero or less returns "-", which avoids dividing by zero. ToString
                // uses the current culture, so the decimal separator can vary.
                if (maxConn > 0) return (currConn * 1d / maxConn * 100).ToString("0.00") + "%"; else return "-";
            }
        }

        /// <summary>
        /// 无参数的构造函数
        /// </summary>
        public ServiceInfo()
        {
             
        }

        /// <summary>
        /// 构造函数，根据参数创建IP信息
        /// </summary>
        /// <param name="msg">服务器软件用途</param>
        /// <param name="hostName">服务器机房标识</param>
        /// <param name="host">域名或IP</param>
        public ServiceInfo(string msg,string hostName,string host)
        {
            // Port, Type, ResponseTime and Status are not set here and keep their defaults, so
            // Port stays null unless a caller assigns it. IsUsed is set to false explicitly, which
            // is also the bool default.
            this.message = msg;
            this.HostName = hostName;
            this.Host = host;
            this.IsUsed = false;
            this.HTTPPort = "85";
            this.TradePort = "9988";
            this.QuotPort = "8888";
            this.MiniQuotPort = "8889";
        }
    }
}
