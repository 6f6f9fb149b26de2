/*
 * Keeps one shared store of OHLC bar series, keyed first by trimmed ware id and then by period,
 * and grows it from two sources. AppendTrend takes history batches, cleans them with
 * FilterKLineList and prepends the ones older than what is stored, so each list stays
 * oldest-first. AppendWareQout is reached directly, through AppendWareQoutList or through
 * AppendRepairWareQout; it walks every period in EKLINE_PERIOD_INT and either updates the last bar
 * or appends new ones. It places bars inside trading sections with GetIndexByTime, GetPriodTime
 * and GetNextPriodTime, which all read TradeSectionList. Volume and amount come from differences
 * against the cumulative totals kept in nLastContQty and nLastContMoney. Quotes only touch wares
 * and periods already present in TrendMap, so a series must be loaded before its quotes count.
 */
using BellaTix.Constant;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaTix.DataSource
{
    /// <summary>
    /// All fields are public and changed in place, so every caller that goes through SharedInstance
    /// sees and edits the same lists and settings.
    /// </summary>
    public class PELVONORDataSourceCenter
    {
        /// <summary>
        /// Created on the first read of SharedInstance; every later read returns that same object.
        /// </summary>
        private static PELVONORDataSourceCenter _instance = null;
        public static PELVONORDataSourceCenter SharedInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PELVONORDataSourceCenter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Period codes that AppendWareQout visits in this order; the values come from
        /// ConstantMethod.PaseKlineType. The code treats codes of 1500 and above as bars that are
        /// only updated in place. It uses smaller codes as bar lengths in minutes in its time
        /// arithmetic.
        /// </summary>
        public int[] EKLINE_PERIOD_INT = new int[]
                {
                    ConstantMethod.PaseKlineType("KLINE_TRENDCY"),
                    ConstantMethod.PaseKlineType("KLINE_M1"),
                    ConstantMethod.PaseKlineType("KLINE_M2"),
                    ConstantMethod.PaseKlineType("KLINE_M3"),
                    ConstantMethod.PaseKlineType("KLINE_M4"),
                    ConstantMethod.PaseKlineType("KLINE_M5"),
                    ConstantMethod.PaseKlineType("KLINE_M10"),
                    ConstantMethod.PaseKlineType("KLINE_M15"),
                    ConstantMethod.PaseKlineType("KLINE_M20"),
                    ConstantMethod.PaseKlineType("KLINE_M30"),
                    ConstantMethod.PaseKlineType("KLINE_M45"),
                    ConstantMethod.PaseKlineType("KLINE_H1"),
                    ConstantMethod.PaseKlineType("KLINE_DAY"),
                    ConstantMethod.PaseKlineType("KLINE_WEEK"),
                    ConstantMethod.PaseKlineType("KLINE_MON"),
                    ConstantMethod.PaseKlineType("KLINE_S20"),
                    ConstantMethod.PaseKlineType("KLINE_S30"),
                    ConstantMethod.PaseKlineType("KLINE_S60"),
                    ConstantMethod.PaseKlineType("KLINE_S120"),
                    ConstantMethod.PaseKlineType("KLINE_S240"),
                };

        #region	分时 ***************start******************

        /// <summary>
        /// Sections read by every time helper. StartTime is in minutes since midnight and SectMin
        /// is a length in minutes. Only entries with SectType 2 count as trading time, and the
        /// first entry whose StartTime is zero or less ends every scan. Scans stop at the first
        /// trading section that starts after the time in hand, so entries must be in ascending
        /// order.
        /// </summary>
        public List<PELVONORTradeSection> TradeSectionList = new List<PELVONORTradeSection>();

        /// <summary>
        /// Trimmed ware id -&gt; period code as a decimal string -&gt; bar list ordered oldest
        /// first.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<INBKLineItemModel>>> _dicKLineCompare = new Dictionary<string, Dictionary<string, List<INBKLineItemModel>>>();

        /// <summary>
        /// Exposes the store itself, not a copy; the setter replaces it wholesale, and AppendTrend
        /// locks on whatever object this returns at that moment.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<INBKLineItemModel>>> TrendMap
        {
            get
            {
                return _dicKLineCompare;
            }
            set
            {
                _dicKLineCompare = value;
            }
        }

        //清空所有的
        public void ClearTrend()
        {
            // Drops every ware's series; TradeSectionList, TraderDate, IsIPR and the running
            // totals are left as they are.
            _dicKLineCompare.Clear();
        }

        /// <summary>
        /// Merges a history batch for one ware and period. A new ware or a new period takes the
        /// filtered batch as is. For an existing list, the batch is prepended only when its last
        /// bar is not later than the stored first bar, which lets repeated calls extend a series
        /// backwards. A batch that reaches past the stored start is dropped.
        /// </summary>
        public void AppendTrend(string wareId, int period, List<INBKLineItemModel> datalist)
        {
            // Locks the dictionary object so that concurrent AppendTrend calls do not interleave
            // their checks and inserts.
            lock (TrendMap)
            {
                // Filtering runs before any branch, so even a brand-new series is stored in
                // cleaned form. The result is a new list that holds the same bar objects.
                datalist = FilterKLineList(datalist);

                // Period codes are keyed as decimal strings, e.g. 1500 becomes "1500"; GetTrend
                // and AppendWareQout build keys the same way.
                string key = string.Format("{0}", period);
                if (!TrendMap.ContainsKey(wareId.Trim()))
                {
                    Dictionary<string, List<INBKLineItemModel>> newdata = new Dictionary<string, List<INBKLineItemModel>>();
                    newdata.Add(key, datalist);
                    TrendMap.Add(wareId.Trim(), newdata);
                }
                else
                {
                    //stock trend
                    List<INBKLineItemModel> stockdata = GetTrend(wareId, period);
                    // The ware exists but has no list for this period, so the filtered batch
                    // becomes that list.
                    if (stockdata == null)
                    {
                        TrendMap[wareId.Trim()].Add(key, datalist);
                    }
                    else
                    {
                        List<INBKLineItemModel> trenddatalist = datalist;
                        if (trenddatalist != null && trenddatalist.Count > 0)
                        {
                            // The batch's newest bar decides whether the batch sits before the
                            // stored data.
                            INBKLineItemModel dayend = trenddatalist[trenddatalist.Count - 1]; //取得尾巴数据
                            // For codes 1500, 1600 and 1700 only Date is compared; the other codes
                            // compare date and time through GetTimeStamp.
                            if (period == 1700 || period == 1600 || period == 1500)
                            {
                                if (stockdata != null)
                                {
                                    if (stockdata.Count == 0)
                                    {
                                        stockdata.InsertRange(0, trenddatalist);
                                    }
                                    else if (stockdata != null && dayend.Date <= stockdata[0].Date)
                                    {
                                        // Code 1500 prepends the whole batch even when its last
                                        // day equals the stored first day.
                                        if (period == 1500)
                                        {
                                            stockdata.InsertRange(0, trenddatalist);
                                        }
                                        else
                                        {
                                            // For 1600 and 1700, a batch that ends on the stored
                                            // first bar's date folds its last bar into that bar.
                                            // High and Low widen, the stored Open, Close and
                                            // Volume stay, and the rest of the batch is prepended.
                                            // E.g. a stored High 110 / Low 95 and a batch last bar
                                            // of High 120 / Low 98 give High 120 / Low 95.
                                            if (stockdata[0].Date == dayend.Date)
                                            {
                                                stockdata[0].High = Math.Max(stockdata[0].High, trenddatalist[trenddatalist.Count - 1].High);
                                                stockdata[0].Low = Math.Min(stockdata[0].Low, trenddatalist[trenddatalist.Count - 1].Low);
                                                stockdata.InsertRange(0, trenddatalist.GetRange(0, trenddatalist.Count - 1));
                                            }
                                            else
                                            {
                                                stockdata.InsertRange(0, trenddatalist);
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Minute-style codes prepend the batch when its last timestamp is
                                // at or before the stored first one; a later batch leaves the list
                                // unchanged.
                                if (stockdata != null && stockdata.Count == 0)
                                {

                                    stockdata.InsertRange(0, trenddatalist);
                                }
                                else if (stockdata != null && stockdata.Count > 0 && GetTimeStamp(dayend.Date, dayend.Time) <= GetTimeStamp(stockdata[0].Date, stockdata[0].Time))
                                {
                                    stockdata.InsertRange(0, trenddatalist);
                                }
                            }
                        }

                        if (!TrendMap[wareId.Trim()].ContainsKey(key))
                        {
                            TrendMap[wareId.Trim()].Add(key, stockdata);
                        }
                    }
                }
            }
        }
        //获得平台的
        public List<INBKLineItemModel> GetTrend(string wareId, int period)
        {
            // Returns the live stored list, so changes made by the caller change the store;
            // returns null when either the ware or the period is missing.
            string key = string.Format("{0}", period);

            if (TrendMap.ContainsKey(wareId.Trim()) && TrendMap[wareId.Trim()].ContainsKey(key))
            {
                return TrendMap[wareId.Trim()][key];
            }
            else
            {
                return null;
            }
        }

        //获取当日的走势图列表
        public List<INBKLineItemModel> GetCurrentDayTrend(string wareId, int period)
        {
            // Collects the trailing run of bars whose Date equals TraderDate. It walks back from
            // the newest bar, stops at the first other date and returns the run oldest-first. It
            // returns an empty list when nothing matches or no series exists.
            List<INBKLineItemModel> data = new List<INBKLineItemModel>();
            // period goes through a short cast before reaching GetTrend, so only codes within the
            // short range keep their value.
            List<INBKLineItemModel> trenddata = GetTrend(wareId, (short)period);
            if (trenddata != null && trenddata.Count > 0)
            {
                int count = trenddata.Count;
                for (int i = count - 1; i >= 0; i--)
                {

                    var trendinfo = trenddata[i];
                    if (trendinfo.Date != this.TraderDate)
                    {
                        break;
                    }
                    data.Insert(0, trendinfo);
                }

                return data;
            }
            return data;
        }


        #endregion *********************************************

        #region	日线走势 ***************start******************

        /// <summary>
        /// Trading date in the same numeric form as bar Dates; GetCurrentDayTrend filters on it.
        /// Nothing in this class assigns it.
        /// </summary>
        public int TraderDate = 0;
        /// <summary>
        /// Cumulative traded quantity from the previous priced quote. Each quote adds only the
        /// increase over this value to a bar, and a smaller cumulative value adds nothing. E.g. a
        /// previous 12000 and a new 12500 add 500 to Volume.
        /// </summary>
        public long nLastContQty = 0;

        //是否是外盘行情
        public bool IsIPR = false;
        /// <summary>
        /// Plays the same role as nLastContQty for traded money and feeds bar Amount.
        /// </summary>
        public long nLastContMoney = 0;
        //触发更新所有周期的KLine

        public void AppendWareQoutList(List<PELVONORWareQuot> datalist)
        {
            // Feeds quotes in list order and skips zero prices. Order matters because each quote's
            // volume and amount are differences from the quote before it.
            int count = datalist.Count;
            for (int i = 0; i < count; i++)
            {
                if (datalist[i].NewPrice != 0)
                {
                    AppendWareQout(datalist[i]);
                }
            }
        }

        //根据行情更新各周期的K线
        public void AppendWareQout(PELVONORWareQuot wareRecord)
        {
            // Updates every stored period of one ware from a single quote. An empty list gets its
            // first bar or bars, and codes 1500 and above update the last bar in place. Minute
            // codes compare the section-based bar index of the quote with that of the last bar.
            // That comparison decides between updating, appending or, under IsIPR, filling gaps.
            string wareId = wareRecord.WareId.Trim();
            // A zero price returns before the running totals move, so the next quote's difference
            // still counts from the last priced quote.
            if (wareRecord.NewPrice == 0)
            {
                return;
            }

            // An unknown ware builds nothing, but the running totals at the end are still updated.
            if (TrendMap.ContainsKey(wareId))
            {
                int len = EKLINE_PERIOD_INT.Length;
                for (int i = 0; i < len; i++)
                {
                    int period = EKLINE_PERIOD_INT[i];
                    string key = string.Format("{0}", period);
                    Dictionary<string, List<INBKLineItemModel>> wareData = TrendMap[wareId];
                    // Periods that were never loaded for this ware are skipped.
                    if (!wareData.ContainsKey(key))
                    {
                        continue;
                    }

                    List<INBKLineItemModel> klineList = wareData[key];
                    INBKLineItemModel lastKLine = null;
                    int date = wareRecord.Date;

                    if (klineList.Count > 0)
                    {
                        lastKLine = klineList[klineList.Count - 1];

                        // Codes 1500 and above always fold the quote into the last bar and never
                        // start a new one here; new bars of this kind arrive only through
                        // AppendTrend.
                        if (period >= 1500)
                        {
                            //日线、周线、月线 更新最后一根K线
                            lastKLine.Close = (uint)wareRecord.NewPrice;
                            lastKLine.High = (uint)Math.Max(lastKLine.High, wareRecord.NewPrice);
                            lastKLine.Low = (uint)Math.Min(lastKLine.Low, wareRecord.NewPrice);
                            if (wareRecord.ContQty > nLastContQty)
                            {
                                lastKLine.Volume += wareRecord.ContQty - nLastContQty;
                            }
                            if (wareRecord.Money > nLastContMoney)
                            {
                                lastKLine.Amount += wareRecord.Money - nLastContMoney;
                            }
                            // A missing PrePrice is taken from the quote's PrePrice. Increase is
                            // UpGad scaled by 100000 over PrePrice and is computed only once Open
                            // is set. E.g. PrePrice 1000 and price 1012 give UpGad 12 and Increase
                            // 12 * 100000 / 1000 = 1200.
                            if (lastKLine.PrePrice == 0)
                            {
                                lastKLine.PrePrice = wareRecord.PrePrice;
                            }
                            if (lastKLine.PrePrice > 0)
                            {
                                lastKLine.UpGad = wareRecord.NewPrice - lastKLine.PrePrice;
                            }
                            if (lastKLine.Open > 0 && lastKLine.PrePrice != 0)
                            {
                                lastKLine.Increase = lastKLine.UpGad * 100000 / lastKLine.PrePrice;
                            }
                            if (lastKLine.TotalShare == 0)
                            {
                                lastKLine.TotalShare = wareRecord.TotalShare;
                            }
                            if (lastKLine.TotalShare > 0)
                            {
                                // Volume is halved with long division before the float math. E.g.
                                // Volume 1001 and TotalShare 4000 give 500 / 4000 * 100 * 1000 =
                                // 12500.
                                lastKLine.Turnove = (int)(lastKLine.Volume / 2L * 1f / lastKLine.TotalShare * 100f * 1000f);
                            }
                            continue;
                        }

                        // Both times become bar numbers counted across trading sections. A quote
                        // whose index is below the last bar's index matches neither branch and
                        // leaves this period untouched.
                        int lastIndex = GetIndexByTime((int)lastKLine.Time, period);
                        int currentIndex = GetIndexByTime(wareRecord.Time, period);
                        // Equal indexes can still need a new bar, because a section's end minute
                        // and the next section's first minute can share an index; the aligned bar
                        // time decides.
                        if (currentIndex == lastIndex)
                        {
                            int periodTime = GetPriodTime(wareRecord.Time, period);
                            // An aligned time that is not after the last bar's time means the
                            // quote belongs to that bar.
                            if (periodTime <= lastKLine.Time)
                            {
                                //同一周期 更新最后一根K线
                                lastKLine.Close = (uint)wareRecord.NewPrice;
                                lastKLine.High = (uint)Math.Max(lastKLine.High, wareRecord.NewPrice);
                                lastKLine.Low = (uint)Math.Min(lastKLine.Low, wareRecord.NewPrice);
                                if (wareRecord.ContQty > nLastContQty)
                                {
                                    lastKLine.Volume += wareRecord.ContQty - nLastContQty;
                                }
                                if (wareRecord.Money > nLastContMoney)
                                {
                                    lastKLine.Amount += wareRecord.Money - nLastContMoney;
                                }
                                // Unlike the day-style branch, a missing PrePrice here comes from
                                // the current price, and Increase is computed without checking
                                // Open.
                                if (lastKLine.PrePrice == 0)
                                {
                                    lastKLine.PrePrice = wareRecord.NewPrice;
                                }
                                if (lastKLine.PrePrice > 0)
                                {
                                    lastKLine.UpGad = wareRecord.NewPrice - lastKLine.PrePrice;
                                    lastKLine.Increase = lastKLine.UpGad * 100000 / lastKLine.PrePrice;
                                }
                                // TotalShare is refreshed only when it is already positive, so a
                                // bar whose TotalShare is zero keeps zero and gets no Turnove.
                                if (lastKLine.TotalShare > 0)
                                {
                                    lastKLine.TotalShare = wareRecord.TotalShare;
                                }
                                if (lastKLine.TotalShare > 0)
                                {
                                    lastKLine.Turnove = (int)(lastKLine.Volume / 2L * 1f / lastKLine.TotalShare * 100f * 1000f);
                                }
                            }
                            else
                            {
                                // An aligned time later than the last bar's time starts a bar at
                                // that time, opening at the quote price and carrying the quote's
                                // volume and money differences.
                                INBKLineItemModel newKLine = new INBKLineItemModel();
                                newKLine.Date = (uint)date;
                                newKLine.Time = (uint)periodTime;
                                newKLine.Open = (uint)wareRecord.NewPrice;
                                newKLine.Close = (uint)wareRecord.NewPrice;
                                newKLine.High = (uint)wareRecord.NewPrice;
                                newKLine.Low = (uint)wareRecord.NewPrice;
                                newKLine.Volume = 0;
                                newKLine.Amount = 0;
                                if (wareRecord.ContQty > nLastContQty)
                                {
                                    newKLine.Volume += wareRecord.ContQty - nLastContQty;
                                }
                                if (wareRecord.Money > nLastContMoney)
                                {
                                    newKLine.Amount += wareRecord.Money - nLastContMoney;
                                }
                                if (newKLine.PrePrice == 0)
                                {
                                    newKLine.PrePrice = wareRecord.PrePrice;
                                }
                                if (newKLine.PrePrice > 0)
                                {
                                    newKLine.UpGad = wareRecord.NewPrice - newKLine.PrePrice;
                                    newKLine.Increase = newKLine.UpGad * 100000 / newKLine.PrePrice;
                                }
                                if (newKLine.TotalShare > 0)
                                {
                                    newKLine.TotalShare = wareRecord.TotalShare;
                                }
                                if (newKLine.TotalShare > 0)
                                {
                                    newKLine.Turnove = (int)(newKLine.Volume / 2L * 1f / newKLine.TotalShare * 100f * 1000f);
                                }
                                klineList.Add(newKLine);
                            }
                        }
                        else if (currentIndex > lastIndex)
                        {
                            //外盘 补齐中间缺少的K线
                            if (IsIPR && currentIndex > lastIndex + 1)
                            {
                                // One flat bar is appended for each skipped index. Each sits at
                                // the next bar time after the previous bar, is priced at that
                                // bar's Close and has zero volume. Without IsIPR the gap stays.
                                for (int k = lastIndex + 1; k < currentIndex; k++)
                                {
                                    lastKLine = klineList[klineList.Count - 1];
                                    INBKLineItemModel fillKLine = new INBKLineItemModel();
                                    fillKLine.Date = (uint)date;
                                    fillKLine.Time = (uint)GetNextPriodTime((int)lastKLine.Time, period);
                                    fillKLine.Open = lastKLine.Close;
                                    fillKLine.Close = lastKLine.Close;
                                    fillKLine.High = lastKLine.Close;
                                    fillKLine.Low = lastKLine.Close;
                                    fillKLine.Volume = 0;
                                    fillKLine.Amount = 0;
                                    fillKLine.UpGad = 0;
                                    fillKLine.Increase = 0;
                                    fillKLine.Turnove = 0;
                                    fillKLine.PrePrice = (int)lastKLine.Close;
                                    fillKLine.TotalShare = lastKLine.TotalShare;
                                    klineList.Add(fillKLine);
                                }
                            }

                            // The index can move on while the floored time still equals the last
                            // bar's time. In that case the new bar is placed at the following bar
                            // time so that it does not repeat the last bar's time.
                            int newPeriodTime = GetPriodTime(wareRecord.Time, period);
                            bool samePeriod = newPeriodTime == lastKLine.Time;
                            INBKLineItemModel newKLine = new INBKLineItemModel();
                            newKLine.Date = (uint)date;
                            newKLine.Time = samePeriod ? (uint)GetNextPriodTime(wareRecord.Time, period) : (uint)newPeriodTime;
                            newKLine.Open = (uint)wareRecord.NewPrice;
                            newKLine.Close = (uint)wareRecord.NewPrice;
                            newKLine.High = (uint)wareRecord.NewPrice;
                            newKLine.Low = (uint)wareRecord.NewPrice;
                            newKLine.Volume = 0;
                            newKLine.Amount = 0;
                            if (wareRecord.ContQty > nLastContQty)
                            {
                                newKLine.Volume += wareRecord.ContQty - nLastContQty;
                            }
                            if (wareRecord.Money > nLastContMoney)
                            {
                                newKLine.Amount += wareRecord.Money - nLastContMoney;
                            }
                            // Open was just set to the quote price, so this branch yields UpGad 0,
                            // PrePrice equal to the price and Increase 0.
                            if (!samePeriod)
                            {
                                if (wareRecord.NewPrice > 0)
                                {
                                    newKLine.UpGad = wareRecord.NewPrice - (int)newKLine.Open;
                                }
                                if (newKLine.PrePrice == 0)
                                {
                                    newKLine.PrePrice = wareRecord.NewPrice;
                                }
                                if (newKLine.Open > 0)
                                {
                                    newKLine.Increase = newKLine.UpGad * 100000 / (int)newKLine.Open;
                                }
                            }
                            else
                            {
                                if (newKLine.PrePrice == 0)
                                {
                                    newKLine.PrePrice = wareRecord.NewPrice;
                                }
                                if (newKLine.PrePrice > 0)
                                {
                                    newKLine.UpGad = wareRecord.NewPrice - newKLine.PrePrice;
                                    newKLine.Increase = newKLine.UpGad * 100000 / newKLine.PrePrice;
                                }
                            }
                            // The new bar takes TotalShare from the quote, so Turnove is set
                            // whenever the quote carries a positive total.
                            if (newKLine.TotalShare == 0)
                            {
                                newKLine.TotalShare = wareRecord.TotalShare;
                            }
                            if (newKLine.TotalShare > 0)
                            {
                                newKLine.Turnove = (int)(newKLine.Volume / 2L * 1f / newKLine.TotalShare * 100f * 1000f);
                            }
                            klineList.Add(newKLine);
                        }
                    }
                    else
                    {
                        // With an empty list, a quote without a positive time starts nothing for
                        // this period.
                        if (wareRecord.Time <= 0)
                        {
                            continue;
                        }

                        // Without IsIPR the first bar starts directly at the quote's aligned time.
                        // For codes above 1500 GetPriodTime returns 0, so such a first bar gets
                        // Time 0.
                        if (!IsIPR)
                        {
                            INBKLineItemModel firstKLine = new INBKLineItemModel();
                            firstKLine.Date = (uint)date;
                            firstKLine.Time = (uint)GetPriodTime(wareRecord.Time, period);
                            firstKLine.Open = (uint)wareRecord.NewPrice;
                            firstKLine.Close = (uint)wareRecord.NewPrice;
                            firstKLine.High = (uint)wareRecord.NewPrice;
                            firstKLine.Low = (uint)wareRecord.NewPrice;
                            firstKLine.Volume = 0;
                            firstKLine.Amount = 0;
                            if (wareRecord.ContQty > nLastContQty)
                            {
                                firstKLine.Volume += wareRecord.ContQty - nLastContQty;
                            }
                            if (wareRecord.Money > nLastContMoney)
                            {
                                firstKLine.Amount += wareRecord.Money - nLastContMoney;
                            }
                            klineList.Add(firstKLine);
                            continue;
                        }

                        //外盘 从开盘时间补齐K线
                        int index = GetIndexByTime(wareRecord.Time, period);
                        int periodTime = GetPriodTime(wareRecord.Time, period);
                        int sectionCount = TradeSectionList.Count;
                        PELVONORTradeSection openSection = null;
                        // Finds the first trading section (SectType 2) before the list's
                        // terminator; if there is none, nothing is built for this period.
                        for (int s = 0; s < sectionCount; s++)
                        {
                            if (TradeSectionList[s].StartTime <= 0)
                            {
                                break;
                            }
                            if (TradeSectionList[s].SectType == 2)
                            {
                                openSection = TradeSectionList[s];
                                break;
                            }
                        }
                        if (openSection == null)
                        {
                            continue;
                        }

                        // StartTime in minutes becomes HHMMSS: 570 gives 9 * 10000 + 30 * 100 =
                        // 93000.
                        int openTime = openSection.StartTime / 60 * 10000 + openSection.StartTime % 60 * 100;
                        // A quote that falls in the opening bar gets one bar carrying its volume
                        // and money differences.
                        if (periodTime == openTime)
                        {
                            INBKLineItemModel openKLine = new INBKLineItemModel();
                            openKLine.Date = (uint)date;
                            openKLine.Time = (uint)periodTime;
                            openKLine.Open = (uint)wareRecord.NewPrice;
                            openKLine.Close = (uint)wareRecord.NewPrice;
                            openKLine.High = (uint)wareRecord.NewPrice;
                            openKLine.Low = (uint)wareRecord.NewPrice;
                            openKLine.Volume = 0;
                            openKLine.Amount = 0;
                            if (wareRecord.ContQty > nLastContQty)
                            {
                                openKLine.Volume += wareRecord.ContQty - nLastContQty;
                            }
                            if (wareRecord.Money > nLastContMoney)
                            {
                                openKLine.Amount += wareRecord.Money - nLastContMoney;
                            }
                            klineList.Add(openKLine);
                            continue;
                        }

                        // Otherwise the day is rebuilt from the open: a zero-volume bar at the
                        // open time, flat bars for indexes 2 up to index - 1, then the quote's
                        // bar. E.g. take one section at 570 lasting 120, code 1 and quote 93320.
                        // That gives index 4 and bars at 93000, 93100, 93200 and 93300.
                        INBKLineItemModel startKLine = new INBKLineItemModel();
                        startKLine.Date = (uint)date;
                        startKLine.Time = (uint)openTime;
                        startKLine.Open = (uint)wareRecord.NewPrice;
                        startKLine.Close = (uint)wareRecord.NewPrice;
                        startKLine.High = (uint)wareRecord.NewPrice;
                        startKLine.Low = (uint)wareRecord.NewPrice;
                        startKLine.Volume = 0;
                        startKLine.Amount = 0;
                        klineList.Add(startKLine);

                        // The open bar counts as index 1. Each filled bar's time is the next bar
                        // time after the bar before it, so breaks between sections are skipped.
                        for (int k = 2; k < index; k++)
                        {
                            lastKLine = klineList[klineList.Count - 1];
                            INBKLineItemModel fillKLine = new INBKLineItemModel();
                            fillKLine.Date = (uint)date;
                            fillKLine.Time = (uint)GetNextPriodTime((int)lastKLine.Time, period);
                            fillKLine.Open = lastKLine.Close;
                            fillKLine.Close = lastKLine.Close;
                            fillKLine.High = lastKLine.Close;
                            fillKLine.Low = lastKLine.Close;
                            fillKLine.Volume = 0;
                            fillKLine.Amount = 0;
                            klineList.Add(fillKLine);
                        }

                        INBKLineItemModel currentKLine = new INBKLineItemModel();
                        currentKLine.Date = (uint)date;
                        currentKLine.Time = (uint)periodTime;
                        currentKLine.Open = (uint)wareRecord.NewPrice;
                        currentKLine.Close = (uint)wareRecord.NewPrice;
                        currentKLine.High = (uint)wareRecord.NewPrice;
                        currentKLine.Low = (uint)wareRecord.NewPrice;
                        currentKLine.Volume = 0;
                        currentKLine.Amount = 0;
                        if (wareRecord.ContQty > nLastContQty)
                        {
                            currentKLine.Volume += wareRecord.ContQty - nLastContQty;
                        }
                        if (wareRecord.Money > nLastContMoney)
                        {
                            currentKLine.Amount += wareRecord.Money - nLastContMoney;
                        }
                        klineList.Add(currentKLine);
                    }
                }
            }

            // The running totals advance only after every period has used the same differences, so
            // each period receives the full increase.
            nLastContQty = wareRecord.ContQty;
            nLastContMoney = wareRecord.Money;
        }

        //主要是处理交易时间段有交易但是行情无数据的问题
        public void AppendRepairWareQout(PELVONORWareQuot wareRecord)
        {
            // Moves a quote's time into trading time and then feeds it to AppendWareQout; the
            // quote object's Time is overwritten and its seconds are dropped. A zero price returns
            // with nothing changed.
            if (wareRecord.NewPrice == 0)
            {
                return;
            }
            // HHMMSS to minutes since midnight: 113510 gives 11 * 60 + 35 = 695.
            int i_time = wareRecord.Time;
            int hour = i_time / 10000;
            int min = i_time % 10000 / 100;
            int nTime = hour * 60 + min;

            int section = TradeSectionList.Count;
            for (int start = 0; start < section; start++)
            {
                PELVONORTradeSection tradeSection = TradeSectionList[start];
                if (tradeSection.StartTime <= 0)
                {
                    break;
                }
                if (tradeSection.SectType != 2)
                {
                    continue;
                }

                int endtime = tradeSection.StartTime + tradeSection.SectMin;
                // A time inside a trading section, with both ends included, is left as is.
                if (nTime >= tradeSection.StartTime && nTime <= endtime)
                {
                    break;
                }

                // For a time before this section, look at the entry two places back. If it started
                // earlier, the time moves to that entry's last minute; otherwise it moves forward
                // to this section's start. E.g. take type-2 entries at index 0 (570, 120) and
                // index 2 (780, 120) with a positive non-type-2 entry between them. Then 11:45
                // (705) becomes 689, written as 112900.
                if (nTime < tradeSection.StartTime)
                {
                    //处理当时间不在交易时间段间隔点的时候
                    if (start > 1 && nTime > TradeSectionList[start - 2].StartTime)
                    {
                        nTime = TradeSectionList[start - 2].StartTime + TradeSectionList[start - 2].SectMin - 1;
                    }
                    else
                    {
                        // With no earlier entry to fall back to, the time moves to this section's
                        // start.
                        nTime = tradeSection.StartTime;
                    }
                    break;
                }

                // Reaching the second-to-last list entry without a match pulls the time to one
                // minute before that entry's end; the last entry can still change it.
                if (start == section - 2)
                {
                    //少盘数据时间处理
                    nTime = endtime - 1;
                }
            }

            // Minutes go back to HHMMSS with zero seconds.
            wareRecord.Time = nTime / 60 * 10000 + nTime % 60 * 100;
            AppendWareQout(wareRecord);

        }
        /// <summary>
        /// Adds m_nPeriod minutes to an HHMMSS time, dropping seconds and ignoring sections; codes
        /// above 1500 give 0. E.g. 93000 with 5 gives 93500. Minutes are not wrapped past midnight,
        /// so 235500 with 10 gives 240500.
        /// </summary>
        public int NextPeriod(int nTime, int nDate, int m_nPeriod)
        {
            if (m_nPeriod > 1500)
                return 0;

            int nHours = nTime / 10000;
            int nMins = nTime % 10000 / 100;
            int nTotleMins = nHours * 60 + nMins + m_nPeriod;
            return (nTotleMins / 60) * 10000 + nTotleMins % 60 * 100;
        }

        //根据行情的时间，计算K线的时间
        public int GetPriodTime(int nTime, int m_nPeriod)
        {
            // Aligns a quote time to the start time of its bar and returns it as HHMMSS with zero
            // seconds. Codes above 1500 give 0, and m_nPeriod must be positive or the division
            // throws.
            int nHours = 0;
            int nMins = 0;
            int nPeriodTime = 0;
            int nPeriodIndex = 0;
            int nSectionCount = 0;

            if (m_nPeriod > 1500)
                return 0;

            // The first call of either time helper settles the sections once; later edits to
            // TradeSectionList are not settled again.
            if (!_sectionsSettled)
            {
                _sectionsSettled = true;
                SettleTradeSections();
            }

            nHours = nTime / 10000;
            nMins = nTime % 10000 / 100;

            // Floors to a multiple of the period counted from midnight, not from the section
            // start. E.g. 9:37 with 5 gives 575 (9:35), and 9:45 with 60 gives 540 (9:00).
            nPeriodTime = (nHours * 60 + nMins) / m_nPeriod * m_nPeriod;

            nPeriodIndex = 0;
            nSectionCount = TradeSectionList.Count;

            while (nPeriodIndex < nSectionCount)
            {
                if (TradeSectionList[nPeriodIndex].StartTime <= 0)
                {
                    break;
                }
                if (TradeSectionList[nPeriodIndex].SectType != 2)
                {
                    ++nPeriodIndex;
                    continue;
                }

                // A floor before the next trading section ends the scan and is returned unchanged.
                if (nPeriodTime < TradeSectionList[nPeriodIndex].StartTime)
                {
                    break;
                }

                //防止期数过大一直跑到已经没有值盘跟上面两个条件已经处理
                if (nPeriodIndex == nSectionCount - 1 && nPeriodTime >= TradeSectionList[nPeriodIndex].StartTime + TradeSectionList[nPeriodIndex].SectMin)
                {
                    // When the last list entry is a trading section and the floor is at or past
                    // its end, the time is clamped to that end minute.
                    nPeriodTime = TradeSectionList[nPeriodIndex].StartTime + TradeSectionList[nPeriodIndex].SectMin;
                }
                ++nPeriodIndex;
            }

            return nPeriodTime / 60 * 10000 + nPeriodTime % 60 * 100;
        }
        //根据行情的时间，的到当前K线的下一个时间
        public int GetNextPriodTime(int nTime, int m_nPeriod)
        {
            // Returns the start of the bar after the one holding nTime, as HHMMSS, skipping breaks
            // between trading sections; codes above 1500 give 0.
            int nHours = 0;
            int nMins = 0;
            int nPeriodTime = 0;
            int nNextTime = 0;
            int nPeriodIndex = 0;
            int nSectionCount = 0;

            if (m_nPeriod > 1500)
                return 0;

            if (!_sectionsSettled)
            {
                _sectionsSettled = true;
                SettleTradeSections();
            }

            nHours = nTime / 10000;
            nMins = nTime % 10000 / 100;

            nPeriodTime = (nHours * 60 + nMins) / m_nPeriod * m_nPeriod;

            // Floors to the period grid and then steps one period ahead.
            nPeriodTime += m_nPeriod;
            nNextTime = nPeriodTime;

            nPeriodIndex = 0;
            nSectionCount = TradeSectionList.Count;

            while (nPeriodIndex < nSectionCount)
            {
                if (TradeSectionList[nPeriodIndex].StartTime <= 0)
                {
                    break;
                }
                if (TradeSectionList[nPeriodIndex].SectType != 2)
                {
                    ++nPeriodIndex;
                    continue;
                }

                // A step that lands in a break before a later section jumps to that section's
                // start. E.g. with sections 570-690 and 780 onward, 11:29 with code 1 steps to
                // 690. That is not inside the first section, so it becomes 780, i.e. 130000.
                if (nPeriodTime < TradeSectionList[nPeriodIndex].StartTime)
                {
                    nNextTime = TradeSectionList[nPeriodIndex].StartTime;
                    break;
                }

                if (nPeriodTime < TradeSectionList[nPeriodIndex].StartTime + TradeSectionList[nPeriodIndex].SectMin)
                {
                    nNextTime = nPeriodTime;
                    break;
                }

                // Past this section, its end is kept as the fallback, so a step beyond the last
                // section returns that section's end.
                nNextTime = TradeSectionList[nPeriodIndex].StartTime + TradeSectionList[nPeriodIndex].SectMin;
                ++nPeriodIndex;
            }

            return nNextTime / 60 * 10000 + nNextTime % 60 * 100;
        }

        /// <summary>
        /// Counts bars across trading sections up to nTime, where the bar holding a section's first
        /// minute is 1. Returns 0 when there are no sections or the time is before the first
        /// entry's StartTime.
        /// </summary>
        public int GetIndexByTime(int nTime, int m_nPeriod)
        {
            int nSectIndex;
            int nSectionCount;
            int nCountTime;
            int nIndex;

            // HHMMSS to minutes: 113510 becomes 1135, then 11 * 60 + 35 = 695.
            nCountTime = nTime / 100;
            nCountTime = nCountTime / 100 * 60 + nCountTime % 100;

            if (TradeSectionList.Count == 0)
            {
                return 0;
            }

            if (nCountTime < TradeSectionList[0].StartTime)
            {
                return 0;
            }

            nIndex = 0;
            nSectionCount = TradeSectionList.Count;
            nSectIndex = 0;

            while (nSectIndex < nSectionCount)
            {
                // A time in a break stops here and carries only the bars of earlier sections.
                if (nCountTime < TradeSectionList[nSectIndex].StartTime)
                {
                    break;
                }
                if (TradeSectionList[nSectIndex].StartTime <= 0)
                {
                    break;
                }
                if (TradeSectionList[nSectIndex].SectType != 2)
                {
                    ++nSectIndex;
                    continue;
                }

                // Inside this section, with its end minute included, the bar's position within it
                // is added. The base (StartTime - 1) / p * p puts the first minute in bar 1. E.g.
                // start 570 with 5 gives base 565, so 9:30 and 9:34 are 1 and 9:35 is 2.
                if (nCountTime <= TradeSectionList[nSectIndex].StartTime + TradeSectionList[nSectIndex].SectMin)
                {
                    nIndex += (nCountTime - (TradeSectionList[nSectIndex].StartTime - 1) / m_nPeriod * m_nPeriod) / m_nPeriod;
                    break;
                }
                else
                {
                    // Each whole section before the time adds its bar count rounded up, e.g.
                    // SectMin 120 with 5 adds 24. With a second section at 780, 13:02 becomes 24 +
                    // 1 = 25, the same index as 11:30 in the first section.
                    nIndex += (TradeSectionList[nSectIndex].SectMin + m_nPeriod - 1) / m_nPeriod;
                }
                ++nSectIndex;
            }
            return nIndex;
        }

        //交易时间段是否已结算
        private bool _sectionsSettled = false;

        /// <summary>
        /// End in minutes of the last trading section, written by SettleTradeSections.
        /// </summary>
        private int _sectionEndTime = 0;

        /// <summary>
        /// HHMMSS to minutes since midnight, ignoring seconds: 93000 gives 570.
        /// </summary>
        public int GetCountTime(int nTime)
        {
            int nHours;
            int nMins;
            int nCountTime;

            nHours = nTime / 10000;
            nMins = nTime % 10000 / 100;
            nCountTime = nHours * 60 + nMins;

            return nCountTime;

        }


        #endregion *********************************************
        
        #region private method
        //过滤降噪
        List<INBKLineItemModel> FilterKLineList(
                    List<INBKLineItemModel> datalist)
        {
            // Builds a cleaned list from a history batch. Kept entries are the same bar objects,
            // so merges also change bars seen through the input list. Empty input gives an empty
            // list.
            List<INBKLineItemModel> datalist_new = new List<INBKLineItemModel>();
            int count = datalist.Count;
            //不是外盘
            if (!this.IsIPR)
            {
                // cZero holds the price of the last kept flat bar (Open = High = Low = Close) and
                // is 0 after a non-flat one; tempDate and tempTime are the last kept bar's stamp.
                int cZero = 0;
                uint tempDate = 0;
                uint tempTime = 0;
                for (int i = 0; i < count; i++)
                {
                    INBKLineItemModel kline = datalist[i];
                    // A bar is dropped when it is flat at cZero. At the start that means all
                    // zeros; after a flat bar at 1000 it means any further flat bar at 1000,
                    // whatever its date or time.
                    if (kline.Close != kline.High || kline.Close != kline.Low || kline.Close != kline.Open || kline.Close != cZero)
                    {
                        // All-zero bars are dropped as well, even when cZero is not zero.
                        if (kline.High == 0 && kline.Low == 0 && kline.Open == 0 && kline.Close == 0)
                        {
                        }
                        else if (kline.Date == tempDate && kline.Time == tempTime)
                        {
                            // A repeat of the last kept date and time merges into that bar: High
                            // and Low widen and Close takes the later value.
                            if (datalist_new.Count > 0)
                            {
                                datalist_new[datalist_new.Count - 1].High = Math.Max(datalist_new[datalist_new.Count - 1].High, kline.High);
                                datalist_new[datalist_new.Count - 1].Low = Math.Min(datalist_new[datalist_new.Count - 1].Low, kline.Low);
                                datalist_new[datalist_new.Count - 1].Close = kline.Close;
                            }
                        }
                        else
                        {
                            datalist_new.Add(kline);
                            // The price of a flat bar is remembered so that identical flat bars
                            // right after it are skipped.
                            if (kline.Close == kline.High && kline.Close == kline.Low && kline.Close == kline.Open)
                            {
                                cZero = (int)kline.Close;
                                tempDate = kline.Date;
                                tempTime = kline.Time;
                            }
                            else
                            {
                                cZero = 0;
                                tempDate = kline.Date;
                                tempTime = kline.Time;
                            }
                        }
                    }
                }
            }else  // 外盘
            {
                uint tempDate = 0;
                uint tempTime = 0;
                for (int i = 0; i < count; i++)
                {
                    INBKLineItemModel kline = datalist[i];
                    // Under IsIPR only bars whose Date has eight decimal digits are kept; flat
                    // bars are not filtered.
                    if (string.Format("{0}", kline.Date).Length == 8)
                    {
                        // For a duplicate stamp, High and Low widen and the later bar's Close,
                        // Volume, Amount and TotalShare replace the kept ones. tempDate starts at
                        // 0 and an eight-digit date is never 0, so the first kept bar is always
                        // added and the list is non-empty whenever this branch runs.
                        if (kline.Date == tempDate && kline.Time == tempTime)
                        {
                            datalist_new[datalist_new.Count - 1].High = Math.Max(datalist_new[datalist_new.Count - 1].High, kline.High);
                            datalist_new[datalist_new.Count - 1].Low = Math.Min(datalist_new[datalist_new.Count - 1].Low, kline.Low);
                            datalist_new[datalist_new.Count - 1].Close = kline.Close;
                            datalist_new[datalist_new.Count - 1].Volume = kline.Volume;
                            datalist_new[datalist_new.Count - 1].Amount = kline.Amount;
                            datalist_new[datalist_new.Count - 1].TotalShare = kline.TotalShare;

                        }
                        else
                        {
                            datalist_new.Add(kline);
                            tempDate = kline.Date;
                            tempTime = kline.Time;
                        }

                    }

                }
            }
            return datalist_new;
        }


        /// <summary>
        /// Seconds between a bar's date and time and a fixed reference instant. AppendTrend uses
        /// this only to order bars, so the choice of reference does not change the outcome.
        /// </summary>
        long GetTimeStamp(uint date, uint time)
        {
            string t = string.Format("{0} {1}",
                                  INBKLineConstant.DateToYYYYMMDDFromUInt32(date),
                                  INBKLineConstant.TimeToHHMMSSssFromUInt32(time));
            // DateTime.Parse uses the current culture and throws FormatException if the built text
            // is not a valid date and time.
            DateTime t1 = DateTime.Parse(t);
            DateTime t2 = DateTime.Parse("1970-01-01 08:00:00");
            TimeSpan t3 = t1 - t2;
            return (long)t3.TotalSeconds;
        }

        //交易时间结算
        void SettleTradeSections()
        {
            // Scans up to the first entry without a positive StartTime and keeps the end
            // (StartTime + SectMin) of the last trading section seen. E.g. sections at 570 and
            // 780, each 120 long, give 900.
            int count = TradeSectionList.Count;
            for (int i = 0; i < count; i++)
            {
                if (TradeSectionList[i].StartTime <= 0)
                {
                    return;
                }
                if (TradeSectionList[i].SectType == 2)
                {
                    _sectionEndTime = TradeSectionList[i].StartTime + TradeSectionList[i].SectMin;
                }
            }
        }

        #endregion
    }
}
