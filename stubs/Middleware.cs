// Stand-in for the ads/analytics middleware plugin and its config-file reader.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AppStore { GooglePlayStore }

public class ConfigFileContents
{
	public Dictionary<string, string> values = new Dictionary<string, string>();
}

public static class ConfigFileParser
{
	// Reads the key=value lines of Resources/<path>.txt.
	public static ConfigFileContents ParseTextResource(string path, object unused)
	{
		ConfigFileContents contents = new ConfigFileContents();
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null)
			return contents;
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				contents.values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		return contents;
	}
}

public static class Middleware
{
	public static void Init(ConfigFileContents config, AppStore store)
	{
		Debug.Log("Middleware: " + config.values.Count + " settings for " + store);
	}

	public static void OnResume() { }
	public static void OnPause() { }

	public static void Update(MonoBehaviour owner) { }
	public static void RemoveUpdateDelegate(Action a) { }
	public static void Shutdown() { }
}
