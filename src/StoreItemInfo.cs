/// <summary>
/// One row of Config/StoreConfig. areas packs the stat areas as decimal digits (see
/// Accessory.GetUpgradeGames).
/// </summary>
public class StoreItemInfo
{
    public string type;
    public string name;
    public int id;
    public int cost;
    public int level;
    public int areas;
    public string[] tints;
    public int tintChoice;
}
