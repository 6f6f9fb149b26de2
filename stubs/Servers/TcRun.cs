// Stand-in for the HTTP server's /app/tcrun requests, for local runs only; each is answered by its code (the HEAD's
// Type) as the client's windows read it: login, version, registration, user data and passwords, bank signing,
// in/out records, deal history, online subscription, goods pick-up, system notices and the user report.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using TradeClient.Model;
using TradeClient.NetWork;
using static StubServers.HttpStub;

namespace StubServers
{
    public static class TcRun
    {
        public static JsonData Handle(byte code, string prefix, JsonData req)
        {
            StubData data = Program.Data;
            User user = Exchange.FindUser(Num(req, "Traderid") != 0 ? Num(req, "Traderid") : Num(req, "Trader") != 0 ? Num(req, "Trader") : Num(req, "Deal_num"));
            switch (code)
            {
                case IPRHttpStruct.REQUEST_LOGIN:
                    user = Exchange.FindUser(Str(req, "UserName"));
                    if (user == null || Str(req, "Passwd") != user.PasswordHash)
                    {
                        return Obj("ErrMsg", "交易账号或密码错误");
                    }
                    if (!string.IsNullOrEmpty(user.UpdateAccountUrl))
                    {
                        return Obj("ErrMsg", "开户资料尚未完善", "UpdateAccountUrl", user.UpdateAccountUrl);
                    }
                    return Obj("First_login", user.FirstLogin, "First_inout", user.FirstInout);
                case IPRHttpStruct.REQUESTPACKAGE_VERSION:
                    return Obj("Ota_version", UpdateVersion ?? Str(req, "OtaVer"), "Update_url", UpdateVersion == null ? "" : UpdatePath(),
                        "Firmid", data.Firmid, "TradeDate", Program.Today, "Date", Program.Today);
                case (byte)REQUEST_CODE.REQUEST_CODE_GET_FIRM_LIST:
                    return Json(data.Firms);
                case (byte)REQUEST_CODE.REQUEST_CODE_GET_BANK_LIST:
                    return Obj("Banks", data.Banks);
                case (byte)REQUEST_CODE.REQUEST_CODE_REGISTER_NEW:
                    // 检测登录名与注册同号，检测带前缀 "search"
                    if (prefix == "search")
                    {
                        return Exchange.FindUser(Str(req, "Nickname")) == null ? Obj("SuccMsg", "登录名可以使用") : Obj("ErrMsg", "登录名已被使用");
                    }
                    return Register(req);
                case IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CUSTOM_ADD:
                    // 模拟注册后补登的资料，交易商号在 Reg_usercode
                    user = Exchange.FindUser(Num(req, "Reg_usercode"));
                    if (user == null)
                    {
                        return Obj("ErrMsg", "交易账户不存在");
                    }
                    Put(user.Info, "Username", Str(req, "Reg_true_name"), "Phone", Str(req, "Reg_phone"), "Address", Str(req, "Reg_address"));
                    return Obj("SuccMsg", "注册资料已保存");
                case IPRHttpStruct.REQUESTPACKAGE_SYSTEM_MESSAGE:
                    return Json(data.Notices);
                case IPRHttpStruct.IPR_HTTP_REQUESTPACKAGE_WARE_INFO:
                    return Json(data.Issues);
                case IPRHttpStruct.REQUESTPACKAGE_WARE_PACK:
                    return Json(data.Packages);
                case IPRHttpStruct.REQUESTPACKAGE_WARE_HOUSE:
                    return Json(data.Houses);
            }
            if (user == null)
            {
                return Obj("ErrMsg", "交易账户不存在");
            }
            switch (code)
            {
                case IPRCommunication.IPR_HTTP_USERINFO:
                    return user.Info;
                case IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CUSTOM_UPDATE:
                    foreach (string key in new[] { "Phone", "Email", "Address", "Postcode", "Account_name", "Bank_address", "Bank_no" })
                    {
                        Put(user.Info, key, Str(req, key));
                    }
                    return user.Info;
                case IPRHttpStruct.REQUESTPACKAGE_CUSTOM_RESET_PASSWD:
                    bool fund = Num(req, "OptType") == 1;
                    if (Str(req, "Oldpwd") != (fund ? user.FundHash : user.PasswordHash))
                    {
                        return Obj("ErrMsg", "原密码不正确");
                    }
                    if (fund)
                    {
                        user.FundHash = Str(req, "Nickpwd");
                        user.FirstInout = false;
                    }
                    else
                    {
                        user.PasswordHash = Str(req, "Nickpwd");
                        user.FirstLogin = false;
                    }
                    return Obj("SuccMsg", fund ? "资金密码修改成功" : "登录密码修改成功");
                case IPRCommunication.REQUESTPACKAGE_SIGN_LOOK_BY_ID:
                    return Obj("Sign_type", user.Sign_type, "Sign_state", user.Sign_state);
                case IPRCommunication.REQUESTPACKAGE_SIGN:
                    user.Sign_type = 1;
                    user.Sign_state = 0;
                    Put(user.Info, "Bank_name", BankName(Str(req, "Bank_code")), "Bank_no", Str(req, "Account_no"), "Account_name", Str(req, "Account_name"),
                        "Account_type", (int)Num(req, "Account_type"), "Bank_address", Str(req, "Account_open"), "Id_type", (int)Num(req, "No_type"), "Id_no", Str(req, "No_id"));
                    return Obj("SuccMsg", "银行签约成功");
                case IPRCommunication.REQUESTPACKAGE_SIGN_OPER:
                    if (Str(req, "Nickpwd") != user.FundHash)
                    {
                        return Obj("ErrMsg", "资金密码不正确");
                    }
                    user.Sign_type = 0;
                    user.Sign_state = 0;
                    return Obj("SuccMsg", "银行解约成功");
                case IPRCommunication.REQUESTPACKAGE_INOUTMONEY_HISTORY:
                    return Paged(req, "InoutHistory", Exchange.Flows.Where(f => f.Trader == user.Traderid && InRange(f.Date, req, "StartDate", "EndDate")).Reverse());
                case IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CONTRACT:
                    return Paged(req, "OpenOrders", Exchange.Deals.Where(d => d.Order.Trader == user.Traderid && InRange((int)d.Date, req, "BeginTime", "EndTime")).Reverse().Select(DealRow));
                case IPRHttpStruct.REQUESTPACKAGE_ONLINE_WARE:
                    return Json(Subscribe(user, req));
                case IPRHttpStruct.REQUESTPACKAGE_SOMEONE_SHARE:
                    return Paged(req, "ShareWares", Subscriptions(user, req));
                case IPRHttpStruct.REQUESTPACKAGE_WARE_PEIHAO_LIST:
                    return Paged(req, "Phs", Subscriptions(user, req).Where(s => s.Lockcount > 0 && s.Ex_flag == 1));
                case IPRHttpStruct.REQUESTPACKAGE_WARE_BOLLAT_SUM:
                    return Paged(req, "Bsums", Subscriptions(user, req));
                case IPRHttpStruct.REQUESTPACKAGE_WARE_ONLINE_CANCEL:
                    return CancelSubscription(user, (int)Num(req, "Id"));
                case IPRHttpStruct.REQUESTPACKAGE_TRADER_CONTRACT:
                    return Json(data.Contacts.Where(c => c.Traderid == user.Traderid).ToList());
                case IPRHttpStruct.REQUESTPACKAGE_WARE_PICKUP_APPLY:
                    return Pickup(user, req);
                case IPRHttpStruct.REQUESTPACKAGE_TRADER_ALL_REPORT:
                    return Report(user, req);
            }
            return Obj("ErrMsg", "模拟服务器不处理请求 " + code);
        }

