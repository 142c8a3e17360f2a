using UnityEngine;
using Priralin;

/// <summary>
/// Stuff shop: hats, glasses and boards bought onto the pet that walked in.
/// </summary>
public class AccessoryStore : HomeStorePopup
{
    public AccessoryStore(Character ch, GameScreen sc, int are = 0) : this(ch, sc, are, "Hats", "Glasses", "Board")
    {
    }

    // A shop with these tabs for the pet that walked in.
    public AccessoryStore(Character ch, GameScreen sc, int are, params string[] names) : base(ch, sc, are)
    {
        areaNames = names;

        AddControls();

        StartSlideIn();
    }

    // Also after a buy, which may move a piece into the wardrobe.
    public override void AddStoreButtons()
    {
        base.AddStoreButtons();
        homeText[0].text = HomeLine();
    }

    public virtual string HomeLine()
    {
        return "Wardrobe " + Characters.The().WardrobeContents() + "/" + Wardrobe.capacity;
    }

    public override bool CheckPressedAffordable(int idx)
    {
        int balance = game.Charm;
        int mod = storeInfos[idx].cost;

        if (mod < 0) {
            balance = game.Love;
            mod = -mod;
        }

        return (mod <= balance);
    }

    public override bool PressedIdx(int idx)
    {
        if (state != STATE_IN) { return false; }

        StoreItemInfo info = storeInfos[idx];

        if (CheckPressedAffordable(idx)) {

            if (info.cost < 0) {
                game.Love += info.cost;
            }
            else {
                game.Charm -= info.cost;
            }

            Bought(info);
            SoundManager.The().PlaySFX(SoundManager.SFX_POSITIVE0, 1f, true);
        }

        return true;
    }

    // The paid item goes to the pet.
    public virtual void Bought(StoreItemInfo info)
    {
        Characters.The().PurchaseAccessory(info.name, info.areas, area, info.id, info.level, info.tints[info.tintChoice], theChar);
        Debug.Log(theChar.name + " wears " + info.name + ": gear " + theChar.gearStrength + "/" + theChar.gearIntelligence + "/" + theChar.gearAgility + "/" + theChar.gearConfidence);
    }
}
