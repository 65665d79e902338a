/*
 * Incoming TCP payloads are decoded as UTF-8 text and placed on a synchronized queue, and a
 * polling loop in process takes them off one at a time and handles them. The network callbacks
 * only log connections, or pass bytes through DataReceived to ReceiveData. Init opens the shared
 * connection ConstantsValue.SQLCONN and creates the order tables.
 */
using System;
using System.Collections;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using SelleFen.Common;

namespace SelleFen
{
    public partial class MainWindow : Window
    {
        static string _PfxFilename = null;
        static string _PfxPassword = null;

        static string keepMsg = "";
        /// <summary>
        /// The synchronized wrapper locks each single call, so receive callbacks can enqueue while
        /// the loop in process dequeues.
        /// </summary>
        static Queue callWaitQueue = Queue.Synchronized(new Queue());

        static int count = 0;

        /// <summary>
        /// Nothing here awaits, so this runs to completion on the caller's thread. The bytes of
        /// each callback become exactly one queued string, with no joining or splitting across
        /// receives.
        /// </summary>
        async Task ReceiveData(byte[] data)
        {
            try
            {
                Common.Log.WriteLog("Received Data=> 주문 데이타 받음 TCP");
                // Null data throws here and ends up in the log below rather than reaching the
                // caller.
                string datas = Encoding.UTF8.GetString(data);

                callWaitQueue.Enqueue(datas);

                System.Console.WriteLine("en");
                System.Console.WriteLine(datas);
            }
            catch (Exception e)
            {
                Log.WriteLog("Receive Data Error:" + e.Message);
            }
        }

        async Task ClientConnected(string ipPort)
        {
            Log.WriteLog("Client Connected:" + ipPort);
        }

        async Task ClientDisconnected(string ipPort)
        {
            Log.WriteLog("Client Disconnected:" + ipPort);
        }

        async Task DataReceived(string ipPort, byte[] data)
        {
            await ReceiveData(data);
        }

        /// <summary>
        /// Opens the day's database, creating its folder and tables when missing, then shows the
        /// open orders.
        /// </summary>
        void Init()
        {
            Directory.CreateDirectory(Log.LOG_DB_DIRECTORY);
            ConstantsValue.SQLCONN = new SQLiteConnection("Data Source=" + ConstantsValue.ORDER_DB_FILE);
            ConstantsValue.SQLCONN.Open();
            // Because of "if not exists", Init can run against an existing database file and leave
            // its rows untouched.
            SQLiteCommand cmd = new SQLiteCommand("create table if not exists order_main(order_idx integer, store_name text, bill_no text, wait_no integer, " +
                "order_no integer, order_dt text, is_all_release integer, all_release_dt text, is_cancel integer, is_out integer, is_cooking integer)", ConstantsValue.SQLCONN);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            cmd = new SQLiteCommand("create table if not exists order_menu(order_idx integer, sub_idx integer, order_no integer, prod_nm text, prod_qty integer, msg text, " +
                "option_nm1 text, option_qty1 integer, option_nm2 text, option_qty2 integer, option_nm3 text, option_qty3 integer, " +
                "option_nm4 text, option_qty4 integer, option_nm5 text, option_qty5 integer, release_dt text, is_cancel integer)", ConstantsValue.SQLCONN);
            cmd.ExecuteNonQuery();
            cmd.Dispose();

            GetLastOrderIdx();
            RefreshUI();
        }

        /// <summary>
        /// Takes the received messages off the queue in order while the program runs. An order is
        /// stored, announced and shown; other messages are dropped.
        /// </summary>
        void process()
        {
            while (ConstantsValue.isRun)
            {
                // While the queue is empty the loop polls every 100 ms, so a new message can wait
                // up to about that long.
                if (callWaitQueue.Count == 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                // Only strings are enqueued in ReceiveData, which is what makes this cast hold.
                string datas = (string)callWaitQueue.Dequeue();
                try
                {
                    RootObject root = JsonConvert.DeserializeObject<RootObject>(datas);
                    // JSON text "null" gives a null root, and reading DATA_TYPE then throws into
                    // the catch below.
                    if (ORDER_TYPE.ORDER.Equals(root.DATA_TYPE))
                    {
                        // The raw JSON text is stored, not the parsed root.
                        InsertToDb(datas);
                        Util.SoundPlay();
                        RefreshUI();
                    }
                }
                catch (Exception e)
                {
                    // The catch is inside the loop, so a bad message is logged and skipped and the
                    // loop keeps running.
                    Log.WriteLog("process Error:" + e.Message);
                }
            }
        }
    }
}
