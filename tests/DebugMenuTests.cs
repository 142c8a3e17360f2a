/*
 * Drives the hidden debug menu with pixel taps: a top-left, top-right, top-left corner sequence
 * unlocks and opens it, its buttons change prefs and settings, and a tap anywhere else resets the
 * unlock stage. The profiler test checks that per-frame section labels are drawn only while
 * profiling is on.
 */
using UnityEngine;
using Xunit;

public class DebugMenuTests
{
    // A tap at GUI pixel x, y (origin top-left).
    static void Tap(float x, float y)
    {
        // Divides GUI pixels into the screen fractions Harness.Touch takes; Touch then flips y, so
        // 10, 10 lands in the top-left corner.
        Harness.Touch(x / Screen.width, y / Screen.height);
    }

    [Fact]
    public void CornerTapsOpenTheMenuAndItsOptionsAct()
    {
        Harness.Start();
        Tap(10, 10);
        Tap(1014, 10);
        // Two correct corner taps leave the stage at 2 in prefs, and the third tap, back at
        // top-left, opens the menu.
        Assert.Equal(2, PlayerPrefs.GetInt("FGCDebug_MenuActivationStage"));
        Tap(10, 10);
        Assert.Contains("button Get Coins", GUI.drawn);
        Assert.Contains("button Music ON", GUI.drawn);

        Tap(50, 220);
        Assert.Equal(70, PlayerPrefs.GetInt("Total_Love"));
        Tap(50, 300);
        Assert.True(game.MUSIC_OFF);
        Assert.Contains("button Music OFF", GUI.drawn);

        Tap(50, 20);
        Harness.Frames(1);
        Assert.Empty(GUI.drawn);
    }

    [Fact]
    public void ATapOutsideTheCornerStartsTheUnlockOver()
    {
        Harness.Start();
        Tap(10, 10);
        Tap(500, 400);
        Assert.Equal(0, PlayerPrefs.GetInt("FGCDebug_MenuActivationStage"));
    }

    [Fact]
    public void ProfilerShowsEachFramesSectionsWhenEnabled()
    {
        Harness.Start();
        Priralin.Profiler.enabled = true;
        Harness.Frames(1);
        Assert.Contains(GUI.drawn, d => d.StartsWith("label Update/SoundManager "));
        Priralin.Profiler.enabled = false;
        Harness.Frames(1);
        Assert.DoesNotContain(GUI.drawn, d => d.StartsWith("label Update/SoundManager "));
    }
}
