/*
 * Holds one set of account money values as settable properties with no logic; nearly all values
 * are strings, so callers parse them before any arithmetic.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// Every member is an auto-property with no validation: on a new instance the strings are null
    /// and the two numeric properties are 0 until set.
    /// </summary>
    public class AccountMoneyResult
    {
        /// <summary>
        /// A long, one of only two properties not stored as text.
        /// </summary>
        public long M_nTrader { get; set; }
        public string M_nBalance { get; set; }
        public string M_nCredit { get; set; }
        public string M_nInMoney { get; set; }
        public string M_nOutMoney { get; set; }
        public string M_nBailMoney { get; set; }
        public string M_nBrokerage { get; set; }
        public string M_nTempBrokerage { get; set; }
        public string M_nLastTradeDate { get; set; }
        public string M_nLastTradeTime { get; set; }
        public string M_cUser { get; set; }
        public string M_cName { get; set; }
        public string M_nCurrency { get; set; }
        public string M_nTempBail { get; set; }
        public string M_nBorrowBailMoney { get; set; }
        /// <summary>
        /// An int that this class only stores.
        /// </summary>
        public int M_nIndex { get; set; }
        /// <summary>
        /// Strings keep whatever format the setter supplies; nothing here rounds or parses them.
        /// </summary>
        public string M_FundBalance{ get; set; }
        public string M_nInterest{ get; set; }
        public string M_nVirtualMoney { get; set; }
        public string M_AvailableFunds { get; set; }
        public string M_TotalAssets { get; set; }
        public string M_nProfitLoss { get; set; }
        public string M_nFloatProfitLoss { get; set; }
        public string M_nReplyBailMoney { get; set; }
        public string M_nReplyBrokerage { get; set; }
        public string M_nRemain { get; set; }
        public string M_nCanUseMoney { get; set; }
        public string M_nCanOutMoney { get; set; }
        public string M_nTotalMarket { get; set; }
        public string M_nRaiseGoods { get; set; }
        public string M_nRaiseFunds { get; set; }
        public string M_nBuyContMoney { get; set; }
        public string M_nSaleContMoney { get; set; }
    }
}
