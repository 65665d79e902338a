using Newtonsoft.Json;
using SelleFen.Common;
using SelleFen.NetLib;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SelleFen
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region DID 설정 밑 호출
        public delegate void DIDCallCallback(string orderNumber);
        public delegate void SerialCallback(string isResult);

        /// <summary>
        /// Calls one dish of an order. False when the DID does not answer.
        /// </summary>
        public bool CallDID(string orderIdx, string orderSubIdx)
        {
            try
            {
                return SendDID(ReadCall(orderIdx, "sub_idx=@orderSubIdx", orderSubIdx));
            }
            catch (Exception ex)
            {
                Log.WriteLog("CallDID Error:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls a typed number, with no dishes.
        /// </summary>
        public void CallDIDByManual(string number)
        {
            SendDID(new RootObject { ORDER_NO = Convert.ToInt32(number), DATA = new List<Datum>(), DATA_TYPE = ORDER_TYPE.ORDER });
        }

        /// <summary>
        /// Marks one dish as done; RefreshSubMenuUI greys it.
        /// </summary>
        public void UpdateItemDelete(string orderIdx, string orderSubIdx)
        {
            try
            {
                SQLiteCommand cmd = new SQLiteCommand("update order_menu set is_cancel=1, release_dt=@releaseDt where order_idx=@orderIdx and sub_idx=@orderSubIdx", ConstantsValue.SQLCONN);
                cmd.Parameters.AddWithValue("@releaseDt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@orderIdx", orderIdx);
                cmd.Parameters.AddWithValue("@orderSubIdx", orderSubIdx);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                RefreshUI();
            }
            catch (Exception ex)
            {
                Log.WriteLog("UpdateItemDelete Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Asks first, then calls the order's dishes not yet done as one message. Once the DID
        /// has it, the order and its dishes are marked done and the order leaves the board.
        /// </summary>
        private void ButtonReleaseAll_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string orderIdx = ((Label)FindName("OrderIdx" + ((FrameworkElement)sender).Tag)).Content.ToString();
                if (new PopupDeleteWindow().ShowDialog() != true || !SendDID(ReadCall(orderIdx, "is_cancel=0", null)))
                {
                    return;
                }
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SQLiteCommand cmd = new SQLiteCommand("update order_main set is_all_release=1, all_release_dt=@now, is_cancel=1 where order_idx=@orderIdx", ConstantsValue.SQLCONN);
                cmd.Parameters.AddWithValue("@now", now);
                cmd.Parameters.AddWithValue("@orderIdx", orderIdx);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                cmd = new SQLiteCommand("update order_menu set is_cancel=1, release_dt=@now where order_idx=@orderIdx and is_cancel=0", ConstantsValue.SQLCONN);
                cmd.Parameters.AddWithValue("@now", now);
                cmd.Parameters.AddWithValue("@orderIdx", orderIdx);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                RefreshUI();
            }
            catch (Exception ex)
            {
                Log.WriteLog("ReleaseAll Error:" + ex.Message);
            }
        }

        /// <summary>
        /// The order's number and those of its dishes that match condition, which may name
        /// @orderSubIdx.
        /// </summary>
        static RootObject ReadCall(string orderIdx, string condition, string orderSubIdx)
        {
            RootObject root = new RootObject { DATA = new List<Datum>(), DATA_TYPE = ORDER_TYPE.ORDER };
            SQLiteCommand cmd = new SQLiteCommand("select order_no from order_main where order_idx=@orderIdx", ConstantsValue.SQLCONN);
            cmd.Parameters.AddWithValue("@orderIdx", orderIdx);
            root.ORDER_NO = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();

            cmd = new SQLiteCommand("select prod_nm, prod_qty from order_menu where order_idx=@orderIdx and " + condition + " order by sub_idx asc", ConstantsValue.SQLCONN);
            cmd.Parameters.AddWithValue("@orderIdx", orderIdx);
            if (orderSubIdx != null)
            {
                cmd.Parameters.AddWithValue("@orderSubIdx", orderSubIdx);
            }
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                root.DATA.Add(new Datum { PROD_NM = (string)reader["prod_nm"], PROD_QTY = Convert.ToInt32(reader["prod_qty"]) });
            }
            reader.Close();
            cmd.Dispose();
            return root;
        }

        /// <summary>
        /// Sends the message to the DID as JSON on a new connection, which stays open for the
        /// DID's answers until the next call. With no DID_IP nothing is sent. When the DID does
        /// not answer, the network error popup shows and this returns false.
        /// </summary>
        static bool SendDID(RootObject root)
        {
            if (!Util.IsServerAlive(ConstantsValue.config.DID_IP, ConstantsValue.config.DID_PORT, 3))
            {
                new PopupNetworkErrorWindow().ShowDialog();
                return false;
            }
            if (ConstantsValue.config.DID_IP.Equals(""))
            {
                return true;
            }
            _Client?.Dispose();
            _Client = new TcpClientLib(ConstantsValue.config.DID_IP, ConstantsValue.config.DID_PORT);
            _Client.ServerConnected = OrderMenuControl.Connected;
            _Client.ServerDisconnected = OrderMenuControl.Disconnected;
            _Client.DataReceived = OrderMenuControl.DataReceived;
            _Client.Connect();
            _Client.Send(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(root)));
            return true;
        }
        #endregion
    }
    #region 객체
    public class RootObject
    {
        /// <summary>
        /// Null when the JSON has no DATA field.
        /// </summary>
        public List<Datum> DATA { get; set; }
        public int ORDER_NO { get; set; }
        public string DATA_TYPE { get; set; }
    }

    public class Datum
    {
        public string PROD_NM { get; set; }
        /// <summary>
        /// Typed as object, so Json.NET keeps whatever JSON type arrives; convert before doing
        /// arithmetic on it.
        /// </summary>
        public object PROD_QTY { get; set; }
    }

    #endregion
}
