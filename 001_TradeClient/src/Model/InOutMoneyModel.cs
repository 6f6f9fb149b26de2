/*
 * Holds one money transfer record for display. It has two groups of members: the m_n-prefixed
 * date, time, serial, money and trader values, and a set of snake_case request fields such as
 * Amount, Status and Bank_name. The computed properties turn raw values into display text through
 * IPRUtil helpers. DisplayType and DisplayMoney both read the m_nMoney getter, so they see the
 * already formatted string, not the raw value.
 */
using System;

namespace TradeClient.Model
{
    public class InOutMoneyModel
    {
        public uint m_nDate;
        public uint m_nTime;
        public uint m_nSerial = 0;
        /// <summary>
        /// Raw money text as assigned through the m_nMoney setter; only the getter applies
        /// formatting.
        /// </summary>
        public string _m_nMoney;
        public string _DisplayType;
        private long traderId;
        public long m_nTraderID { get => traderId; set => traderId = value; }
        public string m_nMoney
        {
            get
            {
                // Each read formats the stored raw text again, so the field itself stays
                // unformatted.
                return TradeClient.Utils.IPRUtil.GetShowPriceString(_m_nMoney);
            }
            set
            {
                _m_nMoney = value;
            }
        }
        public string DisplayType
        {
            get
            {
                // This normalises the backing field, but the value returned below ignores it.
                if (this._DisplayType == null)
                {
                    this._DisplayType = "";
                }
                // The label depends only on the sign of the parsed, formatted amount: positive
                // gives "转入", negative gives "转出", and zero gives an empty string.
                if (TradeClient.Utils.IPRUtil.SafeGetDouble(this.m_nMoney) > 0)
                {
                    return "转入";
                }
                else if (TradeClient.Utils.IPRUtil.SafeGetDouble(this.m_nMoney) < 0)
                {
                    return "转出";
                }
                else 
                    return ""; 
            }
            set
            {
                _DisplayType = value;
            }
        }

        public string DisplayMoneyType
        {
            get
            {
                return "CNY";
            }
        }
        public string DisplayMoney
        {
            get
            {
                // The null-coalescing fallback keeps bindings from receiving null when the
                // formatter returns null.
                return this.m_nMoney ?? "";
            }
        }
        
        public string DisplayDate
        {
            get
            {
                // The two parts are joined with one space, date first and then time.
                return String.Format("{0} {1}", TradeClient.Utils.IPRUtil.UInt32DateToYYYYMMDDFromUInt32(this.m_nDate), TradeClient.Utils.IPRUtil.TimeToHHMMSSssFromUInt32(this.m_nTime));
            }
        }
        string remark;
        public string Remark { get => remark; set => remark = value; }
        int id;
        public int Id { get => id; set => id = value; }
        string serial;
        public string Serial { get => serial; set => serial = value; }
        string inOrOut;
        public string In_or_out { get => inOrOut; set => inOrOut = value; }
        string applyTime;
        public string Apply_time { get => applyTime; set => applyTime = value; }
        long amount;
        public long Amount { get => amount; set => amount = value; }
        long trader;
        public long Trader { get => trader; set => trader = value; }
        string bankName;
        public string Bank_name { get => bankName; set => bankName = value; }
        string accountNo;
        public string Account_no { get => accountNo; set => accountNo = value; }
        int status;
        public int Status { get => status; set => status = value; }
        string description;
        public string Description { get => description; set => description = value; }
        public string AmountDesc
        {
            get
            {
                // The long Amount is first turned into plain text, then passed through the same
                // formatter that m_nMoney uses.
                return Utils.IPRUtil.GetShowPriceString(string.Format("{0}", Amount));
            }
        }
        public string StatusDesc
        {
            get
            {
                // Status codes 2 and 3 share one label, and any unlisted code, such as 1 or 6,
                // gives "未知".
                if (Status == 0)
                    return "待处理";
                else if (Status == 2 || Status == 3)
                    return "处理中";
                else if (Status == 4)
                    return "成功";
                else if (Status == 5)
                    return "失败";
                else
                    return "未知";
            }
        }
        string errCode;
        public string Err_code { get => errCode; set => errCode = value; }
        string errReason;
        public string Err_reason { get => errReason; set => errReason = value; }
    }
}
