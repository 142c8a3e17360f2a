using System;
using UnityEngine;

public class SongConfig
{
    public string hitSound;
}

/// <summary>
/// One pet type from Config/TypesConfig. Costs above 0 are in Charm, below 0 in Love.
/// </summary>
public class MenuOption
{
    public int characterIndex;
    public string[] names;
    public string type;
    public string iconPath;
    public int rarity;
    public string description;
    public SongConfig songConfig;
    public int[] costs;

    // Counted by Characters.RefreshCharacters.
    static int Owned(int typeIdx)
    {
        return PlayerPrefs.GetInt("NumTypeOwned_" + typeIdx, 0);
    }

    /// <summary>
    /// Each pet of the type already owned moves to the next cost; the last one stays.
    /// </summary>
    public int GetCurrentCost(int typeIdx)
    {
        return costs[Math.Min(Owned(typeIdx), costs.Length - 1)];
    }

    public string GetNextName(int typeIdx)
    {
        return names[Owned(typeIdx) % names.Length];
    }
}
