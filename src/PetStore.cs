/*
 * Store popup ("The Bar") that lists character types instead of config items. Its buttonLookups
 * hold indices into Characters.The().types, scanning only up to topTypeIdx, filtered by the types'
 * option type against the tab name. Confirming an affordable type creates a new character, prompts
 * for a name, charges love or charm, slides out and fades the screen to the home command. If no
 * characters exist yet, a help popup opens after the slide-in.
 */
using System;
using UnityEngine;
using Priralin;

public class PetStore : HomeStorePopup
{ 
    /// <summary>
    /// Tab 2 filters on a single space. The fixed move runs after StartSlideIn and overrides the
    /// base constructor's random one, since Random.Range with equal bounds returns that value.
    /// </summary>
    public PetStore(GameScreen sc, int are = 0) : base(null, sc, are)
    {
        areaNames = new string[numTabs];
        areaNames[0] = "Boys";
        areaNames[1] = "Girls";    
        
            areaNames[2] = " ";
        
        AddControls();

        StartSlideIn();
        
        screen.ForceMove(new Vector2 (UnityEngine.Random.Range(0.3f, 0.3f), UnityEngine.Random.Range(0.4f, 0.4f)));
    }
    
    
    public override void AddControls()
    {
        base.AddControls();
        homeText[0].text = "The Bar";
    }
    
    /// <summary>
    /// A negative current cost is shown as love with the Atlas_PocketMoney sprite and -cost. Zero
    /// or more is shown as charm.
    /// </summary>
    private Priralin.UIControl_Container CreatePetButton(int index, CharacterType ch, int chIdx)
    {
       
        Priralin.UIControl_Container button = UISystem.CreateControl<UIControl_Container>("item_button");
        
        button.id = "itembutton_" + index;
        Priralin.UIControl_DrawCall dc = button.FindControl<UIControl_DrawCall>("item_texture", true);
        dc.MakeInfoUnique();
        
        
        if (ch.options.GetCurrentCost(chIdx) < 0) {
            Priralin.UIControl_Label costTitle = button.FindControl<UIControl_Label>("costTitle", true);
            costTitle.text = "Love";
      
            Priralin.UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
            costText.text = "" + (-ch.options.GetCurrentCost(chIdx));
            
            UIControl_Sprite currSprite = button.FindControl<UIControl_Sprite>("currencySprite", true);
            currSprite.MakeInfoUnique();
            currSprite.info.spriteId = "Atlas_PocketMoney";
        }
        else
        {
            Priralin.UIControl_Label costTitle = button.FindControl<UIControl_Label>("costTitle", true);
            costTitle.text = "Charm";
      
            Priralin.UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
            costText.text = "" + ch.options.GetCurrentCost(chIdx);
        }
        
        SetRarityText(button, ch);
        
        // For example, iconPath "X" gives "Graphics/Characters/X/Character_Icon".
        string path = "Graphics/Characters/" + ch.options.iconPath + "/Character_Icon";
        
        dc.info.customTexture = path;
        
        return button;
    }
    
    /// <summary>
    /// The title shows GetNextName for the type, and the level label is overwritten with "Needs".
    /// </summary>
    public void SetRarityText(Priralin.UIControl_Container button, CharacterType ch)
    {
        UIControl_Label levelTitle = button.FindControl<UIControl_Label>("levelTitle", true);
          
        levelTitle.text = ch.options.GetNextName(ch.typeId);
       
        UIControl_Label levelText = button.FindControl<UIControl_Label>("levelText", true);
        levelText.text = "Needs";
    }
    
    /// <summary>
    /// idx is a types index, and it is also what GetCurrentCost and GetNextName receive. True is
    /// returned even when the balance is short, so the grid is rebuilt with nothing bought.
    /// </summary>
    public override bool PressedIdx(int idx)
    {
        if (state != STATE_IN) { return false; }
        
        int balance = game.Charm;
        int cost = Characters.The().types[idx].options.GetCurrentCost(idx);
        int mod = cost;
        
        if (mod < 0) {
            balance = game.Love;
            mod = -mod;
        }
        
        if (mod <= balance) {
        
            // Reads Characters.The().ownedTail right after CreateNewCharacter, both for the naming
            // prompt and for the callback id.
            game.CreateNewCharacter(idx, Characters.The().types[idx].options.GetNextName(idx));
            EtceteraWrapper.ShowPrompt("Name your date", Characters.The().ownedTail.name);
            game.The.AddPetCallback(Characters.The().ownedTail.charId);
          
          if (cost < 0) {
                game.Love -= mod;
            }
            else {
                game.Charm -= mod;
            }
            
            SoundManager.The().PlaySFX(SoundManager.SFX_POSITIVE0, 1f, true);
            StartSlideOut();
            
            // Fades the current screen with the home command, which MallScreen.OnFadedOut turns
            // into going home.
            game.CurrentScreen.FadeOut(0.5f, MallScreen.COMMAND_HOME);
           }
            
            return true;
    }
    
