/*
 * Plays short pitched notes from a hit clip or a miss clip through a lazily created object that
 * persists across scenes and holds six AudioSources. The clips load on the first note and load
 * again after hitSoundName changes; PlayNote goes through The() to PlayNoteInternal.
 */
using UnityEngine;

public class TunePlayer : MonoBehaviour 
{
	static TunePlayer instance = null;
	public const int NUM_NOTES = 3 ;
	public const int NUM_SOURCES = 6 ;
	
	AudioSource[] audioSource = new AudioSource[NUM_SOURCES];
	bool bNeedsLoad = true ;
	AudioClip hitNoise = null ;
	AudioClip missNoise = null ;

	public string _hitSoundName ;
	public string hitSoundName
	{ 
		get	{ return _hitSoundName ; }
		// Marks the clips for reloading on the next note.
		set { bNeedsLoad = true ; _hitSoundName = value ; }
	}

	public bool playOver = false ;
	
	public void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public static TunePlayer The()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("TunePlayer");
			instance = obj.AddComponent<TunePlayer>();
			
			for (int i = 0 ; i < NUM_SOURCES ; i ++)
			{
				instance.audioSource[i] = obj.AddComponent<AudioSource>();
			}
		}
		
		if (instance == null || instance.audioSource == null)
		{
			Debug.LogError("MusicPlayer creation failed");
			return null;
		}
		
		return instance;
	}
	
	bool LoadSounds()
	{
		string path = "Sounds/Bell" ;
		// A null name falls back to the Bell clip. Both clips must load or the note is skipped,
		// and the load is tried again on the next note.
		if (hitSoundName != null)
		{
			path = "Sounds/" + hitSoundName ;
		}

		hitNoise = Resources.Load(path) as AudioClip ;
		if (hitNoise == null)
		{
			Debug.LogError("Error loading music " + path) ;
			return false ;
		}

		path = "Sounds/Miss_Santa" ;
		missNoise = Resources.Load(path) as AudioClip ;
		if (missNoise == null)
		{
			Debug.LogError("Error loading music " + path) ;
			return false ;
		}

		return true ;
	}
	
	bool PlayNoteInternal(int idx, float vol, float pitchOffset)
	{
		if (game.SOUND_OFF)
			return false ;

		if (bNeedsLoad)
		{
			if (!LoadSounds()) return false ;
			bNeedsLoad = false ;
		}
		
		float note = game.ConvertNoteToPitch(idx) ;
		// pitchOffset counts in twelfths of the exponent: an offset of 12 adds 1, which doubles
		// the pitch set below.
		note+= pitchOffset/12.0f ;
		
		if (audioSource[0] == null)
		{
			Debug.LogError("Audio source does not exist") ;
			return false ;
		}
		
		AudioSource source = audioSource[0] ;
		// Without playOver every note restarts source 0. With it, the last idle source is used, or
		// source 0 again when all are busy.
		if (playOver)
		{
			for (int i = 0 ; i < NUM_SOURCES ; i ++)
			{
				if (!audioSource[i].isPlaying)
				{
					source = audioSource[i] ;
				}
			}
		}
		
		if (source.isPlaying)
			source.Stop() ;
		
		// An idx below -100 plays the miss clip instead of the hit clip.
		if (idx < -100.0f)
			source.clip = missNoise;
		else
			source.clip = hitNoise;
		source.loop = false ;
		source.pitch = (1.0f*Mathf.Pow(2.0f,note));
		source.volume = vol;
		source.Play();
		
		return true;
	}
	
	public static void PlayNote(int idx, float vol, float pitchOffset)
	{
		The().PlayNoteInternal(idx,vol,pitchOffset) ;
	}
}
