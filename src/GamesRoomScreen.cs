/*
 * Shows a row of stars under each game's command for the selected pet and, when a fade out ends,
 * starts the chosen game with that pet or goes home. Game g sits under command g+1 and uses the
 * pet's levelProg[g].
 */
using UnityEngine;

/// <summary>
/// Games room: command 0 goes home, commands 1 to 4 start the games SCREEN_SING to
/// SCREEN_CLIMB with the selected pet, whose stars show for each game.
/// </summary>
public class GamesRoomScreen : FixedScreen
{
    /// <summary>
    /// One row slot for each game index from 0 to SCREEN_CLIMB.
    /// </summary>
    public UISpriteHelper[][] stars = new UISpriteHelper[game.SCREEN_CLIMB + 1][];

    /// <summary>
    /// One command per game plus command 0 for home.
    /// </summary>
    public GamesRoomScreen() : base(game.SCREEN_CLIMB + 2)
    {
        rootName = "gamesRoot";
    }

    public override void SelectChar(int idx)
    {
        base.SelectChar(idx);

        // Every row is removed before new ones are made; with idx -1 all rows stay null.
        for (int g = 0; g < stars.Length; g++)
        {
            if (stars[g] != null)
            {
                foreach (UISpriteHelper star in stars[g])
                {
                    star.RemoveSprite();
                }
                stars[g] = null;
            }
            if (idx >= 0)
            {
                Character ch = charControllers[idx].theChar;
                stars[g] = game.CreateNewStars(ch.charId, ch.levelProg[g].LevelComplete, g);
                for (int i = 0; i < stars[g].Length; i++)
                {
                    // Stars are 0.04 apart, starting 0.05 left of the command: under x 0.5 they
                    // sit at 0.45, 0.49, 0.53.
                    stars[g][i].position = new Vector2(commandPos[g + 1].x - 0.05f + 0.04f * i, 0.1f);
                    stars[g][i].UpdateSprite(0f);
                }
            }
        }
    }

    public override bool OnFadedOut(int option)
    {
        if (base.OnFadedOut(option))
        {
            return true;
        }

        Character cha = selectedChar >= 0 ? charControllers[selectedChar].theChar : null;
        if (cha == null)
        {
            // With no pet selected, the fade always leads home.
            option = 0;
        }
        // Shifts the command to a game index; option 0 gives -1, which reaches the default and
        // goes home.
        switch (option - 1)
        {
        case game.SCREEN_SING:
            game.StartMusicGame(cha);
            break;
        case game.SCREEN_JUMP:
            game.StartJumpGame(cha);
            break;
        case game.SCREEN_SIMON:
            game.StartSimonGame(cha);
            break;
        case game.SCREEN_CLIMB:
            game.StartClimbGame(cha);
            break;
        default:
            game.GoToHome();
            break;
        }
        return false;
    }
}
