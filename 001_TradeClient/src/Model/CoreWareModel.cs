/*
 * Holds one ware's trading limits and latest quote, mostly as display strings, for lists, the
 * quote board and order entry. SetWareInitInfo fills the limits and price step from init data.
 * SetCoreWarePropertys refreshes every quote field from a WareQuotModel and then raises one change
 * notification. The raw increase is kept privately so CompareWithIncrease can sort numerically.
 * Depth arrays always have five entries, padded with zeros.
 */
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 行情列表、报价盘和下单用的商品：代码、名称、涨跌停与最小变动价（来自 Ware），
    /// 最新行情（来自 WareQuotModel，价格为显示值），可买可卖数量
    /// </summary>
    public class CoreWareModel : NotifyProperty
    {
        public string M_cWare { get; set; }

        public string M_nWareName { get; set; }

        public bool IsIndexMarketWare { get; set; }

        public string M_nUpLimitPrice { get; set; }

        public string M_nDwLimitPrice { get; set; }

        /// <summary>
        /// 最小变动价（显示值，下单价格框的步长）
        /// </summary>
        public decimal m_nMinOrderPrice { get; set; }

        public string M_nBuyQuantity { get; set; }

        public string M_nSaleQuantity { get; set; }

        public string M_nNewPrice { get; set; }

        public string M_nPrePrice { get; set; }

        public string M_nOpenPrice { get; set; }

        public string M_nHighPrice { get; set; }

        public string M_nLowPrice { get; set; }

        /// <summary>
        /// 涨跌
        /// </summary>
        public string M_nUpGad { get; set; }

        /// <summary>
        /// 涨幅（%）
        /// </summary>
        public string M_nIncrease { get; set; }

        public string M_nContQty { get; set; }

        public string M_nMoney { get; set; }

        public string M_nBidPrice1 { get; set; }

        public string M_nBidQty1 { get; set; }

        public string M_nOfferPrice1 { get; set; }

        public string M_nOfferQty1 { get; set; }

        /// <summary>
        /// 五档买卖价量（显示值），下标 0 为第一档
        /// </summary>
        public string[] M_nBidPrices { get; set; }

        public string[] M_nBidQtys { get; set; }

        public string[] M_nOfferPrices { get; set; }

        public string[] M_nOfferQtys { get; set; }

        /// <summary>
        /// 卖一价（协议值）
        /// </summary>
        public double M_nOfferPrice1_Double { get; set; }

        public string M_nTime { get; set; }

        /// <summary>
        /// Kept raw because M_nIncrease is formatted text ending in "%", which cannot be compared
        /// numerically.
        /// </summary>
        private int increase;

        public void SetWareInitInfo(QC_INIT_WARE_ANSW.Ware ware)
        {
            M_nUpLimitPrice = IPRUtil.GetShowPriceString(ware.m_nUpLimitPrice.ToString());
            M_nDwLimitPrice = IPRUtil.GetShowPriceString(ware.m_nDwLimitPrice.ToString());
            // Casting to decimal before dividing keeps the fraction that integer division would
            // drop.
            m_nMinOrderPrice = (decimal)ware.m_nMinOrderPrice / IPRConfig.WARE_PRICE_HAND;
        }

        /// <summary>
        /// 用最新行情更新，并通知界面刷新
        /// </summary>
        public void SetCoreWarePropertys(WareQuotModel quot)
        {
            // A null quote leaves every earlier value in place and raises no notification.
            if (quot == null)
            {
                return;
            }
            M_nNewPrice = Price(quot.m_nNewPrice);
            M_nPrePrice = Price(quot.m_nPrePrice);
            M_nOpenPrice = Price(quot.m_nOpenPrice);
            M_nHighPrice = Price(quot.m_nHighPrice);
            M_nLowPrice = Price(quot.m_nLowPrice);
            M_nUpGad = IPRUtil.GetShowPriceString(quot.m_nUpGad.ToString());
            // Formatted with the extra argument 100 instead of the default, then suffixed with
            // "%".
            M_nIncrease = IPRUtil.GetShowPriceString(quot.m_nIncrease.ToString(), 100) + "%";
            increase = quot.m_nIncrease;
            M_nContQty = quot.m_nContQty.ToString();
            M_nMoney = IPRUtil.GetShowPriceString(quot.m_nMoney.ToString());
            M_nBidPrices = Levels(quot.m_nBidPrice, true);
            M_nBidQtys = Levels(quot.m_nBidQty, false);
            M_nOfferPrices = Levels(quot.m_nOfferPrice, true);
            M_nOfferQtys = Levels(quot.m_nOfferQty, false);
            // The first level of each depth array is copied into the single-value properties.
            M_nBidPrice1 = M_nBidPrices[0];
            M_nBidQty1 = M_nBidQtys[0];
            M_nOfferPrice1 = M_nOfferPrices[0];
            M_nOfferQty1 = M_nOfferQtys[0];
            // A raw number with no display conversion, and 0 when the offer array is missing or
            // empty.
            M_nOfferPrice1_Double = First(quot.m_nOfferPrice);
            M_nTime = IPRUtil.StringTimeHHMMSSFromInt((int)quot.m_nTime);
            // Called once after all fields are set, with null instead of a property name.
            OnChangedProperties(null);
        }

        /// <summary>
        /// 按涨幅从高到低
        /// </summary>
        public static int CompareWithIncrease(CoreWareModel a, CoreWareModel b)
        {
            // Compares b to a for descending order. With a at 300 and b at 150, 150.CompareTo(300)
            // is negative, so a sorts first.
            return b.increase.CompareTo(a.increase);
        }

        private static uint First(uint[] values)
        {
            return values != null && values.Length > 0 ? values[0] : 0;
        }

        /// <summary>
        /// 五档（WareQuot 的价量数组各 5 个），价格按 Price 显示
        /// </summary>
        private static string[] Levels(uint[] values, bool isPrice)
        {
            string[] levels = new string[5];
            for (int i = 0; i < levels.Length; i++)
            {
                // Missing entries become 0. With three values, levels 3 and 4 show QUOT_PRICE_ZERO
                // as prices or "0" as quantities.
                uint value = values != null && i < values.Length ? values[i] : 0;
                levels[i] = isPrice ? Price(value) : value.ToString();
            }
            return levels;
        }

        /// <summary>
        /// 0 价显示为 IPRConfig.QUOT_PRICE_ZERO
        /// </summary>
        private static string Price(uint price)
        {
            // 0 means no price and gets the configured placeholder instead of a converted number.
            return price == 0 ? IPRConfig.QUOT_PRICE_ZERO : IPRUtil.GetShowPriceString(price.ToString());
        }
    }
}
