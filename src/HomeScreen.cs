using UnityEngine;

/// <summary>
/// Home: command 1 walks to the mall, command 2 to the games room. With no pet the pet store
/// opens.
/// </summary>
public class HomeScreen : FixedScreen
{
    public const int COMMAND_MALL = 1;
    public const int COMMAND_GAMESROOM = 2;

    public HomeScreen() : base(3)
    {
        rootName = "homeRoot";
    }

    public override void OnActivate()
    {
        base.OnActivate();

        if (Characters.The().numberOwned == 0)
        {
            AddPetStorePopup(0);
        }
    }

    public override bool OnFadedOut(int option)
    {
        if (base.OnFadedOut(option))
        {
            return true;
        }

        int pet = selectedChar >= 0 ? charControllers[selectedChar].theChar.charId : -1;
        switch (option)
        {
        case COMMAND_MALL:
            game.GoToMall(pet);
            break;
        case COMMAND_GAMESROOM:
            game.GoToGamesRoom(pet);
            break;
        default:
            game.GoToHome();
            break;
        }
        return false;
    }
}