        private static JsonData Register(JsonData req)
        {
            string name = Str(req, "Reg_username");
            string phone = Str(req, "Reg_phone");
            if (name.Length == 0 || Exchange.FindUser(name) != null)
            {
                return Obj("ErrMsg", "登录名为空或已被使用");
            }
            if (Str(req, "Reg_passwd").Length == 0 || Str(req, "FunReg_passwd").Length == 0)
            {
                return Obj("ErrMsg", "登录密码和资金密码不能为空");
            }
            if (!SmsCodeMatches(phone, Str(req, "Reg_verify_code")))
            {
                return Obj("ErrMsg", "短信验证码不正确");
            }
            User user = Exchange.NewUser(name, Str(req, "Reg_passwd"), Str(req, "FunReg_passwd"), 0);
            Put(user.Info, "Username", Str(req, "Reg_true_name"), "Phone", phone, "Email", Str(req, "Reg_email"), "Address", Str(req, "Reg_address"),
                "Postcode", Str(req, "Reg_postCode"), "Id_type", (int)Num(req, "Reg_id_type"), "Id_no", Str(req, "Reg_id_no"), "Bank_name", BankName(Str(req, "Reg_bank")),
                "Bank_no", Str(req, "Reg_account"), "Bank_address", Str(req, "Reg_open"), "Account_name", Str(req, "Reg_BankAccountName"),
                "Account_type", (int)Num(req, "Reg_BankAccountType"), "Description", "");
            Program.Log("注册：交易商 " + user.Traderid + "，登录名 " + name);
            return Obj("SuccMsg", "注册成功，交易账号：" + user.Traderid);
        }

