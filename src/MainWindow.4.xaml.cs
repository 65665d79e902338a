using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Net.Mail;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelleFen.Common;
using SelleFen.Component;
using SelleFen.Entity;
using SelleFen.Entity.DAO;
using Image = System.Windows.Controls.Image;
using Panel = System.Windows.Controls.Panel;
using Screen = System.Windows.Forms.Screen;
using Socket = System.Net.Sockets.Socket;

namespace SelleFen
{
    public partial class MainWindow : Window
    {
        static string _PfxFilename = null;
        static string _PfxPassword = null;

        static string keepMsg = "";
        static Queue callWaitQueue = new Queue();

        static int count = 0;

        /// <summary>
        /// Has no await, so it runs synchronously on the caller's thread; errors inside the try are
        /// logged, not rethrown.
        /// </summary>
        async Task ReceiveData(byte[] data)
        {
            try
            {
                Common.Log.WriteLog("Received Data=> 주문 데이타 받음 TCP");
                string datas = Encoding.UTF8.GetString(data);

                // The queue is static, so every window shares it; an empty payload still becomes
                // an empty string and is queued.
                callWaitQueue.Enqueue(datas);

                System.Console.WriteLine("en");
                System.Console.WriteLine(datas);
            }
            catch (Exception e)
            {
                Log.WriteLog("Receive Data Error:" + e.Message);
            }
        }
    }
}
