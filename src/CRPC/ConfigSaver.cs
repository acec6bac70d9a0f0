using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace CRPC
{
	/// <summary>
	/// What is kept between games.
	/// </summary>
	public class ConfigSaverParameters
	{
		public int actualTotalCash;
	}

	/// <summary>
	/// Loads the parameters from an XML file when the level starts and saves them when the game ends.
	/// </summary>
	public class ConfigSaver : MonoBehaviour
	{
		public static ConfigSaver CONFIG_SAVER = null;
		public ConfigSaverParameters parameters = new ConfigSaverParameters();
		private XmlSerializer serializer = new XmlSerializer(typeof(ConfigSaverParameters));

		private string GetFilePath()
		{
			return Path.Combine(Application.persistentDataPath, "config.xml");
		}

		void Awake()
		{
			CONFIG_SAVER = this;
			if (File.Exists(GetFilePath()))
			{
				using (FileStream file = File.OpenRead(GetFilePath()))
				{
					parameters = (ConfigSaverParameters)serializer.Deserialize(file);
				}
			}
		}

		void OnApplicationQuit()
		{
			using (FileStream file = File.Create(GetFilePath()))
			{
				serializer.Serialize(file, parameters);
			}
		}
	}
}
