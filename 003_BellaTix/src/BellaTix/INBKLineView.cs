using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using BellaTix.Constant;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Input;
using BellaTix.Popups;
using System.Windows.Controls.Primitives;
using BellaTix.INBKLine.Views;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Point = System.Windows.Point;

namespace BellaTix {


    /// <summary>
    /// 行情软件K线图
    /// </summary>
    public partial class INBKLineView : Grid {

        #region 类变量

        /// <summary>
        /// K线数据变量
        /// </summary>
        public static readonly DependencyProperty KlinesModelsProperty = DependencyProperty.Register("KlinesModels", typeof(List<INBKLineItemModel>),
                typeof(INBKLineView), new PropertyMetadata(OnKlinesModelsChanged));


        /// <summary>
        /// K线数据改变委托
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnKlinesModelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (INBKLineView)(d);
            var o = (List<INBKLineItemModel>)(e.NewValue);
            // A null new value is ignored, so clearing the property triggers neither the refresh
            // callback nor a redraw. The refresh callback runs before the draw callback.
            if (o != null)
            {
                InvokeRefreshCallback(ctrl);
                InvokeDrawCallback(ctrl);
            }
        }
        /// <summary>
        /// K线数据
        /// </summary>
        public List<INBKLineItemModel> KlinesModels
        {
            // The getter returns the backing field, not the dependency property value.
            get { return klineModelList; }
            
            set { 
                klineModelList = value;
                IsRequestHistoryData = false;
                // Assigning new bar data clears IsRequestHistoryData, then rebuilds the history
                // and the drawings before Draw, so the layout is recalculated from the new list.
                RebuildHistoryAndDrawings();
                Draw();
            }
        }
        List<INBKLineItemModel> klineModelList;
       /// <summary>
        /// K线鼠标停止监听函数
        /// </summary>
        public MouseStayKLineModelHandler MouseStayKlineModelDelegate = null;
        /// <summary>
        /// 鼠标停止K线的数据对象
        /// </summary>
        public INBKLineItemModel MouseStayKlineModel
        {
            get { return mouseStayModel; }
            
            set { mouseStayModel = value; }
        }
        INBKLineItemModel mouseStayModel ;

       

        /// <summary>
        /// 请求K线数据函数
        /// </summary>
        public RequestHistoryDataHandler RequestHistoryDataDelegate = null;


        /// <summary>
        /// 图片上显示当前鼠盘上价格函数
        /// </summary>
        public DrawLabelHandler DrawLabelDelegate = null;


        /// <summary>
        /// 是否显示网格
        /// </summary>
        public static readonly DependencyProperty IsShowGridProperty = DependencyProperty.Register("IsShowGrid", typeof(bool), typeof(INBKLineView), new PropertyMetadata(OnIsShowGridChanged));

