/*
 * Adds a statBars container to the game's UI root and writes the pet's energy, fed and fun values
 * into its energyBar, fedBar and funBar labels, coloured through game.GetGradientColour.
 * UpdateInfo does nothing until AddControls has run, and RemoveControls detaches the container and
 * clears statsRoot, so the two can alternate.
 */
using Priralin;
using UnityEngine;

/// <summary>
/// Energy, fed and fun bars of one pet: each label shows the percentage in its gradient colour.
/// </summary>
public class StatBars
{
    public Character theChar;
    public float overallScale = 1f;
    public UIControl_Container parent;
    public UIControl_Container statsRoot;

    public StatBars(Character ch)
    {
        theChar = ch;
        parent = game.The.ui;
    }

    public virtual void AddControls()
    {
        statsRoot = UISystem.CreateControl<UIControl_Container>("statBars");
        statsRoot.MakeInfoUnique();
        parent.Add<UIControl_Container>(statsRoot, true);
        UpdateInfo();
    }

    public virtual void UpdateInfo()
    {
        if (statsRoot == null)
        {
            return;
        }
        SetBar("energyBar", theChar.energy);
        SetBar("fedBar", theChar.fed);
        SetBar("funBar", theChar.fun);
    }

    void SetBar(string id, float value)
    {
        UIControl_Label bar = statsRoot.FindControl<UIControl_Label>(id, true);
        // Rounds to the nearest whole percent: 0.456 becomes 46%.
        bar.text = "" + (int)(value * 100f + 0.5f) + "%";
        bar.info.color = game.GetGradientColour(value);
    }

    public virtual void RemoveControls()
    {
        if (statsRoot != null)
        {
            parent.Remove(statsRoot);
            statsRoot = null;
        }
    }
}
