/// <summary>
/// The remote tuning values, read by LitJson from AppEngineProject/content/data.
/// </summary>
public class ConfigData
{
    /// <summary>
    /// LitJson fills these public fields from the data keys of the same names.
    /// </summary>
    public int startCharm;
    public int startLove;
    public int marbleExchange;
    public int iapLoveMult;
    public int levelXPBase;
    public int maxChancePigs;
    public int minPresentCharm;
    public int maxPresentCharm;
    public int minPresentPigs;
    public int maxPresentPigs;
    public int returnAdsApple;
    public int returnAdsGoogle;
    public int homeAdsOffsetApple;
    public int homeAdsOffsetGoogle;

    /// <summary>
    /// Values that may carry fractions are declared double.
    /// </summary>
    public double levelXPIncrease;
    public double accChance;
    public double accChanceMore2;
    public double pigChance;
    public double pigChanceMore3;
    public double pigChanceMore5;
    public double levelEffect;
    public double gearEffect;
}
