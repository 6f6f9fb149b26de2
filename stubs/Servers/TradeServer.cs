// Stand-in for the trade server (TCP 9988), for local runs only: login, demo registration, money, orders, queries
// and pushed messages. Each answer type is its request type + 0x80 (IPRConsts.Packet).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TradeClient.NetWork;
using TradeClient.Utils;
using ZenreRel;
using static TradeClient.NetWork.IPRCommunication;
using static TradeClient.NetWork.IPRConsts.Packet;

namespace StubServers
{
    public static class TradeServer
    {
        private static List<Conn> conns = new List<Conn>();
        private static Dictionary<long, Conn> traders = new Dictionary<long, Conn>();
        private static Random random = new Random();

        /// <summary>
        /// 当前的交易连接数（线路负载）
        /// </summary>
        public static int Count
        {
            get { return conns.Count; }
        }

        public static void OnClose(Conn conn)
        {
            conns.Remove(conn);
            if (traders.ContainsKey(conn.TraderId) && traders[conn.TraderId] == conn)
            {
                traders.Remove(conn.TraderId);
            }
        }

        public static void OnPacket(Conn conn, byte[] data)
        {
            if (!conns.Contains(conn))
            {
                conns.Add(conn);
            }
            IPRConsts.Packet type = (IPRConsts.Packet)data[1];
            User user = Exchange.FindUser(conn.TraderId);
            if (type == PTYPE_IDLE)
            {
                conn.Send(TcpStub.Frame(PTYPE_IDLE, new HEAD()));
            }
            else if (type == PTYPE_TC_LOGIN_REQ)
            {
                Login(conn, TcpStub.Parse<TC_LOGIN_REQ>(data));
            }
            else if (type == PTYPE_TC_SIMULATE_REGISTER_REQ)
            {
                SimulateRegister(conn);
            }
            else if (user == null)
            {
                Program.Log("交易连接未登录，不答包 " + type);
            }
            else if (type == PTYPE_SEND_LOGIN_INFO_REQ)
            {
                SEND_LOGIN_INFO_REQ req = TcpStub.Parse<SEND_LOGIN_INFO_REQ>(data);
                Program.Log("登录信息：" + IPRUtil.StringFromCharArray(req.m_nUser) + " IP " + IPRUtil.StringFromCharArray(req.m_cIP) + " MAC " + IPRUtil.StringFromCharArray(req.m_cMac));
                conn.Send(TcpStub.Frame(PTYPE_SEND_LOGIN_INFO_ANSW, new OSEND_LOGIN_INFO_ANSW { m_nUser = req.m_nUser, m_cNickName = TcpStub.Chars(user.Nickname, MAX_NICK_NAME_LEN) }));
            }
            else if (type == PTYPE_TC_TRADER_MONEY_REQ)
            {
                conn.Send(TcpStub.Frame(PTYPE_TC_TRADER_MONEY_ANSW, Money(user)));
            }
            else if (type == PTYPE_TC_ORDER_REQ)
            {
                TC_ORDER_REQ req = TcpStub.Parse<TC_ORDER_REQ>(data);
                conn.Send(TcpStub.Frame(PTYPE_TC_ORDER_ANSW, Exchange.PlaceOrder(user, req)));
                WareState ware = Market.Find(IPRUtil.StringFromCharArray(req.m_cWare));
                if (ware != null)
                {
                    Exchange.Match(ware);
                }
            }
            else if (type == PTYPE_TC_ORDER_PAGE_QUERY_REQ)
            {
                TC_ORDER_PAGE_QUERY_REQ req = TcpStub.Parse<TC_ORDER_PAGE_QUERY_REQ>(data);
                List<Order> orders = Exchange.Orders.Where(o => o.Trader == user.Traderid && o.Date == Program.Today).Reverse().ToList();
                List<Order> page = Page(orders, req.m_nOffset, req.m_nCount, typeof(TC_ORDER_PAGE_QUERY_ANSW), typeof(TC_ORDER_QUERY_ANSW.COrder));
                TC_ORDER_PAGE_QUERY_ANSW answ = new TC_ORDER_PAGE_QUERY_ANSW { m_nTotal = (uint)orders.Count, m_nOffset = req.m_nOffset, m_nCount = (uint)page.Count, m_nTraderID = user.Traderid };
                conn.Send(TcpStub.Frame(PTYPE_TC_ORDER_PAGE_QUERY_ANSW, answ, page.Select(EntrustRecord)));
            }
            else if (type == PTYPE_TC_CONTRACT_PAGE_QUERY_REQ)
            {
                TC_CONTRACT_PAGE_QUERY_REQ req = TcpStub.Parse<TC_CONTRACT_PAGE_QUERY_REQ>(data);
                List<Deal> deals = Exchange.Deals.Where(d => d.Order.Trader == user.Traderid && d.Date == Program.Today).Reverse().ToList();
                List<Deal> page = Page(deals, req.m_nOffset, req.m_nCount, typeof(TC_CONTRACT_PAGE_ANSW), typeof(TC_CONTRACT_ANSW.CContract));
                TC_CONTRACT_PAGE_ANSW answ = new TC_CONTRACT_PAGE_ANSW { m_nTotal = (uint)deals.Count, m_nOffset = req.m_nOffset, m_nCount = (uint)page.Count, m_nTraderID = user.Traderid };
                conn.Send(TcpStub.Frame(PTYPE_TC_CONTRACT_PAGE_QUERY_ANSW, answ, page.Select(DealRecord)));
            }
            else if (type == PTYPE_TC_POSITION_QUERY_REQ)
            {
                List<Holding> holdings = user.Holdings.Where(h => h.Quantity > 0).ToList();
                TC_POSITION_ANSW answ = new TC_POSITION_ANSW { m_nCount = (uint)holdings.Count, m_nTraderID = user.Traderid };
                conn.Send(TcpStub.Frame(PTYPE_TC_POSITION_QUERY_ANSW, answ, holdings.Select(PositionRecord)));
            }
            else if (type == PTYPE_OM_ORDER_QUERY_REQ)
            {
                OM_ORDER_QUERY_REQ req = TcpStub.Parse<OM_ORDER_QUERY_REQ>(data);
                List<Order> orders = Exchange.Orders.Where(o => o.Trader == user.Traderid && o.State == 2 && o.CancelDate == Program.Today).Reverse().ToList();
                List<Order> page = Page(orders, req.m_nOffset, req.m_nCount, typeof(OM_CANCELLATION_QUERY_ANSW), typeof(OM_CANCELLATION_QUERY_ANSW.COrder));
                OM_CANCELLATION_QUERY_ANSW answ = new OM_CANCELLATION_QUERY_ANSW { m_nTotal = (uint)orders.Count, m_nOffset = req.m_nOffset, m_nCount = (uint)page.Count, m_nTraderID = user.Traderid, m_cNickName = TcpStub.Chars(user.Nickname, MAX_NICK_NAME_LEN) };
                conn.Send(TcpStub.Frame(PTYPE_OM_ORDER_QUERY_ANSW, answ, page.Select(o => CancelRecord(o, user))));
            }
            else if (type == PTYPE_TC_CANCELLATION_ORDER_REQ)
            {
                Exchange.CancelOrders(user, TcpStub.Parse<TC_CANCEL_ORDER_REQ>(data).m_nType);
                conn.Send(TcpStub.Frame(PTYPE_TC_CANCELLATION_ORDER_ANSW, new TC_CANCEL_ORDER_ANSW { m_nTraderID = user.Traderid }));
            }
            else if (type == PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_REQ)
            {
                conn.Send(TcpStub.Frame(PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_ANSW, Quantity(user, TcpStub.Parse<TC_TRADER_WARE_QUANTITY_QUERY_REQ>(data))));
            }
            else
            {
                Program.Log("交易服务器不处理包 " + type);
            }
        }

