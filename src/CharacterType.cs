/*
 * Holds one character type's menu configuration and its single hit sound, which is played on a
 * shared audio source.
 */
using System;
using UnityEngine;
using LitJson;

public class CharacterType
{
    public int typeId = -1;
    private String name = String.Empty;
	
    public MenuOption options;
    public bool moving;
    public float changeTimer;

    public CharacterType(int id, MenuOption opt)
    {
        options = opt;
        typeId = id;
        name = opt.names[0];

        LoadSounds();
    }

    AudioClip noise;
    /// <summary>
    /// Uses the configured hitSound under Sounds/, or falls back to Sounds/Bell. It logs and
    /// returns false when the clip can't be loaded.
    /// </summary>
    public bool LoadSounds()
    {
        String musicName = "Sounds/Bell";
        if(options.songConfig != null)
        {
            musicName = "Sounds/" + options.songConfig.hitSound;
        }
        noise = Resources.Load(musicName) as AudioClip;

        if(noise == null)
        {
            Debug.LogError("Error loading music "+musicName);
            return false;
        }
        return true;
    }
    
    public void PlayNoiseRandomPitch(float vol)
    {
        // Picks one of 13 steps from −6 to 6 (the int Range excludes 7), each a twelfth of an
        // octave. PlayNoise turns −6 into a pitch of 2^−0.5 ≈ 0.71 and 6 into ≈ 1.41.
        float pitch = 1.0f/12.0f * UnityEngine.Random.Range(-6, 7);
        PlayNoise(vol, pitch);
    }
    
    public void PlayNoise(float vol, float pitch = 0.0f)
    {
        if(game.SOUND_OFF)
            return;

        // All noises share one source, so a new noise stops whatever that source is playing.
        AudioSource source = SoundManager.PlayingNoise;
        
        if(source.isPlaying)
            source.Stop();
        
        source.clip = noise;
        source.loop = false;
        source.pitch = 1.0f * Mathf.Pow(2f, pitch);
        source.volume = vol;
        source.Play(); 
    }

    public void Update(float elapsed)
    {
        
    }
}
