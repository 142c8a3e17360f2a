using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The music game: notes drawn from the pet's music level fall down the fretboard to the hit
/// line. A new tap while a note is at the line plays it with the pet's hit sound; a note gone
/// past or a tap on nothing is a miss, and the third miss ends the date. The score is the time
/// survived, in hundredths of a second.
/// </summary>
public class SingScreen : MiniGameScreen
{
    public const int MAX_MISSES = 3;
    // The hit line, and the window around it, as fractions of the fretboard height.
    public const float HIT_LINE = 0.85f;
    public const float HIT_WINDOW = 0.08f;

    public class Note
    {
        public int pitch;
        public float y;
        public UISpriteHelper sprite = new UISpriteHelper();
    }

    public List<Note> notes = new List<Note>();
    public float time;
    public float noteTimer;
    public int misses;
    public int score;
    bool wasDown;

    public SingScreen() : base(game.SCREEN_SING)
    {
    }

    public override void OnDeactivate()
    {
        foreach (Note n in notes)
        {
            n.sprite.RemoveSprite();
        }
        notes.Clear();
        base.OnDeactivate();
    }

    public void NewGame(Character ch)
    {
        StartDate(ch);
        SoundManager.The().PlayBackground(2, 0.5f, game.MUSIC_VOLUME, true);
        TunePlayer.The().hitSoundName = cha.options.songConfig.hitSound;

        cha.position = new Vector2(0.05f, 0.5f);
        cha.StartRendering(false);

        time = 0;
        score = 0;
        misses = 0;
        noteTimer = 1f;
        wasDown = true;
    }

    // Seconds a note takes from the top to the hit line.
    float TravelTime()
    {
        return 2.5f / (1f + prog.GetDifficulty());
    }

    void Miss()
    {
        misses++;
        Debug.Log("Miss " + misses);
        TunePlayer.PlayNote(-101, game.MUSIC_VOLUME, 0);
        if (misses >= MAX_MISSES)
        {
            EndDate(game.CalcStarCountTime(time, cha.charId));
        }
    }

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed) || over)
        {
            return true;
        }

        cha.Update(elapsed);
        time += elapsed;
        score = (int)(time * 100f);
        SetScore(game.ScoreToString(score));

        noteTimer -= elapsed;
        if (noteTimer <= 0)
        {
            Note n = new Note();
            n.pitch = prog.NextInt(0, 10);
            n.sprite.AddSprite("note", "main", -50f);
            notes.Add(n);
            noteTimer = prog.NextFloat(0.6f, 1.4f) / (1f + prog.GetDifficulty());
        }

        float height = game.GetFretboardHeight();
        Note atLine = null;
        foreach (Note n in notes.ToArray())
        {
            n.y += elapsed * HIT_LINE * height / TravelTime();
            n.sprite.position = new Vector2((game.GetFretboardInnerStartX() + game.GetFretboardInnerWidth() * n.pitch / 10f) / Screen.width, (game.GetFretboardStartY() + n.y) / Screen.height);
            n.sprite.UpdateSprite(elapsed);
            if (n.y > (HIT_LINE + HIT_WINDOW) * height)
            {
                n.sprite.RemoveSprite();
                notes.Remove(n);
                Miss();
                if (over)
                {
                    return false;
                }
            }
            else if (atLine == null && n.y > (HIT_LINE - HIT_WINDOW) * height)
            {
                atLine = n;
            }
        }

        bool down = game.GetMouseOrTouchDown();
        if (down && !wasDown)
        {
            if (atLine != null)
            {
                Debug.Log("Hit note " + atLine.pitch);
                TunePlayer.PlayNote(atLine.pitch, game.MUSIC_VOLUME, 0);
                atLine.sprite.RemoveSprite();
                notes.Remove(atLine);
            }
            else
            {
                Miss();
            }
        }
        wasDown = down;
        return false;
    }
}
