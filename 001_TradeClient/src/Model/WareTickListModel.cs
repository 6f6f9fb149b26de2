/*
 * Holds tick records for one ware, along with the total, start and count values given at
 * construction. ToString prints those header values, then one line per tick in list order.
 * GetLastTicks and GetTicksWithRange copy slices of the list into new arrays without changing the
 * list. GetLastTicks takes the tail with the last element first, and GetTicksWithRange takes
 * elements in order from a start index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TradeClient.Model
{
    public class WareTickListModel : List<TradeClient.NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick>
    {
        public string M_CWare { get; set; }
        public uint m_nTotal { get; set; }
        public uint m_nStart { get; set; }
        public uint m_nCount { get; set; }

        /// <summary>
        /// 提供M_CWare、m_nTotal、m_nStart、m_nCount的赋值
        /// </summary>
        public WareTickListModel(string wareId, uint total, uint start, uint count)
        {
            this.M_CWare = wareId;
            this.m_nTotal = total;
            this.m_nStart = start;
            this.m_nCount = count;
        }

        public override string ToString()
        {
            StringBuilder strBld = new StringBuilder();
            // The header values are printed as stored and are not checked against the list's
            // actual Count.
            strBld.AppendFormat("{0}: total:{1} start:{2} count:{3} \n", this.M_CWare, this.m_nTotal, this.m_nStart, this.m_nCount);
            for (int i = 0; i < this.Count; ++i)
            {
                strBld.AppendFormat("Date:{0}-{1} Price:{2} Volume:{3} Count:{4}\n", this[i].m_nDate, this[i].m_nTime, this[i].m_nLastPrice, this[i].m_nQuantity, this[i].m_nCount);
            }
            return strBld.ToString();
        }

        internal TradeClient.NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[] GetLastTicks(int canShowCnt)
        {
            // Caps the request at Count: with 5 ticks, a request for 3 gives 3 and a request for 8
            // gives 5.
            int showNum = canShowCnt > this.Count ? this.Count : canShowCnt;
            TradeClient.NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[] ticks = new NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[showNum];
            for (int i = 0; i < showNum; ++i)
            {
                // When i is 0 this reads the last element, so the array holds the list's tail in
                // reverse order.
                int idx = this.Count - 1 - i;
                ticks[i] = this[idx];
            }
            return ticks;

        }

        internal TradeClient.NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[] GetTicksWithRange(int startIdx, int canShowCnt)
        {
            // With Count 10, startIdx 8 and canShowCnt 5, this gives min(5, 2) = 2. A startIdx at
            // or past Count gives an empty array.
            int showNum = startIdx < this.Count ? Math.Min(canShowCnt, this.Count - startIdx) : 0;
            TradeClient.NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[] ticks = new NetWork.IPRCommunication.QC_WARE_TICK_ANSW.WareTick[showNum];
            if (startIdx < this.Count)
            {
                for (int i = 0; i < showNum; ++i)
                {
                    ticks[i] = this[startIdx + i];
                }
            }
            return ticks;

        }
    }

}
