/*
 * Gates application startup on a serial-key check, then starts a one-second timer, a TCP server
 * and a background worker thread. On load, the window reads the key from KEY.ini and sends it to a
 * certification server with the first network adapter's MAC address and a random nonce. It then
 * checks that the reply's id matches that nonce. When the key is absent or rejected,
 * SerialCheckPopup is shown up to three times. The popup reports back through isSerialCheck, which
 * stores the outcome in the shared isCertification field that the retry loop reads after each
 * dialog closes.
 */
using Newtonsoft.Json.Linq;
using SelleFen.Common;
using SelleFen.NetLib;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;

namespace SelleFen
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        System.Timers.Timer NowTimer = null;
        private static string _ListenerIp;
        private static int _ListenerPort;
        private static bool _Ssl;
        private static TcpServer _Server;
        private static TcpClientLib _Client;
        /// <summary>
        /// Holds the latest popup outcome as true, false, used or cancel. It starts as false, which
        /// the checks after the retry loops treat as not yet certified.
        /// </summary>
        private string isCertification = "false";

        public MainWindow()
        {
            InitializeComponent();
            // Instance exposes the live window to other code from construction until OnClosed
            // clears it.
            Instance = this;
            Loaded += MainWindow_Loaded;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The null-conditional call is needed because MainWindow_Loaded can fail or exit
            // before the server is created.
            _Server?.Dispose();
            Instance = null;
        }

        /// <summary>
        /// Nonce for the current certification request; the server's reply must echo it in its id
        /// field.
        /// </summary>
        long randomNumber;
        public static MainWindow Instance { get; private set; }
        /// <summary>
        /// Background worker started after the TCP server; its body is the process method.
        /// </summary>
        System.Threading.Thread callProcess;

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                GridReleaseWait.Visibility = Visibility.Hidden;

                // The result is one of three things: the literal notNetwork when the request
                // failed, the literal false when KEY.ini has no usable first line, or the server's
                // raw JSON reply.
                string isKeyCheck = everyCheckKey();
                // On notNetwork all key checks are skipped and startup continues straight to Init.
                if (!isKeyCheck.Equals("notNetwork"))
                {
                    if (isKeyCheck.Equals("false"))
                    {
                        try
                        {
                            // Allows at most three attempts; cancel exits at once and true stops
                            // the loop early.
                            for (int checkCount = 0; checkCount < 3; checkCount++)
                            {
                                // The popup gets isSerialCheck as a callback, so after ShowDialog
                                // returns, isCertification holds whatever the popup last reported.
                                SerialCheckPopup spw = new SerialCheckPopup(isSerialCheck);
                                spw.ShowDialog();

                                if (isCertification.Equals("true"))
                                {
                                    break;
                                }
                                else if (isCertification.Equals("false"))
                                {
                                    MessageBox.Show("인증되지 않았습니다.");
                                }
                                else if (isCertification.Equals("used"))
                                {
                                    MessageBox.Show("이미 사용중인 키 입니다.");
                                }
                                else if (isCertification.Equals("cancel"))
                                {
                                    Environment.Exit(0);
                                }
                            }
                        }
                        catch (Exception ex2)
                        {
                            Log.WriteLog("Serial Error:" + ex2.Message);
                        }

                        // Only a final false ends the program here; a last outcome of used leaves
                        // this check without exiting.
                        if (isCertification.Equals("false"))
                        {
                            MessageBox.Show("시리얼키를 확인해 주십시요.");
                            Environment.Exit(0);
                        }
                    }
                    else
                    {
                        // If the reply is not valid JSON, Parse throws into the outer catch, which
                        // logs it and skips Init, the timer and the server.
                        JObject iRecvData = JObject.Parse(isKeyCheck);
                        JToken hash = iRecvData["id"];
                        JToken result = iRecvData["result"];

                        if (result.ToString().Equals("true"))
                        {
                            // The echoed id must equal the nonce text. For example, nonce 200
                            // requires id "200", otherwise the program exits silently.
                            if (!hash.ToString().Equals(this.randomNumber.ToString() + ""))
                            {
                                Environment.Exit(0);
                            }
                        }
                        else if (result.ToString().Equals("false") || result.ToString().Equals("used"))
                        {
                            if (result.ToString().Equals("used"))
                            {
                                MessageBox.Show("이미 사용중인 키 입니다.");
                            }

                            // isCertification still holds its initial false here, so the popup
                            // loop runs. A result other than true, false or used falls through to
                            // Init with no popup.
                            if (isCertification.Equals("false"))
                            {
                                try
                                {
                                    for (int checkCount = 0; checkCount < 3; checkCount++)
                                    {
                                        SerialCheckPopup spw = new SerialCheckPopup(isSerialCheck);
                                        spw.ShowDialog();

                                        if (isCertification.Equals("true"))
                                        {
                                            break;
                                        }
                                        else if (isCertification.Equals("false"))
                                        {
                                            MessageBox.Show("인증되지 않았습니다.");
                                        }
                                        else if (isCertification.Equals("used"))
                                        {
                                            MessageBox.Show("이미 사용중인 키 입니다.");
                                        }
                                        else if (isCertification.Equals("cancel"))
                                        {
                                            Environment.Exit(0);
                                        }
                                    }
                                }
                                catch (Exception ex2)
                                {
                                    Log.WriteLog("Serial Error:" + ex2.Message);
                                }

                                if (isCertification.Equals("false"))
                                {
                                    MessageBox.Show("시리얼키를 확인해 주십시요.");
                                    Environment.Exit(0);
                                }
                            }
                        }
                    }
                }

                // Reached after successful certification, after a successful popup, or when the
                // server could not be contacted.
                Init();

                NowTimer = new System.Timers.Timer();
                // System.Timers.Timer raises Elapsed on a thread-pool thread every 1000 ms, not on
                // the UI thread.
                NowTimer.Interval = 1000;
                NowTimer.Elapsed += NowTimer_Elapsed;
                NowTimer.Start();

                //Tcp Start
                _ListenerIp = ConstantsValue.config.SERVER_IP;
                _ListenerPort = ConstantsValue.config.SERVER_PORT;
                _Ssl = false;
                // Listens on the configured IP and port with SSL turned off.
                _Server = new TcpServer(_ListenerIp, _ListenerPort, _Ssl, _PfxFilename, _PfxPassword);
                _Server.ClientConnected = ClientConnected;
                _Server.ClientDisconnected = ClientDisconnected;
                _Server.DataReceived = DataReceived;
                _Server.Debug = true;
                _Server.MutuallyAuthenticate = false;
                _Server.AcceptInvalidCertificates = false;
                // All three callbacks are assigned before Start, so the server has its handlers
                // before it begins accepting clients.
                _Server.Start();

                callProcess = new Thread(new ThreadStart(process));
                // As a background thread it does not keep the process alive once the window
                // closes.
                callProcess.IsBackground = true;
                callProcess.Start();
                //Tcp End
            }
            catch (Exception ex)
            {
                Log.WriteLog("MainWindow_Loaded Error:" + ex.Message);
            }
        }

        private string everyCheckKey()
        {
            try
            {
                string appCode = "<APP_CODE>";

                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                // Uses only the first interface returned. PhysicalAddress.ToString gives the hex
                // digits without separators. With no interfaces, indexing throws and the method
                // returns notNetwork.
                string macAddress = nics[0].GetPhysicalAddress().ToString();
                Console.WriteLine(macAddress);

                // Only the first line of KEY.ini is used as the key.
                StreamReader file = new StreamReader("KEY.ini", Encoding.Default);
                string strOut = file.ReadLine();
                file.Close();
                file.Dispose();

                // ReadLine returns null for an empty file; both null and an empty line mean no key
                // is stored.
                if (strOut == null)
                {
                    strOut = "empty";
                    return "false";
                }
                else if (strOut.Equals(""))
                {
                    strOut = "empty";
                    return "false";
                }
                byte[] randomBytes = new byte[4];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(randomBytes);
                }
                // The 32-bit value modulo 4,999,900 plus 100 keeps the nonce between 100 and
                // 4,999,999. For example, a raw value of 5,000,000 gives 100 + 100 = 200.
                this.randomNumber = 100 + (BitConverter.ToUInt32(randomBytes, 0) % (5000000 - 100));
                // Joins boot, the key, the MAC, the app name and the nonce with U+3003 separators,
                // then encrypts the result with appCode.
                string encryptString = Encryption.encryptData("boot" + '\u3003' + strOut + '\u3003' + macAddress + '\u3003' + ConstantsValue.APP_NAME + '\u3003' + this.randomNumber.ToString(), appCode);

                JObject objectRequest = new JObject();
                JObject header = new JObject();

                header.Add("app_id", ConstantsValue.app_id);
                header.Add("app_os", ConstantsValue.app_os);
                header.Add("ver", ConstantsValue.ver);
                header.Add("cmd", "CERTCHECK");

                JObject body = new JObject();
                body.Add("key", encryptString);
                objectRequest.Add("header", header);
                objectRequest.Add("body", body);

                // POSTs a JSON object whose header carries the app identifiers and the CERTCHECK
                // command, and whose body carries the encrypted key.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ConstantsValue._WCF_SERVER);
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] byteRequest = Encoding.UTF8.GetBytes(objectRequest.ToString());
                request.ContentLength = byteRequest.Length;

                using (Stream stRequest = request.GetRequestStream())
                {
                    stRequest.Write(byteRequest, 0, byteRequest.Length);
                }

                WebResponse response = request.GetResponse();

                string jsonResponse = "";

                using (Stream stResponse = response.GetResponseStream())
                {
                    jsonResponse = new StreamReader(stResponse).ReadToEnd();
                }
                response.Close();

                // The raw body is returned unparsed; MainWindow_Loaded reads its id and result
                // fields.
                return jsonResponse;
            }
            catch (System.Net.Sockets.SocketException)
            {
                // Shows four messages one after another, pausing two seconds between them on the
                // calling thread, then reports notNetwork.
                MessageBox.Show("Error : 서버에 접속할 수 없습니다.");
                Thread.Sleep(2000);
                MessageBox.Show("인터넷이 연결되지 않았습니다.");
                Thread.Sleep(2000);
                MessageBox.Show("정품인증을 받으시기 바랍니다.");
                Thread.Sleep(2000);
                MessageBox.Show("정품인증을 받지않으면 기술지원을 받으실 수 없습니다.");
                return "notNetwork";
            }
            catch (Exception)
            {
                // Any other exception, such as a failure reading KEY.ini or a WebException from
                // GetResponse on a non-success status, ends the same way.
                MessageBox.Show("Error : 서버에 접속할 수 없습니다.");
                Thread.Sleep(2000);
                MessageBox.Show("인터넷이 연결되지 않았습니다.");
                Thread.Sleep(2000);
                MessageBox.Show("정품인증을 받으시기 바랍니다.");
                Thread.Sleep(2000);
                MessageBox.Show("정품인증을 받지않으면 기술지원을 받으실 수 없습니다.");
                return "notNetwork";
            }
        }

        public void isSerialCheck(String isResult)
        {
            // Any value other than the four handled strings leaves isCertification unchanged. A
            // null argument throws when Equals is called on it.
            if (isResult.Equals("true"))
            {
                isCertification = "true";
            }
            else if (isResult.Equals("false"))
            {
                isCertification = "false";
            }
            else if (isResult.Equals("used"))
            {
                isCertification = "used";
            }
            else if (isResult.Equals("cancel"))
            {
                isCertification = "cancel";
            }
        }
    }
}
