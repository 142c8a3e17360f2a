/*
 * Keeps at most one UI control under the shared static uiRoot, which must be set before a sprite
 * is added. AddSprite and AddSpriteCustom both go through Show, which removes any earlier control
 * first; UpdateSprite copies the public fields into the control's info and does nothing while no
 * control is shown.
 */
using System.Globalization;
using Priralin;
using UnityEngine;

/// <summary>
/// One sprite under uiRoot, placed by its public fields: position is the top-left corner in
/// screen fractions, width and height are UI sizes such as "14%sh", color is "r,g,b,a".
/// </summary>
public class UISpriteHelper
{
    public static UIControl_DrawCall uiRoot;

    public Vector2 position = new Vector2(0, 0);
    public float rotation = 0f;
    public string width = "10%sh";
    public string height = "10%sh";
    public float zOffset = 0f;
    public string color = "255,255,255,255";

    UIControl0 control;

    public void AddSprite(string spriteId, string atlas, float z)
    {
        UIControl_Sprite sprite = new UIControl_Sprite();
        sprite.id = spriteId;
        sprite.info.spriteId = spriteId;
        Show(sprite, z);
    }

    public void AddSpriteCustom(string texturePath, float z)
    {
        UIControl_DrawCall dc = new UIControl_DrawCall();
        dc.id = texturePath;
        dc.info.customTexture = texturePath;
        Show(dc, z);
    }

    void Show(UIControl0 c, float z)
    {
        RemoveSprite();
        control = c;
        zOffset = z;
        uiRoot.Add(c);
        UpdateSprite(0f);
    }

    public void UpdateSprite(float elapsed)
    {
        if (control == null)
        {
            return;
        }
        // Position becomes percentages: (0.25, 0.5) gives "25%sw,50%sh"; the invariant culture
        // keeps a dot as the decimal mark.
        control.info.offset = "" + (100f * position.x).ToString(CultureInfo.InvariantCulture) + "%sw," + (100f * position.y).ToString(CultureInfo.InvariantCulture) + "%sh";
        control.info.rotation = rotation;
        control.info.size = width + "," + height;
        control.info.color = color;
    }

    public void RemoveSprite()
    {
        if (control != null)
        {
            uiRoot.Remove(control);
            control = null;
        }
    }

    /// <summary>
    /// Resets only position and rotation, and the control keeps its old placement until the next
    /// UpdateSprite.
    /// </summary>
    public void ResetSprite()
    {
        position = new Vector2(0, 0);
        rotation = 0f;
    }
}