        static void OnIsShowGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (INBKLineView)d;
            var o = (bool)e.NewValue;
            InvokeDrawCallback(ctrl);

        }
        /// <summary>
        /// 设置是否显示网格
        /// </summary>
        public bool IsShowGrid
        {
            get { return (bool)GetValue(IsShowGridProperty); }
            set { SetValue(IsShowGridProperty, value); }
        }



        /// <summary>
        /// 用户线画图的记录
        /// </summary>
        public List<INBKLineConstant.UserDrawRecord> DrawingsRecordList;

        /// <summary>
        /// 技术线画图记录
        /// </summary>
        public List<INBKLineConstant.TechRecord> TechRecordList;

        /// <summary>
        /// 主力合约代码
        /// </summary>
        public string WareId;

        /// <summary>
        /// 转换后的主力合约代码
        /// </summary>
        public string ConvertMarketWareId = null;

        /// <summary>
        /// Kliine Type
        /// </summary>
        public INBKLineConstant.KLineType KlneViewLineType
        {
            // The line type is read from klineGrid, so this getter throws if it is called before
            // the constructor creates that grid.
            get
            {
                return klineGrid.m_iLineType;
            }
        }
        /// <summary>
        /// 时间跨度,单位秒
        /// </summary>
        public short TimeSpan;


        /// <summary>
        /// 昨收盘价
        /// </summary>
        public int PreClose;
        /// <summary>
        /// 定义K线样式
        /// </summary>
        public INBKLineConstant.KLineStyle Style;
        /// <summary>
        /// 双击标题栏K线最大化
        /// </summary>
        public bool IsDoubleClick;
         /// <summary>
        /// 默认皮肤颜色
        /// </summary>
        public static  int DefaultThemeId;

        /// <summary>
        /// 行情对象
        /// </summary>
        public PELVONORWareQuot WareQuot = null;
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackgroundColor;

        /// <summary>
        /// 网格画笔
        /// </summary>
        private Pen gridPen;

        /// <summary>
        /// 选中K线方块行情数据
        /// </summary>
        public List<INBKLineItemModel> ShowKLineItems = new List<INBKLineItemModel>();

        /// <summary>
        /// 显示选中K柱个数
        /// </summary>
        public int ShowKLineItemCnt;

        /// <summary>
        /// 开始显示K柱的位置
        /// </summary>
        public int ShowKLineStartIndex;

        /// <summary>
        /// 全部选中K柱个数
        /// </summary>
        public int AllKLineItemCnt;

        /// <summary>
        ///每步显示K柱个数
        /// </summary>
        public int ShowStepCnt;

        /// <summary>
        ///请求到的历史最近日期分K数据中包含的K柱个数
        /// </summary>
        public Dictionary<int, int> HistoryDataRecordDic;

        /// <summary>
        /// 最右侧预留填充空的空白K柱个数
        /// </summary>
        public int RightOffsetCount;



        /// <summary>
        /// 当点击+/-扩大或缩小K柱观众标识
        /// </summary>
        public bool IsShrinkageIn;

        /// <summary>
        /// 上一次显示K线的数量
        /// </summary>
        public int LastKLineItemCnt;

        /// <summary>
        /// 是否从500变到1000,切换时跳转K线标识
        /// </summary>
        public bool IsFirstInit;

        /// <summary>
        /// 改特征量 Y 轴修正
        /// </summary>
        public float ScaleYOffsetX;
        /// <summary>
        /// 改特征量Y轴修正
        /// </summary>
        public float ScaleYOffsetY;
        /// <summary>
        /// 改特征量X轴修正
        /// </summary>
        public float ScaleXOffsetX;
        /// <summary>
        /// 改特征量X轴修正
        /// </summary>
        public float ScaleXOffsetY;
        /// <summary>
        /// Y轴网格线间隔
        /// </summary>
        public float ScaleYGapY;
        /// <summary>
        /// X轴网格线间隔
        /// </summary>
        public float ScaleXGapX;
        /// <summary>
        /// 缩小网格增量线
        /// </summary>
        public float ScaleSmallXYWidth;

        /// <summary>
        /// 坐标轴记录字体大小
        /// </summary>
        public float ScaleFontSize = 12;
        /// <summary>
        /// 底部时间显示框高度
        /// </summary>
        public int TimeGridHeight = 17;
        /// <summary>
        /// K线字体大小
        /// </summary>
        public float FontSize = 12;
        /// <summary>
        /// 底部时间显示框
        /// </summary>
        public PELVONORTimeGrid timeGrid = null;
        /// <summary>
        /// K线绘制窗口
        /// </summary>
        public INBKLineGrid klineGrid = null;


        /// <summary>
        /// 分割栏高度
        /// </summary>
        public int SpliterHeight = 1;

        /// <summary>
        /// 执行技术指标中子窗口最小高度
        /// </summary>
        public int TechGidMinHeight = 100;

        /// <summary>
        /// 技术指标子窗口初始高度
        /// </summary>
        public int TechGidInitHeight;

        /// <summary>
        /// K线字体颜色和大小
        /// </summary>
        public Font KLineFont = null;

        /// <summary>
        /// KlineGrid面板垂直网格线个数
        /// </summary>
        public int ScaleYCnt = 1;

        /// <summary>
        /// KlineGrid面板水平网格线个数
        /// </summary>
        public int ScaleXCnt = 1;


        /// <summary>
        /// Y轴每步的增量值
        /// </summary>
        public float BetweenHighAndLowPriceDotVal = 0;

        /// <summary>
        /// Y轴每步的增量值
        /// </summary>
        public float StepScaleYPriceVal = 0;


        /// <summary>
        /// X轴每步的增量值
        /// </summary>
        public float StepScaleXTimeVal = 0;


        /// <summary>
        /// K线窗口高度调整
        /// </summary>
        public int KLineViewOffsetHeight = 10;

        /// <summary>
        /// 折线图中Y轴水平线条数
        /// </summary>
        public int PolyLineHorizontalLineCount = 7;
        /// <summary>
        /// 折线图中X轴垂直线条数
        /// </summary>
        public int PolyLineVerticalLineCount = 7;
        /// <summary>
        /// 成交量折线图中Y轴水平线条数
        /// </summary>
        public int PolyLineVolHorizontalLineCount = 3;
        /// <summary>
        /// 分时线图最多显示的点个数
        /// </summary>
        public int MaxDotCount = 241;
        /// <summary>
        /// 分时线图数据初始化时默认最小刻度指定
        /// </summary>
        public float TrendGridCount = 30;

        /// <summary>
        /// 最外层绘制边框高度
        /// </summary>
        public float FrameHeight;
        /// <summary>
        /// 最外层绘制边框宽度
        /// </summary>
        public float FrameWidth;
        /// <summary>
        /// K线绘制窗体左部偏移
        /// </summary>
        public float ContentOffsetX = 50;

        /// <summary>
        /// K线绘制窗体顶部偏移
        /// </summary>
        public float ContentOffsetY = 1;

        /// <summary>
        /// K线绘制窗口底部网格边线偏移
        /// </summary>
        public float ContentFrameOffsetY = 1;

        /// <summary>
        /// K线绘制网格线高度
        /// </summary>
        public float ContentFrameHeight;
        /// <summary>
        /// K线绘制窗口网格线宽度
        /// </summary>
        public float ContentFrameWidth;


        /// <summary>
        /// K线绘制窗口底部偏移
        /// </summary>
        public float ContentBottomOffsetY = 1;

        /// <summary>
        /// K线绘制窗口右侧偏移
        /// </summary>
        public float ContentRightOffsetX = 1;
        /// <summary>
        /// K线Grid线宽
        /// </summary>
        public float GridBorderWidth = 1;
        /// <summary>
        /// K线绘制窗口左边线偏移
        /// </summary>
        public float KLineFrameOffsetX;
        /// <summary>
        /// K线绘制窗口顶部边线偏移
        /// </summary>
        public float KLineFrametOffsetY;
        /// <summary>
        /// K线绘制窗口网格线宽度
        /// </summary>
        public float KLineFrametWidth;
        /// <summary>
        /// K线绘制窗口网格高度
        /// </summary>
        public float KLineFrametHeight;

        /// <summary>
        /// K线绘制项间距
        /// </summary>
        public float ItemSpace = 0;
        /// <summary>
        /// K线绘制项宽度
        /// </summary>
        public float ItemWidth = 2;
        /// <summary>
        /// K线绘制线宽
        /// </summary>
        public float ItemGap = 1;

        /// <summary>
        /// 增大或缩小的每步步伐
        /// </summary>
        public float EnlargeAndLessenItemWidthStep = 4;
        /// <summary>
        /// 增大或缩小的每步步伐
        /// </summary>
        public float EnlargeAndLessenItemGapStep = 1;

        /// <summary>
        /// K线绘制体的最大宽度
        /// </summary>
        public float MaxItemWidth = 30;
        /// <summary>
        /// K线绘制体的最小宽度
        /// </summary>
        public float MinItemWidth = 2;
        /// <summary>
        /// K线绘制体的最大间距
        /// </summary>
        public float MaxItemGap = 5;
        /// <summary>
        /// K线绘制体的最小间距
        /// </summary>
        public float MinItemGap = 1;

        /// <summary>
        /// 技术指标宽度调整索引
        /// </summary>
        public int MT4WIDTH_IDX = 2;
        /// <summary>
        /// 最高价格
        /// </summary>
        public float HighestPrice;
        /// <summary>
        /// 最低价格
        /// </summary>
        public float LowestPrice;

        /// <summary>
        ///显示手数
        /// </summary>
        public long LastContQty;
        /// <summary>
        /// 持仓量
        /// </summary>
        public long LastContMoney;
        /// <summary>
        /// 现价显示精度修正
        /// </summary>
        public int QuotShowUnitPrice = 0;


        /// <summary>
        /// 请求的K线下标
        /// </summary>
        public uint ReqKlineStart;
        /// <summary>
        /// 请求K线的数量
        /// </summary>
        public uint ReqKlineCount;


        /// <summary>
        /// 鼠标摁下的坐标点
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// 鼠标放开的坐标点
        /// </summary>
        private Point lastDragPoint;
        /// <summary>
        /// 鼠标移动时中间点如果鼠标落在某一点上，方便用户记录之前画的线
        /// </summary>
        private Point currentPoint;

        /// <summary>
        /// 鼠标拖动画线时的记录
        /// </summary>
        private INBKLineConstant.DragRecord dragRecord;
        /// <summary>
        /// 当前画线类型
        /// </summary>
        public INBKLineConstant.DrawLineType DrawLineType_ = INBKLineConstant.DrawLineType.None;
        private bool gridToggle = false;

        /// <summary>
        /// These are vertical offsets from the pressed point to the first, second and third points
        /// of the drawing being dragged, used while it moves.
        /// </summary>
        private float firstPointOffsetY = 0;
        private float secondPointOffsetY = 0;
        private float thirdPointOffsetY = 0;
        /// <summary>
        ///鼠标点在画线索引
        /// </summary>
        private  int firstPointOffsetX;
        /// <summary>
        ///鼠标点在画线下标
        /// </summary>
        private  int secondPointOffsetX;
        /// <summary>
        /// 线下标
        /// </summary>
        private int gridRowIndex;
        /// <summary>
        /// 是否是拖动线
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// 当画线时是否按下左键
        /// </summary>
        private bool isDragStarted = false;

        /// <summary>
        /// ContentGrid holds the kline grid in row 0 of this control, and the time grid sits below
        /// it.
        /// </summary>
        private Grid ContentGrid = null;
        private DispatcherTimer refreshTimer;

        /// <summary>
        /// 行计数
        /// </summary>
        private int rowCounter;

        /// <summary>
        /// 同步锁
        /// </summary>
        private object syncLock;

        #endregion

        
        #region K线样式类


        /// <summary>
        /// 鼠标停止K线块时K线显示样式的类对象
        /// </summary>
        private INBKLineItemToolTipView itemToolTipView;

        /// <summary>
        /// 鼠标听截获K线的样式
        /// </summary>
        private INBKLineItemView infoPopup;

        /// <summary>
        /// 浮窗
        /// </summary>
        public Popup ToolTipPopup;

        /// <summary>
        /// 显示当前价格
        /// </summary>
        public bool IsShowPriceLab = true;


        /// <summary>
        /// 显示停牌标签
        /// </summary>
        public static bool IsShowStopTraderLab = false;
        
        
        #endregion

     

        #region 制图模型类
        
        /// <summary>
        /// 用户下单
        /// </summary>
        public DoOrderHandler DoOrderDelegate = null;
        
        /// <summary>
        /// 是否请求历史K线
        /// </summary>
        public bool IsRequestHistoryData = false;


        /// <summary>
        /// 是将直线段移除
        /// </summary>
        public static bool IsDeleteUserDrawRecord = false;

        /// <summary>
        /// 是否是鼠标移动标识
        /// </summary>
        public bool IsMove = false;
        #endregion


        #region 构造函数



        /// <summary>
        /// 构造函数
        /// </summary>
        public INBKLineView() {
            DrawingsRecordList = new List<INBKLineConstant.UserDrawRecord>();
            TechRecordList = new List<INBKLineConstant.TechRecord>();
            // PreClose starts at 1, not 0, so any ratio taken against the previous close has a
            // nonzero divisor before real data arrives.
            PreClose = 1;
            // 1440 bars are requested by default, which is one day of one-minute bars.
            ReqKlineCount = 1440;
            IsShowPriceLab = true;
            WareQuot = new PELVONORWareQuot();
            BackgroundColor = Color.Black;
            gridPen = new Pen(Color.White);
            ShowKLineItems = new List<INBKLineItemModel>();
            // Three bars per step. RightOffsetCount keeps four empty bar slots at the right edge.
            ShowStepCnt = 3;
            RightOffsetCount = 4;
            IsShrinkageIn = true;
            IsFirstInit = true;
            ScaleYOffsetX = 40;
            ScaleYOffsetY = 40;
            ScaleXOffsetX = 40;
            ScaleXOffsetY = 40;
            ScaleYGapY = 42;
            ScaleXGapX = 32;
            ScaleSmallXYWidth = 2;
            ScaleFontSize = 12;
            FontSize = 12;
            TimeGridHeight = 17;
            KLineViewOffsetHeight = 10;
            PolyLineHorizontalLineCount = 7;
            PolyLineVerticalLineCount = 7;
            PolyLineVolHorizontalLineCount = 3;
            MaxDotCount = 241;
            TrendGridCount = 30;
            // The left offset of 62 replaces the field default of 50, leaving room for the price
            // scale. RightStyle moves this margin to the right side.
            ContentOffsetX = 62;
            ContentOffsetY = 1;
            ContentFrameOffsetY = 1;
            ContentBottomOffsetY = 1;
            ContentRightOffsetX = 1;
            GridBorderWidth = 1;
            // Zoom changes the bar width by 4 and the gap by 1 per step, within 2–30 for width and
            // 1–5 for the gap. From width 2, for example, seven steps are needed to reach 30.
            EnlargeAndLessenItemWidthStep = 4;
            EnlargeAndLessenItemGapStep = 1;
            MaxItemWidth = 30;
            MinItemWidth = 2;
            MaxItemGap = 5;
            MinItemGap = 1;
            MT4WIDTH_IDX = 2;
            // The drag record starts at its default value, meaning no drag is in progress.
            dragRecord = default(INBKLineConstant.DragRecord);
            gridToggle = true;

            ContentGrid = new Grid();
            ContentGrid.VerticalAlignment = VerticalAlignment.Stretch;
            ContentGrid.HorizontalAlignment = HorizontalAlignment.Stretch;

            SpliterHeight = 1;
            TechGidMinHeight = 100;
            TechGidInitHeight = 200;
            syncLock = new object();
            // InitializeView runs before the font is built and the rows are added, so it sees the
            // default sizes set above but none of the child grids.
            InitializeView(this);
            // The font size is in pixels, because of GraphicsUnit.Pixel, and uses FontSize, which
            // is 12 from the line above. The family name comes from resource 132.
            KLineFont = new Font(ResourceTable.Lookup.GetString(132), FontSize, GraphicsUnit.Pixel);

            RowDefinition row_ = new RowDefinition();
            // Row 0 takes all remaining height as one star, and row 1 is fixed at TimeGridHeight,
            // 17 px. With an 817 px control, for example, the chart gets 800 px.
            row_.Height = new GridLength(1, GridUnitType.Star);
            this.RowDefinitions.Add(row_);

            row_ = new RowDefinition();
            row_.Height = new GridLength(TimeGridHeight);
            this.RowDefinitions.Add(row_);

            klineGrid = new INBKLineGrid(this);
            // FocusVisualStyle is cleared so the grid shows no dashed focus rectangle when it
            // takes keyboard focus.
            klineGrid.FocusVisualStyle = null;
            klineGrid.VerticalAlignment = VerticalAlignment.Stretch;
            klineGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            // User drawings are shown by default.
            klineGrid.IsShowDrawUserRecord = true;

            row_ = new RowDefinition();
            // ContentGrid has a single star row, so the 2-star weight only matters if more rows
            // are added. The kline grid alone fills it.
            row_.Height = new GridLength(2, GridUnitType.Star);
            this.ContentGrid.RowDefinitions.Add(row_);

            SetRow(klineGrid, 0);
            this.ContentGrid.Children.Add(klineGrid);

            timeGrid = new PELVONORTimeGrid(this);
            timeGrid.VerticalAlignment = VerticalAlignment.Stretch;
            timeGrid.HorizontalAlignment = HorizontalAlignment.Stretch;

            SetRow(ContentGrid, 0);
            // The time grid is given row 2 while the outer grid defines two rows; WPF places a
            // child whose row index is beyond the defined rows in the last row, so here it shares
            // the fixed-height row sized by TimeGridHeight.
            SetRow(timeGrid, 2);

            this.Children.Add(ContentGrid);

            this.Children.Add(timeGrid);

            this.Loaded += new System.Windows.RoutedEventHandler(OnLoaded);

            // UpdateItemWidths runs last, after both child grids exist and the width limits above
            // are set.
            UpdateItemWidths();

        }


        /// <summary>
        /// 定时器到时停止计时并刷新鼠标提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefreshTimerTick(object sender, System.EventArgs e)
        {
            // The timer is stopped first, so each start produces a single tooltip update after the
            // delay, not a repeating one.
            refreshTimer.Stop();
            UpdateMouseToolTip();
        }


        /// <summary>
        /// INBKLineView加载实际,用于初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded( object sender,  RoutedEventArgs e)
        {
            Focusable = true;
            // The tooltip popup and its view are created in OnLoaded, not in the constructor, so
            // ToolTipPopup stays null until the control is loaded.
            ToolTipPopup = new Popup();

            itemToolTipView = new INBKLineItemToolTipView();
            ToolTipPopup.Child = itemToolTipView;

            infoPopup = new INBKLineItemView();
            infoPopup.Margin = new Thickness() { Left = 0, Right = 0, Top = 0 };
            infoPopup.VerticalAlignment = VerticalAlignment.Top;
            infoPopup.HorizontalAlignment = HorizontalAlignment.Left;
            infoPopup.Visibility = Visibility.Collapsed;
            infoPopup.INBKLineCtrl = this;
            // The info panel starts collapsed and is pinned to the top-left with zero margins. It
            // is added only after loading, so it is null before Loaded fires.
            this.Children.Add(infoPopup);

            // In RightStyle the left margin shrinks to 1 and the right margin grows to 26, so the
            // price scale moves to the right side. The quote view is refreshed and redrawn at
            // once, because these offsets are only known after loading.
            if (Style == INBKLineConstant.KLineStyle.RightStyle)
            {
                ContentOffsetX = 1;
                ContentRightOffsetX = 26;
                RefreshQuotView(klineGrid);
                Draw();
            }

            // ApplyShowAction runs for every style, after any RightStyle adjustment.
            ApplyShowAction(klineGrid);
        }




        #endregion



        #region 绘制

        /// <summary>
        /// 获取当前鼠标的位置
        /// </summary>
        /// <returns></returns>
        public System.Windows.Point GetMousePosition()
        {
            // The Windows Forms mouse position is in screen pixels, not in this control's
            // coordinates, and it is read even when the pointer is outside the window.
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            return new System.Windows.Point(point.X, point.Y);
        }

      

        /// <summary>
        /// 重绘回调函数
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            // Only the base rendering runs here. The chart itself is painted by the child grids.
            base.OnRender(dc);
        }


        /// <summary>
        /// 圈图标准事件
        /// </summary>
        public void Draw(){
            // Values must be calculated before the bars are pushed, because the grids draw from
            // the computed scale and layout.
            CalculationValues();
            PushKlinesToGrids();

        }
        /// <summary>
        /// 改变画布时，需要重绘，界面边缘等时候候能够跟着调整
        /// </summary>
        /// <param name="info"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            // The history and the user drawings are rebuilt on resize for every line type except
            // the trend polyline, so their layout follows the new width. Draw then runs for every
            // type, so the values are recalculated before the bars are pushed to the grids.
            if (KlneViewLineType != INBKLineConstant.KLineType.LineType_TREND_POLY) RebuildHistoryAndDrawings();
            Draw();

            base.OnRenderSizeChanged(info);
        }


        /// <summary>
        /// 用户鼠标拖动画线
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            int num;
            INBKLineConstant.UserDrawRecord drawRecord;

            // isDragging is set and the shared PELVONORGrid.MouseEvent is stored before the hit
            // test, so FindSelectedDrawing and the grids can read the current press.
            isDragging = true;
            PELVONORGrid.MouseEvent = e;
            // The touch point is measured relative to klineGrid, while dragStartPoint below is
            // measured relative to this control, so the two differ by the grid's offset inside the
            // view.
            klineGrid.BeginTouchPoint = e.GetPosition(klineGrid);

            // A press that lands on an existing drawing only marks it for dragging and returns
            // early, so the selection clearing and grid reset below are skipped and that drawing
            // keeps its selected state.
            if (FindSelectedDrawing())
            {
                isDragStarted = true;
                return;
            }

            /// STEP 1: 清除所有选中的需拖动画线选项
            num = DrawingsRecordList.Count;
            for (int i = 0; i < num; i++)
            {
                drawRecord = DrawingsRecordList[i];
                if (drawRecord.isSelected)
                {
                    drawRecord.isSelected = false;
                }
            }

            // The current line type and touch flag are static on PELVONORGrid, so they are shared
            // by every grid and must be set before ResetGrids and UpdateDrawingStatus read them.
            PELVONORGrid.DrawLineType_ = DrawLineType_;
            PELVONORGrid.IsTouch = true;
            dragStartPoint = e.GetPosition(this);
            // The grids are reset and the drawing status is updated before the bars are pushed
            // again, so the repaint sees the cleared selection.
            ResetGrids();
            UpdateDrawingStatus();
            PushKlinesToGrids();
            // Focus is taken at the end so later keyboard input reaches this control. Focusable is
            // only set to true in OnLoaded.
            Focus();
        }

      

        #endregion
    }
}
