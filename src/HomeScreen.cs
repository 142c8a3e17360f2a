using UnityEngine;

/// <summary>
/// Home: command 0 walks to the kitchen, where food is bought for the pet, command 1 to the
/// mall, command 2 to the games room. While no pet is owned, the pet store opens whenever no
/// popup is.
/// </summary>
public class HomeScreen : FixedScreen
{
    public const int COMMAND_KITCHEN = 0;
    public const int COMMAND_MALL = 1;
    public const int COMMAND_GAMESROOM = 2;

    public HomeScreen() : base(3)
    {
        rootName = "homeRoot";
    }

    public override void OnActivate()
    {
        // A pet may have been named since the pets were read.
        Characters.The().RefreshCharacters();
        base.OnActivate();
    }

    public override bool Update(float elapsed)
    {
        if (popup == null && Characters.The().numberOwned == 0)
        {
            AddPetStorePopup(0);
        }
        return base.Update(elapsed);
    }

    public override void ProcessDestination(CharacterControl_Home ctrl)
    {
        if (destination == COMMAND_KITCHEN && ctrl == charControllers[selectedChar])
        {
            destination = -1;
            popup = new FoodStore(ctrl.theChar, this);
            pressTimer = 0.1f;
            return;
        }
        base.ProcessDestination(ctrl);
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
