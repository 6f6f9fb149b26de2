// Stand-in for the trade server's accounts, orders and matching, for local runs only.
// Orders fill whole against the current quote: a buy at or above the first offer, a sell at or below the first bid.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using TradeClient.Model;
using TradeClient.Utils;
using ZenreRel;
using static TradeClient.NetWork.IPRCommunication;

namespace StubServers
{
    public class Holding
    {
        public string Ware;
        public long Quantity, Cost, Frozen, BuyTotal, SaleTotal, Profit;
    }

    public class User
    {
        public long Traderid;
        public string Nickname, Password, FundPassword;
        public long Money;
        public bool FirstLogin, FirstInout;
        public string UpdateAccountUrl;
        public int Sign_type, Sign_state;
        public List<Holding> Holdings = new List<Holding>();

        /// <summary>
        /// 用户资料，键同客户端的 UserInfo
        /// </summary>
        public JsonData Info = new JsonData();

        public string PasswordHash, FundHash;
        public long Frozen, InMoney, OutMoney, Brokerage, ProfitLoss, BuyMoney, SaleMoney;
        public int LastTradeDate, LastTradeTime;

        public Holding Holding(string ware)
        {
            Holding holding = Holdings.Find(h => h.Ware == ware);
            if (holding == null)
            {
                holding = new Holding { Ware = ware };
                Holdings.Add(holding);
            }
            return holding;
        }
    }

    public class Order
    {
        public uint No, Date;
        public int Time;
        public long Trader;
        public string Ware;
        public char Side, OpenFlat;
        public uint Price;
        public int Quantity, Filled;
        public short Type;
        public long Frozen, Brokerage;

        /// <summary>
        /// 0 未成交，1 已成交，2 已撤单
        /// </summary>
        public int State;
        public uint CancelNo, CancelDate;
        public int CancelTime;
    }

    public class Deal
    {
        public uint No, Date;
        public int Time;
        public Order Order;
        public uint Price;
        public long Brokerage;
    }

    /// <summary>
    /// 出入金流水，字段名同客户端读的 InoutHistory
    /// </summary>
    public class Flow
    {
        public uint Serial;
        public int In_or_out;
        public string Serial_time;
        public long Amount, Trader;
        public string Account_name, Account_no;
        public int State = 1;
        public string Check_msg = "";
        public string Err_code = "0";
        public string Err_reason = "";
        public int Date;
    }

    public static class Exchange
    {
        public static List<Order> Orders = new List<Order>();
        public static List<Deal> Deals = new List<Deal>();
        public static List<Flow> Flows = new List<Flow>();
        public static List<OnlineBuyInitWare> Subscriptions = new List<OnlineBuyInitWare>();
        public static List<WarePickup> Pickups = new List<WarePickup>();
        private static uint serial = 0;

        public static List<User> Users
        {
            get { return Program.Data.Users; }
        }

        public static void Init()
        {
            foreach (User user in Users)
            {
                user.PasswordHash = Hash(user.Password);
                user.FundHash = Hash(user.FundPassword);
            }
        }

        /// <summary>
        /// 客户端发来的密码形式：INBAES(MD5 16位) 的 Base64
        /// </summary>
        public static string Hash(string password)
        {
            return INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16(password ?? ""));
        }

        public static User FindUser(string name)
        {
            return Users.Find(u => u.Nickname == name || u.Traderid.ToString() == name);
        }

        public static User FindUser(long traderId)
        {
            return Users.Find(u => u.Traderid == traderId);
        }

        public static User NewUser(string name, string password, string fundPassword, long money)
        {
            User user = new User { Traderid = Users.Max(u => u.Traderid) + 1, Nickname = name, Money = money, FirstLogin = true, FirstInout = true };
            user.PasswordHash = Hash(password);
            user.FundHash = Hash(fundPassword);
            HttpStub.Put(user.Info, "Traderid", user.Traderid, "Username", "", "Nickname", name, "Phone", "", "Email", "", "Address", "", "Postcode", "", "Id_type", 0,
                "Id_no", "", "Bank_name", "", "Bank_no", "", "Bank_address", "", "Account_name", "", "Account_type", 0, "Description", "");
            Users.Add(user);
            return user;
        }

