/*
 * Holds the client's shared market state in one lazily created instance: ware and market tables,
 * the latest quote per ware, per-ware tick lists and the visible ware list. Binary answers from
 * the quote server are cut into fixed-size records and decoded into these tables. Pushed quotes
 * also feed the chart data source and create ticks from growth in cumulative quantity, so the
 * previous quote must be read before the new one replaces it. After each update the K-line page
 * and main window are refreshed when they have been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradeClient.NetWork;
using static TradeClient.NetWork.IPRCommunication;
using PELVONOR;
using TradeClient.Model;
using TradeClient.Utils;
using TradeClient.UserInterface;
using TradeClient.UserInterface.CustomViews;
using Newtonsoft.Json;
using TradeClient.UserInterface.KLine;
using BellaTix;
using BellaTix.DataSource;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TradeClient.DataCenter
{
    public class AppDataCenter
    {
        #region 属性定义
        static AppDataCenter _sharedObserver = null;
        /// <summary>
        /// 交易数据中心引用
        /// </summary>
        public static AppDataCenter SharedInstance
        {
            // The first read creates the instance and every later read returns that same object;
            // the handlers below write through SharedInstance, so they act on this object rather
            // than on whichever instance they were called on.
            get
            {
                if (_sharedObserver == null)
                {
                    _sharedObserver = new AppDataCenter();
                }
                return _sharedObserver;
            }
        }
        //最热商品
        public Dictionary<string, QC_INIT_WARE_ANSW.Ware> WaresDic;
        //市场信息
        public Dictionary<int, QC_INIT_MARKET_ANSW.Market> MarketDic;

        #region  行情服务
        /// <summary>
        /// Period codes pair by index with EKLINE_PERIOD_NAMES; both arrays have ten entries and
        /// must keep the same length and order.
        /// </summary>
        public int[] EKLINE_PERIOD = { 1, 5, 15, 30, 60, 120, 240, 1500, 1600, 1700 };
        public static string[] EKLINE_PERIOD_NAMES = { "一分钟", "五分钟", "十五分钟", "三十分钟", "六十分钟", "两小时", "四小时", "日线", "周线", "月线" };
        public Dictionary<int, string> KLinePriodAndPeriodNameDic;
        private object locker = new object();
        /// <summary>
        /// Latest quote per ware id; each select or push answer replaces the entry for its ware,
        /// and the push handler reads the old entry first to detect new trades.
        /// </summary>
        public Dictionary<string, WareQuotModel> WareQuotDic = new Dictionary<string, WareQuotModel>();
        /// <summary>
        /// Created per ware only when the first tick answer for that ware arrives; a missing entry
        /// means no detail is loaded, and pushed quotes then add no ticks.
        /// </summary>
        private Dictionary<string, WareTickListModel> TickListMap = new Dictionary<string, WareTickListModel>();//商品的分笔成交记录 
        /// <summary>
        /// 添加本地缓存数据
        /// </summary>
        private Dictionary<string, Dictionary<int, List<INBKLineItemModel>>> _trendDataMap = new Dictionary<string, Dictionary<int, List<INBKLineItemModel>>>();

        internal List<TradeClient.UserInterface.ServiceInfo> FontServiceInfoList = new List<TradeClient.UserInterface.ServiceInfo>();//客服信息    
        /// <summary>
        /// Null until a K-line page is attached; every refresh path checks it, so updates arriving
        /// earlier only change data.
        /// </summary>
        public IPRQuotKLinePage KLineCtrl = null;
        #endregion

        /// <summary>
        /// 当前选中商品
        /// </summary>
        public string CurrentShowWareId = null;

        /// <summary>
        /// 当前选中行情对象
        /// </summary>
        public int CurrentQuotListSelectedIndex = -1;

        /// <summary>
        /// Null until ParserWareQuotInfo builds it; pushed quotes are copied only into models in
        /// the list held here.
        /// </summary>
        public ObservableCollection<CoreWareModel> CoreWareList = null;

        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string FunPassWord { get; set; }
        public long TraderId { get; set; }

        public IPRMainWindow MainWindow { get; set; }
        public CheckUpdateWindow CheckUpdateWindow { get; set; }

        public IPRLoginWindow IPRLoginWindow { get; set; }
        /// <summary>
        /// 第一次登陆标识
        /// </summary>
        public bool Is_First_Login = false;

        /// <summary>
        /// 第一次进入页面都标识
        /// </summary>
        public bool Is_First_Inout = false;

        /// <summary>
        /// 资金流水
        /// </summary>
        internal List<AccountMoneyResult> AccountMoneyList { get; set; }

        public List<ActivityInfo> ActivityList = null;

        public bool IsNormalUpdate = true;
        #endregion

        /// <summary>
        /// 用户信息
        /// </summary>
        public UserInfo userInfo { get; set; }

        //获取所有会员银行接口
        public BindingList<CustomComboBoxItem> SupportBanks { get; set; }//支持的出金银行

        #region 最热商品信息 和 最热市场信息

        /// <summary>
        /// 根据商品Id得到QC_INIT_WARE_ANSW.Ware实体对象
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <returns>QC_INIT_WARE_ANSW.Ware</returns>
        public QC_INIT_WARE_ANSW.Ware GetWareByWareId(String wareId)
        {            
            // Unknown ids give a fresh default Ware instead of null, so callers can read its
            // fields directly; once WaresDic is set, a null id throws from Dictionary.ContainsKey.
            if (this.WaresDic != null && this.WaresDic.ContainsKey(wareId))
            {
                return WaresDic[wareId];
            }
            return new QC_INIT_WARE_ANSW.Ware();
        }

        /// <summary>
        /// 根据商品Id得到WareQuotModel对象
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <returns>WareQuotModel</returns>
        public WareQuotModel GetWareQuotByWareId(String wareId)
        {
            // Null, empty and unknown ids all return null, which the push handler treats as the
            // first quote for that ware.
            if (this.WareQuotDic != null && !string.IsNullOrEmpty(wareId) && this.WareQuotDic.ContainsKey(wareId))
            {
                return WareQuotDic[wareId];
            }
            return null;
        }

        /// <summary>
        /// 根据商品id获得商品名称
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <returns>商品名称</returns>
        public String GetWareNameByWareId(String wareId)
        {
            // Unknown wares give an empty string, unlike GetMarketNameByMarketId, which gives
            // null.
            if (this.WaresDic != null && this.WaresDic.ContainsKey(wareId))
            {
                return IPRUtil.StringFromCharArray(WaresDic[wareId].m_cWareName);
            }
            return "";
        }

        /// <summary>
        /// 根据市场Id得到市场名称
        /// </summary>
        /// <param name="marketId">市场Id</param>
        /// <returns>市场名称</returns>
        public String GetMarketNameByMarketId(int marketId)
        {
            if (this.MarketDic != null && this.MarketDic.ContainsKey(marketId))
            {
                return IPRUtil.StringFromCharArray(MarketDic[marketId].m_cName);
            }
            return null;
        }

        /// <summary>
        /// 根据商品id得到市场id
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <returns>市场id</returns>
        public short GetWareMarketIdByWareId(String wareId)
        {
            if (this.WaresDic != null && this.WaresDic.ContainsKey(wareId))
            {
                return WaresDic[wareId].m_nMarket;
            }
            // Returns 0 both when WaresDic is null and when the ware is not in it.
            return 0;
        }
        #endregion

        #region Select Quots
        /// <summary>
        /// 处理请求的商品行情数据(Select)
        /// </summary>
        /// <param name="data">商品数据字节数组</param>
        public void HandlerSelectQuotData(byte[] data)
        {
            // The answer is a header struct followed by m_nCount back-to-back WareQuot records,
            // and record i starts at offset + i * size; for example, with a 40-byte header and
            // 120-byte records the third record (i = 2) starts at byte 280.
            int offset = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));
            int size = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));
            QC_WARE_QUOT_ANSW ware = (QC_WARE_QUOT_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_QUOT_ANSW));
            int offset2 = 8;//商品Id的偏移量8个字节
            for (int i = 0; i < ware.m_nCount; i++)
            {
                byte[] b = new byte[size];
                Array.ConstrainedCopy(data, offset + (i * size), b, 0, size);

                byte[] wareId = new byte[MAX_WARE_LEN];
                // The ware id is cut straight from the raw record bytes and used as the dictionary
                // key.
                Array.ConstrainedCopy(b, offset2, wareId, 0, MAX_WARE_LEN);

                String sWareId = IPRUtil.StringFromByteArray(wareId);

                var wareInfo = GetWareByWareId(sWareId);

                byte[] c = new byte[size];
                Array.ConstrainedCopy(b, 0, c, 0, size);
                QC_WARE_QUOT_ANSW.WareQuot wareQuot = (QC_WARE_QUOT_ANSW.WareQuot)IPRUtil.BytesToStruct(b, typeof(QC_WARE_QUOT_ANSW.WareQuot));

                // The indexer assignment below adds new wares and overwrites existing ones; this
                // path refreshes no view and creates no ticks.
                WareQuotModel wareQuotModel = new WareQuotModel(wareQuot);

                //行情数据都放在这个字典里面
                SharedInstance.WareQuotDic[sWareId] = wareQuotModel;
            }
        }

        #endregion

        #region 推送行情
        /// <summary>
        /// 处理推送的行情数据（Push）
        /// </summary>
        /// <param name="data"></param>
        public void HandlePushQuotData(byte[] data)
        {
            // Push records are spaced by the larger of the stock and index quote sizes, while
            // every record is decoded as a stock WareQuot from its leading bytes; for example,
            // with sizes 120 and 136, record 2 starts at offset + 272.
            int offset = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));
            int size = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));//股票的行情报文大小
            int size2 = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareIndexQuot));//指数的行情报文大小

            var Maxsize = Math.Max(size, size2);

            var ware = (QC_WARE_QUOT_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_QUOT_ANSW));
            int wareIdOffset = 8;//商品Id的偏移量8个字节
            for (int i = 0; i < ware.m_nCount; i++)
            {
                // Set when a tick is created below; it selects the refresh that also redraws the
                // tick views.
                bool hasNewTick = false;
                byte[] b = new byte[Maxsize];
                Array.ConstrainedCopy(data, offset + (i * Maxsize), b, 0, Maxsize);

                byte[] wareId = new byte[MAX_WARE_LEN];
                Array.ConstrainedCopy(b, wareIdOffset, wareId, 0, MAX_WARE_LEN);

                var sWareId = IPRUtil.StringFromByteArray(wareId);
                var wareInfo = GetWareByWareId(sWareId);
                WareQuotModel wareQuotModel = null;

                byte[] c = new byte[size];
                Array.ConstrainedCopy(b, 0, c, 0, size);
                QC_WARE_QUOT_ANSW.WareQuot wareQuot = (QC_WARE_QUOT_ANSW.WareQuot)IPRUtil.BytesToStruct(b, typeof(QC_WARE_QUOT_ANSW.WareQuot));
                wareQuotModel = new WareQuotModel(wareQuot);

                // Read before the dictionary entry is overwritten further down; it is the baseline
                // for detecting new trades.
                WareQuotModel preWareQuot = GetWareQuotByWareId(sWareId);

                #region 成交产生，更新商品明细

                // A tick is added only when a previous quote exists, cumulative quantity grew and
                // the ware's tick list is loaded, so the first push for a ware only sets the
                // baseline. For example, a previous m_nContQty of 1200 and a new one of 1250 add
                // one tick of quantity 50 at the new price, date and time.
                if (preWareQuot != null && wareQuot.m_nContQty > preWareQuot.m_nContQty && GetWareTickListOfWare(sWareId) != null)
                {
                    QC_WARE_TICK_ANSW.WareTick wt = new QC_WARE_TICK_ANSW.WareTick();
                    wt.m_nCount = 1;
                    if (wareQuot.m_nContQty > preWareQuot.m_nContQty)
                        wt.m_nQuantity = (uint)(wareQuot.m_nContQty - preWareQuot.m_nContQty);//返回变化部分
                    else
                        wt.m_nQuantity = 2;//默认买方主动买入

                    wt.m_nLastPrice = wareQuot.m_nNewPrice;
                    wt.m_nDate = wareQuot.m_nDate;
                    wt.m_nTime = wareQuot.m_nTime;

                    var wareTickModel = GetWareTickListOfWare(sWareId);
                    wareTickModel.Add(wt);
                    hasNewTick = true;
                }

                #endregion

                #region 更新商品交易记录
                // Only wares that already have a quote feed the chart; the previous cumulative
                // quantity and money are handed to the data source before the new quote is
                // appended.
                if (SharedInstance.WareQuotDic.Keys.Contains(sWareId))
                {
                    preWareQuot = GetWareQuotByWareId(sWareId);
                    if (preWareQuot != null)
                    {
                        PELVONORDataSourceCenter.SharedInstance.nLastContQty = preWareQuot.m_nContQty;
                        PELVONORDataSourceCenter.SharedInstance.nLastContMoney = preWareQuot.m_nMoney;
                    }
                    var objWareQuot = new PELVONORWareQuot();
                    objWareQuot.Date = (int)wareQuotModel.m_nDate;
                    objWareQuot.Time = (int)wareQuotModel.m_nTime;
                    objWareQuot.WareId = sWareId;
                    objWareQuot.NewPrice = (int)wareQuotModel.m_nNewPrice;
                    objWareQuot.ContQty = wareQuotModel.m_nContQty;
                    objWareQuot.Money = wareQuotModel.m_nMoney;
                    objWareQuot.UpGad = wareQuotModel.m_nUpGad;
                    objWareQuot.Increase = wareQuotModel.m_nIncrease;
                    objWareQuot.Turnove = wareQuotModel.m_nTurnove;
                    objWareQuot.PrePrice = (int)wareQuotModel.m_nPrePrice;
                    objWareQuot.TotalShare = wareQuotModel.m_nTotalShare;
                    PELVONORDataSourceCenter.SharedInstance.AppendWareQout(objWareQuot);//刷新折线图
                }
                #endregion

                //更新行情报价
                SharedInstance.WareQuotDic[sWareId] = wareQuotModel;

                //刷新分时和明细
                if (hasNewTick)
                    this.ReloadAnalysisAndTickControl(sWareId);
                else
                    this.ReloadAnalysisControl(sWareId);

                //推送最新报价并计算modle
                CoreWareModel model = SharedInstance.GetWareModelWithWareId(sWareId);
                // Refreshes the visible list row with the stored quote, which is the one just
                // written; wares absent from CoreWareList are skipped.
                if (model != null) model.SetCoreWarePropertys(GetWareQuotByWareId(sWareId));
            }//for
        }
        #endregion
        #region 行情Quot
        /// <summary>
        /// 请求商品分时数据
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <param name="period">周期</param>
        /// <param name="start">开始编号</param>
        /// <param name="count">K线态数</param>
        public void QuotWareTrend(String wareId, short period, UInt32 start, short count)
        {
            PELVONORLog.Info("行情 STEP4 >>>> 行情分时数据请求{wareId:" + wareId + "|Period:" + period + "}");
            // Cached trend data with more than one point only triggers a redraw. Otherwise both
            // the current trend and its history are requested from index 0 with
            // IPRConfig.ReqKLineCount records, and the answers arrive in HandleQuotWareTrend.
            List<INBKLineItemModel> result = PELVONORDataSourceCenter.SharedInstance.GetTrend(wareId, period);
            if (result == null || result.Count <= 1)
            {

                IPRRequstManager.SharedQuotRequestManager.QuotWareTrend(wareId, period, 0, (short)IPRConfig.ReqKLineCount);

                IPRRequstManager.SharedQuotRequestManager.QuotWareTrendHistory(wareId, period, 0, (short)IPRConfig.ReqKLineCount);
            }
            else
            {
                this.ReloadAnalysisControl(wareId);
            }
        }

        /// <summary>
        /// 请求商品分时数据
        /// </summary>
        /// <param name="wareId">商品编号</param>
        /// <param name="period">周期</param>
        /// <param name="start">开始编号</param>
        /// <param name="count">K线态数</param>
        public void QuotOnlyWareTrend(String wareId, short period, UInt32 start, short count)
        {
            PELVONORLog.Info("行情 STEP4 >>>> 行情分时数据请求{wareId:" + wareId + "|Period:" + period + "}");
            // A new trend is requested only when the data source already has a current-day list
            // for this ware and period; a null result sends nothing.
            List<INBKLineItemModel> result = PELVONORDataSourceCenter.SharedInstance.GetCurrentDayTrend(wareId, period);
            if (result == null)//只有第一次为nul
            {
            }
            else
                IPRRequstManager.SharedQuotRequestManager.QuotWareTrend(wareId, period, 0, (short)IPRConfig.ReqKLineCount);
        }

        /// <summary>
        /// Decodes a trend answer (a header, then m_nCount WareTrend records), drops records dated
        /// 0, appends the rest to the data source under the ware id and period, and then redraws
        /// the chart.
        /// </summary>
        public void HandleQuotWareTrend(byte[] bytes)
        {
            // Declared outside the try so the redraw after it can use the id; if the header fails
            // to decode, the id stays null.
            string WarieId = null;
            UInt16 Period = 0;
            try
            {
                List<INBKLineItemModel> result = new List<INBKLineItemModel>();
                QC_WARE_TREND_ANSW tend = (QC_WARE_TREND_ANSW)IPRUtil.BytesToStruct(bytes, typeof(QC_WARE_TREND_ANSW));
                WarieId = IPRUtil.StringFromCharArray(tend.m_cWare);
                Period = tend.m_nPeriod;
                int offset = IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW));
                int size = IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW.WareTrend));
                for (int i = 0; i < tend.m_nCount; ++i)
                {
                    byte[] b = new byte[size];
                    Array.ConstrainedCopy(bytes, offset + i * size, b, 0, size);
                    QC_WARE_TREND_ANSW.WareTrend kLines = (QC_WARE_TREND_ANSW.WareTrend)IPRUtil.BytesToStruct(b, typeof(QC_WARE_TREND_ANSW.WareTrend));
                    if (kLines.m_nDate == 0)//日期是0的过滤
                    { }
                    else
                    {
                        INBKLineItemModel tmp = new INBKLineItemModel();
                        tmp.Date = kLines.m_nDate;
                        tmp.Time = kLines.m_nTime;
                        tmp.High = kLines.m_nHighPrice;
                        tmp.Low = kLines.m_nLowPrice;
                        tmp.Open = kLines.m_nOpenPrice;
                        tmp.Close = kLines.m_nClosePrice;
                        tmp.Volume = kLines.m_nQuantity;
                        tmp.Amount = kLines.m_nMoney;
                        tmp.UpGad = kLines.m_nUpGad;
                        tmp.Increase = kLines.m_nIncrease;
                        tmp.Turnove = kLines.m_nTurnove;
                        tmp.PrePrice = kLines.m_nPrePrice;
                        tmp.TotalShare = kLines.m_nTotalShare;
                        result.Add(tmp);
                    }

                }

                // Called even when every record was filtered out, in which case an empty list is
                // passed.
                PELVONORDataSourceCenter.SharedInstance.AppendTrend(WarieId, (int)Period, result);

            }
            catch (Exception e) { PELVONORLog.Info("QuotWareTrendResult:" + e.ToString()); }

            // Runs after the catch, so the chart is redrawn even when decoding failed part way.
            this.ReloadAnalysisControl(WarieId);
        }

        /// <summary>
        /// Only forwards to the quote request manager; unlike QuotWareTrend it checks no cache.
        /// </summary>
        public void QuotWareTrendHistory(String ware, short period, UInt32 start, short count)
        {
            IPRRequstManager.SharedQuotRequestManager.QuotWareTrendHistory(ware, period, start, count);
        }

        #endregion
        #region 行情Tick


        /// <summary>
        /// 请求分笔成交数据
        /// </summary>
        /// <param name="ware">商品编号</param>
        /// <param name="direct">方向</param>
        /// <param name="start">开始编号</param>
        /// <param name="count">页记录数</param>
        public void SelectWareTick(String ware, short direct, UInt32 start, short count)
        {
            IPRRequstManager.SharedQuotRequestManager.SelectWareTick(ware, direct, start, count);
        }

        #endregion
        #region 行情Tick

        /// <summary>
        /// 行情处理分笔成交返回数据
        /// </summary>
        /// <param name="data"></param>
        internal void HandleWareTickData(byte[] data)
        {
            int offset = IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW));
            int size = IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW.WareTick));
            QC_WARE_TICK_ANSW tick = (QC_WARE_TICK_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_TICK_ANSW));
            String wareId = IPRUtil.StringFromCharArray(tick.m_cWare);
            WareTickListModel ticklist = this.GetWareTickListOfWare(wareId);
            // The first answer for a ware creates its list from the header's total, start and
            // count; later answers append to that same list, so pages add up rather than replace
            // each other.
            if (ticklist == null)
            {
                ticklist = new WareTickListModel(wareId, tick.m_nTotal, tick.m_nStart, tick.m_nCount);
                this.TickListMap[wareId] = ticklist;
            }

            for (long i = 0; i < tick.m_nCount; i++)
            {
                byte[] b = new byte[size];
                Array.ConstrainedCopy(data, offset + (int)i * size, b, 0, size);
                QC_WARE_TICK_ANSW.WareTick wt = (QC_WARE_TICK_ANSW.WareTick)IPRUtil.BytesToStruct(b, typeof(QC_WARE_TICK_ANSW.WareTick));
                ticklist.Add(wt);
            }

            // Tick and K-line views are refreshed only if attached, and the K-line page is also
            // given the header's total record count.
            if (this.KLineCtrl != null)
            {
                this.KLineCtrl.UpdateTickControl(wareId);
                this.KLineCtrl.SelectWareTickByPage(wareId, tick.m_nTotal);
            }
            if (this.MainWindow != null)
            {
                this.MainWindow.UpdateTickGridData();
            }

            CCLog.Info("接收到成交明细记录 --> " + ticklist.ToString());
        }

        /// <summary>
        /// 获取商品的分笔成交记录
        /// </summary>
        /// <param name="wareId"></param>
        /// <returns></returns>
        internal WareTickListModel GetWareTickListOfWare(String wareId)
        {
            // Null for wares with no tick answer yet; HandlePushQuotData relies on this to skip
            // creating ticks.
            if (this.TickListMap.ContainsKey(wareId))
            {
                return this.TickListMap[wareId];
            }
            return null;
        }

        #endregion

        internal ObservableCollection<CoreWareModel> ParserWareQuotInfo()
        {
            // Each call builds a fresh list, so models in a previously returned collection no
            // longer receive pushed updates, which target only the list stored here.
            CoreWareList = new ObservableCollection<CoreWareModel>();
            // WareQuotDic is replaced by a new dictionary filled in ascending key order using the
            // default string comparer, and the loop below walks it to build the list.
            WareQuotDic = WareQuotDic.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);//按key从小到大排序一次
            foreach (var item in WareQuotDic.Values)
            {
                CoreWareModel coreModel = new CoreWareModel();

                coreModel.M_cWare = item.m_cWare;
                coreModel.M_nWareName = GetWareNameByWareId(coreModel.M_cWare);

                // An unknown ware gets a default Ware here, never null.
                var model2 = GetWareByWareId(coreModel.M_cWare);
                coreModel.SetWareInitInfo(model2);

                coreModel.SetCoreWarePropertys(item);
                CoreWareList.Add(coreModel);
            }
            return CoreWareList;
        }

        internal CoreWareModel GetWareModelWithWareId(String wareId)
        {
            // Linear scan that returns the first model whose M_cWare equals the id; returns null
            // when the list is not built, the id is null or nothing matches.
            if (CoreWareList != null && wareId != null)
            {
                foreach (var item in CoreWareList)
                {
                    if (wareId.Equals(item.M_cWare))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        private void ReloadAnalysisControl(String wareId)
        {
            if (this.KLineCtrl != null)
            {
                this.KLineCtrl.UpdateKLineControl(wareId);
            }
        }

        /// <summary>
        /// Like ReloadAnalysisControl, this does nothing for views not yet attached; it also
        /// redraws the tick view and the main window's tick grid.
        /// </summary>
        private void ReloadAnalysisAndTickControl(String wareId)
        {
            if (this.KLineCtrl != null)
            {
                this.KLineCtrl.UpdateKLineControl(wareId);
                this.KLineCtrl.UpdateTickControl(wareId);
            }
            if (this.MainWindow != null)
            {
                this.MainWindow.UpdateTickGridData();
            }
        }

        public void UpdateViews()
        {

        }

        #region 新公共方法
        /// <summary>
        /// Appends a filler quote for the currently shown ware at the given time, repeating its
        /// last known price so the chart gets a point without a push, then redraws.
        /// </summary>
        public void AppendIdleWareQuot(int time)
        {
            var wareId = CurrentShowWareId;
            //这里需要从同步的数据中取值
            var preWareQuot = GetWareQuotByWareId(wareId);
            // With no stored quote, including when no ware is shown, nothing is appended and no
            // redraw happens.
            if (preWareQuot != null)
            {
                PELVONORDataSourceCenter.SharedInstance.nLastContQty = preWareQuot.m_nContQty;
                PELVONORDataSourceCenter.SharedInstance.nLastContMoney = preWareQuot.m_nMoney;
            }
            else
                return;
            var obj = new PELVONORWareQuot();
            obj.Date = (int)preWareQuot.m_nDate;
            obj.Time = time;
            obj.WareId = wareId;
            obj.NewPrice = (int)preWareQuot.m_nNewPrice;
            // Both prices take the last trade price, so the filler point shows no change.
            obj.PrePrice = (int)preWareQuot.m_nNewPrice;
            obj.ContQty = (int)preWareQuot.m_nContQty;
            obj.Money = (int)preWareQuot.m_nMoney;

            // A date of 0 falls back to the data source's TraderDate, and a new price of 0 falls
            // back to m_nPrePrice for both prices; for example, m_nPrePrice 1050 sets NewPrice and
            // PrePrice to 1050.
            if (obj.Date == 0)
                obj.Date = PELVONORDataSourceCenter.SharedInstance.TraderDate;
            if (obj.NewPrice == 0)
            {
                obj.PrePrice = (int)preWareQuot.m_nPrePrice;
                obj.NewPrice = (int)preWareQuot.m_nPrePrice;
            }
            obj.TotalShare = preWareQuot.m_nTotalShare;
            PELVONORDataSourceCenter.SharedInstance.AppendRepairWareQout(obj);
            this.ReloadAnalysisControl(wareId);
        }
        #endregion

        internal int CurrentQSTime { get; set; }

        internal int CurrentTradeDate { get; set; }

        internal int CurrentDate { get; set; }
    }
}
