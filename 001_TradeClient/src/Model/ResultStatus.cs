namespace TradeClient.Model
{
    /// <summary>
    /// HTTP 应答的结果：ErrMsg 为空即成功
    /// </summary>
    public class ResultStatus
    {
        public string ErrMsg { get; set; }

        public string SuccMsg { get; set; }
    }
}
