using System;
using UnityEngine;
using LitJson;

public static class RemoteConfig
{
#region Constants
	private const string configPlayerKey = "RemoteConfigPlayerKey" ;
	private const string remoteURL = "http://config.example/content/data.txt" ;
#if UNITY_WEBPLAYER
	private const string localConfigPath = "AppEngineProject/content/data" ;
#else
	private const string localConfigPath = "AppEngineProject/content/data" ;
#endif
#endregion // Constants

	private static ConfigData _data = null ;
	public static ConfigData data
	{
		get { return _data; }
		private set { _data = value; }
	}

	public static void Init()
	{
		if (data == null)
			data = ReadLocalConfig() ;	
		if (data == null)
			Debug.LogError("Failed loading " + localConfigPath);
	}


	private static ConfigData ReadConfigFromPlayerPrefs()
	{
		if (PlayerPrefs.HasKey(configPlayerKey) == false)
			return null ;

		string json = PlayerPrefs.GetString(configPlayerKey);
		if (json == null || json.Length <= 0)
		{
			Debug.LogError("Invalid stored json file");
			return null;
		}

		return TryParse(json);
	}

	private static ConfigData TryParse(string json)
	{
		ConfigData data = null;
		try
		{
			data = JsonMapper.ToObject<ConfigData>(json);
		}
		catch (Exception e)
		{
			Debug.LogError("Failed parsing json string: " + e.ToString());
		}
		return data;
	}

	private static ConfigData ReadLocalConfig()
	{
		TextAsset asset = Resources.Load(localConfigPath) as TextAsset;
		if (asset == null || asset.text == null || asset.text.Length <= 0)
		{
			Debug.LogError("Unable to load " +localConfigPath);
			return null;
		}

		return TryParse(asset.text);
	}

	private static void Update()
	{
		if (www == null)
		{
			Middleware.RemoveUpdateDelegate(Update);
			return;
		}

		if (www.isDone)
		{
			if (www.error != null)
			{
				Debug.LogError("Unable to retrieve remote config.");
			}
			else
			{
				string txt = www.text;
				if (txt != null && txt.Length > 0)
				{
					ConfigData tmp = TryParse(txt);
					if (tmp != null)
					{
						data = tmp;
						PlayerPrefs.SetString(configPlayerKey, txt);
					}
				}
			}
			www = null;
		}
	}

	private static WWW www = null;
}
