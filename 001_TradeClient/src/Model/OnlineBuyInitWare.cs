/*
 * Carries one ware offered for online subscription, together with its quantity limits and the
 * subscription result. It inherits ErrMsg and SuccMsg from ResultStatus, so the same object also
 * carries a response status.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 在线申购的商品与申购记录（IPRHttpStruct.Trader_Ware 的字段加申购限额和结果）
    /// </summary>
    public class OnlineBuyInitWare : ResultStatus
    {
        public int Id { get; set; }
        public int Activityid { get; set; }
        public long Traderid { get; set; }
        public string Ware_id { get; set; }
        public string Ware_name { get; set; }
        public int Warenum { get; set; }
        public int Base { get; set; }
        public int Donate { get; set; }
        public int Initdate { get; set; }
        public int Lockcount { get; set; }
        public int Locked { get; set; }
        public int Issueprice { get; set; }
        public int Cont_type { get; set; }
        public string Nickpwd { get; set; }
        /// <summary>
        /// The minimum, maximum and step for a subscription quantity are stored as given, with no
        /// check against each other here.
        /// </summary>
        public int Buy_min { get; set; }
        public int Buy_max { get; set; }
        public int Buy_min_unit { get; set; }

        /// <summary>
        /// 0 委托，1 成功，2 失败
        /// </summary>
        public int Ex_flag { get; set; }

        /// <summary>
        /// 申购占用的资金
        /// </summary>
        public string BuyInitWareOfMoney { get; set; }

        /// <summary>
        /// 报表中的成交笔数、手续费和成交金额（显示值）
        /// </summary>
        public uint M_nContNum { get; set; }
        /// <summary>
        /// These two are display strings, while M_nContNum stays a raw count.
        /// </summary>
        public string M_nBrokerage { get; set; }
        public string M_nDealMoney { get; set; }
    }
}
