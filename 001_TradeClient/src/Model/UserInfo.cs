/*
 * Holds trader profile fields read from JSON and is marked serializable; it also derives an
 * account type name.
 */
using System;

namespace TradeClient.Model
{
    /// <summary>
    /// 交易商资料（HTTP 165 的应答）
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public long Traderid { get; set; }
        public string Username { get; set; }
        public string Nickname { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Postcode { get; set; }
        public int Id_type { get; set; }
        public string Id_no { get; set; }
        public string Bank_name { get; set; }
        public string Bank_no { get; set; }
        public string Bank_address { get; set; }
        public string Account_name { get; set; }
        public int Account_type { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// 账户类型名称（IPRConfig.BANK_ACCOUNT_TYPE_NAME）
        /// </summary>
        public string Account_type_String
        {
            get
            {
                // The index found in IPRConfig.BANK_ACCOUNT_TYPE is read from the name array, so
                // both arrays must keep matching order: a type at index 2 returns the name at
                // index 2. An unknown type gives an empty string.
                int index = Array.IndexOf(IPRConfig.BANK_ACCOUNT_TYPE, Account_type);
                return index < 0 ? "" : IPRConfig.BANK_ACCOUNT_TYPE_NAME[index];
            }
        }
    }
}
