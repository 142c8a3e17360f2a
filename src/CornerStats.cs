/*
 * Places the character's stat bars inside a corner container added to the game UI, and fills the
 * name and love-level labels.
 */
using System.Globalization;
using UnityEngine;
using Priralin;

public class CornerStats : StatBars
{
    public UIControl_Container cornerRoot;
    public float edgeHeight;
    
    public CornerStats(Character ch)
        : base(ch)
    {
        overallScale = 0.7f;
    }

    public override void AddControls()
    {
        cornerRoot = UISystem.CreateControl<UIControl_Container>("statsRoot");
        cornerRoot.MakeInfoUnique();
        
        // With a width/height ratio of 0.5625, edgeHeight is 28.125 − 16 = 12.125, giving the
        // offset "12.125%h,38%h". The invariant culture keeps the decimal point a dot under any
        // locale, so the comma stays the only separator.
        edgeHeight = 50f * game.ScreenWidOverH() - 16f;
        cornerRoot.info.offset = "" + edgeHeight.ToString(CultureInfo.InvariantCulture) + "%h,38%h";
        
        game.The.ui.Add<UIControl_Container>(cornerRoot, true);
        // parent is set to the corner root before base.AddControls runs.
        parent = cornerRoot;
        
        UIControl_Container cont = UISystem.CreateControl<UIControl_Container>("cornerHUD");
        cornerRoot.Add(cont, true);
        
        base.AddControls();
        
        UpdateInfo();
    }

    public override void UpdateInfo()
    {
        if(cornerRoot != null)
        {
            UIControl_Label nameLabel = cornerRoot.FindControl<UIControl_Label>("nameText", true);
            if(nameLabel != null)
            {
                nameLabel.text = theChar.name;
            }
            
            UIControl_Label levelLabel = cornerRoot.FindControl<UIControl_Label>("levelText", true);
            if(levelLabel != null)
            {
                levelLabel.text = "Love Level " + theChar.level;
            }
        }
        base.UpdateInfo();
    }
    
    public override void RemoveControls()
    {
        if(cornerRoot != null)
        {
            game.The.ui.Remove(cornerRoot);
            cornerRoot = null;
            
            // statsRoot is nulled along with cornerRoot before the base removal runs.
            statsRoot = null;
        }
        
        base.RemoveControls();
    }
}
