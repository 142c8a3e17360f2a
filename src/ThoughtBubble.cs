/*
 * Builds a thoughtBubble container holding the text, moves it with the pet on each Update and,
 * once SHOW_TIME seconds have run down, calls theChar.RemoveThought. StopRendering detaches the
 * container and nulls root; Update then only counts down.
 */
using System.Globalization;
using Priralin;
using UnityEngine;

/// <summary>
/// A thought shown over a pet for a few seconds.
/// </summary>
public class ThoughtBubble
{
    public const float SHOW_TIME = 3.0f;

    public Character theChar;
    public UIControl_Container root;
    public float timer = SHOW_TIME;

    public ThoughtBubble(Character ch, string text)
    {
        theChar = ch;
        root = UISystem.CreateControl<UIControl_Container>("thoughtBubble");
        root.MakeInfoUnique();
        root.FindControl<UIControl_Label>("thoughtText", true).text = text;
        game.The.ui.Add<UIControl_Container>(root, true);
        Debug.Log(ch.name + " thinks: " + text);
    }

    public void Update(float elapsed)
    {
        if (root != null)
        {
            // Placed at the pet's x and at its y less heightPerc: a pet at (0.5, 0.8) with
            // heightPerc 0.3 gives "50%sw,50%sh".
            root.info.offset = "" + (100f * theChar.position.x).ToString(CultureInfo.InvariantCulture) + "%sw," + (100f * (theChar.position.y - theChar.heightPerc)).ToString(CultureInfo.InvariantCulture) + "%sh";
        }

        timer -= elapsed;
        if (timer <= 0)
        {
            theChar.RemoveThought();
        }
    }

    public void StopRendering()
    {
        if (root != null)
        {
            game.The.ui.Remove(root);
            root = null;
        }
    }
}
