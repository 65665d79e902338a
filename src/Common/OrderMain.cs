/*
 * Declares holders for order header and order line-item fields. Every property is static, so each
 * class holds a single set of values shared across the whole process, not one set per order.
 */
namespace SelleFen.Common
{
    /// <summary>
    /// Header fields: store name, bill, waiting and order numbers, order date, and release and
    /// cancel status.
    /// </summary>
    public class OrderMain
    {
        public static int ORDER_IDX { get; set; }
        public static string STORE_NM { get; set; }
        public static string BILL_NO { get; set; }
        public static int WAIT_NO { get; set; }
        public static int ORDER_NO { get; set; }
        public static string ORDER_DT { get; set; }
        /// <summary>
        /// The release and cancel flags are int, not bool, so readers and writers must agree on
        /// which values mean set.
        /// </summary>
        public static int IS_ALL_RELEASE { get; set; }
        public static string ALL_RELEASE_DT { get; set; }
        public static int IS_CANCEL { get; set; }
    }

    /// <summary>
    /// Line-item fields: product name and quantity, a message, and up to five fixed option
    /// name/quantity pairs.
    /// </summary>
    public class OrderMenu
    {
        /// <summary>
        /// These share the names ORDER_IDX and ORDER_NO with OrderMain.
        /// </summary>
        public static int ORDER_IDX { get; set; }
        public static int ORDER_NO { get; set; }
        public static string PROD_NM { get; set; }
        public static int PROD_QTY { get; set; }
        public static string MSG { get; set; }
        public static string OPTION_NM1 { get; set; }
        public static int OPTION_QTY1 { get; set; }
        public static string OPTION_NM2 { get; set; }
        public static int OPTION_QTY2 { get; set; }
        public static string OPTION_NM3 { get; set; }
        public static int OPTION_QTY3 { get; set; }
        public static string OPTION_NM4 { get; set; }
        public static int OPTION_QTY4 { get; set; }
        public static string OPTION_NM5 { get; set; }
        public static int OPTION_QTY5 { get; set; }
    }
}
