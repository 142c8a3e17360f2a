using Priralin;
using UnityEngine;

/// <summary>
/// Base of the four minigames: the pet on the date, its level progress for this game, and the
/// HUD with its scoreText label.
/// </summary>
public class MiniGameScreen : GameScreen
{
    public bool bAgain;
    public int rarity;

    public int gameIdx;
    public string hudName = "gameHUD";
    public Character cha;
    public LevelProgress prog;
    public bool over = true;
    public UIControl_Container root;
    // The jump and climb games' platforms, drawn while the screen is up.
    public Platform[] platforms = new Platform[0];

    public MiniGameScreen(int idx)
    {
        gameIdx = idx;
    }

    public override void OnActivate()
    {
        root = UISystem.CreateControl<UIControl_Container>(hudName);
        game.The.ui.Add<UIControl_Container>(root, true);
    }

    public override void OnDeactivate()
    {
        cha.StopRendering();
        game.The.ui.Remove(root);
        foreach (Platform p in platforms)
        {
            p.sprite.RemoveSprite();
        }
    }

    /// <summary>
    /// Starts the pet's first level of this game not yet completed.
    /// </summary>
    public void StartDate(Character ch)
    {
        cha = ch;
        prog = cha.levelProg[gameIdx];
        prog.StartLastLevel();
        over = false;
        Debug.Log(GetType().Name + " level " + prog.currentLevel);
    }

    public void EndDate(int stars)
    {
        over = true;
        DateOver(cha, gameIdx, stars);
    }

    public void SetScore(string text)
    {
        root.FindControl<UIControl_Label>("scoreText", true).text = text;
    }
}
