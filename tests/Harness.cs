using System.Collections.Generic;
using Priralin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the start's own Boot and Frame.
/// </summary>
public static class Harness
{
    public static GameObject host { get { return Program.host; } }

    // Starts the game on the given prefs (wiped when null) and plays frames until it is home.
    public static void Start(Dictionary<string, int> prefs = null, int pets = 0)
    {
        PlayerPrefs.DeleteAll();
        foreach (KeyValuePair<string, int> p in prefs ?? new Dictionary<string, int> { { "Prefs_Version", game.PREFS_VERSION } })
            PlayerPrefs.SetInt(p.Key, p.Value);
        Input.mouseButtons[0] = false;
        Input.acceleration = new Vector3(0, 0, 0);
        Program.Boot();
        for (int i = 0; i < pets; i++)
            game.CreateNewCharacter(i, "Pet" + i);
        Characters.The().RefreshCharacters();
        Frames(40);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Program.Frame();
    }

    // Frames until the current screen is of type T (at most max).
    public static void FramesUntil<T>(int max = 600) where T : GameScreen
    {
        for (int i = 0; i < max && !(game.CurrentScreen is T); i++)
            Frames(1);
        Assert.IsType<T>(game.CurrentScreen);
    }

    // A tap at x, y in screen fractions from the top-left.
    public static void Touch(float x, float y)
    {
        Input.mousePosition = new Vector3(x * Screen.width, (1f - y) * Screen.height, 0);
        Input.mouseButtons[0] = true;
        Frames(1);
        Input.mouseButtons[0] = false;
        Frames(1);
    }

    public static T Find<T>(string id) where T : UIControl0
    {
        return game.The.ui.FindControl<T>(id, true);
    }

    public static void Tap(string id, int frames = 2)
    {
        UIControl_Button b = Find<UIControl_Button>(id);
        if (b == null)
            b = Find<UIControl_Container>(id).FindControl<UIControl_Button>(true);
        b.Press();
        Frames(frames);
    }
}
