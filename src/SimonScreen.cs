/*
 * Runs the simon minigame on the shared date state: NewGame starts the date and the first round,
 * and each Update either plays the sequence or reads taps against it. While played is below the
 * sequence length, only the play timer runs and pads are not read; afterwards entered counts how
 * far the player has echoed. A full echo adds to the score and appends one pad, so the sequence
 * only grows until a wrong tap sends the score to game.CalcStarCountSimon through EndDate.
 */
using System.Collections.Generic;
using Priralin;
using UnityEngine;

/// <summary>
/// The simon game: each round adds a pad drawn from the pet's simon level to the sequence and
/// plays it; the player taps it back. A whole round scores 1; a wrong pad ends the date.
/// </summary>
public class SimonScreen : MiniGameScreen
{
    public const int NUM_PADS = 4;
    public static readonly int[] PAD_NOTES = { 0, 3, 5, 8 };

    public List<int> sequence = new List<int>();
    public int played;
    public int entered;
    public float playTimer;
    public int score;
    public UIControl_Button[] pads = new UIControl_Button[NUM_PADS];

    public SimonScreen() : base(game.SCREEN_SIMON)
    {
        hudName = "simonRoot";
    }

    public override void OnActivate()
    {
        base.OnActivate();
        for (int i = 0; i < NUM_PADS; i++)
        {
            pads[i] = root.FindControl<UIControl_Button>("pad" + i, true);
        }
    }

    public void NewGame(Character ch)
    {
        StartDate(ch);
        TunePlayer.The().hitSoundName = cha.options.songConfig.hitSound;
        cha.position = new Vector2(0.05f, 0.5f);
        cha.StartRendering(false);

        sequence.Clear();
        score = 0;
        SetScore("0");
        NextRound();
    }

    void NextRound()
    {
        sequence.Add(prog.NextInt(0, NUM_PADS));
        played = 0;
        entered = 0;
        // The round's first pad sounds one second after the round starts, and the rest follow
        // PlayGap apart.
        playTimer = 1f;
    }

    // Seconds between the pads played.
    float PlayGap()
    {
        // Shrinks as difficulty rises: 0.6 s at difficulty 0, 0.3 s at difficulty 1.
        return 0.6f / (1f + prog.GetDifficulty());
    }

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed) || over)
        {
            return true;
        }

        cha.Update(elapsed);

        if (played < sequence.Count)
        {
            playTimer -= elapsed;
            if (playTimer <= 0)
            {
                Debug.Log("Simon plays pad " + sequence[played]);
                TunePlayer.PlayNote(PAD_NOTES[sequence[played]], game.MUSIC_VOLUME, 0);
                played++;
                playTimer = PlayGap();
            }
            return false;
        }

        for (int i = 0; i < NUM_PADS; i++)
        {
            // Only the first pad tapped in a frame is handled; every branch below returns.
            if (!pads[i].IsPressedOnce())
            {
                continue;
            }
            if (i != sequence[entered])
            {
                TunePlayer.PlayNote(-101, game.MUSIC_VOLUME, 0);
                EndDate(game.CalcStarCountSimon(score, cha.charId));
                return false;
            }
            TunePlayer.PlayNote(PAD_NOTES[i], game.MUSIC_VOLUME, 0);
            entered++;
            if (entered == sequence.Count)
            {
                score++;
                SetScore("" + score);
                NextRound();
            }
            return false;
        }
        return false;
    }
}