        private static void Login(Conn conn, TC_LOGIN_REQ req)
        {
            string name = IPRUtil.StringFromByteArray(req.m_nUser);
            User user = Exchange.FindUser(name);
            TC_LOGIN_ANSW answ = new TC_LOGIN_ANSW { m_nErr = (uint)TC_LOGIN_ANSW.TC_LOGIN_ERR.ILLEGAL_USR_PWD };
            if (user != null && PELVONORBase64.EncodeBase64WithBytes(req.m_cPassword) == user.PasswordHash)
            {
                answ.m_nErr = 0;
                answ.m_nTraderID = user.Traderid;
                conn.TraderId = user.Traderid;
                traders[user.Traderid] = conn;
            }
            Program.Log("交易登录 " + name + "：" + (answ.m_nErr == 0 ? "成功，交易商 " + user.Traderid : "账号或密码错误"));
            conn.Send(TcpStub.Frame(PTYPE_TC_LOGIN_ANSW, answ));
        }

        /// <summary>
        /// 模拟注册：开一个带模拟资金的账户，答交易商号、登录名和加密的登录密码
        /// </summary>
        private static void SimulateRegister(Conn conn)
        {
            string password = random.Next(100000, 1000000).ToString();
            User user = Exchange.NewUser("", password, password, Program.Data.SimulateMoney);
            user.Nickname = "m" + user.Traderid;
            user.Info["Nickname"] = user.Nickname;
            Program.Log("模拟注册：交易商 " + user.Traderid + "，登录名 " + user.Nickname + "，密码 " + password);
            OM_SIMULATE_REGISTER_ANSW answ = new OM_SIMULATE_REGISTER_ANSW
            {
                m_nTrader = (uint)user.Traderid,
                m_cUser = IPRUtil.CopyToByteArray(user.Nickname, 8),
                m_cPassword = INBAES.EncryptWithString(password)
            };
            conn.Send(TcpStub.Frame(PTYPE_OM_SIMULATE_REGISTER_ANSW, answ));
        }

