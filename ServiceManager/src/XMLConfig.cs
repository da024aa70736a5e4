/*
 * Saves a Config to an XML file and reads it back with XmlSerializer, using the public fields of
 * the Config classes as the XML shape.
 */
using System.Xml.Serialization;

namespace ServiceManager
{
	public class XmlConfig
	{
		public XmlConfig()
		{

		}

		/// <summary>
		/// The StreamWriter creates the file at filePath, or overwrites it if it already exists.
		/// </summary>
		public static void WriteXmlFile(string filePath, Config cfg)
		{
			XmlSerializer ser = new XmlSerializer(typeof(Config));
			using (System.IO.TextWriter fs = new System.IO.StreamWriter(filePath))
			{
				ser.Serialize(fs, cfg);
				fs.Close();
			}
		}

		/// <summary>
		/// Throws when the file is missing or its XML does not match Config.
		/// </summary>
		public static Config LoadXmlFile(string filePath)
		{
			Config cfg;
			XmlSerializer ser = new XmlSerializer(typeof(Config));
			// The reader is closed even when deserialization throws.
			using (System.IO.TextReader fs = new System.IO.StreamReader(filePath))
			{
				cfg = (Config)ser.Deserialize(fs);
				fs.Close();
			}

			return cfg;
		}
	}
}
