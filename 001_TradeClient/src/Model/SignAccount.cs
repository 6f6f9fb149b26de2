/*
 * Holds a bank signing type and state as raw integers.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 银行签约状态
    /// </summary>
    public class SignAccount
    {
        public int Sign_type { get; set; }
        public int Sign_state { get; set; }
    }
}
