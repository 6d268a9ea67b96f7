/*
 * Holds the player's profile as one shared instance and stores it as XML under the PlayerPrefs key
 * "Data", which the login flow also deletes on a failed social login.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Xml;

public class PlayerData
{
	private static PlayerData instance;
	private bool initialized;

	public string Username { get; set; }

	public int UID { get; set; }

	public long SocialUID { get; set; }

	public int ScoreRecord { get; set; }
	
	public string SocialToken { get; set; }
	
	public PlayerData()
	{
		UID = 1;
	}

	public int Money { get; set; }

	/// <summary>
	/// Serializes the public read-write properties; returns false if no instance exists yet.
	/// </summary>
	public static bool Save()
	{
		if (instance == null)
		{ 
			return false;
		}
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlayerData));
		StringWriter writer = new StringWriter();
		xmlSerializer.Serialize(writer, instance);
		PlayerPrefs.SetString("Data", writer.ToString());
		return true;
	}

	/// <summary>
	/// Replaces the shared instance with the saved one; returns false and keeps the current
	/// instance when nothing is saved.
	/// </summary>
	public static bool Load()
	{
		if (!PlayerPrefs.HasKey("Data"))
		{
			return false;
		}
		var dataStr = PlayerPrefs.GetString("Data");
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlayerData));
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		instance = (PlayerData)xmlSerializer.Deserialize(XmlReader.Create(new StringReader(dataStr), settings));
		return true;
	}
	
	/// <summary>
	/// Created with UID 1 if nothing has been loaded or created yet.
	/// </summary>
	public static PlayerData Instance { get { if (instance == null) instance = new PlayerData(); return instance; } }
	
	public void Initialize()
	{
		if (initialized)
			return;
		initialized = true;
	}
	
}
