// Stand-in for the quote server's market, for local runs only. Inside a trading section every price takes a random
// step of up to two price steps each few seconds, within ten percent of the previous close; each step is kept as a
// tick and in one-minute bars, and the trend and K-line answers are built from those bars. The bars of the days
// before today, and of today up to the start, are made by the same rule at start.
using System;
using System.Collections.Generic;
using System.Linq;
using static TradeClient.NetWork.IPRCommunication;

namespace StubServers
{
    public class Bar
    {
        public int Date, Minute;
        public uint Open, High, Low, Close;
        public long Volume, Money;
    }

    public class WareState
    {
        public WareInfo Info;
        public uint PrePrice, Open, High, Low, Price;
        public long Volume, Money;
        public int Time;
        public uint[] BidQty = new uint[5];
        public uint[] OfferQty = new uint[5];
        public List<Bar> Bars = new List<Bar>();
        public List<QC_WARE_TICK_ANSW.WareTick> Ticks = new List<QC_WARE_TICK_ANSW.WareTick>();

        public uint Bid
        {
            get { return Price; }
        }

        public uint Offer
        {
            get { return Price + Info.Step; }
        }

        public uint UpLimit
        {
            get { return PrePrice * 11 / 10 / Info.Step * Info.Step; }
        }

        public uint DownLimit
        {
            get { return (PrePrice * 9 / 10 + Info.Step - 1) / Info.Step * Info.Step; }
        }
    }

    public static class Market
    {
        public static List<WareState> Wares = new List<WareState>();
        private static Random random = new Random(20240101);

        public static WareState Find(string id)
        {
            return Wares.Find(w => w.Info.Id == id);
        }

        public static void Init()
        {
            List<int> days = new List<int>();
            for (DateTime day = DateTime.Today.AddDays(-1); days.Count < Program.Data.HistoryDays; day = day.AddDays(-1))
            {
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
                {
                    days.Insert(0, int.Parse(day.ToString("yyyyMMdd")));
                }
            }
            days.Add(Program.Today);
            DateTime start = DateTime.Now;
            foreach (WareInfo info in Program.Data.Wares)
            {
                WareState ware = new WareState { Info = info, Price = info.Price };
                foreach (int date in days)
                {
                    ware.PrePrice = ware.Open = ware.High = ware.Low = ware.Price;
                    ware.Volume = ware.Money = 0;
                    // Today up to the start's minute, from which Step goes on
                    for (int minute = 0; minute < (date == Program.Today ? start.Hour * 60 + start.Minute : 24 * 60); minute++)
                    {
                        for (int step = 0; step < 4 && InSection(minute); step++)
                        {
                            Move(ware, date, minute, step * 15);
                        }
                    }
                }
                Wares.Add(ware);
            }
        }

        private static bool InSection(int minute)
        {
            return Program.Data.Sections.Any(s => s.SectType == (int)QC_LOGIN_ANSW.ST_TYPE.ST_BIDDING && minute >= s.StartTime && minute < s.StartTime + s.SectMin);
        }

        /// <summary>
        /// 每隔几秒：交易时段内各商品走一步，推送前撮合未成交委托
        /// </summary>
        public static void Step()
        {
            DateTime now = DateTime.Now;
            if (!InSection(now.Hour * 60 + now.Minute))
            {
                return;
            }
            foreach (WareState ware in Wares)
            {
                Move(ware, Program.Today, now.Hour * 60 + now.Minute, now.Second);
                ware.Time = Program.NowTime;
                for (int i = 0; i < 5; i++)
                {
                    ware.BidQty[i] = (uint)(random.Next(1, 100) * ware.Info.MinOrderUnit);
                    ware.OfferQty[i] = (uint)(random.Next(1, 100) * ware.Info.MinOrderUnit);
                }
                Exchange.Match(ware);
            }
        }

        private static void Move(WareState ware, int date, int minute, int second)
        {
            long price = ware.Price + random.Next(-2, 3) * (long)ware.Info.Step;
            ware.Price = (uint)Math.Min(Math.Max(price, ware.DownLimit), ware.UpLimit);
            long quantity = random.Next(1, 20) * ware.Info.MinOrderUnit;
            ware.High = Math.Max(ware.High, ware.Price);
            ware.Low = Math.Min(ware.Low, ware.Price);
            ware.Volume += quantity;
            ware.Money += ware.Price * quantity;
            if (date == Program.Today)
            {
                ware.Ticks.Add(new QC_WARE_TICK_ANSW.WareTick { m_nDate = (uint)date, m_nTime = (uint)(minute / 60 * 10000 + minute % 60 * 100 + second), m_nLastPrice = ware.Price, m_nQuantity = (uint)quantity, m_nCount = 1, m_cReserve = new char[4] });
            }
            Bar bar = ware.Bars.Count > 0 ? ware.Bars[ware.Bars.Count - 1] : null;
            if (bar == null || bar.Date != date || bar.Minute != minute)
            {
                bar = new Bar { Date = date, Minute = minute, Open = ware.Price, High = ware.Price, Low = ware.Price };
                ware.Bars.Add(bar);
            }
            bar.High = Math.Max(bar.High, ware.Price);
            bar.Low = Math.Min(bar.Low, ware.Price);
            bar.Close = ware.Price;
            bar.Volume += quantity;
            bar.Money += ware.Price * quantity;
        }

