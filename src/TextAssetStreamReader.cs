/*
 * Exposes a TextAsset's bytes as a StreamReader over a MemoryStream. The private constructor
 * leaves the two Create factories as the only way to build one, and both return null when the
 * asset is missing.
 */
using UnityEngine;
using System.IO;

public class TextAssetStreamReader : StreamReader
{
	private TextAssetStreamReader(Stream stream) : base(stream) { }

	public static TextAssetStreamReader Create(TextAsset textAsset)
	{
		if (textAsset == null)
		{
			Debug.Log("TextAsset is null");
			return null;
		}

		Stream textAssetStream = new MemoryStream(textAsset.bytes);
		if (textAssetStream == null)
		{
			Debug.Log ("Error creating MemoryStream from text: " + textAsset.text);
			return null;
		}

		return new TextAssetStreamReader(textAssetStream);
	}


	/// <summary>
	/// The path is relative to a Resources folder, and the asset is unloaded once the reader has
	/// been built from it.
	/// </summary>
	public static TextAssetStreamReader Create(string textAssetPath)
	{
		TextAsset textAsset = Resources.Load(textAssetPath) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogError("Failed loading TextAsset: " + textAssetPath);
			return null;
		}
		TextAssetStreamReader reader = Create(textAsset);
		Resources.UnloadAsset(textAsset);
		return reader ;
	}
}
