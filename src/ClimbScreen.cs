using UnityEngine;

/// <summary>
/// The climb game: the pet bounces up platforms drawn from its climb level, steered by tilt.
/// The camera follows the best height; platforms left below it are laid again above the top
/// one. Falling below the camera ends the date, with stars for the height reached.
/// </summary>
public class ClimbScreen : MiniGameScreen
{
    public const int NUM_PLATFORMS = 100;
    // Height units per screen height.
    public const float UNITS_PER_SCREEN = 10f;
    // Where the best height shows, up from the bottom of the screen: above a plain jump's height.
    public const float CAMERA_LEAD = 0.7f;
    // Where the pet starts; the score counts from here.
    public const float START_HEIGHT = 0.3f;

    public float heightLocked;
    public float bestHeight;
    public float topY;
    public float topX;
    public CharacterControl_Climb control;

    public ClimbScreen() : base(game.SCREEN_CLIMB)
    {
        platforms = new Platform[NUM_PLATFORMS];
    }

    public void NewGame(Character ch)
    {
        StartDate(ch);
        control = new CharacterControl_Climb(cha, this);
        control.Initialise();
        control.position = new Vector2(CharacterControl_Climb.X_POS, START_HEIGHT);

        topY = 0.1f;
        topX = 0.3f;
        heightLocked = -1f;
        bestHeight = START_HEIGHT;
        platforms[0] = new Platform();
        platforms[0].position = new Vector2(topX, topY);
        platforms[0].width = 0.4f;
        for (int i = 1; i < NUM_PLATFORMS; i++)
        {
            platforms[i] = new Platform();
            LayPlatform(platforms[i]);
        }
    }

    /// <summary>
    /// Lays p above the top platform, within a jump and near it sideways; springs and a few
    /// rockets among them.
    /// </summary>
    void LayPlatform(Platform p)
    {
        float dif = prog.GetDifficulty();
        topY += Mathf.Min(0.45f, prog.NextFloat(0.15f, 0.3f + 0.1f * dif));
        p.width = prog.NextFloat(0.2f, 0.4f) / (1f + dif);
        topX = Mathf.Max(0f, Mathf.Min(1f - p.width, topX + prog.NextFloat(-0.2f, 0.2f)));
        p.position = new Vector2(topX, topY);
        float kind = prog.NextFloat();
        p.kind = kind < 0.03f ? Platform.KIND_ROCKET : (kind < 0.15f ? Platform.KIND_SPRING : Platform.KIND_PLAIN);
    }

    public float PosOffset()
    {
        return control.position.x - CharacterControl_Climb.X_POS;
    }

    public float PosYOffset()
    {
        return bestHeight - CAMERA_LEAD;
    }

    Platform Standing()
    {
        return Platform.Under(platforms, control.position, control.platformExtraWidth, control.platformAdjust + CharacterControl_Climb.PLATFORM_BOUNDS);
    }

    public bool CheckSpring()
    {
        Platform p = Standing();
        return p != null && p.kind == Platform.KIND_SPRING;
    }

    public bool CheckRocketJump()
    {
        Platform p = Standing();
        return p != null && p.kind == Platform.KIND_ROCKET;
    }

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed) || over)
        {
            return true;
        }

        control.Update(elapsed);

        // The camera follows the best height at once, and the pet is placed against it again.
        if (control.position.y > bestHeight)
        {
            bestHeight = control.position.y;
            control.PausedUpdate();
        }

        foreach (Platform p in platforms)
        {
            if (p.position.y < PosYOffset() - 0.1f)
            {
                LayPlatform(p);
            }
            p.Draw();
        }

        float height = (bestHeight - START_HEIGHT) * UNITS_PER_SCREEN;
        SetScore("" + (int)height + " m");

        if (control.position.y < PosYOffset())
        {
            EndDate(game.CalcStarCountHeight(height, cha.charId));
        }
        return false;
    }
}
