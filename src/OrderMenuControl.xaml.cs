using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SelleFen
{
    /// <summary>
    /// OrderMenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderMenuControl : UserControl
    {
        int order_slot;
        public OrderMenuControl(int _order_slot)
        {
            InitializeComponent();
            order_slot = _order_slot;
            // Handlers are attached on Loaded and removed on Unloaded, so a control that is
            // removed and re-added keeps exactly one subscription per button and its slot.
            this.Loaded += new RoutedEventHandler(OrderMenuControl_Loaded);
            this.Unloaded += new RoutedEventHandler(OrderMenuControl_Unloaded);

        }

        private void OrderMenuControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ButtonReleaseOne.MouseLeftButtonUp -= this.ButtonReleaseOne_MouseLeftButtonUp;
                this.ButtonOptionMore.MouseLeftButtonUp -= this.ButtonOptionMore_MouseLeftButtonUp;
            }
            catch (Exception ex)
            {
            }
        }

        private void OrderMenuControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ButtonReleaseOne.MouseLeftButtonUp += this.ButtonReleaseOne_MouseLeftButtonUp;
                this.ButtonOptionMore.MouseLeftButtonUp += this.ButtonOptionMore_MouseLeftButtonUp;
            }
            catch (Exception ex)
            {
                Common.Log.WriteLog("OrderMenuControl Error:" + ex.Message);
            }
        }

        private void ButtonOptionMore_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Throws if the label content was never set; the catch below logs it.
                string orderIdx = OrderIdx.Content.ToString();
                string orderSubIdx = OrderSubIdx.Content.ToString();
                // Acts only while a MainWindow is the active window; otherwise SingleOrDefault
                // yields null and the catch below logs the resulting exception, so the click
                // does nothing.
                Application.Current.Windows.OfType<MainWindow>().SingleOrDefault(x => x.IsActive == true).SetViewMoreOption(order_slot, orderIdx, orderSubIdx);
            }
            catch (Exception ex)
            {
                Common.Log.WriteLog("OptionMore Error:" + ex.Message);
            }
        }

        /// <summary>
        /// 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonReleaseOne_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string orderIdx = OrderIdx.Content.ToString();
                string orderSubIdx = OrderSubIdx.Content.ToString();

                var result = Application.Current.Windows.OfType<MainWindow>().SingleOrDefault(x => x.IsActive == true).CallDID(orderIdx, orderSubIdx);
                // The icon swap and row removal happen only when CallDID reports success; on false
                // the row stays so it can be called again.
                if (result)
                {
                    var uri = new Uri("Resources/end 38x30.png", UriKind.Relative);
                    ButtonReleaseOne.Source = new BitmapImage(uri);
                    Application.Current.Windows.OfType<MainWindow>().SingleOrDefault(x => x.IsActive == true).UpdateItemDelete(orderIdx, orderSubIdx);

                }
            }
            catch (Exception ex)
            {
                Common.Log.WriteLog("ReleaseOne Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Nothing is awaited, so this runs synchronously and returns an already completed Task.
        /// </summary>
        internal static async Task Connected()
        {
            Console.WriteLine("*** did connected");
        }

        internal static async Task Disconnected()
        {
            Console.WriteLine("*** did disconnected");
        }

        internal static async Task DataReceived(byte[] data)
        {
            // The payload is decoded as UTF-8 and prefixed with the configured DID address.
            Console.WriteLine($"[{Common.ConstantsValue.config.DID_IP}:{Common.ConstantsValue.config.DID_PORT}] {Encoding.UTF8.GetString(data)}");
        }
    }
}
