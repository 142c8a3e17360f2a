/*
 * A room screen that, on activation, builds its interface from rootName, makes one home controller
 * per owned pet and selects one. Each Update drives the controllers, then either the open popup or
 * the command buttons and touches. A command press records destination and walks the selected pet;
 * when a controller reports arrival through CharacterMoveFinished, ProcessDestination fades out
 * with the command index as the option, which subclasses act on in OnFadedOut. While popup is set,
 * it gets all the input. RemoveControls takes down the popup, corner stats, controllers and root,
 * and serves both OnDeactivate and Cleanup.
 */
using System.Collections.Generic;
using Priralin;
using UnityEngine;

/// <summary>
/// A room the owned pets wander in (home, mall, games room). Command button i walks the
/// selected pet to commandPos[i], and ProcessDestination acts when it arrives; command 0 is
/// home (at home, the kitchen). A touch on a pet selects it, anywhere else walks the selected
/// pet there.
/// </summary>
public class FixedScreen : GameScreen
{
    public int numCommands;
    public UIControl_Button[] commands;
    public Vector2[] commandPos;
    public UIControl_Container root;

    public List<CharacterControl_Home> charControllers = new List<CharacterControl_Home>();
    /// <summary>
    /// Index into charControllers, -1 when no pet is selected; forceChar is the charId to preselect
    /// on the next activation, otherwise the first pet is selected.
    /// </summary>
    public int selectedChar = -1;
    public int forceChar = -1;
    /// <summary>
    /// The command the selected pet is walking to; -1 for a plain walk or none.
    /// </summary>
    public int destination = -1;
    /// <summary>
    /// While positive, buttons and touches are skipped; HomeScreen sets it to 0.1 when it opens the
    /// kitchen.
    /// </summary>
    public float pressTimer = 0f;

    public CornerStats cornerStats;
    public HomeStorePopup popup;
    /// <summary>
    /// Starts true, so a touch already held when the screen opens is not taken as new.
    /// </summary>
    bool wasDown = true;

