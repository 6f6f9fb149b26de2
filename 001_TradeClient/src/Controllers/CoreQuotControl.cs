/*
 * Keeps one shared set of quote lists (market wares, index wares and the user's favourites) and
 * runs the request and answer pairs behind them. SelectWaresQuot stores the main window and sends
 * a subscribe request. HandleSelectWaresQuot then parses the quote data, fills the lists, passes
 * them to the window's views and rebuilds the favourites from ids saved in an ini file. The
 * favourite add and remove methods change that list, refresh the same views and rewrite the file
 * through SaveCurrentListData. They and the handler use the stored window, so SelectWaresQuot must
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TradeClient.Model;
using System.Collections.ObjectModel;
using TradeClient.NetWork;
using TradeClient.DataCenter;
using static TradeClient.NetWork.IPRCommunication;
using TradeClient.Utils;
using TradeClient.UserInterface;

namespace TradeClient.Controllers
{
    public class CoreQuotControl
    {
        /// <summary>
        /// Created on first access by GetInstance; the private constructor stops other code from
        /// creating a second instance.
        /// </summary>
        private static CoreQuotControl _getInstance = null;

        private IPRRequstManager quotManager = IPRRequstManager.SharedQuotRequestManager;

        /// <summary>
        /// Index wares sit at the front of this list and all other wares follow; it feeds both the
        /// quote list view and the rank list view.
        /// </summary>
        public ObservableCollection<CoreWareModel> MarketWaresList = new ObservableCollection<CoreWareModel>();
        /// <summary>
        /// Built from ids saved in the favourites ini file; SaveCurrentListData writes it back in
        /// this same order.
        /// </summary>
        public ObservableCollection<CoreWareModel> UserFavWaresList = new ObservableCollection<CoreWareModel>();
        public ObservableCollection<CoreWareModel> IndexWaresList = new ObservableCollection<CoreWareModel>();

        /// <summary>
        /// Set by SelectWaresQuot; HandleSelectWaresQuot does nothing while it is null, and the
        /// favourite add and remove methods call into its views.
        /// </summary>
        private IPRMainWindow wareQuotWindow = null;

        public static CoreQuotControl GetInstance
        {
            get
            {
                if (_getInstance == null)
                {
                    _getInstance = new CoreQuotControl();
                }

                return _getInstance;
            }
        }

        private CoreQuotControl()
        {
        }

        public void SelectWaresQuot(List<string> listString, IPRMainWindow wareQuotWindow)
        {
            this.wareQuotWindow = wareQuotWindow;
            // Sends the ids as an array with the subscribe request type; no list changes here.
            quotManager.QuotWareRecord(listString.ToArray(), QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE.WARE_SUBSCRIBE);
        }

        public void HandleSelectWaresQuot()
        {
            if (this.wareQuotWindow != null)
            {
                ObservableCollection<CoreWareModel> wareQuotList = AppDataCenter.SharedInstance.CoreWareList;
                // The lists are rebuilt only when the data center has no ware list yet; if one
                // already exists, every list and view stays as it was.
                if (wareQuotList == null)
                {
                    bool is_win = (wareQuotWindow == null);
                    wareQuotList = AppDataCenter.SharedInstance.ParserWareQuotInfo();
                    // Cleared first so a rebuild does not add the same wares twice.
                    MarketWaresList.Clear();
                    IndexWaresList.Clear();
                    foreach (CoreWareModel wareQuot in wareQuotList)
                    {
                        CoreWareModel ware = wareQuot;
                        QC_INIT_WARE_ANSW.Ware wareDetil
                            = AppDataCenter.SharedInstance.GetWareByWareId(ware.M_cWare);
                        // Market number 0 marks an index ware. Each one is added to IndexWaresList
                        // and inserted at position 0 of MarketWaresList, so index wares A then B
                        // end up as B, A, ahead of all other wares.
                        if (wareDetil.m_nMarket == 0)
                        {
                            ware.IsIndexMarketWare = true;
                            IndexWaresList.Add(ware);
                            MarketWaresList.Insert(0, ware);
                        }
                        else
                            MarketWaresList.Add(ware);
                    }
                    this.wareQuotWindow.WareQuotListView
                       .HandleSelectWareQuotInfo(MarketWaresList);
                    this.wareQuotWindow.WareQuotRankListView.HandleSelectWareQuotInfo(MarketWaresList);
                    // The refresh runs only after the rank view has received the new list.
                    this.wareQuotWindow.WareQuotRankListView.RankWareRefresh();
                    this.wareQuotWindow.IndexQuotListView.HandleSelectWareQuotInfo(IndexWaresList);

                    // Called only after all three views have their lists.
                    IPRMainWindow.SharedInstance.DidFinishSelectWareQuotInfo();

                    IniFileConfig iniFile = new IniFileConfig("QUAVOZA_userfavs_True.ini");
                    String user_ware_act_ids = iniFile.IniReadValue("LIST", "SELECTED");
                    String user_ware_count = iniFile.IniReadValue("LIST", "COUNT");
                    // Favourite ids are saved as one string joined by IPRConfig.WARE_SEP;
                    // splitting it gives the ids matched against each parsed ware.
                    String[] array = user_ware_act_ids.Split(IPRConfig.WARE_SEP);

                    UserFavWaresList.Clear();
                    // Favourites follow the order of the parsed ware list, not the order saved in
                    // the file.
                    foreach (CoreWareModel wareQuot in wareQuotList)
                    {
                        CoreWareModel ware = wareQuot;
                        if (array.Contains(ware.M_cWare))
                            UserFavWaresList.Add(ware);
                    }
                    wareQuotWindow.UserFavWareQuotListView.HandleSelectWareQuotInfo(UserFavWaresList);
                    // Passes false here, while AddUserFavWare and DelUserFavWare pass true.
                    wareQuotWindow.WareQuotListView.HandlerUserFavWareQuotInfo(UserFavWaresList, false);
                }
            }
        }

        internal void SelectCurrentWareQuantity(string wareId, int price)
        {

            //**20130131因为实时报价中的实时合约数量中的所有商品的数量修改都是靠查询可用数量中的合约
            // 所以加入可用数量的查询
            CCLog.Info("查询可用数量：" + wareId + " Price:" + price);
            // Goes through the trader request manager rather than the quote manager used elsewhere
            // in this class.
            IPRRequstManager.SharedTraderRequestManager.SelectWareQuantity(wareId, price);
        }
        internal void HandleSelectCurrentWareQuantity(TC_TRADER_WARE_QUANTITY_QUERY_ANSW answer)
        {
            // The ware id arrives as a char array and is turned into a string for the lookup; an
            // unknown id changes nothing.
            string wareId = IPRUtil.StringFromCharArray(answer.m_cWare);
            CoreWareModel ware = AppDataCenter.SharedInstance.GetWareModelWithWareId(wareId);
            if (ware != null)
            {
                // Quantities are stored as text, so a count of 25 becomes "25".
                ware.M_nBuyQuantity = String.Format("{0}", answer.m_nBuyQuantity);
                ware.M_nSaleQuantity = String.Format("{0}", answer.m_nSaleQuantity);
                // The order page is refreshed only if the main window has already been created.
                if (IPRMainWindow.IsCreatedInstance())
                {
                    IPRMainWindow.SharedInstance.OrderPage.UpdateQuantity();
                }
            }
        }

        internal void AddUserFavWare(string wareId)
        {
            if (wareId != null && wareId.Length > 0)
            {
                //先判断是否已新增，是则返回
                IniFileConfig iniFile = new IniFileConfig("QUAVOZA_userfavs_True.ini");
                String user_ware_act_ids = iniFile.IniReadValue("LIST", "SELECTED");
                String user_ware_count = iniFile.IniReadValue("LIST", "COUNT");
                // Duplicates are checked against the ids in the file, not against the in-memory
                // list.
                String[] array = user_ware_act_ids.Split(IPRConfig.WARE_SEP);

                //集合存在
                if (array.Contains(wareId))
                {
                    return;
                }

                CoreWareModel ware = AppDataCenter.SharedInstance.GetWareModelWithWareId(wareId);
                if (ware != null)
                {
                    UserFavWaresList.Add(ware);
                    // Both views get the whole favourites list again after each change.
                    wareQuotWindow.UserFavWareQuotListView.HandleSelectWareQuotInfo(UserFavWaresList);
                    wareQuotWindow.WareQuotListView.HandlerUserFavWareQuotInfo(UserFavWaresList, true);
                }

                // This runs even when no model was found, and the file is rewritten from
                // UserFavWaresList, so an id with no model is not saved.
                SaveCurrentListData();
            }
        }

        internal void DelUserFavWare(string wareId)
        {
            if (wareId != null && wareId.Length > 0)
            {
                //先判断是否已新增，否则返回
                IniFileConfig iniFile = new IniFileConfig("QUAVOZA_userfavs_True.ini");
                String user_ware_act_ids = iniFile.IniReadValue("LIST", "SELECTED");
                String user_ware_count = iniFile.IniReadValue("LIST", "COUNT");
                String[] array = user_ware_act_ids.Split(IPRConfig.WARE_SEP);

                //集合不存在
                if (!array.Contains(wareId))
                {
                    return;
                }

                // If the id is in the file but has no model, the list stays unchanged and the
                // rewrite below drops nothing.
                CoreWareModel ware = AppDataCenter.SharedInstance.GetWareModelWithWareId(wareId);

                if (ware != null)
                {
                    UserFavWaresList.Remove(ware);
                    wareQuotWindow.UserFavWareQuotListView.HandleSelectWareQuotInfo(UserFavWaresList);
                    wareQuotWindow.WareQuotListView.HandlerUserFavWareQuotInfo(UserFavWaresList, true);
                }
                //在收藏夹树中删除完成
                SaveCurrentListData();

            }
        }

        /// <summary>
        /// Checks the in-memory favourites, so it reflects the file only after
        /// HandleSelectWaresQuot has filled the list.
        /// </summary>
        internal bool IsUserFavWare(String wareId)
        {
            if (wareId != null && wareId.Length > 0)
            {
                foreach (CoreWareModel ware in UserFavWaresList)
                {
                    if (ware.M_cWare.Equals(wareId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        internal void SaveCurrentListData()
        {
            IniFileConfig iniFile = new IniFileConfig("QUAVOZA_userfavs_True.ini");
            StringBuilder wareIdsStr = new StringBuilder();
            // Separators go only between ids: wares X, Y, Z give "X<sep>Y<sep>Z" with COUNT "3",
            // and an empty list writes an empty string with "0".
            for (int i = 0; i < UserFavWaresList.Count; i++)
            {
                if (i != 0)
                    wareIdsStr.Append(IPRConfig.WARE_SEP);

                CoreWareModel ware = UserFavWaresList[i];
                wareIdsStr.Append(ware.M_cWare);
            }
            iniFile.IniWriteValue("LIST", "SELECTED", wareIdsStr.ToString());
            iniFile.IniWriteValue("LIST", "COUNT", UserFavWaresList.Count().ToString());
        }


        internal void SelectQSTime()
        {
            IPRRequstManager.SharedQuotRequestManager.SendGetQSTime();
        }

        internal void UpdateCurrentQSTime()
        {
            // Uses the data center's MainWindow reference, not the stored wareQuotWindow.
            AppDataCenter.SharedInstance.MainWindow.UpdateQSTime();
        }
    }
}
