/*
 * Application settings stored as XML. Load deserializes the file at a path, or falls back to
 * built-in defaults when reading fails, and remembers the path. Save stamps LastSaved, increments
 * eon and rewrites the whole file at that path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SelleFen.Common
{
	public class XMLConfig
	{
		// 서버 IP.
		public string SERVER_IP = "127.0.0.1";
		// 서버 Port.
		public int SERVER_PORT = 5400;
		// Did IP.
		public string DID_IP = "127.0.0.1";
		// Did Port.
		public int DID_PORT = 5400;
		// 로그를 출력할지 설정.
		public bool IS_LOG = false;
        // 폰트 사이즈 지정.
        public int FONT_SIZE = 18;

        // 주문서 정보
        public string ORDER_SORT = "RIGHT";
        public string MENU_SCROLL = "보이기";

		public DateTime LastSaved;

		// must be public for serialization
		public int eon = 0;
		/// <summary>
		/// Private, so XmlSerializer skips it. Only Load sets it, so an instance made with the
		/// constructor alone has no path to save to.
		/// </summary>
		private string configPath;

		public XMLConfig()
		{
		}

		public static XMLConfig Load(string path)
		{
            XMLConfig m;
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(XMLConfig));

                using (StreamReader sr = File.OpenText(path))
                {
                    m = (XMLConfig)ser.Deserialize(sr);
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing file or malformed XML, gives defaults. No file
                // is created here.
                m = new XMLConfig();
            }
            m.configPath = path;
			return m;
		}

		public void Save()
		{
			LastSaved = DateTime.Now;

			eon++;

			XmlSerializer ser = new XmlSerializer(typeof(XMLConfig));

			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// The empty prefix mapping stops the serializer from writing the default xsi and xsd
			// namespace declarations.
			ns.Add("", "");

			// Truncates and fully overwrites any existing file.
			StreamWriter sw = File.CreateText(configPath);
			ser.Serialize(sw, this, ns);
			sw.Close();
		}
	}
}
