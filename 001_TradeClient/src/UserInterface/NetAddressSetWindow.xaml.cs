/*
 * Lists the server entries held by the app data center in a grid. The user can point the
 * connection settings at one entry and check whether each host answers. On load, the grid is bound
 * to the shared list. A right-click menu on a row writes that row's host and ports straight into
 * IPRConfig. Separately, the radio buttons record a choice that the confirm button passes to
 * IPRUtil.SetServiceConfig before closing. The test button pings each host in turn and writes the
 * outcome into its Status.
 */
using System.Collections.Generic;
using System.Windows;
using TradeClient.Controllers;
using TradeClient.Utils;
using TradeClient.DataCenter;
using TradeClient.UserInterface;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows.Input;
namespace TradeClient.UserInterface
{
    /// <summary>
    /// NetAddressSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NetAddressSetWindow : Window
    {
        List<ServiceInfo> serviceList = null;
        /// <summary>
        /// Set only by RadioButton_Checked; while it is still null, Used_Click shows an alert
        /// instead of applying anything.
        /// </summary>
        ServiceInfo currentSelected = null;
        public NetAddressSetWindow()
        {
            InitializeComponent();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            serviceList = DataCenter.AppDataCenter.SharedInstance.FontServiceInfoList;
            this.NetAddressDataGrid.ItemsSource = serviceList;
        }

        private void NetAddressDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared first so a right-click away from any row leaves no menu left over from an
            // earlier row.
            NetAddressDataGrid.ContextMenu = null;
            var obj = IPRUtil.GetElementFromPoint((ItemsControl)sender, e.GetPosition((ItemsControl)sender));
            if (obj != null)
            {
                NetAddressDataGrid.SelectedItem = obj;
                var selectItem = NetAddressDataGrid.SelectedItem as ServiceInfo;

                var menu = new Dictionary<string, RoutedEventHandler>();
                menu.Add("连接", (menuSender, menuArgs) =>
                {
                    // One host serves trade, quote and HTTP alike; the two socket ports are
                    // strings parsed here, so a non-numeric value throws FormatException when the
                    // menu item is clicked.
                    IPRConfig.SOCKET_SERVER_TRADE_URL = selectItem.Host;
                    IPRConfig.SOCKET_PORT_TRADE = int.Parse(selectItem.TradePort);

                    IPRConfig.SOCKET_SERVER_QUOT_URL = selectItem.Host;
                    IPRConfig.SOCKET_PORT_QUOT = int.Parse(selectItem.QuotPort);

                    IPRConfig.HTTP_SERVER_IP = selectItem.Host;
                    IPRConfig.PORT_HTTP = selectItem.HTTPPort;
                });

                NetAddressDataGrid.ContextMenu = IPRUtil.CreateContextMenu(menu, true);
            }
        }

        private void CButton_Click(object sender, RoutedEventArgs e)
        {
            var pingSender = new System.Net.NetworkInformation.Ping();
            var options = new PingOptions();

            options.DontFragment = true;
            var data = "";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            // Each Send waits up to this many milliseconds and hosts are tried one after another,
            // so five silent hosts hold the handler for about five seconds.
            int timeout = 1000;

            foreach (ServiceInfo item in DataCenter.AppDataCenter.SharedInstance.FontServiceInfoList)
            {
                PingReply reply = null;
                try
                {
                    // A PingException, such as for a name that cannot be resolved, gets the same
                    // timeout text as a failed reply.
                    reply = pingSender.Send(item.Host, timeout, buffer, options);
                }
                catch (PingException)
                {
                    reply = null;
                }
                if (reply != null && reply.Status == IPStatus.Success)
                {
                    // A 23 ms round trip is shown as "23ms".
                    item.Status = reply.RoundtripTime + "ms";
                }
                else
                {
                    item.Status = "超时";
                }
            }
        }

        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The button's CommandParameter carries the ServiceInfo of its row.
            currentSelected = ((sender as RadioButton).CommandParameter as ServiceInfo);
        }

        private void Used_Click(object sender, RoutedEventArgs e)
        {
            if (currentSelected == null)
            {
                IPRApp.SharedInstance.ShowAlert("请先选择站点");
            }
            else
            {
                IPRUtil.SetServiceConfig(currentSelected);
                this.Close();
            }
        }
    }
}
