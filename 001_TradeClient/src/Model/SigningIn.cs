/*
 * Plain property bag pairing a trader with bank, identity and account fields plus sign type, state
 * and reason values, with no logic or validation.
 */
namespace TradeClient.Model
{
    public class SigningIn
    {
        public long Trader { get; set; }
        public string Bank_code { get; set; }
        public int No_type { get; set; }
        public string No_id { get; set; }
        public string Account_no { get; set; }
        public string Account_name { get; set; }
        public int Account_type { get; set; }
        public string Account_open { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The sign fields are unsigned, so negative values cannot be stored.
        /// </summary>
        public uint Sign_type { get; set; }
        public uint Sign_state { get; set; }
        public string Reason { get; set; }
    }
}
