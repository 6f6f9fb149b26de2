/*
 * Holds a goods pickup request as plain settable values, with no validation, ready to be
 * serialised or filled from an answer.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 提货申请（IPRHttpStruct.Ware_pickup）
    /// </summary>
    public class WarePickup
    {
        public string Ware_id { get; set; }
        public int Pack_id { get; set; }
        public int Houseid { get; set; }
        public int Quantity { get; set; }
        public int Method { get; set; }
        public long Traderid { get; set; }
        public int Contactid { get; set; }
        // 联系人查询（履单）的应答也读入此类
        public int Id { get; set; }
        public string Username { get; set; }
    }
}
