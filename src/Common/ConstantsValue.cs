/*
 * Holds process-wide static state: settings read once from config.xml beside the executable, a
 * per-day order database path, a shared sound player, paging counters and client identity strings.
 * Static fields are initialized when the class is first used, so the config is read at that moment
 * and never reloaded here.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Media;

namespace SelleFen.Common
{
    public class ConstantsValue
    {
        public static string CONFIG_FILE_PATH = AppDomain.CurrentDomain.BaseDirectory + "config.xml";
		/// <summary>
		/// XMLConfig.Load does not throw. A missing or unreadable file gives default values.
		/// </summary>
		public static XMLConfig config = XMLConfig.Load(CONFIG_FILE_PATH);

		/// <summary>
		/// The date is fixed when the class initializes, so a process still running after midnight
		/// keeps the earlier day's file name. The db folder is created by Log.WriteLog, not here.
		/// </summary>
		public static string ORDER_DB_FILE = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\db\\" + DateTime.Now.ToString("yyyy_MM_dd") + ".order.db";

        public static SoundPlayer soundPlayer = new SoundPlayer();

		public static bool isRun = true;
		public static SQLiteConnection SQLCONN = null;

        public static int ORDER_SLOT_COUNT = 8;
        public static int ORDER_IDX = 1;
        public static int TOTAL_PAGE = 1;
        public static int CURR_PAGE = 1;
        public static int lastOrderNumber = 0;

        public static string app_id = "AAA";
        public static string app_os = "net";
        public static string ver = "1.0.0";
        public static string APP_NAME = "POS_LORDEDOR";
        public static string _WCF_SERVER = @"http://serial.example/api";
	}

    public class ORDER_TYPE
    {
        public static string ORDER = "ORDER";
    }
}
