using UnityEngine;

/// <summary>
/// A platform of the jump and climb games, in screen fractions with y upward.
/// </summary>
public class Platform
{
    public const int KIND_PLAIN = 0;
    public const int KIND_SPRING = 1;
    public const int KIND_ROCKET = 2;

    public Vector2 position;
    public float width;
    public int kind = KIND_PLAIN;
    // Sideways speed in screen widths a second (the climb's platforms drift).
    public float drift;

    /// <summary>
    /// The platform a pet at pos stands on (standOffset above its top), or null.
    /// </summary>
    public static Platform Under(Platform[] platforms, Vector2 pos, float extraWidth, float standOffset)
    {
        foreach (Platform p in platforms)
        {
            if (p != null && pos.x > p.position.x - extraWidth && pos.x < p.position.x + p.width + extraWidth
                && Mathf.Abs(pos.y - (p.position.y + standOffset)) < 0.005f)
            {
                return p;
            }
        }
        return null;
    }
}
