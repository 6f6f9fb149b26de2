// Stand-in for the trade, quote and HTTP servers the client talks to, for local runs on loopback only.
// Start: dotnet run --project stubs/Servers [-- --update <version> <folder>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LitJson;
using TradeClient.Model;

namespace StubServers
{
    public class WareInfo
    {
        public string Id, Name;
        public short Market;
        public uint Price, Step;
        public int Brokerage, MinOrderUnit, MaxOrderQty;
    }

    public class Section
    {
        public int StartTime, SectMin, SectType;
    }

    public class MarketInfo
    {
        public int Market;
        public string Name;
    }

    public class Bank
    {
        public string Bank_code, Bank_name;
    }

    /// <summary>
    /// StubData.json：账户、商品和各种列表
    /// </summary>
    public class StubData
    {
        public int Firmid;
        public string QuoteUser;
        public int MaxConn;
        public List<string> Lines;
        public int HistoryDays;
        public long SimulateMoney;
        public List<Section> Sections;
        public List<MarketInfo> Markets;
        public List<WareInfo> Wares;
        public List<User> Users;
        public List<Bank> Banks;
        public List<FirmModel> Firms;
        public List<OnlineBuyInitWare> Issues;
        public List<NewWareToHouse> Packages;
        public List<NewWareToHouse> Houses;
        public List<WarePickup> Contacts;
        public List<NewSysMsg> Notices;
    }

    public class Program
    {
        /// <summary>
        /// 所有状态只在这把锁下读写
        /// </summary>
        public static readonly object Lock = new object();

        public static StubData Data;

        public static void Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Data = JsonMapper.ToObject<StubData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StubData.json")));
            // The trading day opens at the start, rounded down to the half hour the client's time-share labels step by,
            // early enough to close by midnight and not before 00:30 (a start time of 0 ends the client's section list)
            int open = Math.Max(30, Math.Min((DateTime.Now.Hour * 60 + DateTime.Now.Minute) / 30 * 30, 24 * 60 - Data.Sections.Max(s => s.StartTime + s.SectMin)));
            Data.Sections.ForEach(s => s.StartTime += open);
            if (args.Length >= 3 && args[0] == "--update")
            {
                HttpStub.UpdateVersion = args[1];
                HttpStub.UpdateDir = Path.GetFullPath(args[2]);
            }
            Exchange.Init();
            Market.Init();
            TcpStub.Listen(9988, TradeServer.OnPacket, TradeServer.OnClose);
            TcpStub.Listen(8888, QuoteServer.OnPacket, QuoteServer.OnClose);
            foreach (int port in new[] { 85, 86, 9000 })
            {
                HttpStub.Listen(port);
            }
            Log("模拟服务器已启动（127.0.0.1）：交易 9988，行情 8888，HTTP 85/86/9000；演示账户见 StubData.json");
            while (true)
            {
                Thread.Sleep(3000);
                lock (Lock)
                {
                    Market.Step();
                    QuoteServer.PushQuotes();
                }
            }
        }

        public static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + text);
        }

        public static int Today
        {
            get { return int.Parse(DateTime.Now.ToString("yyyyMMdd")); }
        }

        public static int NowTime
        {
            get { return int.Parse(DateTime.Now.ToString("HHmmss")); }
        }

        /// <summary>
        /// "2024-01-05"、20240105 之类取数字为 yyyyMMdd；取不到时为 0（不限）
        /// </summary>
        public static int DateOf(object value)
        {
            string digits = new string(string.Format("{0}", value).Where(char.IsDigit).ToArray());
            int date;
            return digits.Length == 8 && int.TryParse(digits, out date) ? date : 0;
        }
    }
}
