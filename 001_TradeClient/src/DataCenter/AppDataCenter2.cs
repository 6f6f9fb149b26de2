/*
 * Keeps the client's shared market state in one lazily created instance: ware and market lookup
 * tables, the latest quote for each ware, tick lists for each ware and the list models behind the
 * quote list. Binary answers from the quote server are split into fixed-size records that follow a
 * header struct, and each record is turned into a model and stored. Real-time pushes also build
 * new ticks from growth in cumulative volume and pass each quote to PELVONORDataSourceCenter for
 * the K-line. After each update the K-line page and the main window are asked to redraw, when they
 * are set. Trend requests go to the request manager only when PELVONORDataSourceCenter holds no
 * data for the ware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradeClient.NetWork;
using static TradeClient.NetWork.IPRCommunication;
using TradeClient.Utils;
using BellaTix;
using BellaTix.DataSource;
using TradeClient.UserInterface.KLine;
using TradeClient.UserInterface;
using TradeClient.Model;
using System.ComponentModel;
using TradeClient.UserInterface.CustomViews;
using PELVONOR;
using System.Collections.ObjectModel;


namespace TradeClient.DataCenter
{
    public class AppDataCenter2
    {
        /// <summary>
        /// Backing field for SharedInstance; it stays null until the first access to that property.
        /// </summary>
        private static AppDataCenter2 _sharedObserver = null;
        /// <summary>
        /// Static ware definitions keyed by ware id. Every lookup checks for null first, because
        /// the table is assigned from outside this class.
        /// </summary>
        public Dictionary<string, QC_INIT_WARE_ANSW.Ware> WaresDic;
        public Dictionary<int, TradeClient.NetWork.IPRCommunication.QC_INIT_MARKET_ANSW.Market> MarketDic;
        public Dictionary<int, String> KLinePriodAndPeriodNameDic;

        /// <summary>
        /// Each period value pairs by index with EKLINE_PERIOD_NAMES, so both arrays must keep the
        /// same length and order (ten entries each).
        /// </summary>
        public int[] EKLINE_PERIOD = new int[] { 1, 5, 15, 30, 60, 120, 240, 1500, 1600, 1700 };
        public static string[] EKLINE_PERIOD_NAMES = new string[] { "一分钟", "五分钟", "十五分钟", "三十分钟", "六十分钟", "两小时", "四小时", "日线", "周线", "月线" };

        private String userName;
        private String passWord;
        private String funPassWord;
        private long traderId;

        // 当前主界面
        private IPRMainWindow mainWindow;
        // 版本更新
        private CheckUpdateWindow checkUpdateWindow;
        //登录界面
        private IPRLoginWindow iprLoginWindow;


        object locker = new object();

        //合作利润
        private List<AccountMoneyResult> accountMoneyList;


        /// <summary>
        /// Latest quote for each ware id. Each push replaces the entry, and HandlePushQuotData
        /// reads the old entry before it overwrites it.
        /// </summary>
        public Dictionary<string, WareQuotModel> WareQuotDic = new Dictionary<string, WareQuotModel>();
        /// <summary>
        /// The ware that AppendIdleWareQuot repeats. While it is null that method does nothing.
        /// </summary>
        public string CurrentShowWareId = null;

        /// <summary>
        /// Tick list for each ware id. HandleWareTickData creates an entry on the first tick answer
        /// for a ware, and HandlePushQuotData adds ticks only to entries that already exist.
        /// </summary>
        private Dictionary<string, WareTickListModel> TickListMap = new Dictionary<string, WareTickListModel>();

        /// <summary>
        /// K-line page to redraw after data changes. Every redraw is skipped while this is null.
        /// </summary>
        public IPRQuotKLinePage KLineCtrl = null;
        UserInfo currentUserInfo;
        int currentQSTime = 0;
        
        int currentTradeDate = 0;
        int currentDate = 0;

        //公共的CoreWareModel列表
        public ObservableCollection<CoreWareModel> CoreWareList = null;

        private Dictionary<string, Dictionary<int, List<INBKLineItemModel>>> _trendDataMap = new Dictionary<string, Dictionary<int, List<INBKLineItemModel>>>();

        private BindingList<CustomComboBoxItem> supportBanks;

        public int CurrentQuotListSelectedIndex = -1;

        /// <summary>
        /// 是否是第一次登录
        /// </summary>
        public bool Is_First_Login = false;
        /// <summary>
        /// 是否是第一次出入金
        /// </summary>
        public bool Is_First_Inout = false;

        public List<ActivityInfo> ActivityList = null;

        /// <summary>
        /// 当前行情页签是否为微型行情
        /// </summary>
        public bool IsMiniQuot = false;

        /// <summary>
        /// 默认的首页栏目列表
        /// </summary>
        internal List<ServiceInfo> FontServiceInfoList = new List<ServiceInfo>();

        /// <summary>
        /// 是否需要常规的行情推送的更新
        /// </summary>
        public bool IsNormalUpdate = true;

        #region 属性
        /// <summary>
        /// Creates the instance on first read and returns that same instance on every later read.
        /// </summary>
        public static AppDataCenter2 SharedInstance
        {
            get
            {
                if (_sharedObserver == null)
                {
                    _sharedObserver = new AppDataCenter2();
                }
                return AppDataCenter2._sharedObserver;
            }
        }

        public String UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public String PassWord
        {
            get { return passWord; }
            set { passWord = value; }
        }

        public String FunPassWord
        {
            get { return funPassWord; }
            set { funPassWord = value; }
        }

        public long TraderId
        {
            get { return traderId; }
            set { traderId = value; }
        }

        public IPRMainWindow MainWindow
        {
            get
            {
                return mainWindow;
            }
            set
            {
                mainWindow = value;
            }
        }

        public CheckUpdateWindow CheckUpdateWindow
        {
            get
            {
                return checkUpdateWindow;
            }
            set
            {
                checkUpdateWindow = value;
            }
        }

        public IPRLoginWindow IPRLoginWindow
        {
            get
            {
                return iprLoginWindow;
            }
            set
            {
                iprLoginWindow = value;
            }
        }

        internal List<AccountMoneyResult> AccountMoneyList
        {
            get
            {
                return accountMoneyList;
            }
            set
            {
                accountMoneyList = value;
            }
        }

        public UserInfo userInfo
        {
            get
            {
                return currentUserInfo;
            }
            set
            {
                this.currentUserInfo = value;
            }
        }

        public BindingList<CustomComboBoxItem> SupportBanks
        {
            get
            {
                return supportBanks;
            }
            set
            {
                this.supportBanks = value;
            }
        }

        #endregion
        #region 公用方法和数据
        /// <summary>
        /// Returns default(Ware) when the table is not loaded or the id is unknown. Because
        /// Dictionary.ContainsKey throws on a null key, wareId must be non-null once WaresDic is
        /// set.
        /// </summary>
        public QC_INIT_WARE_ANSW.Ware GetWareByWareId(string wareId)
        {
            if (WaresDic != null && WaresDic.ContainsKey(wareId))
            {
                return WaresDic[wareId];
            }
            return default(QC_INIT_WARE_ANSW.Ware);
        }

        /// <summary>
        /// Returns null for a null or empty id, a missing table or an unknown ware, so callers can
        /// tell "no quote yet" from a stored quote.
        /// </summary>
        public WareQuotModel GetWareQuotByWareId(string wareId)
        {
            if (WareQuotDic != null && !string.IsNullOrEmpty(wareId))
            {
                if (WareQuotDic.ContainsKey(wareId))
                {
                    return WareQuotDic[wareId];
                }
            }
            return null;
        }

        /// <summary>
        /// 通过 商品代码获得商品名字
        /// </summary>
        /// <param name="wareId"></param>
        /// <returns></returns>
        public String GetWareNameByWareId(string wareId)
        {
            if (WaresDic != null && WaresDic.ContainsKey(wareId))
            {
                //在.net中，默认是采用 Unicode编码的，而C++(VC6中的string和char*)中的编码方式是ANSI，这也是导致乱码的原因，解决办法如下（c#获取到string时调用此方法）：
                return IPRUtil.StringFromCharArray(WaresDic[wareId].m_cWareName);
            }
            return "";
        }

        /// <summary>
        /// 通过 市场代码获得市场名字
        /// </summary>
        /// <param name="marketId"></param>
        /// <returns></returns>
        public string GetMarketNameByMarketId(int marketId)
        {
            if (MarketDic != null && MarketDic.ContainsKey(marketId))
            {
                //在.net中，默认是采用 Unicode编码的，而C++(VC6中的string和char*)中的编码方式是ANSI，这也是导致乱码的原因，解决办法如下（c#获取到string时调用此方法）：
                 return IPRUtil.StringFromCharArray(MarketDic[marketId].m_cName);
            }
            return null;
        }

        /// <summary>
        /// 通过商品代码查找市场ID
        /// </summary>
        /// <param name="wareId"></param>
        /// <returns></returns>
        public Int16 GetWareMarketIdByWareId(String wareId)
        {
            if (WaresDic != null && WaresDic.ContainsKey(wareId))
            {
                return WaresDic[wareId].m_nMarket;
            }
            return 0;
        }

        /// <summary>
        /// 解析商品行情
        /// </summary>
        /// <param name="data"></param>
        public void HandlerSelectQuotData(byte[] data)
        {
            int listDataStartPosition = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));
            int unitSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));
            QC_WARE_QUOT_ANSW quotInfo = (QC_WARE_QUOT_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_QUOT_ANSW));
            int ware_offset = 8;

            for (int c = 0; c < quotInfo.m_nCount; c++)
            {
                byte[] wareQuotBytes = new byte[unitSize];
                Array.ConstrainedCopy(data, listDataStartPosition + c * unitSize, wareQuotBytes, 0, unitSize);
                byte[] arr_m_cWare = new byte[MAX_WARE_LEN];
                Array.ConstrainedCopy(wareQuotBytes, ware_offset, arr_m_cWare, 0, MAX_WARE_LEN);
                string wareId = IPRUtil.StringFromByteArray(arr_m_cWare);

                //取得商品的一些基本信息
                QC_INIT_WARE_ANSW.Ware ware = GetWareByWareId(wareId);

                byte[] warequotByte = new byte[unitSize];
                Array.ConstrainedCopy(wareQuotBytes, 0, warequotByte, 0, unitSize);
                QC_WARE_QUOT_ANSW.WareQuot wareQuot = (QC_WARE_QUOT_ANSW.WareQuot)IPRUtil.BytesToStruct(wareQuotBytes, typeof(QC_WARE_QUOT_ANSW.WareQuot));

                WareQuotModel mWareQuotModel = new WareQuotModel(wareQuot);
                AppDataCenter2.SharedInstance.WareQuotDic[wareId] = mWareQuotModel;
            }
        }

        /// <summary>
        /// 实时行情推送
        /// </summary>
        /// <param name="data"></param>
        public void HandlePushQuotData(byte[] data)
        {
            int listDataStartPosition = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));
            int unitSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));
            int unitIndexSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareIndexQuot));
            // Records are spaced by the larger of the plain and index quote struct sizes. Only the
            // leading WareQuot part of each record is parsed.
            int maxUnitSize = Math.Max(unitSize, unitIndexSize);
            QC_WARE_QUOT_ANSW quotInfo = (QC_WARE_QUOT_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_QUOT_ANSW));
            int ware_offset = 8;


            bool needReloadTickControl = false;

            for (int c = 0; c < quotInfo.m_nCount; c++)
            {
                // The flag is reset for each record, so only the ware that gained volume has its
                // tick view reloaded.
                needReloadTickControl = false;

                byte[] wareQuotBytes = new byte[maxUnitSize];
                // Record c starts at header size + c × maxUnitSize, not c × unitSize.
                Array.ConstrainedCopy(data, listDataStartPosition + c * maxUnitSize, wareQuotBytes, 0, maxUnitSize);
                byte[] arr_m_cWare = new byte[MAX_WARE_LEN];
                Array.ConstrainedCopy(wareQuotBytes, ware_offset, arr_m_cWare, 0, MAX_WARE_LEN);
                string wareId = IPRUtil.StringFromByteArray(arr_m_cWare);
               
                //取得商品的一些基本信息
                QC_INIT_WARE_ANSW.Ware ware = GetWareByWareId(wareId);

                WareQuotModel wareQuotForLineChart = null;

                byte[] warequotByte = new byte[unitSize];
                Array.ConstrainedCopy(wareQuotBytes, 0, warequotByte, 0, unitSize);

                QC_WARE_QUOT_ANSW.WareQuot wareQuot = (QC_WARE_QUOT_ANSW.WareQuot)IPRUtil.BytesToStruct(wareQuotBytes, typeof(QC_WARE_QUOT_ANSW.WareQuot));
                
                wareQuotForLineChart = new WareQuotModel(wareQuot);

                //获取到前一个实时cont的值
                WareQuotModel lastMWareQuotModel = GetWareQuotByWareId(wareId);

                //如果新的ContQty大于前一个行情ContQty才是一笔新的交易
                WareTickListModel mWareTickListModel = null;
                // A tick is added only when a previous quote exists, the cumulative volume grew,
                // and a tick list for the ware was already loaded. Wares without a loaded tick
                // list get no synthesized ticks.
                if (lastMWareQuotModel != null && wareQuot.m_nContQty > lastMWareQuotModel.m_nContQty && (mWareTickListModel = GetWareTickListOfWare(wareId)) != null)
                {
                    QC_WARE_TICK_ANSW.WareTick newwTick = new QC_WARE_TICK_ANSW.WareTick();
                    newwTick.m_nCount = 1;
                    if (wareQuot.m_nContQty > lastMWareQuotModel.m_nContQty) {
                        // The tick quantity is the growth in cumulative volume. For example, a
                        // previous m_nContQty of 1200 and a new one of 1250 give a one-count tick
                        // of 50 at the new price, date and time.
                        newwTick.m_nQuantity = (uint)(wareQuot.m_nContQty - lastMWareQuotModel.m_nContQty);
                    }
                    else
                    {
                        newwTick.m_nQuantity = 2;
                    }
                    newwTick.m_nLastPrice = wareQuot.m_nNewPrice;
                    newwTick.m_nDate = wareQuot.m_nDate;
                    newwTick.m_nTime = wareQuot.m_nTime;

                    //添加到分时图中
                    mWareTickListModel.Add(newwTick);

                    needReloadTickControl = true;
                }



                //处理当前显示的K线的行情数据
                if (AppDataCenter2.SharedInstance.WareQuotDic.Keys.Contains(wareId))
                {
                    lastMWareQuotModel = GetWareQuotByWareId(wareId);
                    if (lastMWareQuotModel != null)
                    {
                        // The data source receives the previous cumulative volume and money before
                        // the new quote is appended, so both totals are available to it.
                        BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.nLastContQty = lastMWareQuotModel.m_nContQty;
                        BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.nLastContMoney = lastMWareQuotModel.m_nMoney;
                    }

                    PELVONORWareQuot wareQ = new PELVONORWareQuot();
                    wareQ.Date = (int)wareQuotForLineChart.m_nDate;
                    wareQ.Time = (int)wareQuotForLineChart.m_nTime;
                    wareQ.WareId = wareId;
                    wareQ.NewPrice = (int)wareQuotForLineChart.m_nNewPrice;
                    wareQ.ContQty = wareQuotForLineChart.m_nContQty;
                    wareQ.Money = wareQuotForLineChart.m_nMoney;
                    wareQ.UpGad = wareQuotForLineChart.m_nUpGad;
                    wareQ.Increase = wareQuotForLineChart.m_nIncrease;
                    wareQ.Turnove = wareQuotForLineChart.m_nTurnove;
                    wareQ.PrePrice = (int)wareQuotForLineChart.m_nPrePrice;
                    wareQ.TotalShare = wareQuotForLineChart.m_nTotalShare;
                    PELVONORDataSourceCenter.SharedInstance.AppendWareQout(wareQ);
                }

                // Stored only after the steps above, which need the previous quote.
                AppDataCenter2.SharedInstance.WareQuotDic[wareId] = wareQuotForLineChart;

                // Reloads the tick control and the main window's tick grid only when a tick was
                // added. Otherwise only the K-line is redrawn.
                if (needReloadTickControl)
                    ReloadAnalysisAndTickControl(wareId);
                else
                    ReloadAnalysisControl(wareId);

                //实时更新CoreWareModel
                CoreWareModel coreWareModel = AppDataCenter2.SharedInstance.GetWareModelWithWareId(wareId);
                // The list model is updated only when ParserWareQuotInfo has already built a model
                // for this ware.
                if (coreWareModel != null)
                    coreWareModel.SetCoreWarePropertys(GetWareQuotByWareId(wareId));
            }
        }

        
        /// <summary>
        /// 获取商品走势数据
        /// </summary>
        /// <param name="wareId"></param>
        ///  <param name="period"></param>
        ///  <param name="start"></param>
        ///  <param name="count"></param>
        public void QuotWareTrend(string wareId, Int16 period, uint start, Int16 count)
        {
            PELVONORLog.Info("行情 STEP4 >>>> 行情分时数据请求{wareId:" + wareId + "|Period:" + period + "}");
            List<INBKLineItemModel> currentList = PELVONORDataSourceCenter.SharedInstance.GetTrend(wareId, period);
            if (currentList == null || currentList.Count == 0)
            {
                IPRRequstManager.SharedMiniQuotRequestManager.QuotWareTrend(wareId, period, 0, (short)IPRConfig.ReqKLineCount);
                IPRRequstManager.SharedMiniQuotRequestManager.QuotWareTrendHistory(wareId, period, 0, (short)IPRConfig.ReqKLineCount);
            }
            else 
            {
                ReloadAnalysisControl(wareId);
            }
        }


        /// <summary>
        /// 仅获取当日即时走势
        /// </summary>
        /// <param name="wareId"></param>
        ///  <param name="period"></param>
        ///  <param name="start"></param>
        ///  <param name="count"></param>
        public void QuotOnlyWareTrend(string wareId, Int16 period, uint start, Int16 count)
        {
            PELVONORLog.Info("行情 STEP4 >>>> 行情分时数据请求{wareId:" + wareId + "|Period:" + period + "}");
            List<INBKLineItemModel> currentList = PELVONORDataSourceCenter.SharedInstance.GetCurrentDayTrend(wareId, period);
            if (currentList == null)
            {
            }
            else {
                IPRRequstManager.SharedMiniQuotRequestManager.QuotWareTrend(wareId, period, 0, (short)IPRConfig.ReqKLineCount);
            }
        }

        /// <summary>
        /// 解析k线数据
        /// </summary>
        /// <param name="bytes"></param>
        public void HandleQuotWareTrend(byte[] bytes)
        {
            string wareId = null;
            UInt16 period = 0;
            try
            {
                List<INBKLineItemModel> xmlModels = new List<INBKLineItemModel>();
                QC_WARE_TREND_ANSW qt = (QC_WARE_TREND_ANSW)IPRUtil.BytesToStruct(bytes, typeof(QC_WARE_TREND_ANSW));

                wareId = IPRUtil.StringFromCharArray(qt.m_cWare);
                period = qt.m_nPeriod;

                int listDataStartPosition = IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW));
                int unitSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_TREND_ANSW.WareTrend));

                for (int c = 0; c < qt.m_nCount; c++)
                {
                    byte[] tickListItem = new byte[unitSize];
                    Array.ConstrainedCopy(bytes, listDataStartPosition + c * unitSize, tickListItem, 0, unitSize);

                    QC_WARE_TREND_ANSW.WareTrend sd = (QC_WARE_TREND_ANSW.WareTrend)IPRUtil.BytesToStruct(tickListItem, typeof(QC_WARE_TREND_ANSW.WareTrend));

                    // Records with a zero date are skipped, so the appended list can be shorter
                    // than m_nCount.
                    if (sd.m_nDate == 0)
                    {
                    }
                    else
                    {
                        INBKLineItemModel item = new INBKLineItemModel();
                        item.Date = sd.m_nDate;
                        item.Time = sd.m_nTime;
                        item.High = sd.m_nHighPrice;
                        item.Low = sd.m_nLowPrice;
                        item.Open = sd.m_nOpenPrice;
                        item.Close = sd.m_nClosePrice;
                        item.Volume = sd.m_nQuantity;
                        item.Amount = sd.m_nMoney;
                        item.UpGad = sd.m_nUpGad;
                        item.Increase = sd.m_nIncrease;
                        item.Turnove = sd.m_nTurnove;
                        item.PrePrice = sd.m_nPrePrice;
                        item.TotalShare = sd.m_nTotalShare;
                        xmlModels.Add(item);
                    }
                }

                PELVONORDataSourceCenter.SharedInstance.AppendTrend(wareId, period, xmlModels);

            }
            catch (Exception e)
            {
                // Parse errors are only logged. Nothing is appended, and the redraw below still
                // runs.
                PELVONORLog.Info("QuotWareTrendResult:" + e.ToString());
            }

            // Runs even when parsing threw, in which case wareId may still be null.
            ReloadAnalysisControl(wareId);
        }

        /// <summary>
        /// 获取历史走势
        /// </summary>
        /// <param name="ware"></param>
        /// <param name="period"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public void QuotWareTrendHistory(string ware, Int16 period, uint start, Int16 count)
        {
            // Passes the arguments straight to the mini quote request manager, with no cache
            // check.
            IPRRequstManager.SharedMiniQuotRequestManager.QuotWareTrendHistory(ware, period, start, count);
        }




        /// <summary>
        /// 请求成交明细记录数据
        /// </summary>
        /// <param name="ware">商品代码</param>
        /// <param name="start">起始位置</param>
        /// <param name="count">明细数量</param>
        /// <param name="direct">请求方向</param>
        public void SelectWareTick(string ware,Int16 direct,uint start,Int16 count)
        {
            IPRRequstManager.SharedMiniQuotRequestManager.SelectWareTick(ware,direct,start,count);
        }

        /// <summary>
        /// Parses a tick answer, a QC_WARE_TICK_ANSW header followed by m_nCount WareTick records,
        /// into the ware's tick list. Only the first answer for a ware sets the list's total, start
        /// and count. Later answers append records to the existing list without changing those
        /// values.
        /// </summary>
        internal void HandleWareTickData(byte[] data)
        {
            

            int listDataStartPosition = IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW));
            int unitSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_TICK_ANSW.WareTick));
            QC_WARE_TICK_ANSW tickResult = (QC_WARE_TICK_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_WARE_TICK_ANSW));


            string wareId = IPRUtil.StringFromCharArray(tickResult.m_cWare);

            WareTickListModel mWareTickListModel = GetWareTickListOfWare(wareId);
            if (mWareTickListModel == null)
            {
                mWareTickListModel = new WareTickListModel(wareId, tickResult.m_nTotal, tickResult.m_nStart, tickResult.m_nCount);
                TickListMap[wareId] = mWareTickListModel;
            }

            for (int i = 0; i < tickResult.m_nCount; i++)
            {
                byte[] wareTickByte = new byte[unitSize];
                Array.ConstrainedCopy(data, listDataStartPosition + i * unitSize, wareTickByte, 0, unitSize);
                QC_WARE_TICK_ANSW.WareTick wareTick = (QC_WARE_TICK_ANSW.WareTick)IPRUtil.BytesToStruct(wareTickByte, typeof(QC_WARE_TICK_ANSW.WareTick));
                mWareTickListModel.Add(wareTick);
            }
            if (KLineCtrl != null)
            {
                KLineCtrl.UpdateTickControl(wareId);
                // After the tick view is updated, the page is asked for ticks by page using the
                // total from this answer.
                KLineCtrl.SelectWareTickByPage(wareId, tickResult.m_nTotal);
            }

            CCLog.Info("接收到成交明细记录 --> " + mWareTickListModel.ToString());

        }



        /// <summary>
        /// 获取商品明细数据model
        /// </summary>
        /// <param name="wareId"></param>
        /// <returns></returns>
        internal WareTickListModel GetWareTickListOfWare(string wareId)
        {
            if (TickListMap.ContainsKey(wareId))
            {
                return TickListMap[wareId];
            }
            return null;
        }

        /// <summary>
        /// 解析商品行情为公共的CoreWareModel
        /// </summary>
        /// <returns></returns>
        internal ObservableCollection<CoreWareModel> ParserWareQuotInfo()
        {
            CoreWareList = null;
            CoreWareList = new ObservableCollection<CoreWareModel>();
            WareQuotDic = WareQuotDic.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);

            foreach (WareQuotModel qo in WareQuotDic.Values) {
                CoreWareModel model = new CoreWareModel();
                model.M_cWare = qo.m_cWare;
                model.M_nWareName = GetWareNameByWareId(model.M_cWare);
                QC_INIT_WARE_ANSW.Ware w = GetWareByWareId(model.M_cWare);
                model.SetWareInitInfo(w);
                model.SetCoreWarePropertys(qo);
                CoreWareList.Add(model);
            }
            return CoreWareList;
        }


        /// <summary>
        /// Linear scan that returns the first model whose M_cWare equals wareId. It returns null
        /// before ParserWareQuotInfo has run or when wareId is null.
        /// </summary>
        internal CoreWareModel GetWareModelWithWareId(string wareId)
        {
            if (CoreWareList != null && wareId != null)
            {
                foreach (CoreWareModel model in CoreWareList)
                {
                    if (wareId.Equals(model.M_cWare))
                        return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Redraws only the K-line for the ware, and only when KLineCtrl is set.
        /// </summary>
        private void ReloadAnalysisControl(string wareId)
        {
            if (KLineCtrl != null)
            {
                KLineCtrl.UpdateKLineControl(wareId);
            }
        }

        /// <summary>
        /// Redraws the K-line and tick control when KLineCtrl is set, and also refreshes the main
        /// window's tick grid when MainWindow is set. Either part can run without the other.
        /// </summary>
        private void ReloadAnalysisAndTickControl(string wareId)
        {
            if (KLineCtrl != null)
            {
                KLineCtrl.UpdateKLineControl(wareId);
                KLineCtrl.UpdateTickControl(wareId);
            }
            if (MainWindow != null)
            {
                MainWindow.UpdateTickGridData();
            }
        }

        public void UpdateViews()
        {
        }
        
        /// <summary>
        /// Appends a repair quote for CurrentShowWareId at the given time. The quote repeats the
        /// last stored price, cumulative volume and money, so the K-line moves on in time without
        /// new trades. It returns at once when that ware has no stored quote.
        /// </summary>
        public void  AppendIdleWareQuot(int time)
        {
            string wareId = CurrentShowWareId;
            WareQuotModel wareQ = GetWareQuotByWareId(wareId);
            if (wareQ != null)
            {
                // As in HandlePushQuotData, the data source gets the current cumulative totals
                // before the quote is appended.
                PELVONORDataSourceCenter.SharedInstance.nLastContQty = wareQ.m_nContQty;
                PELVONORDataSourceCenter.SharedInstance.nLastContMoney = wareQ.m_nMoney;
            }
            else return;
            

            PELVONORWareQuot wareQu = new PELVONORWareQuot();
            wareQu.Date = (int)wareQ.m_nDate;
            wareQu.Time = time;
            wareQu.WareId = wareId;
            wareQu.NewPrice = (int)wareQ.m_nNewPrice;
            // PrePrice is set to the new price here, not to the stored previous price, unless the
            // check below replaces both.
            wareQu.PrePrice = (int)wareQ.m_nNewPrice;
            wareQu.ContQty = (int)wareQ.m_nContQty;
            wareQu.Money = (int)wareQ.m_nMoney;

            // A quote with no date takes the trading date from PELVONORDataSourceCenter.
            if (wareQu.Date == 0)
                wareQu.Date = PELVONORDataSourceCenter.SharedInstance.TraderDate;

            // With no price yet, both prices fall back to the previous price. For example,
            // NewPrice 0 and m_nPrePrice 3500 give 3500 for both.
            if (wareQu.NewPrice == 0)
            {
                wareQu.PrePrice = (int)wareQ.m_nPrePrice;
                wareQu.NewPrice = (int)wareQ.m_nPrePrice;
            }

            wareQu.TotalShare = wareQ.m_nTotalShare;
            // Uses the repair path, AppendRepairWareQout, instead of AppendWareQout, which
            // real-time pushes use.
            PELVONORDataSourceCenter.SharedInstance.AppendRepairWareQout(wareQu);


            ReloadAnalysisControl(wareId);
        }

        internal int CurrentQSTime
        {
            get
            {
                return currentQSTime;
            }
            set
            {
                currentQSTime = value;
            }
        }

        internal int CurrentTradeDate
        {
            get
            {
                return currentTradeDate;
            }
            set
            {
                currentTradeDate = value;
            }
        }

        #endregion

        #region 其他设置

        internal int CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;
            }
        }

        #endregion
    }
}
