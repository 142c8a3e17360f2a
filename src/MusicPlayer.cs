/*
 * Plays one music clip at a time through a lazily created object that persists across scenes; the
 * static Play and Stop calls go through The(), which builds that object and its AudioSource on
 * first use.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	AudioSource audioSource;
	static MusicPlayer instance = null;
	
	public void Start()
	{
		// Keeps the object, and any music it is playing, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// filePath is a Resources path, so it has no extension; any clip already playing is stopped
	/// before the new one loads, even when loading then fails.
	/// </summary>
	bool PlayMusic(string filePath, bool loop = false)
	{
		if (audioSource == null)
		{
			Debug.LogError("Audio source does not exist") ;
			return false ;
		}
		
		if (audioSource.isPlaying)
			audioSource.Stop() ;
		
		AudioClip clip = Resources.Load(filePath) as AudioClip ;
		if (clip == null)
		{
			Debug.LogError("Error loading music " + filePath) ;
			return false ;
		}
		
		audioSource.clip = clip ;
		audioSource.loop = loop ;
		audioSource.Play();
		
		return true ;
	}
	
	bool StopMusic()
	{
		if (audioSource == null)
		{
			Debug.LogError("Audio source does not exist") ;
			return false ;
		}
		
		if (audioSource.isPlaying)
			audioSource.Stop() ;
		
		return true ;
	}
	
	public static MusicPlayer The ()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("MusicPlayer");
			instance = obj.AddComponent<MusicPlayer>();
			
			instance.audioSource = obj.AddComponent<AudioSource>();
		}
		
		if (instance == null || instance.audioSource == null)
		{
			Debug.LogError("MusicPlayer creation failed");
			return null;
		}
		
		return instance;
	}
	
	public static bool Play(string filePath, bool loop = false)
	{
		return The().PlayMusic(filePath,loop) ;
	}
	
	public static bool Stop()
	{
		return The().StopMusic() ;
	}
};
