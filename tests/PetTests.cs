/*
 * Checks pet needs stored in PlayerPrefs: energy, fed and fun are each saved as a value plus the
 * minute it was set, and a read applies the minutes passed since then. Also covers eating, and the
 * week-long well-being ratios built from per-weekday day stamps.
 */
using System;
using UnityEngine;
using Xunit;

public class PetTests
{
    static Character Pet { get { return Characters.The().ownedHead; } }

    [Fact]
    public void BarsRefillAndDrainOverMinutes()
    {
        Harness.Start(null, 1);
        int now = game.GetMinutesFromTick();
        PlayerPrefs.SetFloat("Last_EnergyValue_0", 0.25f);
        PlayerPrefs.SetInt("Last_EnergySet_0", now - 120);
        PlayerPrefs.SetFloat("Last_FedValue_0", 1f);
        PlayerPrefs.SetInt("Last_FedSet_0", now - 600);
        PlayerPrefs.SetFloat("Last_FunValue_0", 0.5f);
        PlayerPrefs.SetInt("Last_FunSet_0", now - 900);

        // Energy 0.25 set 120 minutes ago reads 0.75, a refill of 0.25 an hour; fed 1 set 600
        // minutes ago reads 0.5, a drain of 0.05 an hour; fun 0.5 drains to the floor of 0 in 900
        // minutes.
        Assert.Equal(0.75f, Pet.energy, 2);
        Assert.Equal(0.5f, Pet.fed, 2);
        Assert.Equal(0f, Pet.fun);

        PlayerPrefs.SetInt("Last_EnergySet_0", now - 1200);
        // At 1200 minutes energy would pass 1, so it reads 1; fun set to 3 is likewise stored as
        // 1.
        Assert.Equal(1f, Pet.energy);
        Pet.fun = 3f;
        Assert.Equal(1f, PlayerPrefs.GetFloat("Last_FunValue_0"));
    }

    [Fact]
    public void EatingFoodFeedsAndAnythingElseRests()
    {
        Harness.Start(null, 1);
        Pet.energy = 0.1f;
        // Food fills fed to 1 and stamps today's FedDay without touching energy; any other item
        // type restores energy to 1, which the home bar shows as 100%.
        Pet.EatFood(new StoreItemInfo { type = "Food" });
        Assert.Equal(1f, Pet.fed, 2);
        Assert.Equal(0.1f, Pet.energy, 2);
        Assert.Equal(game.GetDaysFromTick(), PlayerPrefs.GetInt("FedDay_" + (int)DateTime.Now.DayOfWeek + "_0"));

        Pet.EatFood(new StoreItemInfo { type = "Toy" });
        Assert.Equal(1f, Pet.energy, 2);
        Assert.Equal("100%", Harness.Find<Priralin.UIControl_Label>("energyBar").text);
    }

    [Fact]
    public void WellBeingCountsPlayedAndFedDaysOfTheLastWeek()
    {
        Harness.Start(null, 1);
        int today = game.GetDaysFromTick();
        // Every weekday stamp is 10 days old, outside the week, except Sunday's (weekday 0) set to
        // yesterday, so well-loved is 1/7.
        for (int i = 0; i < 7; i++)
            PlayerPrefs.SetInt("PlayedDay_" + i + "_0", today - 10);
        PlayerPrefs.SetInt("PlayedDay_0_0", today - 1);

        Assert.Equal(1f / 7f, Pet.GetWellLoved(), 3);
        Assert.Equal(1f, Pet.GetWellFed(), 3);
        // With no FedDay stamps well-fed reads 1, and well-being is the mean (1/7 + 1) / 2 = 8/14;
        // a fed stamp exactly 7 days old drops well-fed to 6/7.
        Assert.Equal(8f / 14f, Pet.GetWellBeing(), 3);
        PlayerPrefs.SetInt("FedDay_3_0", today - 7);
        Assert.Equal(6f / 7f, Pet.GetWellFed(), 3);
    }
}