        private static string BankName(string code)
        {
            Bank bank = Program.Data.Banks.Find(b => b.Bank_code == code || b.Bank_name == code);
            return bank == null ? code : bank.Bank_name;
        }

        private static bool InRange(int date, JsonData req, string begin, string end)
        {
            int from = Program.DateOf(Str(req, begin));
            int to = Program.DateOf(Str(req, end));
            return (from == 0 || date >= from) && (to == 0 || date <= to);
        }

        /// <summary>
        /// 第 PageIndex 页（从 1 起，每页 PageSize 条，0 为全部）和 Page {PageIndex, PageSize, TotalCount}
        /// </summary>
        private static JsonData Paged<T>(JsonData req, string key, IEnumerable<T> rows)
        {
            List<T> list = rows.ToList();
            int index = (int)Math.Max(1, Num(req, "PageIndex"));
            int size = Num(req, "PageSize") > 0 ? (int)Num(req, "PageSize") : Math.Max(1, list.Count);
            return Obj(key, list.Skip((index - 1) * size).Take(size).ToList(), "Page", Obj("PageIndex", index, "PageSize", size, "TotalCount", list.Count));
        }

        private static JsonData DealRow(Deal d)
        {
            return Obj("M_cWareID", d.Order.Ware, "M_nDate", (long)d.Date, "M_nContNo", (long)d.No, "M_nOrderDate", (long)d.Order.Date, "M_nOrderNo", (long)d.Order.No,
                "M_nTrader", d.Order.Trader, "M_nContNum", d.Order.Quantity, "M_nFlatNum", 0, "M_nContPrice", (long)d.Price, "M_nProfitPrice", 0, "M_nLossPrice", 0,
                "M_nBailMoney", 0, "M_nBrokerage", d.Brokerage, "M_cBuyOrSal", d.Order.Side.ToString(), "M_cOpenFlat", d.Order.OpenFlat.ToString(), "M_nTime", d.Time);
        }

        private static IEnumerable<OnlineBuyInitWare> Subscriptions(User user, JsonData req)
        {
            return Exchange.Subscriptions.Where(s => s.Traderid == user.Traderid && InRange(s.Initdate, req, "BeginTime", "EndTime")).Reverse();
        }

        /// <summary>
        /// 在线申购：发行量内先到先得，当即按发行价扣款入持仓；配号从该期已配数量往后排
        /// </summary>
        private static OnlineBuyInitWare Subscribe(User user, JsonData req)
        {
            OnlineBuyInitWare issue = Program.Data.Issues.Find(i => i.Ware_id == Str(req, "Ware_id"));
            int quantity = (int)Num(req, "Warenum");
            int sold = Exchange.Subscriptions.Where(s => issue != null && s.Ware_id == issue.Ware_id && s.Ex_flag == 1).Sum(s => (int)s.M_nContNum);
            int allotted = issue == null ? 0 : Math.Min(quantity, issue.Warenum - sold);
            long money = issue == null ? 0 : (long)allotted * issue.Issueprice;
            string err = issue == null ? "申购商品不存在" : quantity < issue.Buy_min || quantity > issue.Buy_max || quantity % issue.Buy_min_unit != 0 ? "申购量不符合要求"
                : allotted <= 0 ? "本期发行已售完" : money > user.Money - user.Frozen ? "可用资金不足" : null;
            if (err != null)
            {
                return new OnlineBuyInitWare { ErrMsg = err };
            }
            OnlineBuyInitWare subscription = new OnlineBuyInitWare
            {
                Id = Exchange.Subscriptions.Count + 1, Traderid = user.Traderid, Ware_id = issue.Ware_id, Ware_name = issue.Ware_name, Warenum = quantity,
                Issueprice = issue.Issueprice, Initdate = Program.Today, Ex_flag = 1, M_nContNum = (uint)allotted, Base = sold / issue.Buy_min_unit + 1,
                Lockcount = allotted / issue.Buy_min_unit, Buy_min_unit = issue.Buy_min_unit, BuyInitWareOfMoney = Exchange.Yuan(money), M_nDealMoney = Exchange.Yuan(money), M_nBrokerage = "0"
            };
            Exchange.Subscriptions.Add(subscription);
            user.Money -= money;
            Holding holding = user.Holding(issue.Ware_id);
            holding.Quantity += allotted;
            holding.Cost += money;
            TradeServer.PushMessage(user.Traderid, "申购 " + issue.Ware_name + " " + allotted + " 件，扣款 " + subscription.BuyInitWareOfMoney + " 元");
            return subscription;
        }

