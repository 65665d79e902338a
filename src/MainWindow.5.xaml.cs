using Newtonsoft.Json;
using SelleFen.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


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