        public static uint NextSerial()
        {
            return ++serial;
        }

        /// <summary>
        /// The ware's fee rate is in the client's unit, thousandths of a percent (150 = 0.15%)
        /// </summary>
        public static long Fee(WareInfo ware, long amount)
        {
            return amount * ware.Brokerage / 100000;
        }

        public static string Yuan(long money)
        {
            return (money / 1000.0).ToString("0.00");
        }

        public static long MarketValue(Holding holding)
        {
            WareState ware = Market.Find(holding.Ware);
            return ware == null ? holding.Cost : (long)ware.Price * holding.Quantity;
        }

        public static TC_ORDER_ANSW PlaceOrder(User user, TC_ORDER_REQ req)
        {
            TC_ORDER_ANSW answ = new TC_ORDER_ANSW { m_nTrader = req.m_nTraderID, m_nOrderDate = (uint)Program.Today };
            string wareId = IPRUtil.StringFromCharArray(req.m_cWare);
            WareState ware = Market.Find(wareId);
            if (user == null || user.Traderid != req.m_nTraderID)
            {
                answ.m_nRet = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_TRADER_INVALID;
                return answ;
            }
            if (req.m_cBuyOrSal == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_CANCEL)
            {
                Order pending = Orders.Find(o => o.No == req.m_nSerialNo && o.Trader == user.Traderid && o.State == 0);
                if (pending == null)
                {
                    answ.m_nRet = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_CANCEL_VALID;
                    return answ;
                }
                Cancel(pending);
                answ.m_nOrderNo = pending.CancelNo;
                return answ;
            }
            bool buy = req.m_cBuyOrSal == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY;
            uint price = req.m_nOrderType == 0 ? req.m_nPrice : ware == null ? 0 : buy ? ware.Offer : ware.Bid;
            int err = 0;
            if (ware == null)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_WARE_NOEXIST;
            }
            else if (!buy && req.m_cBuyOrSal != (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_SALE)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_BUSITYPE_VALID;
            }
            else if (req.m_nQuotity <= 0 || req.m_nQuotity % ware.Info.MinOrderUnit != 0 || req.m_nQuotity > ware.Info.MaxOrderQty)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_QUOTITY_VALID;
            }
            else if (price < ware.DownLimit || price > ware.UpLimit)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_NOT_IN_EFFECTIVE_PRICE;
            }
            else if (price % ware.Info.Step != 0)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_NOT_CHANGE_PRICE_INTEGER;
            }
            long amount = (long)price * req.m_nQuotity;
            long frozen = err == 0 && buy ? amount + Fee(ware.Info, amount) : 0;
            if (err == 0 && buy && frozen > user.Money - user.Frozen)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_TRADER_MONEY_AVAILABLE;
            }
            else if (err == 0 && !buy && user.Holding(wareId).Quantity - user.Holding(wareId).Frozen < req.m_nQuotity)
            {
                err = (int)TC_ORDER_ANSW.ORDER_ERR.ORDCK_TRANSFERABLE_SHORTAGE;
            }
            if (err != 0)
            {
                answ.m_nRet = err;
                return answ;
            }
            Order order = new Order
            {
                No = NextSerial(), Date = (uint)Program.Today, Time = Program.NowTime, Trader = user.Traderid, Ware = wareId,
                Side = req.m_cBuyOrSal, OpenFlat = req.m_cOpenOrFlat == 0 ? (char)TC_ORDER_REQ.ENUM_EXCHANGE.ORDEC_OPEN : req.m_cOpenOrFlat,
                Price = price, Quantity = req.m_nQuotity, Type = req.m_nOrderType, Frozen = frozen
            };
            if (buy)
            {
                user.Frozen += frozen;
            }
            else
            {
                user.Holding(wareId).Frozen += order.Quantity;
            }
            Orders.Add(order);
            answ.m_nOrderNo = order.No;
            Program.Log("委托 " + order.No + "：" + user.Nickname + " " + order.Side + " " + wareId + " " + order.Quantity + " @ " + Yuan(price));
            return answ;
        }

        /// <summary>
        /// 新委托答复后和行情变动后，撮合该商品的未成交委托
        /// </summary>
        public static void Match(WareState ware)
        {
            foreach (Order order in Orders.Where(o => o.State == 0 && o.Ware == ware.Info.Id).ToList())
            {
                TryFill(order, ware);
            }
        }

        private static void TryFill(Order order, WareState ware)
        {
            if (order.Side == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY && (order.Type != 0 || order.Price >= ware.Offer))
            {
                Fill(order, ware, ware.Offer);
            }
            else if (order.Side == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_SALE && (order.Type != 0 || order.Price <= ware.Bid))
            {
                Fill(order, ware, ware.Bid);
            }
        }

        private static void Fill(Order order, WareState ware, uint price)
        {
            User user = FindUser(order.Trader);
            Holding holding = user.Holding(order.Ware);
            long amount = (long)price * order.Quantity;
            long fee = Fee(ware.Info, amount);
            if (order.Side == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY)
            {
                user.Frozen -= order.Frozen;
                user.Money -= amount + fee;
                user.BuyMoney += amount;
                holding.Quantity += order.Quantity;
                holding.Cost += amount + fee;
                holding.BuyTotal += order.Quantity;
            }
            else
            {
                long cost = holding.Cost * order.Quantity / holding.Quantity;
                holding.Frozen -= order.Quantity;
                holding.Quantity -= order.Quantity;
                holding.Cost -= cost;
                holding.SaleTotal += order.Quantity;
                holding.Profit += amount - fee - cost;
                user.ProfitLoss += amount - fee - cost;
                user.Money += amount - fee;
                user.SaleMoney += amount;
            }
            user.Brokerage += fee;
            user.LastTradeDate = Program.Today;
            user.LastTradeTime = Program.NowTime;
            order.State = 1;
            order.Filled = order.Quantity;
            order.Frozen = 0;
            order.Brokerage = fee;
            Deals.Add(new Deal { No = NextSerial(), Date = (uint)Program.Today, Time = Program.NowTime, Order = order, Price = price, Brokerage = fee });
            TradeServer.PushMessage(user.Traderid, string.Format("委托 {0} 已成交：{1} {2}({3}) {4} 件，成交价 {5}，手续费 {6}",
                order.No, order.Side == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY ? "买入" : "卖出", ware.Info.Name, ware.Info.Id, order.Quantity, Yuan(price), Yuan(fee)));
        }

        public static void Cancel(Order order)
        {
            User user = FindUser(order.Trader);
            if (order.Side == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY)
            {
                user.Frozen -= order.Frozen;
            }
            else
            {
                user.Holding(order.Ware).Frozen -= order.Quantity;
            }
            order.Frozen = 0;
            order.State = 2;
            order.CancelNo = NextSerial();
            order.CancelDate = (uint)Program.Today;
            order.CancelTime = Program.NowTime;
            TradeServer.PushMessage(user.Traderid, "委托 " + order.No + " 已撤单");
        }

        /// <summary>
        /// 批量撤单：CANCEL_ALL（及 0）全部，CANCEL_BUY 买单，CANCEL_SALE 卖单，CANCEL_LAST 最后一笔
        /// </summary>
        public static void CancelOrders(User user, int type)
        {
            List<Order> pending = Orders.Where(o => o.Trader == user.Traderid && o.State == 0).ToList();
            if (type == (int)TC_CANCEL_ORDER_REQ.CANCELTYPE.CANCEL_BUY || type == (int)TC_CANCEL_ORDER_REQ.CANCELTYPE.CANCEL_SALE)
            {
                char side = type == (int)TC_CANCEL_ORDER_REQ.CANCELTYPE.CANCEL_BUY ? (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY : (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_SALE;
                pending = pending.Where(o => o.Side == side).ToList();
            }
            else if (type == (int)TC_CANCEL_ORDER_REQ.CANCELTYPE.CANCEL_LAST)
            {
                pending = pending.Skip(pending.Count - 1).ToList();
            }
            pending.ForEach(Cancel);
        }
    }
}