    public FixedScreen(int numCmds)
    {
        numCommands = numCmds;
        commands = new UIControl_Button[numCommands];
        commandPos = new Vector2[numCommands];
        // Spread along the floor; y is a fraction of the screen width (see StartMoveSW).
        for (int i = 0; i < numCommands; i++)
        {
            // With three commands, x is 0.2, 0.5 and 0.8.
            commandPos[i] = new Vector2(0.2f + 0.6f * i / (numCommands - 1), 0.5f);
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();

        root = UISystem.CreateControl<UIControl_Container>(rootName);
        root.MakeInfoUnique();
        game.The.ui.Add<UIControl_Container>(root, true);
        for (int i = 0; i < numCommands; i++)
        {
            commands[i] = root.FindControl<UIControl_Button>("command" + i, true);
        }

        int select = 0;
        for (Character ch = Characters.The().ownedHead; ch != null; ch = ch.nextCharacter)
        {
            if (ch.charId == forceChar)
            {
                // The index this pet's controller is about to get, since it is added to the list
                // below.
                select = charControllers.Count;
            }
            // A jump or climb date leaves the pet at its own size.
            ch.SetSizeFromWidth(0.14f);
            CharacterControl_Home ctrl = new CharacterControl_Home(ch, this);
            ctrl.Initialise();
            charControllers.Add(ctrl);
        }
        // -1 when no pet is owned, which leaves no corner stats.
        SelectChar(charControllers.Count > 0 ? select : -1);

        destination = -1;
        wasDown = true;
        game.CheckPlayingMusic(game.MUSIC_VOLUME);
    }

    public virtual void SelectChar(int idx)
    {
        selectedChar = idx;
        // The old corner stats are removed first, so only one set ever shows.
        if (cornerStats != null)
        {
            cornerStats.RemoveControls();
            cornerStats = null;
        }
        if (idx >= 0)
        {
            cornerStats = new CornerStats(charControllers[idx].theChar);
            cornerStats.AddControls();
        }
    }

    // Releases all the screen shows, so a later call finds nothing left.
    public override void OnDeactivate()
    {
        RemoveControls();
    }

    public override void RemoveControls()
    {
        // Nulling root afterwards makes a second call skip the removal.
        RemoveCharPopup();
        SelectChar(-1);
        foreach (CharacterControl_Home ctrl in charControllers)
        {
            ctrl.Cleanup();
        }
        charControllers.Clear();
        if (root != null)
        {
            game.The.ui.Remove(root);
            root = null;
        }
    }

    public override void Cleanup()
    {
        RemoveControls();
    }

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed))
        {
            return true;
        }

        // Iterates a copy, so the list can change during a controller's update without breaking
        // the loop.
        foreach (CharacterControl_Home ctrl in charControllers.ToArray())
        {
            ctrl.Update(elapsed);
        }

        // Pets keep moving while a popup is open, but only the popup takes input.
        if (popup != null)
        {
            popup.Update(elapsed);
            return false;
        }

        bool down = game.GetMouseOrTouchDown();
        // True only on the frame the press begins.
        bool newTouch = down && !wasDown;
        wasDown = down;

        // wasDown is already updated, so a touch begun during the wait is not treated as new
        // afterwards.
        if (pressTimer > 0)
        {
            pressTimer -= elapsed;
            return false;
        }

        for (int i = 0; i < numCommands; i++)
        {
            // A command press does nothing while no pet is selected.
            if (commands[i] != null && commands[i].IsPressedOnce() && selectedChar >= 0)
            {
                destination = i;
                charControllers[selectedChar].StartMoveSW(commandPos[i]);
                return false;
            }
        }

        if (newTouch)
        {
            Vector2 pos = game.GetMouseOrTouchPosition();
            // Pixels become fractions of the screen: (512, 384) gives (0.5, 0.5).
            pos = new Vector2(pos.x / Screen.width, pos.y / Screen.height);
            // Hitting a pet wins over walking; the first hit in list order is selected.
            for (int i = 0; i < charControllers.Count; i++)
            {
                if (charControllers[i].theChar.PointHits(pos))
                {
                    SelectChar(i);
                    return false;
                }
            }
            if (selectedChar >= 0)
            {
                // A plain walk clears destination, so its arrival triggers nothing.
                destination = -1;
                charControllers[selectedChar].StartMove(pos);
            }
        }
        return false;
    }

    public void CharacterMoveFinished(CharacterControl_Home ctrl)
    {
        ProcessDestination(ctrl);
    }

    /// <summary>
    /// The selected pet has reached a command: fade out to it.
    /// </summary>
    public virtual void ProcessDestination(CharacterControl_Home ctrl)
    {
        // Ignores walks with no command and arrivals of pets other than the selected one.
        if (destination < 0 || ctrl != charControllers[selectedChar])
        {
            return;
        }

        // The option is the command index, which the subclass's OnFadedOut turns into a screen
        // change.
        FadeOut(1f, destination);
        destination = -1;
    }

    public override void StatsChanged()
    {
        if (cornerStats != null)
        {
            cornerStats.UpdateInfo();
        }
    }

    public override void ForceMove(Vector2 pos)
    {
        if (selectedChar >= 0)
        {
            charControllers[selectedChar].StartMoveForce(pos);
        }
    }

    public void AddPetStorePopup(int area)
    {
        popup = new PetStore(this, area);
    }

    public void AddAccessoryStorePopup(int area)
    {
        // Needs a selected pet.
        popup = new AccessoryStore(charControllers[selectedChar].theChar, this, area);
    }

    public override void AddMoneyStorePopup(int area, bool fromStore)
    {
        popup = new MoneyStore(this, area);
    }

    public override void RemoveCharPopup()
    {
        if (popup != null)
        {
            popup.Cleanup();
            popup = null;
        }
    }
}
