/*
 * Appends timestamped lines to half-day log files in a Logs folder beside the executable, but only
 * when config IS_LOG is true. Each call creates missing folders, then opens, appends and closes
 * the file under one static write lock, so concurrent callers in this process never interleave.
 */
using System;
using System.IO;
using System.Threading;

namespace SelleFen.Common
{
	public class Log
	{
		private static ReaderWriterLockSlim _readWriteLock = new ReaderWriterLockSlim();

		private static string LOG_DIRECTORY = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\Logs\\";
		public static string LOG_DB_DIRECTORY = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\db\\";

		private static int GetLineNumber(Exception ex)
		{
			int lineNumber = 0;

			int i = ex.StackTrace.LastIndexOf(":line");

			if (i != -1)
			{
				int.TryParse(ex.StackTrace.Substring(i + ":line".Length), out lineNumber);
			}

			return lineNumber;
		}

		public static void WriteLog(string msg)
		{
			if(ConstantsValue.config.IS_LOG == false)
			{
				return;
			}

			// 로그파일 폴더 규칙(1일 2개씩 총 동작시간 / 24 * 2 = 48
			// 2020_12_28_AM.log
			string strDate = "";
			// Hours 0 to 11 go to the _AM file and 12 to 23 to the _PM file. At 13:05 the name
			// ends in _PM.log.
			if (DateTime.Now.Hour < 12)
			{
				strDate = DateTime.Now.ToString("yyyy_MM_dd") + "_AM.log";
			}
			else
			{
				strDate = DateTime.Now.ToString("yyyy_MM_dd") + "_PM.log";
			}


			string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

			DirectoryInfo di;
			if (!Directory.Exists(LOG_DIRECTORY))
			{
				di = Directory.CreateDirectory(LOG_DIRECTORY);
			}

			// The db folder used by ORDER_DB_FILE is created here too.
			if (!Directory.Exists(LOG_DB_DIRECTORY))
			{
				di = Directory.CreateDirectory(LOG_DB_DIRECTORY);
			}

			StreamWriter sw = null;

			// Only the append is guarded by the lock. Directory creation above runs outside it.
			_readWriteLock.EnterWriteLock();

			try
			{
				sw = new StreamWriter(LOG_DIRECTORY + strDate, true, System.Text.Encoding.UTF8);
				sw.WriteLine("[" + time + "] " + msg);

				sw.Close();
				sw.Dispose();
			}
			catch (Exception e)
			{
				// Write failures only reach the console and never propagate to the caller.
				Console.WriteLine(e.Message);
			}
			finally
			{
				// This handles the case where the write threw before the Close inside try.
				if (sw != null)
				{
					sw.Close();
					sw.Dispose();
				}

				_readWriteLock.ExitWriteLock();
			}
		}

	}
}