    /// <summary>
    /// Unlike MoneyStore, there is no exemption for costs below -10000. Only the sign picks the
    /// balance to compare.
    /// </summary>
    public override bool CheckPressedAffordable(int idx)
    {
        int balance = game.Charm;
        
        int cost = Characters.The().types[idx].options.GetCurrentCost(idx);
        int mod = cost;
        
        if (mod < 0) {
            balance = game.Love;
            mod = -mod;
        }
        
        return (mod <= balance);
    }
    
    /// <summary>
    /// Calls CreateSurePanel with the default colour, id 0 and level 1. SetRarityText then replaces
    /// the level label that SetupStoreButtonText wrote.
    /// </summary>
    public override void AddSurePanel()
    {
        CharacterType charType = Characters.The().types[selectedLookup];
        
        UIControl_Grid grid = root.FindControl<UIControl_Grid>("store_grid", true);
        grid.RemoveAll();
        
        buttonLookups = null;
        
        string path = "Graphics/Characters/" + charType.options.iconPath + "/Character_Icon";
        
        UIControl_Container button = CreateSurePanel("base_sure_pop", path, charType.options.GetCurrentCost(selectedLookup));
        
    
        SetRarityText(button, charType);
        
        SetupSureText(button);
        
        grid.Add(button); 

        mode = MODE_SURE;
        
        root.DrawCallChanged();
        root.Realign();
    }
    
    /// <summary>
    /// Scans types 0 to topTypeIdx inclusive, so topTypeIdx 4 checks five types. Unlike the base,
    /// it loads no config and ignores scroll-test repeats.
    /// </summary>
    public override void AddStoreButtons()
    {
        UIControl_Grid grid = root.FindControl<UIControl_Grid>("store_grid", true);
        grid.RemoveAll();
        
        int num = Characters.The().topTypeIdx+1;
        
        int numButtons = 0;
        for (int p = 0; p < num; p++) {
            CharacterType cT = Characters.The().types[p];
            
            if (cT.options.type == areaNames[area]) {
                numButtons++;
            }
        }
        
        buttonLookups = new int[numButtons];
        numButtons = 0;
        for (int p = 0; p < num; p++) {

            CharacterType cT = Characters.The().types[p];
            
            if (cT.options.type == areaNames[area]) {
                
                UIControl_Container button = root.FindControl<UIControl_Container>("itembutton_" + numButtons, true);
                
                if (button == null) {
                    button = CreatePetButton(numButtons, cT, p);
                    buttonLookups[numButtons] = p;
                    
                    grid.Add(button);
                }
                numButtons++;
            }
        }
        root.DrawCallChanged();
        root.Realign();
        
        mode = MODE_STORE;
    }
    
    public override void Cleanup()
    {
        base.Cleanup();
    }
    
    
    /// <summary>
    /// Name goes in suretext1 and the type description in suretext3.
    /// </summary>
    public override void SetupSureText(Priralin.UIControl_Container surePan)
    {
        CharacterType charType = Characters.The().types[selectedLookup];
        
        UIControl_Label nameText = surePan.FindControl<UIControl_Label>("suretext1", true);
        nameText.text = charType.options.GetNextName(selectedLookup);
        
        UIControl_Label desc = surePan.FindControl<UIControl_Label>("suretext3", true);
        desc.text = charType.options.description; 
    }
    
    /// <summary>
    /// Setting extraPopup makes Update send all input to the help popup until HelpSlidOut clears
    /// it.
    /// </summary>
    public override void FinishedSlideIn()
    {
        base.FinishedSlideIn();

        if (game.NumCharacters == 0) {
            string helpText = "Here you can find the available\nDates to charm. You can\nonly attract one in each tab at\nthe moment but start collecting\nCharm and Love and\neventually you'll get more!";

          
            extraPopup = new HelpPop (this, "Pulling At The Bar", helpText);
        }
    }
    
    public override void FinishedSlideOut()
    {
        base.FinishedSlideOut();
    }
    
    public override void Update(float elapsed)
    {
        base.Update(elapsed);
        return;
    }
}
