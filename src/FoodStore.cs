/// <summary>
/// Kitchen: food for the pet that walked in, paid as in the stuff shop.
/// </summary>
public class FoodStore : AccessoryStore
{
    public FoodStore(Character ch, GameScreen sc) : base(ch, sc, 0, "Food", " ", " ")
    {
    }

    public override string HomeLine()
    {
        return "Kitchen";
    }

    public override void Bought(StoreItemInfo info)
    {
        theChar.EatFood(info);
    }
}
