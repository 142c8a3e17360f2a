public class Wardrobe
{
    // How many accessories the wardrobe holds.
    public static int capacity = 20;
}