        /// <summary>
        /// 推送给交易商的消息：OM_MESSAGE_REQ + UTF-8 文字
        /// </summary>
        public static void PushMessage(long traderId, string text)
        {
            Program.Log("消息 → " + traderId + "：" + text);
            if (traders.ContainsKey(traderId))
            {
                // 客户端的消息框按唯一的半角冒号拆成标题和正文
                byte[] bytes = Encoding.UTF8.GetBytes("交易通知:" + text.Replace(':', '：'));
                OM_MESSAGE_REQ message = new OM_MESSAGE_REQ
                {
                    m_nDate = (uint)Program.Today, m_nTime = (uint)Program.NowTime, m_nCount = (uint)bytes.Length,
                    m_nMsgType = IPRConsts.MessageType.MSG_INFORM, m_nTraderID = traderId
                };
                traders[traderId].Send(TcpStub.Frame(PTYPE_OM_MESSAGE_ANSW, message, null, bytes));
            }
        }

        private static List<T> Page<T>(List<T> list, uint offset, uint count, Type head, Type record)
        {
            int fit = (ushort.MaxValue - IPRUtil.SizeOfStruct(head)) / IPRUtil.SizeOfStruct(record);
            return list.Skip((int)offset).Take(Math.Min(count == 0 ? fit : (int)count, fit)).ToList();
        }

        private static TC_TRADER_MONEY_ANSW Money(User user)
        {
            long market = user.Holdings.Sum(Exchange.MarketValue);
            return new TC_TRADER_MONEY_ANSW
            {
                m_nTrader = user.Traderid,
                m_nBalance = user.Money,
                m_nInMoney = user.InMoney,
                m_nOutMoney = user.OutMoney,
                m_nBrokerage = user.Brokerage,
                m_nProfitLoss = user.ProfitLoss,
                m_nFloatProfitLoss = market - user.Holdings.Sum(h => h.Cost),
                m_nNetAssets = user.Money + market,
                m_nLastTradeDate = (uint)user.LastTradeDate,
                m_nLastTradeTime = (uint)user.LastTradeTime,
                m_nTempBail = user.Frozen,
                m_nRemain = user.Money,
                m_nCanUseMoney = user.Money - user.Frozen,
                m_nCanOutMoney = user.Money - user.Frozen,
                m_nTotalMarket = market,
                m_nBuyContMoney = user.BuyMoney,
                m_nSaleContMoney = user.SaleMoney
            };
        }

        private static object EntrustRecord(Order o)
        {
            return new TC_ORDER_QUERY_ANSW.COrder
            {
                m_nDate = o.Date, m_nSerialNo = o.No, m_cWareID = TcpStub.Chars(o.Ware, MAX_WARE_LEN), m_nPrice = (int)o.Price,
                m_nQuotity = o.Quantity, m_nContNum = o.Filled, m_nTime = o.Time, m_nBrokerage = (uint)o.Brokerage, m_nBailMoney = (uint)o.Frozen,
                m_cBuyOrSal = o.Side, m_cOpenOrFlat = o.OpenFlat, m_nOrderType = o.Type, m_cReserve = new char[4], m_nTraderID = o.Trader
            };
        }

