// Stand-in for the quote server (TCP 8888), for local runs only: login with the trading sections, markets and wares,
// quotes and their pushes, trend and K-line history, ticks and the quote server's time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TradeClient.NetWork;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;
using static TradeClient.NetWork.IPRConsts.Packet;

namespace StubServers
{
    public static class QuoteServer
    {
        private static List<Conn> conns = new List<Conn>();

        public static void OnClose(Conn conn)
        {
            conns.Remove(conn);
        }

        public static void OnPacket(Conn conn, byte[] data)
        {
            IPRConsts.Packet type = (IPRConsts.Packet)data[1];
            if (type == PTYPE_IDLE)
            {
                conn.Send(TcpStub.Frame(PTYPE_IDLE, new HEAD()));
            }
            else if (type == PTYPE_QC_LOGIN_REQ)
            {
                QC_LOGIN_REQ req = TcpStub.Parse<QC_LOGIN_REQ>(data);
                bool ok = IPRUtil.StringFromByteArray(req.m_nUser) == Program.Data.QuoteUser && req.m_cPassword.SequenceEqual(IPRUtil.CopyToByteArray(GlobalSetting.NotIOS2_App_BackRunPassWord, IPRConsts.UserPwdMD5Len));
                QC_LOGIN_ANSW answ = new QC_LOGIN_ANSW { m_nErr = ok ? (ushort)0 : (ushort)QC_LOGIN_ANSW.QC_LOGIN_ERR.ILLEGAL_USR_PWD, m_nSectionCount = ok ? (ushort)Program.Data.Sections.Count : (ushort)0 };
                if (ok && !conns.Contains(conn))
                {
                    conns.Add(conn);
                }
                Program.Log("行情登录：" + (ok ? "成功" : "用户或密码错误"));
                // 行情登录的应答也用登录应答的包类型，客户端按端口分辨
                conn.Send(TcpStub.Frame(PTYPE_TC_LOGIN_ANSW, answ, ok ? Program.Data.Sections.Select(s => (object)new QC_LOGIN_ANSW.TradingSection { m_nStartTime = s.StartTime, m_nSectMin = (short)s.SectMin, m_nSectType = (short)s.SectType }) : null));
            }
            else if (!conns.Contains(conn))
            {
                Program.Log("行情连接未登录，不答包 " + type);
            }
            else if (type == PTYPE_QC_INIT_DATA_REQ)
            {
                QC_INIT_MARKET_ANSW markets = new QC_INIT_MARKET_ANSW { m_nDate = Program.Today, m_nMarketCount = Program.Data.Markets.Count, m_nTime = Program.NowTime };
                conn.Send(TcpStub.Frame(PTYPE_QC_INIT_MARKET_ANSW, markets, Program.Data.Markets.Select(MarketRecord)));
                QC_INIT_WARE_ANSW wares = new QC_INIT_WARE_ANSW { m_nDate = Program.Today, m_nCount = Market.Wares.Count, m_cReserve = new char[4] };
                conn.Send(TcpStub.Frame(PTYPE_QC_INIT_WARE_ANSW, wares, Market.Wares.Select(WareRecord)));
            }
            else if (type == PTYPE_QC_WARE_QUOT_REQ)
            {
                // 定长部分 HEAD + ushort 类型 + ushort 个数，其后每个商品代码 WareIDLen 字节
                int count = BitConverter.ToUInt16(data, 6);
                List<WareState> wares = new List<WareState>();
                for (int i = 0; i < count && 8 + (i + 1) * IPRConsts.WareIDLen <= data.Length; i++)
                {
                    WareState ware = Market.Find(Encoding.ASCII.GetString(data, 8 + i * IPRConsts.WareIDLen, IPRConsts.WareIDLen).TrimEnd('\0'));
                    if (ware != null)
                    {
                        wares.Add(ware);
                        if (BitConverter.ToUInt16(data, 4) == (ushort)QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE.WARE_SUBSCRIBE)
                        {
                            conn.Wares.Add(ware.Info.Id);
                        }
                    }
                }
                conn.Send(TcpStub.Frame(PTYPE_QC_WARE_QUOT_ANSW, new QC_WARE_QUOT_ANSW { m_nCount = wares.Count }, wares.Select(w => (object)Market.Quot(w))));
            }
            else if (type == PTYPE_QC_WARE_TREND_REQ || type == PTYPE_QC_KLINE_HIST_REQ)
            {
                QC_WARE_TREND_REQ req = TcpStub.Parse<QC_WARE_TREND_REQ>(data);
                WareState ware = Market.Find(IPRUtil.StringFromCharArray(req.m_cWare));
                int fit = (ushort.MaxValue - IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW))) / IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW.WareTrend));
                List<QC_WARE_TREND_ANSW.WareTrend> trend = ware == null ? new List<QC_WARE_TREND_ANSW.WareTrend>()
                    : Market.Trend(ware, req.m_nPeriod, type == PTYPE_QC_KLINE_HIST_REQ, (int)req.m_nStart, Math.Min(req.m_nCount <= 0 ? fit : req.m_nCount, fit));
                QC_WARE_TREND_ANSW answ = new QC_WARE_TREND_ANSW { m_nStart = req.m_nStart, m_nCount = (ushort)trend.Count, m_nPeriod = (ushort)req.m_nPeriod, m_cWare = req.m_cWare };
                conn.Send(TcpStub.Frame(type == PTYPE_QC_WARE_TREND_REQ ? PTYPE_QC_WARE_TREND_ANSW : PTYPE_QC_KLINE_HIST_ANSW, answ, trend));
            }
            else if (type == PTYPE_QC_WARE_TICK_REQ)
            {
                QC_WARE_TICK_REQ req = TcpStub.Parse<QC_WARE_TICK_REQ>(data);
                WareState ware = Market.Find(IPRUtil.StringFromCharArray(req.m_cWare));
                List<QC_WARE_TICK_ANSW.WareTick> ticks = ware == null ? new List<QC_WARE_TICK_ANSW.WareTick>() : ware.Ticks;
                int fit = (ushort.MaxValue - IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW))) / IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW.WareTick));
                List<QC_WARE_TICK_ANSW.WareTick> page = ticks.Skip((int)req.m_nStart).Take(Math.Min(req.m_nCount <= 0 ? fit : req.m_nCount, fit)).ToList();
                QC_WARE_TICK_ANSW answ = new QC_WARE_TICK_ANSW { m_nTotal = (uint)ticks.Count, m_nStart = req.m_nStart, m_nCount = (uint)page.Count, m_cWare = req.m_cWare, m_cReserve = new char[4] };
                conn.Send(TcpStub.Frame(PTYPE_QC_TICK_ANSW, answ, page));
            }
            else if (type == PTYPE_BEGIN_TIME)
            {
                conn.Send(TcpStub.Frame(PTYPE_BEGIN_TIME, new QC_IDLE { m_nDate = (uint)Program.Today, m_nTime = (uint)Program.NowTime << 8 }));
            }
            else
            {
                Program.Log("行情服务器不处理包 " + type);
            }
        }

        /// <summary>
        /// 每步之后：订阅的商品各推一条报价（一包一条），再推行情时间（TC_IDLE，时间 HHMMSS 左移 8 位）
        /// </summary>
        public static void PushQuotes()
        {
            // Only to connections that have subscribed wares, as the client does once its main window is up: the time
            // handler needs that window, and a push it fails on holds up the market and ware answers behind it
            foreach (Conn conn in conns.Where(c => c.Wares.Count > 0))
            {
                foreach (string id in conn.Wares)
                {
                    conn.Send(TcpStub.Frame(PTYPE_QC_WARE_QUOT_ANSW, new QC_WARE_QUOT_ANSW { m_nCount = 1 }, new object[] { Market.Quot(Market.Find(id)) }));
                }
                conn.Send(TcpStub.Frame(PTYPE_STATIC_9, new TC_IDLE { m_nTime = (uint)Program.NowTime << 8 }));
            }
        }

        private static object MarketRecord(MarketInfo market)
        {
            QC_INIT_MARKET_ANSW.Market record = new QC_INIT_MARKET_ANSW.Market
            {
                m_nMarket = market.Market,
                m_nWareCount = Market.Wares.Count(w => w.Info.Market == market.Market),
                m_cWare = TcpStub.Chars("", MAX_WARE_LEN)
            };
            return TcpStub.WithAnsiText(record, "m_cName", market.Name);
        }

        private static object WareRecord(WareState ware)
        {
            QC_INIT_WARE_ANSW.Ware record = new QC_INIT_WARE_ANSW.Ware
            {
                m_cWare = TcpStub.Chars(ware.Info.Id, MAX_WARE_LEN),
                m_nYDayPrice = ware.PrePrice,
                m_nUpLimitPrice = ware.UpLimit,
                m_nDwLimitPrice = ware.DownLimit,
                m_nMaxOrderQty = ware.Info.MaxOrderQty,
                m_nMinOrderUnit = ware.Info.MinOrderUnit,
                m_nMinOrderPrice = (int)ware.Info.Step,
                m_nQuantityHand = 1,
                m_nPriceHand = TradeClient.IPRConfig.WARE_PRICE_HAND,
                m_nBrokerageValue = ware.Info.Brokerage,
                m_cBrokerageFlag = (char)QC_INIT_WARE_ANSW.WP.WP_RATIO,
                m_cBailFlag = (char)QC_INIT_WARE_ANSW.WP.WP_RATIO,
                m_nMarket = ware.Info.Market,
                m_nPointDelta = ware.Info.Step
            };
            return TcpStub.WithAnsiText(record, "m_cWareName", ware.Info.Name);
        }
    }
}
