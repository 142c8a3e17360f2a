using System.Globalization;
using UnityEngine;

/// <summary>
/// A platform of the jump and climb games, in screen fractions with y upward, drawn as an image
/// placed against the moving camera.
/// </summary>
public class Platform
{
    public const int KIND_PLAIN = 0;
    public const int KIND_SPRING = 1;
    public const int KIND_ROCKET = 2;
    static readonly string[] IMAGES = { "Graphics/Platforms/Plain", "Graphics/Platforms/Spring", "Graphics/Platforms/Rocket" };

    public Vector2 position;
    public float width;
    public int kind = KIND_PLAIN;
    public UISpriteHelper sprite = new UISpriteHelper();
    int shownKind = -1;

    /// <summary>
    /// Places the image for this frame: sideways less game.PosOffset(), upward less
    /// game.PosYOffset(); the image changes with the kind.
    /// </summary>
    public void Draw()
    {
        if (shownKind != kind)
        {
            sprite.AddSpriteCustom(IMAGES[kind], -20f);
            shownKind = kind;
        }
        sprite.position = new Vector2(position.x - game.PosOffset(), 1f - (position.y - game.PosYOffset()));
        sprite.width = "" + (100f * width).ToString(CultureInfo.InvariantCulture) + "%sw";
        sprite.UpdateSprite(0f);
    }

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
