using TradeClient.NetWork;
using Xunit;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    /// <summary>
    /// The trading jobs beneath their windows. Placing and cancelling an order (IPRRequstManager.DoOrder)
    /// reads AppDataCenter, whose window-typed fields do not load without WPF; the queries do not.
    /// </summary>
    [Collection("Server settings")]
    public class TradingTests
    {
        // Today's entrusts (second page of 50), deals, and cancelled orders reach the trade server
        [Fact]
        public void QueriesReachTheTradeServer()
        {
            LoopbackTradeServer.Run(manager =>
            {
                manager.QueryPageOrder(66, 50, 50);
                manager.QueryPageContractRecord(66, 0, 100);
                manager.QueryCancelRecord(66);
            }, server =>
            {
                TC_ORDER_PAGE_QUERY_REQ entrusts = LoopbackTradeServer.Receive<TC_ORDER_PAGE_QUERY_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_ORDER_PAGE_QUERY_REQ, entrusts.m_Head.m_nType);
                Assert.Equal(66, entrusts.m_nTraderID);
                Assert.Equal(50u, entrusts.m_nOffset);
                TC_CONTRACT_PAGE_QUERY_REQ deals = LoopbackTradeServer.Receive<TC_CONTRACT_PAGE_QUERY_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_CONTRACT_PAGE_QUERY_REQ, deals.m_Head.m_nType);
                Assert.Equal(100u, deals.m_nCount);
                OM_ORDER_QUERY_REQ cancels = LoopbackTradeServer.Receive<OM_ORDER_QUERY_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_OM_ORDER_QUERY_REQ, cancels.m_Head.m_nType);
                Assert.Equal(OM_ORDER_QUERY_REQ.m_CANCEL_FLAT, cancels.m_nType);
                Assert.Equal(66, cancels.m_nID);
            });
        }
    }
}
