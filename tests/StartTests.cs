/*
 * Checks that starting with version 2 prefs removes unknown keys, moves the version to 3, gives a
 * "_" user id, seeds 200 charm and 20 love, loads three shop items, plays music and shows the home
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartWipesOldPrefsKeepsOldCoinsAndEndsHome()
    {
        Harness.Start(new Dictionary<string, int> { { "Prefs_Version", 2 }, { "Total_Coins", 77 }, { "Junk", 1 } });

        Assert.False(PlayerPrefs.HasKey("Junk"));
        Assert.Equal(3, PlayerPrefs.GetInt("Prefs_Version"));
        Assert.StartsWith("_", PlayerPrefs.GetString("ABUser"));
        Assert.Equal(200, PlayerPrefs.GetInt("Total_Charm"));
        Assert.Equal(20, PlayerPrefs.GetInt("Total_Love"));
        Assert.Equal(3, InAppPurchaseManager.Get().GetAvailableItemCount());
        Assert.True(SoundManager.The().PlayingBackground.isPlaying);
        Assert.IsType<HomeScreen>(game.CurrentScreen);

        // Once the prefs are already at version 3, a restart keeps Total_Coins, and game.Charm
        // reads 77 instead of the seeded 200.
        Harness.Start(new Dictionary<string, int> { { "Prefs_Version", 3 }, { "Total_Coins", 77 } });

        Assert.Equal(77, game.Charm);
        Assert.IsType<HomeScreen>(game.CurrentScreen);
    }
}
