/*
 * A fixed screen with three commands. ProcessDestination acts when the selected character arrives
 * at a destination: the shop commands open the pet or accessory popup, and any other command fades
 * out. OnFadedOut then goes home and frees unused assets.
 */
using System;
using UnityEngine;
using Priralin;

public class MallScreen : FixedScreen
{
    public const int COMMAND_HOME = 0;
    public const int COMMAND_STUFFSHOP = 1;
    public const int COMMAND_PETSHOP = 2;
  
    public const int NUM_COMMANDS = 3;

    public MallScreen() : base(NUM_COMMANDS)
    {
        rootName = "mallRoot";
    }
    
     #region FadeUpdate
    
    public override void ProcessDestination(CharacterControl_Home ctrl)
    {
        // Ignored when there is no destination, or when the arriving controller's character is not
        // the selected one.
        if (destination < 0 || ctrl.theChar.charId != (charControllers[selectedChar]).theChar.charId) {
            return;
        }
        
        switch(destination) {
        case COMMAND_PETSHOP:
            AddPetStorePopup(0);
            pressTimer = 0.1f;
            break;
            
        case COMMAND_STUFFSHOP:
            AddAccessoryStorePopup(0);
            pressTimer = 0.1f;
            break;
        
        default:
            FadeOut(1f, destination);
            break;
        }
        
        // Reset so that each destination is handled only once.
        destination = -1;
    }
    
    public override bool OnFadedOut(int option)
    {
        // When the base handles the fade, this screen just cleans up and returns true.
        if (base.OnFadedOut(option)) {
            Cleanup();
            return true;
        }
        
        if (selectedChar < 0) {
            option = COMMAND_HOME;
        }
        
        RemoveControls();
        
        // Both the home command and every other option lead home, and so does a fade with no
        // selected character.
        switch (option) {
        
        case COMMAND_HOME:
            game.GoToHome(true);
            break;
        
        default:
            game.GoToHome(true);
            break;
         
        }
        
        Cleanup();
        
        Resources.UnloadUnusedAssets();      //preferably this should only be done after loading a level
        // Runs after RemoveControls and Cleanup have let go of this screen's objects.
        GC.Collect();
        
        return false;
    }
    
    #endregion
  	
    public override bool Update(float elapsed)
    {
        return base.Update(elapsed);
    }
}
