/*
 * Holds one TradingSection value from the login answer, passed in through the constructor and kept
 * in a public field.
 */
using static TradeClient.NetWork.IPRCommunication.QC_LOGIN_ANSW;

namespace TradeClient.Model
{
    public class TradeSectionModel
    {
        public TradingSection traderSection;
        public TradeSectionModel(TradingSection traderSection)
        {//交易时段
            this.traderSection = traderSection;
        }
    }
}
