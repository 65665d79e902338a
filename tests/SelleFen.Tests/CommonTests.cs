/*
 * Checks three shared helpers against real resources: the server-alive probe against a live and a
 * refused loopback port, the XML config against a temporary file, and encryptData by decrypting
 * its output by hand. The first test changes the static DID_IP setting and restores it in finally,
 * because that setting is shared static state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using SelleFen.Common;
using Xunit;

namespace SelleFen.Tests
{
    public class CommonTests
    {
        [Fact]
        public void IsServerAliveSkipsWithoutDidIpAndTellsListeningFromRefused()
        {
            string didIp = ConstantsValue.config.DID_IP;
            // This port was just bound and released, so a connection to it is expected to be
            // refused.
            int refused = NetLibTests.FreePort();
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                ConstantsValue.config.DID_IP = "";
                // With DID_IP empty, the probe must report true even for the refused port, so in
                // that case the result does not depend on the target.
                Assert.True(Util.IsServerAlive("127.0.0.1", refused, 3));
                // With DID_IP set, the result must follow the port: true for the started listener
                // and false for the released port.
                ConstantsValue.config.DID_IP = "127.0.0.1";
                Assert.True(Util.IsServerAlive("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 3));
                Assert.False(Util.IsServerAlive("127.0.0.1", refused, 3));
            }
            finally
            {
                ConstantsValue.config.DID_IP = didIp;
                listener.Stop();
            }
        }

        [Fact]
        public void ConfigSavedIsLoadedBackAndMissingFileGivesDefaults()
        {
            // A fresh Guid name means no file exists yet, so Load must fall back to the default
            // values checked next.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                XMLConfig config = XMLConfig.Load(path);
                Assert.Equal("127.0.0.1", config.SERVER_IP);
                Assert.Equal(5400, config.SERVER_PORT);
                Assert.Equal("보이기", config.MENU_SCROLL);

                config.DID_IP = "";
                config.DID_PORT = 5401;
                config.ORDER_SORT = "최근번호 LEFT";
                config.MENU_SCROLL = "숨기기";
                // Save takes no path, so it writes to the file that Load was given; reloading that
                // path below proves it.
                config.Save();

                XMLConfig loaded = XMLConfig.Load(path);
                Assert.Equal("", loaded.DID_IP);
                Assert.Equal(5401, loaded.DID_PORT);
                Assert.Equal("최근번호 LEFT", loaded.ORDER_SORT);
                Assert.Equal("숨기기", loaded.MENU_SCROLL);
                // eon is never set in this test, so this checks the value it has after the save
                // and reload.
                Assert.Equal(1, loaded.eon);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EncryptedTextDecryptsBackWithTheSameKey()
        {
            string text = "auth〃KEY-1234〃001122334455〃" + ConstantsValue.APP_NAME + "〃4242";
            string encrypted = Encryption.encryptData(text, "key");
            Assert.NotEqual(text, encrypted);

            // Mirrors encryptData's layout: the key is the SHA-256 of the key text, the first 16
            // bytes are the IV and the rest is cipher text. TransformFinalBlock also removes the
            // padding.
            byte[] data = Convert.FromBase64String(encrypted);
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("key"));
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                Assert.Equal(text, Encoding.UTF8.GetString(plain));
            }
        }
    }
}
