/*
 * Data holder for an activity's id and name; it has no behaviour.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 申购活动
    /// </summary>
    public class ActivityInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
