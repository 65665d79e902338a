/*
 * Static helpers: a TCP reachability probe, replay of a fixed sound file through
 * ConstantsValue.soundPlayer, Base64 conversion that defaults to UTF-8, and lookup of this host's
 * first IPv4 address. The class keeps no state of its own.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SelleFen.Common
{
    /// <summary>
    /// 유틸리티 기능들
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Tries a TCP connect and waits up to timeout seconds. If config DID_IP is empty, it skips
        /// the probe and returns true whatever ip is passed. Any exception, such as a refused
        /// connection raised by EndConnect, returns false.
        /// </summary>
        public static bool IsServerAlive(string ip, int port, int timeout)
        {
            try
            {
                if (ConstantsValue.config.DID_IP.Equals(""))
                {
                    return true;
                }
                using (TcpClient tcpClient = new TcpClient())
                {
                    IAsyncResult result = tcpClient.BeginConnect(ip, port, null, null);

                    // On timeout, the pending connect is left behind and the using block disposes
                    // the client.
                    if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeout)))
                    {
                        return false;
                    }
                    tcpClient.EndConnect(result);
                    return true;
                }                
            }
            catch
            {
            }
            return false;
        }
		public static void SoundPlay()
		{
			try
			{
				// Stopping first restarts the sound instead of layering a second copy. Play loads
				// and plays on another thread, and the relative path resolves against the current
				// directory. Errors are swallowed.
				ConstantsValue.soundPlayer.Stop();
				ConstantsValue.soundPlayer.SoundLocation = @"v2.wav";
				ConstantsValue.soundPlayer.Play();
			}
			catch(Exception)
			{

			}
		}
		/// <summary>
		/// Base64 인코딩
		/// </summary>
		/// <param name="EncodingText">인코딩할 문자열</param>
		/// <param name="oEncoding">인코딩 타입</param>
		/// <returns>인코딩된 문자열</returns>
		public static string Base64Encoding(string EncodingText, Encoding oEncoding = null)
		{
			if (oEncoding == null) oEncoding = Encoding.UTF8;
			return Convert.ToBase64String(oEncoding.GetBytes(EncodingText));
		}

		/// <summary>
		/// Base64 디코딩
		/// </summary>
		/// <param name="DecodingText">디코딩할 문자열</param>
		/// <param name="oEncoding">인코딩 타입</param>
		/// <returns>디코딩된 문자열</returns>
		public static string Base64Decoding(string DecodingText, Encoding oEncoding = null)
		{
			if (oEncoding == null) oEncoding = Encoding.UTF8;
			// Throws FormatException on invalid Base64 input. The encoding must match the one used
			// for encoding. For example, "AB" in UTF-8 encodes to "QUI=" and decodes back to "AB".
			byte[] buffer = Convert.FromBase64String(DecodingText);
			return oEncoding.GetString(buffer);
		}

		// 로컬 IP 가져오기.
		public static string GetLocalIp()
		{
			// Returns the first IPv4 entry in DNS order and skips IPv6. With several adapters,
			// which address comes back depends on that order. Throws when there is none.
			foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					return ip.ToString();
				}
			}
			throw new Exception("Failed to get local IP");
		}
	}
}
