/*
 * Tests that CoreWareModel, given a ware's init info and a quote, formats integer prices held in
 * hundredths as two-decimal strings and shows unset values as "-".
 */
using TradeClient.Model;
using TradeClient.Utils;
using Xunit;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    public class CoreWareModelTests
    {
        [Fact]
        public void FilledFromWareAndQuote()
        {
            QC_INIT_WARE_ANSW.Ware ware = new QC_INIT_WARE_ANSW.Ware();
            ware.m_nUpLimitPrice = 12650;
            ware.m_nDwLimitPrice = 10350;
            // 10 hundredths becomes the decimal tick 0.01m.
            ware.m_nMinOrderPrice = 10;

            QC_WARE_QUOT_ANSW.WareQuot quot = new QC_WARE_QUOT_ANSW.WareQuot();
            quot.m_cWare = IPRUtil.CopyToCharArray("AG100", 0, 12);
            quot.m_nNewPrice = 11730;
            quot.m_nPrePrice = 11500;
            // Zero bid and offer levels mark empty depth and show as "-" in the arrays.
            quot.m_nBidPrice = new uint[] { 11720, 11710, 0, 0, 0 };
            quot.m_nOfferPrice = new uint[] { 11740, 0, 0, 0, 11780 };
            quot.m_nBidQty = new uint[] { 5, 3, 0, 0, 0 };
            quot.m_nOfferQty = new uint[] { 7, 0, 0, 0, 9 };
            quot.m_nIncrease = 200;

            CoreWareModel model = new CoreWareModel();
            model.SetWareInitInfo(ware);
            model.SetCoreWarePropertys(new WareQuotModel(quot));

            Assert.Equal("12.65", model.M_nUpLimitPrice);
            Assert.Equal("10.35", model.M_nDwLimitPrice);
            Assert.Equal(0.01m, model.m_nMinOrderPrice);
            Assert.Equal("11.73", model.M_nNewPrice);
            Assert.Equal("11.72", model.M_nBidPrice1);
            Assert.Equal("11.74", model.M_nOfferPrice1);
            Assert.Equal(new[] { "11.72", "11.71", "-", "-", "-" }, model.M_nBidPrices);
            Assert.Equal("3", model.M_nBidQtys[1]);
            Assert.Equal("11.78", model.M_nOfferPrices[4]);
            Assert.Equal("9", model.M_nOfferQtys[4]);
            // The _Double property keeps the raw hundredths, 11740, not the scaled price.
            Assert.Equal(11740, model.M_nOfferPrice1_Double);
            // The quote sets no open price, so the zero shows as "-".
            Assert.Equal("-", model.M_nOpenPrice);
            // GetPriceFormValue reverses the formatting: "11.74" parses back to 11740.
            Assert.Equal(11740u, IPRUtil.GetPriceFormValue(model.M_nOfferPrice1));
        }
    }
}
