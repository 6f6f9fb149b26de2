namespace TradeClient.Utils
{
    public delegate void SendRequestHandler();

    /// <summary>
    /// 分页：第 Num 页（从 1 起），每页 Size 条，共 Total 条
    /// </summary>
    public class PageUtil
    {
        public int Num { get; set; }

        public int Size { get; set; }

        public int Total { get; set; }

        public PageUtil(int num, int size, int total)
        {
            Num = num;
            Size = size;
            Total = total;
        }

        /// <summary>
        /// 总页数，至少 1
        /// </summary>
        public int Last
        {
            get { return Size > 0 && Total > Size ? (Total + Size - 1) / Size : 1; }
        }
    }
}