        public static QC_WARE_QUOT_ANSW.WareQuot Quot(WareState ware)
        {
            QC_WARE_QUOT_ANSW.WareQuot quot = new QC_WARE_QUOT_ANSW.WareQuot
            {
                m_nDate = (uint)Program.Today,
                m_nTime = (uint)(ware.Time == 0 ? Program.NowTime : ware.Time),
                m_cWare = TcpStub.Chars(ware.Info.Id, MAX_WARE_LEN),
                m_nPrePrice = ware.PrePrice,
                m_nOpenPrice = ware.Open,
                m_nHighPrice = ware.High,
                m_nLowPrice = ware.Low,
                m_nNewPrice = ware.Price,
                m_nContQty = ware.Volume,
                m_nMoney = ware.Money,
                m_nUpGad = (int)ware.Price - (int)ware.PrePrice,
                m_nIncrease = (int)(((long)ware.Price - ware.PrePrice) * 10000 / ware.PrePrice),
                m_nBidPrice = Enumerable.Range(0, 5).Select(i => ware.Bid - (uint)i * ware.Info.Step).ToArray(),
                m_nBidQty = ware.BidQty,
                m_nOfferPrice = Enumerable.Range(0, 5).Select(i => ware.Offer + (uint)i * ware.Info.Step).ToArray(),
                m_nOfferQty = ware.OfferQty,
                m_nAvgPrice = (int)(ware.Volume > 0 ? ware.Money / ware.Volume : ware.Price),
                m_cReserve = new char[4]
            };
            return quot;
        }

        /// <summary>
        /// 分钟线合成 period 周期（分钟数，1500 日、1600 周、1700 月）的 K 线。history 为假时取当前
        /// 周期（分钟周期为今天）的最后 count 根，为真时取更早的、从最新往前跳过 skip 根后的 count 根，按时间先后
        /// </summary>
        public static List<QC_WARE_TREND_ANSW.WareTrend> Trend(WareState ware, int period, bool history, int skip, int count)
        {
            List<QC_WARE_TREND_ANSW.WareTrend> list = new List<QC_WARE_TREND_ANSW.WareTrend>();
            if (period <= 0)
            {
                return list;
            }
            long lastKey = -1;
            uint preClose = 0;
            foreach (Bar bar in ware.Bars)
            {
                long key = Key(bar.Date, bar.Minute, period);
                bool current = period < 1500 ? bar.Date == Program.Today : key == Key(Program.Today, 0, period);
                if (current == history)
                {
                    continue;
                }
                if (key != lastKey)
                {
                    preClose = list.Count > 0 ? list[list.Count - 1].m_nClosePrice : bar.Open;
                    int start = period < 1500 ? bar.Minute / period * period : 0;
                    list.Add(new QC_WARE_TREND_ANSW.WareTrend { m_nTime = (uint)(start / 60 * 10000 + start % 60 * 100), m_nOpenPrice = bar.Open, m_nHighPrice = bar.High, m_nLowPrice = bar.Low, m_nPrePrice = (int)preClose });
                    lastKey = key;
                }
                QC_WARE_TREND_ANSW.WareTrend trend = list[list.Count - 1];
                trend.m_nDate = (uint)bar.Date;
                trend.m_nHighPrice = Math.Max(trend.m_nHighPrice, bar.High);
                trend.m_nLowPrice = Math.Min(trend.m_nLowPrice, bar.Low);
                trend.m_nClosePrice = bar.Close;
                trend.m_nQuantity += bar.Volume;
                trend.m_nMoney += bar.Money;
                trend.m_nUpGad = (int)trend.m_nClosePrice - trend.m_nPrePrice;
                trend.m_nIncrease = trend.m_nPrePrice == 0 ? 0 : trend.m_nUpGad * 10000 / trend.m_nPrePrice;
                list[list.Count - 1] = trend;
            }
            int end = history ? Math.Max(0, list.Count - skip) : list.Count;
            int begin = Math.Max(0, end - count);
            return list.GetRange(begin, end - begin);
        }

        private static long Key(int date, int minute, int period)
        {
            if (period < 1500)
            {
                return date * 10000L + minute / period;
            }
            if (period == 1500)
            {
                return date;
            }
            if (period == 1700)
            {
                return date / 100;
            }
            DateTime day = DateTime.ParseExact(date.ToString(), "yyyyMMdd", null);
            return int.Parse(day.AddDays(-(((int)day.DayOfWeek + 6) % 7)).ToString("yyyyMMdd"));
        }
    }
}
