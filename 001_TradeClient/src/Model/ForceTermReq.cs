/*
 * Plain data holder pairing a trader number with a description.
 */
namespace TradeClient.Model
{
    public class ForceTermReq
    {
        public long Trader { get; set; }
        public string Description { get; set; }
    }
}
