/*
 * Manages the game's audio through one lazily created object that holds a background source, a
 * voice source, a noise source and six effect channels. PlayBackground and ChangeVolume only set
 * target fields. CheckBackgroundFade, called each frame through UpdateSoundManager, then fades the
 * current track out, starts the requested one through ForcePlay, fades it in and ramps its volume.
 * BackgroundNames must be set before any track plays, because ForcePlay indexes it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	private const int NUM_SFX_CHANNELS = 6 ;
	static public SoundManager instance = null;
	
	///Track information
	string[] backgroundNames = null ;
	AudioSource playingBackground = null ;
	AudioSource playingVoice = null ;
	public AudioSource playingNoise = null ;
	AudioSource[] playingSfx = new AudioSource[NUM_SFX_CHANNELS] ;
	bool backGroundPlaying = false ;
	public int playingBackIdx = 0 ;
	int requestedBackIdx = 0 ;

	/// <summary>
	/// Negative values mean that no fade is running and that no volume change is pending.
	/// </summary>
	float currFadetime = -1.0f, totalFadeTime = -1.0f ;
	float requestedVolume = 0.6f ;
	float playingVolume = 0.6f ;
	float changeVolume = -1.0f, fadeSpeed = 0.2f ;

	AudioClip[] voiceParts = new AudioClip[NUM_PARTS] ;
	int[] numVoices = new int[NUM_PARTS] ;
	public const int PART_WELCOME = 0 ;
	public const int PART_SHOP = 1 ;
	public const int PART_INTRO = 2 ;
	public const int PART_JUMP_INTRO = 3 ;
	public const int NUM_PARTS = 4 ;
	float voiceCountdown = -1.0f, suddenVoiceCountdown = -1.0f ;
	int forceIdx = 0 ;

	AudioClip[] sfxs = new AudioClip[NUM_SFX] ;
	public const int SFX_SMALLCOLLECT = 0 ;
	public const int SFX_MEDCOLLECT = 1 ;
	public const int SFX_LARGECOLLECT = 2 ;
	public const int SFX_POSITIVE0 = 3 ;
	public const int SFX_POSITIVE1 = 4 ;
	public const int SFX_POSITIVE2 = 5 ;
	public const int SFX_PRESENTOPEN = 6 ;
	public const int NUM_SFX = 7 ;


	public SoundManager() 
	{
		playingBackIdx = 0 ;
		requestedBackIdx = 0;
		currFadetime = -1.0f ;
		totalFadeTime = -1.0f;
		playingVolume = 0.6f;
		requestedVolume = 0.6f ;
		changeVolume = -1.0f;
		fadeSpeed = 0.2f;
	}

	public string[] BackgroundNames
	{
		get { return backgroundNames; }
		set { backgroundNames = value; }
	}
	
	public AudioSource PlayingBackground
	{
		get { return playingBackground; }
	}

	public void LoadVoiceClips()
	{
		voiceParts[PART_WELCOME] = Resources.Load("Sounds/Welcome") as AudioClip ;
		voiceParts[PART_SHOP] = Resources.Load("Sounds/ShopVoice") as AudioClip ;
		voiceParts[PART_INTRO] = Resources.Load("Sounds/TrainingHelp") as AudioClip ;
		voiceParts[PART_JUMP_INTRO] = Resources.Load("Sounds/JumpHelp") as AudioClip ;
	}

	void LoadSoundEffects()
	{
		sfxs[SFX_SMALLCOLLECT] = Resources.Load("Sounds/SmallCollect") as AudioClip ;
		sfxs[SFX_MEDCOLLECT] = Resources.Load("Sounds/Collect") as AudioClip ;
		sfxs[SFX_LARGECOLLECT] = Resources.Load("Sounds/Collect") as AudioClip ;
		sfxs[SFX_POSITIVE0] = Resources.Load("Sounds/Effects/positive0") as AudioClip ;
		sfxs[SFX_POSITIVE1] = Resources.Load("Sounds/Effects/positive1") as AudioClip ;
		sfxs[SFX_POSITIVE2] = Resources.Load("Sounds/Effects/positive2") as AudioClip ;
		sfxs[SFX_PRESENTOPEN] = Resources.Load("Sounds/Effects/PresentOpening") as AudioClip ;
	}

	/// <summary>
	/// Takes the last idle channel found by the scan. When all six are busy, forceStart takes the
	/// channels in turn through forceIdx and gives up if the chosen one loops; without forceStart
	/// the effect is dropped. effect indexes the SFX_ constants, from 0 to NUM_SFX - 1.
	/// </summary>
	public void PlaySFX(int effect, float volume, bool forceStart = false)
	{
		if (game.SOUND_OFF)
			return ;

		AudioSource source = playingSfx[0] ;
		for (int i = 0 ; i < NUM_SFX_CHANNELS ; i ++)
		{
			if (!playingSfx[i].isPlaying)
			{
				source = playingSfx[i] ;
			}
		}

		if (source.isPlaying)
		{
			if (forceStart)
			{
				source = playingSfx[forceIdx++] ;
				if (forceIdx >= NUM_SFX_CHANNELS)
					forceIdx = 0 ;

				if (source.loop)
					return ;

				source.Stop() ;
			}
			else 
				return ;
		}

		source.clip = sfxs[effect] ;
		source.loop = false ;
		source.Play() ;
		source.volume = volume ;
	}

	/// <summary>
	/// Records only a target that differs from the current volume; CheckBackgroundFade then moves
	/// toward it by spd volume units per second.
	/// </summary>
	public void ChangeVolume(float vol, float spd)
	{
		fadeSpeed = spd ;
		if (playingVolume != vol)
			changeVolume = vol ;
	}

	public void PlayBackground(int idx, float fadetime, float vol, bool loop)
	{
		if (game.SOUND_OFF || game.MUSIC_OFF)
			return ;

		if (playingBackground.isPlaying)
		{
			if (idx == playingBackIdx)
			{ //already playing the song, just change overall volume
				// Drops a queued switch to another track.
				requestedBackIdx = idx ;
				if (playingVolume != vol || totalFadeTime > 0.0f)
					changeVolume = vol ;
				// Stops any fade still in progress, so the per-frame volume ramp takes over and
				// restores the volume.
				totalFadeTime = -1.0f;
			}
			else 
			{
				// A different track is requested, so the current one fades out over fadetime in
				// CheckBackgroundFade before the switch.
				totalFadeTime = fadetime ;
				currFadetime = fadetime ;
				requestedVolume = vol ;
				requestedBackIdx = idx ;
			}
		}
		else
		{
			ForcePlay(idx, fadetime, vol, loop) ;
		}
	}

	public void PlayIntro(int idx)
	{
	}

	/// <summary>
	/// Stops the current track, loads backgroundNames[idx] and starts it. With a positive fadetime
	/// the track starts silent and CheckBackgroundFade raises it to vol over that time. Returns
	/// false, with the indices unchanged, when the source or the clip is missing.
	/// </summary>
	bool ForcePlay(int idx, float fadetime, float vol, bool loop)
	{
		if (playingBackground == null)
		{
			Debug.LogError("Audio source does not exist") ;
			return false ;
		}

		if (playingBackground.isPlaying)
			playingBackground.Stop() ;

		string path = backgroundNames[idx] ;
		AudioClip clip = Resources.Load(path) as AudioClip ;
		if (clip == null)
		{
			Debug.LogError("Error loading music " + path) ;
			return false ;
		}

		playingBackground.clip = clip ;
		playingBackground.loop = loop ;
		playingBackground.Play();

		// Setting both indices equal ends any pending switch, so CheckBackgroundFade treats this
		// track as the current one.
		requestedBackIdx = idx ; playingBackIdx = idx ;
		playingVolume = vol ;
		totalFadeTime = fadetime ;
		currFadetime = fadetime ;
		if (fadetime > 0.0f)
		{
			playingBackground.volume = 0.0f ;
		}
		else
			playingBackground.volume = vol ;

		return true ;
	}

	public void PlayVoice(int part)
	{
		if (game.SOUND_OFF)
			return ;

		if (playingVoice.isPlaying)
			playingVoice.Stop() ;
		
		playingVoice.clip = voiceParts[part] ;
		playingVoice.loop = false ;
		playingVoice.volume = 2.0f ;
		playingVoice.Play() ;
	}

	public void CheckBackgroundFade(float elapsed)
	{
		if (game.SOUND_OFF)
			return ;

		// While fading out for a switch, the volume scales with the time left: 0.6 with 0.75 of a
		// 1.0 fade remaining gives 0.45.
		if (requestedBackIdx != playingBackIdx)
		{
			currFadetime -= elapsed ;
			if (currFadetime < 0.0f)
			{
				float time = 0.0f ;
				// The new track fades in over 2 seconds when it is index 1 and over 0.5 seconds
				// otherwise, at the volume that PlayBackground stored.
				if (requestedBackIdx == 1)
					time = 2.0f ;
				else 
					time = 0.5f ;

				ForcePlay(requestedBackIdx, time, requestedVolume, true) ;
			}
			else
				playingBackground.volume = playingVolume*currFadetime/totalFadeTime ;
		}
		else if (totalFadeTime > 0.0f)
		{ //playing correct song, but looking to change total volume
			// While fading in, the volume rises from 0 to playingVolume: 0.6 after 0.5 s of a 2.0
			// fade gives 0.15. When the fade ends, any pending volume change is dropped.
			currFadetime -= elapsed ;
			if (currFadetime < 0.0f)
			{
				playingBackground.volume = playingVolume ;
				changeVolume = -1.0f ; 
				totalFadeTime = -1.0f ;
			}
			else
				playingBackground.volume = playingVolume*(totalFadeTime - currFadetime)/totalFadeTime ;
		}
		else if (changeVolume >= 0.0f)
		{ //playing correct song, but looking to change single volume
			// Steps by fadeSpeed*elapsed toward the target and snaps to it once within a step.
			// From 0.6 toward 0.3 at speed 0.2 with 0.5 s frames, each step is 0.1, so the volume
			// passes 0.5 and 0.4 before settling on 0.3 and clearing the target.
			float diff = changeVolume-playingVolume ;
			float change = fadeSpeed*elapsed ;
			if (diff < change && diff > -change)
			{
				playingVolume = changeVolume ;
				changeVolume = -1.0f ;
			}
			else
			{
				if (diff < 0.0f)
					diff = -change ;
				else 
					diff = change ;

				playingVolume += diff ;
			}

			playingBackground.volume = playingVolume;
		}
	}

	public void ClearBackGround()
	{
		if (playingBackground.isPlaying)
			playingBackground.Stop() ;
	}

	
	public void ClearTimers()
	{
		voiceCountdown = -1.0f ;
		suddenVoiceCountdown = -1.0f ;
	}
	
	public void UpdateSoundManager(float elapsed)
	{
		CheckBackgroundFade(elapsed) ;
	}

	/// <summary>
	/// On the first call, builds the object with every source and loads all the clips; later calls
	/// return the same instance.
	/// </summary>
	static public SoundManager The()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("SoundManager");
			instance = obj.AddComponent<SoundManager>() ;
			
			instance.playingBackground = obj.AddComponent<AudioSource>() ;
			instance.playingVoice = obj.AddComponent<AudioSource>() ;
			instance.playingNoise = obj.AddComponent<AudioSource>() ;
			for (int i = 0 ; i < NUM_SFX_CHANNELS ; i ++)
			{
				instance.playingSfx[i] = obj.AddComponent<AudioSource>() ;
			}

			instance.LoadVoiceClips() ;
			instance.LoadSoundEffects() ;
		}
		
		if (instance == null || instance.playingBackground == null)
		{
			Debug.LogError("SoundManager creation failed") ;
			return null ;
		}
		
		return instance ;
	}

	/// <summary>
	/// Reads instance directly, so The() must have run before this is used.
	/// </summary>
	static public AudioSource PlayingNoise
	{
		get { return instance.playingNoise ; }
	}
};