        private static JsonData CancelSubscription(User user, int id)
        {
            OnlineBuyInitWare subscription = Exchange.Subscriptions.Find(s => s.Id == id && s.Traderid == user.Traderid && s.Ex_flag == 1);
            Holding holding = subscription == null ? null : user.Holding(subscription.Ware_id);
            if (holding == null || holding.Quantity - holding.Frozen < subscription.M_nContNum)
            {
                return Obj("ErrMsg", "该申购不能撤销");
            }
            long money = subscription.M_nContNum * (long)subscription.Issueprice;
            holding.Quantity -= subscription.M_nContNum;
            holding.Cost = Math.Max(0, holding.Cost - money);
            user.Money += money;
            subscription.Ex_flag = 2;
            return Obj("SuccMsg", "申购已撤销，退款 " + Exchange.Yuan(money) + " 元");
        }

        private static JsonData Pickup(User user, JsonData req)
        {
            WarePickup pickup = JsonMapper.ToObject<WarePickup>(req.ToJson());
            Holding holding = user.Holding(pickup.Ware_id ?? "");
            if (pickup.Quantity <= 0 || holding.Quantity - holding.Frozen < pickup.Quantity)
            {
                return Obj("ErrMsg", "可提货数量不足");
            }
            holding.Cost -= holding.Cost * pickup.Quantity / holding.Quantity;
            holding.Quantity -= pickup.Quantity;
            pickup.Id = Exchange.Pickups.Count + 1;
            Exchange.Pickups.Add(pickup);
            TradeServer.PushMessage(user.Traderid, "提货申请 " + pickup.Id + "：" + pickup.Ware_id + " " + pickup.Quantity + " 件已受理");
            return Obj("SuccMsg", "提货申请已受理，编号 " + pickup.Id);
        }

        /// <summary>
        /// 用户报表：各表的行按客户端读入的类型（OnlineBuyInitWare、WarePickup）的字段名给出
        /// </summary>
        private static JsonData Report(User user, JsonData req)
        {
            List<JsonData> deals = Exchange.Deals.Where(d => d.Order.Trader == user.Traderid && InRange((int)d.Date, req, "BeginTime", "EndTime"))
                .Select(d => Obj("Traderid", user.Traderid, "Ware_id", d.Order.Ware, "Ware_name", WareName(d.Order.Ware), "Initdate", (int)d.Date,
                    "M_nContNum", d.Order.Quantity, "M_nBrokerage", Exchange.Yuan(d.Brokerage), "M_nDealMoney", Exchange.Yuan((long)d.Price * d.Order.Quantity))).ToList();
            List<JsonData> flows = Exchange.Flows.Where(f => f.Trader == user.Traderid && InRange(f.Date, req, "BeginTime", "EndTime"))
                .Select(f => Obj("Traderid", user.Traderid, "Id", (int)f.Serial, "Initdate", f.Date, "Cont_type", f.In_or_out, "BuyInitWareOfMoney", Exchange.Yuan(f.Amount))).ToList();
            List<JsonData> holdings = user.Holdings.Where(h => h.Quantity > 0)
                .Select(h => Obj("Traderid", user.Traderid, "Ware_id", h.Ware, "Ware_name", WareName(h.Ware), "Warenum", (int)h.Quantity, "M_nDealMoney", Exchange.Yuan(h.Cost))).ToList();
            List<OnlineBuyInitWare> subscriptions = Subscriptions(user, req).ToList();
            return Obj("TagMoneys", new List<JsonData> { Obj("Traderid", user.Traderid, "BuyInitWareOfMoney", Exchange.Yuan(user.Money - user.Frozen)) },
                "ShareWares", subscriptions, "Phs", subscriptions.Where(s => s.Lockcount > 0 && s.Ex_flag == 1).ToList(), "Bsums", subscriptions,
                "Contacts", deals, "Serials", flows, "Wpus", Exchange.Pickups.Where(p => p.Traderid == user.Traderid).ToList(), "Traderwares", holdings);
        }

        private static string WareName(string id)
        {
            WareState ware = Market.Find(id);
            OnlineBuyInitWare issue = Program.Data.Issues.Find(i => i.Ware_id == id);
            return ware != null ? ware.Info.Name : issue != null ? issue.Ware_name : id;
        }

        }
}
