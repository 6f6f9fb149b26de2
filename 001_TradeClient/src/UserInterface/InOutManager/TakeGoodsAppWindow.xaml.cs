/*
 * Drives a goods pickup application form. On load it chains three server queries (package specs,
 * then storage houses, then the trader's contacts), each started from the previous one's callback,
 * so the busy indicator stays up until the last reply arrives. InitData then fills the combo boxes
 * from the three lists and requests the trader's positions, which arrive through
 * HandlePositionOrderList and fill the ware code box. Picking a ware code shows its name and
 * available quantity. Confirm runs CheckInput, which validates every field and builds warePickup,
 * and only then submits it; the window closes on a successful reply.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TradeClient.Model;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Utils;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface.InOutManager
{
    public partial class TakeGoodsAppWindow : CBHeaderWindow
    {
        /// <summary>
        /// Filled by HandlePositionOrderList and searched by the ware code selection handler to
        /// show the name and the available amount.
        /// </summary>
        private List<CPositionModel> positionList = new List<CPositionModel>();
        /// <summary>
        /// Built only by a passing CheckInput and sent by Confirm_Click; it stays null until then.
        /// </summary>
        private WarePickup warePickup = null;
        /// <summary>
        /// Each lookup list starts empty and is replaced only when its query returns a non-empty
        /// body with no ErrMsg, so a failed query leaves the matching combo box empty.
        /// </summary>
        private List<WarePickup> traderContractList = new List<WarePickup>();
        private List<NewWareToHouse> packageList = new List<NewWareToHouse>();
        private List<NewWareToHouse> houseList = new List<NewWareToHouse>();
        public TakeGoodsAppWindow()
        {
            InitializeComponent();
        }

        private void CBHeaderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Cancel just closes the window without sending anything.
            Cancel.Click += (a, b) => { Close(); };
            SelectPackage();
        }

        //查询规格ID
        private void SelectPackage() {
            // The busy indicator is turned on here and only cleared in SelectTraderContract's
            // callback, at the end of the chain.
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "请稍后...";
            ChartCondition condition = new ChartCondition() { PageIndex = 0, PageSize = 0 };
            DBServiceControl dbService = new DBServiceControl();
            dbService.resultSelectPackageHandler = (jsonString) => {
                // A literal "null" body is treated the same as an empty reply.
                if (jsonString != "null" && jsonString != null && !string.IsNullOrEmpty(jsonString)) {
                    // The same JSON is parsed twice: first as a ResultStatus to look for ErrMsg,
                    // then as the list itself.
                    ResultStatus status = IPRUtil.JsonToObject<ResultStatus>(jsonString, new ResultStatus());
                    if (string.IsNullOrEmpty(status.ErrMsg)) {
                        packageList = IPRUtil.JsonToObject<List<NewWareToHouse>>(jsonString, new List<NewWareToHouse>());
                    }
                }
                // Runs whether or not this query succeeded, so one failed lookup does not stop the
                // chain.
                SelectHouse();
            };
            dbService.AllHttpRequest(new Dictionary<string, object>{ {"condition", condition} },
                CoreOrderControl.CoreCMDType.WareToHouseSelect);
        }

        //查询库位ID
        private void SelectHouse() {
            ChartCondition condition = new ChartCondition() { PageIndex = 0, PageSize = 0 };
            DBServiceControl dbService = new DBServiceControl();
            dbService.resultSelectHouseHandler = (jsonString) => {
                if (jsonString != "null" && jsonString != null && !string.IsNullOrEmpty(jsonString)) {
                    ResultStatus status = IPRUtil.JsonToObject<ResultStatus>(jsonString, new ResultStatus());
                    if (string.IsNullOrEmpty(status.ErrMsg)) {
                        houseList = IPRUtil.JsonToObject<List<NewWareToHouse>>(jsonString, new List<NewWareToHouse>());
                    }
                }
                // Moves to the last query regardless of the outcome here.
                SelectTraderContract();
            };
            dbService.AllHttpRequest(new Dictionary<string, object>{ {"condition", condition} },
                CoreOrderControl.CoreCMDType.HousePickupSelect);
        }

        //查询交易者指定联系人
        private void SelectTraderContract() {
            DBServiceControl dbService = new DBServiceControl();
            dbService.resultSelectPackTraderContractHandler = (jsonString) => {
                // Cleared before parsing because this is the last of the three queries.
                busyCtrl.IsBusy = false;
                if (jsonString != "null" && jsonString != null && !string.IsNullOrEmpty(jsonString)) {
                    ResultStatus status = IPRUtil.JsonToObject<ResultStatus>(jsonString, new ResultStatus());
                    if (string.IsNullOrEmpty(status.ErrMsg)) {
                        traderContractList = IPRUtil.JsonToObject<List<WarePickup>>(jsonString, new List<WarePickup>());
                    }
                }
                InitData();
            };
            // The trader id is carried in the condition's Deal_num field.
            dbService.AllHttpRequest(new Dictionary<string, object>{
                {"issueOrPriorQuery", new ChartCondition(){ Deal_num = AppDataCenter.SharedInstance.TraderId} }
            }, CoreOrderControl.CoreCMDType.PickupContractSelect);
        }

        private void InitData() {
            TraderIdLabel.Content = AppDataCenter.SharedInstance.TraderId.ToString();
            // Only the first entry of AccountMoneyList supplies the shown balance.
            if (AppDataCenter.SharedInstance.AccountMoneyList != null && AppDataCenter.SharedInstance.AccountMoneyList[0] != null) {
                AvailableMoneyLabel.Content = AppDataCenter.SharedInstance.AccountMoneyList[0].M_FundBalance;
            }

            //规格
            if (packageList.Count > 0) {
                foreach (var item in packageList) {
                    // Items show "Name(Id)" and carry Id as their value; for example, name A with
                    // id 3 shows "A(3)" with value 3, and CheckInput reads these values back as
                    // ints.
                    CustomComboBoxItem itcb = new CustomComboBoxItem(item.Name + "(" + item.Id + ")", item.Id);
                    PackageCombox.Items.Add(itcb);
                }
            }

            //库位
            if (houseList.Count > 0) {
                foreach (var item in houseList) {
                    CustomComboBoxItem itcb = new CustomComboBoxItem(item.Hname + "(" + item.Houseid + ")", item.Houseid);
                    TakeGoodsStoreCombox.Items.Add(itcb);
                }
            }

            //联系人
            if (traderContractList.Count > 0) {
                foreach (var item in traderContractList) {
                    CustomComboBoxItem itcb = new CustomComboBoxItem(item.Username + "(" + item.Id + ")", item.Id);
                    TakePersonCombox.Items.Add(itcb);
                }
            }

            // The window passes itself in; HandlePositionOrderList is the member that takes
            // position lists and fills WareIdCombox.
            CoreOrderControl.GetInstance.SelectPositionOrderByTraderId(this, AppDataCenter.SharedInstance.TraderId);

            // Attached only once InitData runs. It takes the first position whose ware id matches
            // and leaves the labels unchanged when none does.
            WareIdCombox.SelectionChanged += (a, b) => {
                string wareId = IPRUtil.GetComboBoxSelectItemStringValue(WareIdCombox);
                foreach (var item in positionList) {
                    if (item.M_cWareID == wareId) {
                        WareNameLabel.Content = item.M_cWareName;
                        AvailableNumLabel.Content = item.M_nAvailNum.ToString();
                        break;
                    }
                }
            };
        }

        internal void HandlePositionOrderList(List<CPositionModel> positionList)
        {
            // The work is wrapped in IPRUtil.DoActionInUIThread because it updates a combo box.
            IPRUtil.DoActionInUIThread(() =>
            {
                // Appends to any stored positions; the loop below adds an item for every stored
                // position, not only the ones just received.
                this.positionList.AddRange(positionList);
                if (this.positionList.Count > 0) {
                    foreach (var item in this.positionList) {
                        CustomComboBoxItem comboItem = new CustomComboBoxItem(item.M_cWareID, item.M_cWareID);
                        WareIdCombox.Items.Add(comboItem);
                    }
                }
            });
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput()) {
                DBServiceControl dbService = new DBServiceControl();
                // The window closes only when IsResultStatusSuccess accepts the reply; otherwise
                // it stays open.
                dbService.resultWarePickupAppHandler = (jsonString) => {
                    ResultStatus status = IPRUtil.JsonToObject<ResultStatus>(jsonString, new ResultStatus());
                    if (IPRUtil.IsResultStatusSuccess<ResultStatus>(status)) {
                        IPRApp.SharedInstance.ShowAlert(status.SuccMsg);
                        Close();
                    }
                };
                // Sends the warePickup that CheckInput has just built.
                dbService.AllHttpRequest(new Dictionary<string, object>{ {"WarePickup", warePickup} }, 
                    CoreOrderControl.CoreCMDType.HousePickupApp);
            }
        }
		
        /// <summary>
        /// Checks the fields in order and stops at the first failure with an alert. Only when all
        /// of them pass does it build warePickup, so a failed check leaves the earlier value in
        /// place.
        /// </summary>
        private bool CheckInput() {
            string wareId = IPRUtil.GetComboBoxSelectItemStringValue(WareIdCombox);
            if (string.IsNullOrEmpty(wareId)) {
                IPRApp.SharedInstance.ShowAlert("请选择代码");
                return false;
            }

            int packageId = IPRUtil.GetComboBoxSelectItemIntValue(PackageCombox);
            // Any id of zero or less is treated as no selection.
            if (packageId <= 0) {
                IPRApp.SharedInstance.ShowAlert("请选择规格ID");
                return false;
            }

            int houseId = IPRUtil.GetComboBoxSelectItemIntValue(TakeGoodsStoreCombox);
            if (houseId <= 0) {
                IPRApp.SharedInstance.ShowAlert("请选择库位ID");
                return false;
            }

            string count = TakeNumText.Text.Trim();
            if (!IPRUtil.IsNumber(count)) {
                IPRApp.SharedInstance.ShowAlert("提货数量必须为数字");
                return false;
            }

            // The available quantity is read back from the label set by the ware selection; if
            // that text is not an integer, parsing throws and the check reports that nothing is
            // available.
            string availableNum = AvailableNumLabel.Content.ToString();
            int availableNumInt = 0;
            try {
                availableNumInt = int.Parse(availableNum);
            } catch {
                IPRApp.SharedInstance.ShowAlert("暂无可提货量");
                return false;
            }
            // For example, with 100 available a count of 120 is refused and a count of 100 passes.
            if (int.Parse(count) > availableNumInt) {
                IPRApp.SharedInstance.ShowAlert("提货数量不能大于可提货量");
                return false;
            }

            int contactId = IPRUtil.GetComboBoxSelectItemIntValue(TakePersonCombox);
            if (contactId <= 0) {
                IPRApp.SharedInstance.ShowAlert("请选择联系人ID");
                return false;
            }

            string passWord = PasswordText.Password.Trim();
            if (string.IsNullOrEmpty(passWord)) {
                IPRApp.SharedInstance.ShowAlert("交易密码不能为空");
                return false;
            }
			// The trimmed input is compared with the password held in AppDataCenter.
			if(passWord != AppDataCenter.SharedInstance.PassWord)
			{
			    IPRApp.SharedInstance.ShowAlert("交易密码输入不正确");
                return false;
			}
			
            warePickup = new WarePickup();
            warePickup.Ware_id = wareId;
            warePickup.Pack_id = packageId;
            warePickup.Houseid = houseId;
            warePickup.Quantity = int.Parse(count);
            // Method is 1 when AgencyRadio is checked and 0 otherwise, including when IsChecked is
            // null.
            warePickup.Method = AgencyRadio.IsChecked == true ? 1 : 0;
            warePickup.Traderid = AppDataCenter.SharedInstance.TraderId;
            warePickup.Contactid = contactId;
            return true;
        }
    }


}
