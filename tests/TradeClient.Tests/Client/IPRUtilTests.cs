using System;
using System.Runtime.InteropServices;
using System.Text;
using TradeClient.NetWork;
using TradeClient.Utils;
using Xunit;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    public class IPRUtilTests
    {
        static T RoundTrip<T>(T value)
        {
            byte[] bytes = IPRUtil.StructToBytes(value);
            Assert.Equal(Marshal.SizeOf(typeof(T)), bytes.Length);
            return (T)IPRUtil.BytesToStruct(bytes, typeof(T));
        }

        [Fact]
        public void LoginOrderAndQuoteRequestsRoundTrip()
        {
            TC_LOGIN_REQ login = new TC_LOGIN_REQ();
            login.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_LOGIN_REQ;
            login.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_LOGIN_REQ));
            login.m_nUser = IPRUtil.CopyToByteArray("trader01", IPRConsts.UserNameLen);
            login.m_cPassword = IPRUtil.CopyToByteArray("0123456789abcdef", IPRConsts.UserPwdMD5Len);
            login.m_nStype = IPRConsts.UserSType.SType_PC;
            login.m_cReserve = IPRUtil.CopyToByteArray("  ", IPRConsts.UserRevery.SIZE_USER_RESERVE);
            TC_LOGIN_REQ loginBack = RoundTrip(login);
            Assert.Equal("trader01", IPRUtil.StringFromByteArray(loginBack.m_nUser));
            Assert.Equal(login.m_cPassword, loginBack.m_cPassword);
            Assert.Equal(login.m_Head.m_nLen, IPRUtil.ParserPackageLength(IPRUtil.StructToBytes(login)));

            TC_ORDER_REQ order = new TC_ORDER_REQ();
            order.m_cWare = IPRUtil.CopyToCharArray("AG100", 0, IPRConsts.WareIDLen);
            order.m_nPrice = IPRUtil.GetPriceFormValue("12.345");
            order.m_nQuotity = 300;
            order.m_cBuyOrSal = (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_SALE;
            order.m_nTraderID = 1234567890123;
            TC_ORDER_REQ orderBack = RoundTrip(order);
            Assert.Equal("AG100", IPRUtil.StringFromCharArray(orderBack.m_cWare));
            Assert.Equal(12345u, orderBack.m_nPrice);
            Assert.Equal(300, orderBack.m_nQuotity);
            Assert.Equal('S', orderBack.m_cBuyOrSal);
            Assert.Equal(1234567890123, orderBack.m_nTraderID);

            QC_WARE_TREND_REQ trend = new QC_WARE_TREND_REQ();
            trend.m_cWare = IPRUtil.CopyToCharArray("AG100", 0, IPRConsts.WareIDLen);
            trend.m_nPeriod = (short)QC_WARE_TREND_REQ.EKLINE_PERIOD.EK_DAY;
            trend.m_nStart = 20240105;
            QC_WARE_TREND_REQ trendBack = RoundTrip(trend);
            Assert.Equal("AG100", IPRUtil.StringFromCharArray(trendBack.m_cWare));
            Assert.Equal(trend.m_nPeriod, trendBack.m_nPeriod);
            Assert.Equal(20240105u, trendBack.m_nStart);
        }

        [Fact]
        public void QuoteRequestCarriesItsWareListAndWholeLength()
        {
            QC_WARE_QUOT_REQ req = new QC_WARE_QUOT_REQ();
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_REQ;
            req.m_nWareType = (ushort)QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE.WARE_SUBSCRIBE;
            req.m_nCount = 2;
            req.m_pData = new char[2 * IPRConsts.WareIDLen];
            IPRUtil.CopyToCharArray("AG100", 0, IPRConsts.WareIDLen).CopyTo(req.m_pData, 0);
            IPRUtil.CopyToCharArray("CU2401", 0, IPRConsts.WareIDLen).CopyTo(req.m_pData, IPRConsts.WareIDLen);

            byte[] data = IPRUtil.StructToByteArray(req);

            int fixedPart = Marshal.SizeOf(typeof(HEAD)) + 2 * sizeof(ushort);
            Assert.Equal(fixedPart + 2 * IPRConsts.WareIDLen, data.Length);
            Assert.Equal(data.Length, IPRUtil.ParserPackageLength(data));
            Assert.Equal((byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_REQ, data[1]);
            Assert.Equal(2, BitConverter.ToUInt16(data, 4));
            Assert.Equal(2, BitConverter.ToUInt16(data, 6));
            Assert.Equal("AG100\0\0\0\0\0\0\0CU2401\0\0\0\0\0\0", Encoding.ASCII.GetString(data, fixedPart, 2 * IPRConsts.WareIDLen));
        }
    }
}