        private static object DealRecord(Deal d)
        {
            return new TC_CONTRACT_ANSW.CContract
            {
                m_nDate = d.Date, m_nContNo = d.No, m_nOrderDate = d.Order.Date, m_nOrderNo = d.Order.No, m_nContNum = (uint)d.Order.Quantity,
                m_nContPrice = (int)d.Price, m_nBrokerage = (uint)d.Brokerage, m_cWareID = TcpStub.Chars(d.Order.Ware, MAX_WARE_LEN),
                m_cBuyOrSal = d.Order.Side, m_cOpenOrFlat = d.Order.OpenFlat, m_nTime = (uint)d.Time, m_nPositionPrice = d.Price,
                m_cReserve = new char[4], m_nTrader = d.Order.Trader
            };
        }

        private static object PositionRecord(Holding h)
        {
            long market = Exchange.MarketValue(h);
            return new TC_POSITION_ANSW.CPosition
            {
                m_cWareID = TcpStub.Chars(h.Ware, MAX_WARE_LEN), m_nBuyTotal = (uint)h.BuyTotal, m_nSaleTotal = (uint)h.SaleTotal,
                m_nInitTotal = (uint)(h.Quantity - h.BuyTotal + h.SaleTotal), m_nProfit = h.Profit, m_nContMoney = h.Cost,
                m_nFrozenTotal = (uint)h.Frozen, m_nCanUseQuantity = (int)(h.Quantity - h.Frozen), m_nPositionQuantity = (int)h.Quantity,
                m_nAvgPrice = (int)(h.Cost / h.Quantity), m_nProfitLossRate = h.Cost == 0 ? 0 : (int)((market - h.Cost) * 10000 / h.Cost),
                m_nHoldValue = h.Cost, m_nMarketValue = market, m_nFloatProfitLoss = market - h.Cost
            };
        }

        private static object CancelRecord(Order o, User user)
        {
            return new OM_CANCELLATION_QUERY_ANSW.COrder
            {
                m_nCancelDate = o.CancelDate, m_nCancelSerialNo = o.CancelNo, m_nDate = o.Date, m_nSerialNo = o.No,
                m_cWareID = TcpStub.Chars(o.Ware, MAX_WARE_LEN), m_nUser = TcpStub.Chars(user.Nickname, 8), m_nPrice = (int)o.Price,
                m_nQuotity = o.Quantity, m_nContNum = o.Filled, m_nTime = o.CancelTime, m_nRemainder = user.Money - user.Frozen,
                m_cBuyOrSal = o.Side, m_cOpenOrFlat = o.OpenFlat, m_nOrderType = o.Type, m_nCancelNum = o.Quantity - o.Filled, m_nTrader = o.Trader
            };
        }

        /// <summary>
        /// 可买：可用资金按该价（含手续费）能买的数量，取整到最小单位；可卖：持仓中未冻结的数量
        /// </summary>
        private static TC_TRADER_WARE_QUANTITY_QUERY_ANSW Quantity(User user, TC_TRADER_WARE_QUANTITY_QUERY_REQ req)
        {
            string wareId = IPRUtil.StringFromCharArray(req.m_cWare);
            WareState ware = Market.Find(wareId);
            Holding holding = user.Holding(wareId);
            TC_TRADER_WARE_QUANTITY_QUERY_ANSW answ = new TC_TRADER_WARE_QUANTITY_QUERY_ANSW
            {
                m_nTraderID = user.Traderid, m_cWare = TcpStub.Chars(wareId, MAX_WARE_LEN), m_cReserve = new char[4], m_nSaleQuantity = holding.Quantity - holding.Frozen
            };
            long price = req.m_nPrice > 0 ? req.m_nPrice : ware == null ? 0 : ware.Offer;
            if (ware != null && price > 0)
            {
                long quantity = (user.Money - user.Frozen) * 100000 / (price * (100000 + ware.Info.Brokerage));
                answ.m_nBuyQuantity = quantity - quantity % ware.Info.MinOrderUnit;
            }
            return answ;
        }
    }
}
