using UnityEngine;

/// <summary>
/// The jump game: the pet runs right along platforms drawn from its jump level; tapping jumps.
/// Platforms that leave the left edge are laid again past the rightmost one. Falling below the
/// screen ends the date, with stars for the distance run.
/// </summary>
public class JumpScreen : MiniGameScreen
{
    public const int NUM_PLATFORMS = 40;
    // Distance units per screen width.
    public const float UNITS_PER_SCREEN = 10f;

    public CharacterControl_Jump control;
    public float nextX;

    public JumpScreen() : base(game.SCREEN_JUMP)
    {
        platforms = new Platform[NUM_PLATFORMS];
    }

    public void NewGame(Character ch)
    {
        StartDate(ch);
        control = new CharacterControl_Jump(cha, this);
        control.Initialise();
        control.position = new Vector2(0f, 0.3f);

        // The first platform is long and low, under the start.
        platforms[0] = new Platform();
        platforms[0].position = new Vector2(-0.5f, 0.1f);
        platforms[0].width = 2f;
        nextX = 1.5f;
        for (int i = 1; i < NUM_PLATFORMS; i++)
        {
            platforms[i] = new Platform();
            LayPlatform(platforms[i]);
        }
    }

    /// <summary>
    /// Lays p after the rightmost platform: gaps grow and widths shrink with the difficulty.
    /// </summary>
    void LayPlatform(Platform p)
    {
        float dif = prog.GetDifficulty();
        nextX += Mathf.Min(0.45f, prog.NextFloat(0.1f, 0.3f + 0.1f * dif));
        p.position = new Vector2(nextX, prog.NextFloat(0.05f, 0.35f));
        p.width = prog.NextFloat(0.3f, 0.9f) / (1f + dif);
        p.kind = prog.NextFloat() < 0.15f ? Platform.KIND_SPRING : Platform.KIND_PLAIN;
        nextX += p.width;
    }

    public float PosOffset()
    {
        return control.position.x - CharacterControl_Jump.X_POS;
    }

    public bool CheckSpring()
    {
        Platform p = Platform.Under(platforms, control.position, control.platformExtraWidth, control.platformAdjust + CharacterControl_Jump.PLATFORM_BOUNDS);
        return p != null && p.kind == Platform.KIND_SPRING;
    }

    public int ExtraJumps()
    {
        return rarity;
    }

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed) || over)
        {
            return true;
        }

        control.Update(elapsed);

        foreach (Platform p in platforms)
        {
            if (p.position.x + p.width < PosOffset())
            {
                LayPlatform(p);
            }
            p.Draw();
        }

        float dist = control.position.x * UNITS_PER_SCREEN;
        SetScore("" + (int)dist + " m");

        if (control.position.y < 0)
        {
            EndDate(game.CalcStarCountDist(dist, cha.charId));
        }
        return false;
    }
}
