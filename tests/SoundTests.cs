/*
 * Checks SoundManager's background tracks, fades and effect limit, TunePlayer's note pitches and
 * MusicPlayer. Played swaps Console.Out for a StringWriter around an action, restores the old
 * writer even if the action throws, and keeps only the lines starting with "Audio: ". Fades
 * advance through UpdateSoundManager with explicit seconds, so the tests control time without
 * running frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests
{
    // What the audio sources played while act ran.
    static List<string> Played(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(old); }
        // Splits on '\n' only, so a line may keep a trailing '\r'; callers trim line ends before
        // comparing.
        return new List<string>(log.ToString().Split('\n')).FindAll(l => l.StartsWith("Audio: "));
    }

    static string Background { get { return SoundManager.The().PlayingBackground.clip.name; } }

    [Fact]
    public void BackgroundCycleSkipsTheCrowdsAndCheckKeepsMusicPlaying()
    {
        Harness.Start();
        SoundManager sm = SoundManager.The();
        HashSet<string> seen = new HashSet<string>();
        // Eight calls to PlayNextBackground reach exactly four music tracks and never a crowd
        // loop.
        for (int i = 0; i < 8; i++)
        {
            game.PlayNextBackground(0.8f);
            sm.UpdateSoundManager(1f);
            seen.Add(Background);
        }
        Assert.Equal(new HashSet<string> { "Music/Intro", "Music/ToughToCrack", "Music/JumpBackground1", "Music/TowardsTheLight" }, seen);

        string music = Background;
        // CheckPlayingMusic leaves music that is already playing alone.
        game.CheckPlayingMusic(0.8f);
        sm.UpdateSoundManager(1f);
        Assert.Equal(music, Background);

        // Index 7 plays Music/Whoopsie, and PlaySameBackground then returns to the music that
        // played before it.
        sm.PlayBackground(7, 0, 0.8f, false);
        sm.UpdateSoundManager(0.1f);
        Assert.Equal("Music/Whoopsie", Background);
        game.PlaySameBackground(0.8f);
        sm.UpdateSoundManager(1f);
        Assert.Equal(music, Background);

        // After index 2, CheckPlayingMusic ends on a track under Music/.
        sm.PlayBackground(2, 0, 0.8f, true);
        sm.UpdateSoundManager(0.1f);
        game.CheckPlayingMusic(0.8f);
        sm.UpdateSoundManager(1f);
        Assert.StartsWith("Music/", Background);
    }

    [Fact]
    public void VolumeFadesAtTheFadeSpeed()
    {
        Harness.Start();
        SoundManager sm = SoundManager.The();
        sm.PlayBackground(sm.playingBackIdx, 0.5f, 0.2f, true);
        // Half a second in, the volume has moved to 0.7 toward the 0.2 target, and ten more steps
        // leave it at exactly 0.2.
        sm.UpdateSoundManager(0.5f);
        Assert.Equal(0.7f, sm.PlayingBackground.volume, 3);
        for (int i = 0; i < 10; i++)
            sm.UpdateSoundManager(0.5f);
        Assert.Equal(0.2f, sm.PlayingBackground.volume, 3);
    }

    [Fact]
    public void PlayingTheCurrentTrackAgainKeepsItAndReachesItsVolume()
    {
        Harness.Start();
        SoundManager sm = SoundManager.The();
        int track = sm.playingBackIdx;
        sm.PlayBackground(track + 1, 0.5f, 0.8f, true);
        sm.UpdateSoundManager(0.6f);
        sm.UpdateSoundManager(0.1f);
        // Asking again for the track that is already fading in keeps it and still lets it reach
        // 0.8.
        sm.PlayBackground(track + 1, 0.5f, 0.8f, true);
        for (int i = 0; i < 20; i++)
            sm.UpdateSoundManager(0.5f);
        Assert.Equal(0.8f, sm.PlayingBackground.volume, 3);

        string music = Background;
        // Switching to the previous track and back before the fade finishes keeps the original
        // music, mid-fade between 0 and 0.8, and it then climbs back to 0.8.
        sm.PlayBackground(track, 0.5f, 0.8f, true);
        sm.UpdateSoundManager(0.1f);
        sm.PlayBackground(track + 1, 0.5f, 0.8f, true);
        sm.UpdateSoundManager(0.1f);
        Assert.InRange(sm.PlayingBackground.volume, 0f, 0.8f);
        for (int i = 0; i < 20; i++)
            sm.UpdateSoundManager(0.5f);
        Assert.Equal(music, Background);
        Assert.Equal(0.8f, sm.PlayingBackground.volume, 3);
    }

    [Fact]
    public void SixEffectsAtOnceThenOnlyForcedOnes()
    {
        Harness.Start();
        SoundManager sm = SoundManager.The();
        // Only six of seven simultaneous effects play; a forced effect still plays past the limit,
        // but with the Enable_SoundFx pref at 0 even a forced one is silent.
        Assert.Equal(6, Played(() => { for (int i = 0; i < 7; i++) sm.PlaySFX(SoundManager.SFX_POSITIVE0, 1f); }).Count);
        Assert.Single(Played(() => sm.PlaySFX(SoundManager.SFX_POSITIVE1, 1f, true)));

        PlayerPrefs.SetInt("Enable_SoundFx", 0);
        Time.time += 1f;
        Assert.Empty(Played(() => sm.PlaySFX(SoundManager.SFX_POSITIVE0, 1f, true)));
    }

    [Fact]
    public void TunePlayerPitchesNotesAndMisses()
    {
        Harness.Start();
        TunePlayer.The().hitSoundName = "Chime";
        List<string> played = Played(() =>
        {
            // Note 8 plays Chime at pitch 1.41 and note 4 with offset 12 at 2.00; note -101 is
            // taken as a miss and plays Miss_Santa at 0.56 instead of the hit sound.
            TunePlayer.PlayNote(8, 1f, 0);
            TunePlayer.PlayNote(4, 1f, 12);
            TunePlayer.PlayNote(-101, 1f, 0);
        });
        Assert.Equal(new[] { "Audio: Sounds/Chime pitch 1.41", "Audio: Sounds/Chime pitch 2.00", "Audio: Sounds/Miss_Santa pitch 0.56" }, played.ConvertAll(l => l.TrimEnd()));
    }

    [Fact]
    public void MusicPlayerPlaysATrack()
    {
        // Needs no Harness.Start; a looping play is marked by "(loop)" after a pitch of 1.00.
        List<string> played = Played(() => MusicPlayer.Play("Music/Intro", true));
        Assert.Equal("Audio: Music/Intro pitch 1.00 (loop)", played[0].TrimEnd());
    }
}
