/*
 * Shows a serial-key entry window that registers the typed key with a remote server and reports
 * the outcome through the callback given at construction. On send, the key, the first network
 * interface's MAC address, the app name and a random nonce are encrypted and posted as JSON by
 * sendSerialAuth. A "true" reply counts only when the server echoes the nonce back as its id.
 * After any non-empty send attempt, the window closes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using SelleFen.Common;

namespace SelleFen
{
    /// <summary>
    /// SerialCheckPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SerialCheckPopup : Window
    {

        //시리얼키인증 결과
        string isResult = "false";

        /// <summary>
        /// Receives "true", "false", "used" or "cancel". It is set in the constructor before any
        /// button handler can run.
        /// </summary>
        MainWindow.SerialCallback serialCallback;
        /// <summary>
        /// Nonce for the current request. The server's id must equal it for a "true" reply to be
        /// accepted.
        /// </summary>
        long randomNumber;

        public SerialCheckPopup(MainWindow.SerialCallback _serialCallback)
        {
            InitializeComponent();
            serialCallback = _serialCallback;
        }

        //보내기 버튼 클릭
        private void lblSend_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //traffic
                string CRYPTO_KEY_64 = "YOUR_CRYPTO_KEY";

                //시리얼키
                string inputKey = tbxSerialKey.Text;

                //mac-address
                string macAddress = NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();

                // An empty key shows a prompt and returns before Close(), so the window stays open
                // for another try.
                if (inputKey.Equals(""))
                {
                    MessageBox.Show("시리얼키를 입력하세요");
                    return;
                }
                else
                {
                    //serialKey, mac-address 암호화
                    byte[] randomBytes = new byte[4];
                    using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                    {
                        rng.GetBytes(randomBytes);
                    }
                    // Maps the 32-bit random value into 100..4999999. For example, a raw value of
                    // 5000000 gives 5000000 % 4999900 = 100, so the nonce is 200.
                    randomNumber = 100 + (BitConverter.ToUInt32(randomBytes, 0) % 4999900);
                    // Fields are joined with the 〃 separator in a fixed order: command, key, MAC,
                    // app name, nonce.
                    string enc_encryptedData = Encryption.encryptData("auth" + "〃" + inputKey + "〃"
                        + macAddress + "〃" + ConstantsValue.APP_NAME + "〃" + randomNumber.ToString(), CRYPTO_KEY_64);

                    //결제서버로 보내는 부분
                    JObject checkResult = JObject.Parse(sendSerialAuth(enc_encryptedData));
                    JToken receive_id = checkResult["id"];
                    JToken receive_result = checkResult["result"];

                    if (receive_result.ToString().Equals("true"))
                    {
                        // Comparing the echoed id with the nonce ties this reply to this
                        // particular request.
                        if (randomNumber.ToString().Equals(receive_id.ToString()))
                        {
                            isResult = "true";

                            // Overwrites KEY.ini in the working directory with only the accepted
                            // key, before the caller is told of success.
                            StreamWriter sw = new StreamWriter("KEY.ini", false, Encoding.UTF8);
                            sw.WriteLine(inputKey);
                            sw.Close();
                            sw.Dispose();
                            serialCallback(isResult);
                        }
                        else
                        {
                            isResult = "false";
                        }
                    }
                    else if (receive_result.ToString().Equals("false"))
                    {
                        isResult = "false";
                        serialCallback(isResult);
                    }
                    else if (receive_result.ToString().Equals("used"))
                    {
                        isResult = "used";
                        serialCallback(isResult);
                    }

                }
            }
            catch (Exception ex)
            {
                // Reached on any failure, including a network error: sendSerialAuth then returns
                // the bare text "false", which JObject.Parse rejects because it is not a JSON
                // object.
                isResult = "false";
                serialCallback(isResult);

            }

            Close();

        }

        //서버로 보내기
        private string sendSerialAuth(string encdata)
        {
            try
            {
                JObject requestResult = new JObject();

                JObject requestHeader = new JObject();
                // Header values come from ConstantsValue, and cmd names the registration command
                // for the server.
                requestHeader.Add("app_id", ConstantsValue.app_id);
                requestHeader.Add("app_os", ConstantsValue.app_os);
                requestHeader.Add("ver", ConstantsValue.ver);
                requestHeader.Add("cmd", "CERTREG");


                JObject requestBody = new JObject();
                requestBody.Add("key", encdata);

                requestResult.Add("header", requestHeader);
                requestResult.Add("body", requestBody);


                var httpWebRequest = (HttpWebRequest)WebRequest.Create(ConstantsValue._WCF_SERVER);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";

                var json = requestResult.ToString();
                var jsonBuffer = Encoding.UTF8.GetBytes(json);
                // Uses the UTF-8 byte count rather than the character count, so non-ASCII text in
                // the JSON is sized correctly.
                httpWebRequest.ContentLength = jsonBuffer.Length;

                using (var stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(jsonBuffer, 0, jsonBuffer.Length);
                }

                // Blocks the UI thread until the server answers, since the click handler calls
                // this method synchronously.
                var httpResponse = httpWebRequest.GetResponse();

                var result = "";

                using (var stream = httpResponse.GetResponseStream())
                {
                    result = new StreamReader(stream).ReadToEnd();
                }
                httpResponse.Close();
         
                return result;
            }
            catch (Exception ex)
            {
                return "false";
            }
        }

        //취소 버튼 클릭
        private void lblCancel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Cancel skips the server entirely and reports "cancel" before closing.
            isResult = "cancel";
            serialCallback(isResult);
            Close();
        }
    }
}
