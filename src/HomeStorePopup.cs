/*
 * Shows the store items for one area, which is one tab, in a grid. The user picks an item, sees a
 * confirmation panel, and then buys the item or is sent elsewhere. AddControls finds the labels
 * and tabs, then AddStoreButtons loads the item list and builds one button per item whose type
 * matches the area name. Each button index is recorded in buttonLookups. Update counts pressTimer
 * down, then either forwards to extraPopup or polls input in CheckButtonPresses. Subclasses must
 * fill areaNames before calling AddControls, because the tab labels, the filtering and the texture
 * paths all read it.
 */
using System;
using UnityEngine;
using Priralin;

using LitJson;

public class HomeStorePopup : SlideOn
{
    /// <summary>
    /// MODE_STORE is set by AddStoreButtons and MODE_SURE by AddSurePanel. The confirm and cancel
    /// buttons are only checked in MODE_SURE.
    /// </summary>
    public int mode;
    
    public const int MODE_NONE = 0;
    public const int MODE_STORE = 1;
    public const int MODE_SURE = 2;
    
    public Priralin.UIControl_Button closeButton;
    /// <summary>
    /// Number of "homeLine" labels looked up, named homeLine0 to homeLine(numText-1).
    /// </summary>
    public int numText = 1;
    public Priralin.UIControl_Label [] homeText;
    /// <summary>
    /// Subclasses size areaNames with numTabs, and AddControls reads areaNames[i] for every tab.
    /// </summary>
    public int numTabs = 3;
    public Priralin.UIControl_Button [] tabs;
    public Priralin.UIControl_Label sureQuestion;
    /// <summary>
    /// Maps a button index i, whose control id is "itembutton_" + i, to the index of the item it
    /// shows. It is null while the confirmation panel is up, so item buttons are not polled then.
    /// </summary>
    public int [] buttonLookups;
    public StoreItemInfo [] storeInfos;
    public GameScreen screen;
   
    public Character theChar;
    /// <summary>
    /// While this is non-null, Update forwards to it and this popup polls no input.
    /// </summary>
    public SlideOn extraPopup;
    public int area;
    /// <summary>
    /// Input debounce. No button is handled until it has counted down to zero or below.
    /// </summary>
    public float pressTimer;
    
    /// <summary>
    /// Stays -1 until an item is clicked. SetupSureText and AddSurePanel index with it, so it must
    /// be set before they run.
    /// </summary>
    public int selectedLookup = -1;
    /// <summary>
    /// Written by CreateSurePanel. Its sign chooses the currency the confirm handler uses: negative
    /// means love, zero or more means charm.
    /// </summary>
    public int selectedCost;
    public bool selectedAffordable = true;
    /// <summary>
    /// Each entry is a tab label, the type string that items are filtered on, and the folder name
    /// in texture paths.
    /// </summary>
    public string[] areaNames;
    
    /// <summary>
    /// Does not add controls or slide in. Subclass constructors do that after they set areaNames.
    /// Area 2 gives rootName "homeStorePop_Tab2".
    /// </summary>
    public HomeStorePopup(Character ch, GameScreen sc, int are = 0)
    {
        area = are;
        screen = sc;
        theChar = ch;
        rootName = "homeStorePop_Tab" + area;
        
        pressTimer = 0.1f;

        inTime = 0.4f;
        outTime = 0.4f;
        offDirection = Vector2.up;
        
        screen.ForceMove(new Vector2 (UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(0.6f, 0.9f)));
    }
    
    /// <summary>
    /// Base runs first, then the label and tab arrays are allocated fresh, so a ChangeArea rebuild
    /// never keeps stale references. The controls are looked up through game.The.ui rather than
    /// root.
    /// </summary>
    public override void AddControls()
    {
        base.AddControls();
        homeText = new Priralin.UIControl_Label[numText];
        tabs = new Priralin.UIControl_Button[numTabs];
      
        closeButton = game.The.ui.FindControl<UIControl_Button>("closeButton", true);
       
        for (int i = 0; i < numText; i++) {
            homeText[i] = game.The.ui.FindControl<UIControl_Label>("homeLine" + i, true);
        }
        
        for (int i = 0; i < numTabs; i++) {
            tabs[i] = game.The.ui.FindControl<UIControl_Button>("tab" + i, true);
            tabs[i].SetTextInChildLabels(areaNames[i]);
        }
            
        AddStoreButtons();
    }
    
    /// <summary>
    /// Builds the confirmation panel and records the cost. The cost sign picks the display. Below
    /// -10000, only the currency sprite is switched and the cost label is left as the template has
    /// it. From -10000 to -1, the label shows -cost with the Atlas_PocketMoney sprite. Zero or more
    /// shows the cost as given. For example, -250 shows "250" with that sprite.
    /// </summary>
    public Priralin.UIControl_Container CreateSurePanel(string name, string path, int cost, string col = "255,255,255,255", int id = 0, int level = 1)
    {
        
        selectedCost = cost;
        Priralin.UIControl_Container storePan = UISystem.CreateControl<UIControl_Container>(name);
        Priralin.UIControl_DrawCall dc = storePan.FindControl<UIControl_DrawCall>("item_texture", true);
        
        Priralin.UIControl_Label costText = storePan.FindControl<UIControl_Label>("itemcost", true);
        
        
        dc.MakeInfoUnique();
        
        sureQuestion = storePan.FindControl<UIControl_Label>("sureQuestion", true);
         
        if (cost < -(10000)) {
             UIControl_Sprite currSprite = storePan.FindControl<UIControl_Sprite>("currencySprite", true);
             currSprite.MakeInfoUnique();
             currSprite.info.spriteId = "Atlas_PocketMoney";
        }
        else if (cost < 0) {
       
            costText.text = "" + (-cost);
            UIControl_Sprite currSprite = storePan.FindControl<UIControl_Sprite>("currencySprite", true);
            currSprite.MakeInfoUnique();
            currSprite.info.spriteId = "Atlas_PocketMoney";
            
            // An unaffordable love item asks to get more love. Confirming then opens the money
            // store.
            if (!selectedAffordable) {
                sureQuestion.text = "Get More Love?";
            }
        }
        else
        {
            costText.text = "" + cost;
            
            if (!selectedAffordable) {
            
                //then it's charm
                if (game.CanTrade(cost)) {
                    sureQuestion.text = "Trade Love for Charm?";
                }
                else {
                    sureQuestion.text = "Get More Love?";
                }
            }
        }
        
        // This is virtual. MoneyStore uses the id to index storeInfos, and PetStore overwrites the
        // level label afterwards.
        SetupStoreButtonText(storePan, level, id);
        
        dc.info.customTexture = path;
        UIControl_Sprite sp = storePan.FindControl<UIControl_Sprite>("item_sprite", true);
        sp.MakeInfoUnique();
        sp.info.color = col;
        
        return storePan;
    }
    
    /// <summary>
    /// Builds one grid button with the same cost-sign rules as CreateSurePanel. The "itembutton_" +
    /// index id is what AddStoreButtons and CheckButtonPresses look up.
    /// </summary>
    public Priralin.UIControl_Container CreateStoreButton(int index, int cost, string path, string col = "255,255,255,255", int id = 0, int level = 1)
    {
     
        
        
        Priralin.UIControl_Container button = UISystem.CreateControl<UIControl_Container>("item_button");
        
        button.id = "itembutton_" + index;
        Priralin.UIControl_DrawCall dc = button.FindControl<UIControl_DrawCall>("item_texture", true);
        dc.MakeInfoUnique();
            
        if (cost < -(10000)) {
             UIControl_Sprite currSprite = button.FindControl<UIControl_Sprite>("currencySprite", true);
             currSprite.MakeInfoUnique();
             currSprite.info.spriteId = "Atlas_PocketMoney";
        }
        else if (cost < 0) {
       
            Priralin.UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
      
            costText.text = "" + (-cost);
            
            UIControl_Sprite currSprite = button.FindControl<UIControl_Sprite>("currencySprite", true);
            currSprite.MakeInfoUnique();
            currSprite.info.spriteId = "Atlas_PocketMoney";
        }
        else
        {
            Priralin.UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
        
            costText.text = "" + cost;
        }
        
        dc.info.customTexture = path;
        UIControl_Sprite sp = button.FindControl<UIControl_Sprite>("item_sprite", true);
        
        sp.MakeInfoUnique();
        sp.info.color = col;
        
        SetupStoreButtonText(button, level, id);
        
        return button;
    }
 
    /// <summary>
    /// Clears extraPopup so that Update goes back to polling this popup's buttons.
    /// </summary>
    public override void HelpSlidOut()
    { 
        extraPopup = null;
        base.HelpSlidOut();
    }
    
    /// <summary>
    /// The base version fills only the level label. Subclasses add the title and cost labels.
    /// </summary>
    public virtual void SetupStoreButtonText(Priralin.UIControl_Container button, int level, int id)
    {
   
        UIControl_Label levelText = button.FindControl<UIControl_Label>("levelText", true);
        levelText.text = "" + level;
    }
    
    /// <summary>
    /// Reads storeInfos[selectedLookup], so selectedLookup must already point at a valid item.
    /// </summary>
    public virtual void SetupSureText(Priralin.UIControl_Container surePan)
    {
        StoreItemInfo info = storeInfos[selectedLookup];
        
        UIControl_Label nameText = surePan.FindControl<UIControl_Label>("suretext1", true);
        nameText.text = info.name;
    }
    
    /// <summary>
    /// Clearing the grid and nulling buttonLookups stops the item-button loop in CheckButtonPresses
    /// until AddStoreButtons runs again.
    /// </summary>
    public virtual void AddSurePanel()
    {
        UIControl_Grid grid = root.FindControl<UIControl_Grid>("store_grid", true);
        grid.RemoveAll();
        buttonLookups = null;
        
        StoreItemInfo info = storeInfos[selectedLookup];
       
        // tint varies by day but stays consistent
        info.tintChoice = (DateTime.Now.Day + selectedLookup) % info.tints.Length;
    
        // This is the same formula AddStoreButtons uses with the same storeInfos index, so the
        // panel tint matches the button tint. For example, day 14, lookup 3 and four tints gives
        // 17 % 4 = 1. The tints array must not be empty because its length is the modulus.
        string tint = info.tints[info.tintChoice];
        // For example, area name "Charm" and id 2 gives "Graphics/Pet Accessories/Charm/Charm_2".
        string path = "Graphics/Pet Accessories/" + areaNames[area] + "/" + areaNames[area] + "_" + info.id;
        
        UIControl_Container button = CreateSurePanel("base_sure_pop", path, info.cost, tint, info.id, info.level);
        
        SetupSureText(button);
        
        grid.Add(button); 

        mode = MODE_SURE;
        
        root.DrawCallChanged();
        root.Realign();
    }
    
    /// <summary>
    /// Uses two passes: first it counts the matching items to size buttonLookups, then it builds
    /// the buttons. The config is reloaded on every call. If the text is null or empty, the
    /// previous storeInfos is kept.
    /// </summary>
    public virtual void AddStoreButtons()
    {
        UIControl_Grid grid = root.FindControl<UIControl_Grid>("store_grid", true);
        grid.RemoveAll();
        
        string data = Content.LoadText("Config/StoreConfig");
        if (data != null && data.Length > 0) {
            storeInfos = JsonMapper.ToObject<StoreItemInfo[]>(data);
        }
        
        int num = 0;
        for (int p = 0; p < storeInfos.Length; p++) {
            StoreItemInfo info = storeInfos[p];
            
            if (info.type == areaNames[area]) {
                num++;
            }
        }
        
        int numExtra = 1;
        
        // In scroll-test mode the matching list is repeated ten times. Four matches give forty
        // buttons, and every copy points at the same storeInfos indices.
        if (game.SCROLL_TEST) {
            numExtra = 10;
            num *= numExtra;
        }
        
        
        buttonLookups = new int[num];
        num = 0;
        for (int nE = 0; nE < numExtra; nE++) {
        for (int p = 0; p < storeInfos.Length; p++) {
            StoreItemInfo info = storeInfos[p];
            
            if (info.type == areaNames[area]) {
                
                
                // A button is only created when no control with that id exists under root. num
                // still advances either way, so button ids stay in step with buttonLookups.
                UIControl_Container button = root.FindControl<UIControl_Container>("itembutton_" + num, true);
                
                if (button == null) {
                    buttonLookups[num] = p;
                    
                    // tint varies by day but stays consistent
                    string path = "Graphics/Pet Accessories/" + areaNames[area] + "/" + areaNames[area] + "_" + info.id;
                    
                    info.tintChoice = (DateTime.Now.Day + buttonLookups[num]) % info.tints.Length;
    
                    string tint = info.tints[info.tintChoice];
                    button = CreateStoreButton(num, info.cost, path, tint, info.id, info.level);
                    grid.Add(button);
                }
                ++num;
            }
            }
        }
        
        mode = MODE_STORE;
        // Each rebuild of the grid is followed by DrawCallChanged and then Realign on root.
        root.DrawCallChanged();
        root.Realign();
    }
    
    /// <summary>
    /// Nulling buttonLookups keeps CheckButtonPresses from searching for button ids that no longer
    /// exist.
    /// </summary>
    public override void RemoveControls()
    {
        base.RemoveControls();
        closeButton = null;
        buttonLookups = null;
    }
    
    /// <summary>
    /// Also cleans up any extraPopup, because it is owned by this popup.
    /// </summary>
    public override void Cleanup()
    {
        base.Cleanup();
        theChar = null;
        buttonLookups = null;
        
        if (extraPopup != null) {
            extraPopup.Cleanup();
            extraPopup = null;
        }   
    }
    
    
    public override void FinishedSlideIn()
    {
        base.FinishedSlideIn();
    }
    
    /// <summary>
    /// Hook for the confirmed purchase. When it returns true the store grid is rebuilt. When it
    /// returns false the confirmation panel stays.
    /// </summary>
    public virtual bool PressedIdx(int idx)
    {
        return true;
    }
      
    /// <summary>
    /// Decides whether confirming buys directly or goes to the trade and money-store path. The base
    /// version always says affordable.
    /// </summary>
    public virtual bool CheckPressedAffordable(int idx)
    {
        return true;
    }
    
    /// <summary>
    /// Once the slide-out animation ends, the screen is asked to remove this popup.
    /// </summary>
    public override void FinishedSlideOut()
    {
        base.FinishedSlideOut();
        screen.RemoveCharPopup();
    }
    
    
    
    /// <summary>
    /// rootName changes between RemoveControls and AddControls. The rebuild therefore runs with the
    /// new area's name, and items are filtered by areaNames[newA].
    /// </summary>
    public void ChangeArea(int newA)
    {
        RemoveControls();
        
        area = newA;
        rootName = "homeStorePop_Tab" + area;
        
        AddControls();
    }
    
    /// <summary>
    /// Removes this popup from the screen, then opens the money store popup.
    /// </summary>
    public void GotoMoneyStore()
    {
        screen.RemoveCharPopup();
        screen.AddMoneyStorePopup(0, true);
    }
    
    /// <summary>
    /// Hook run before the grid returns to the store list when the user cancels.
    /// </summary>
    public virtual void NegPressed()
    {
    }
    
    /// <summary>
    /// Handles input only when state is STATE_IN and no purchase is pending, so a pending IAP blocks
    /// every button, including close.
    /// </summary>
    public void CheckButtonPresses()
    {
        if (state != STATE_IN) {return;}
        
        if (InAppPurchaseManager.Get().CountPendingTransactions() != 0) {return;}
        
        
        // Checks run in order: close, then tabs, then item buttons, then the confirm and cancel
        // buttons. The close and tab checks return as soon as one fires.
        if (closeButton != null && closeButton.IsPressedOnce() && pressTimer <= 0)
        {
            StartSlideOut();
            
            return;
        }
        
        for (int t = 0; t < numTabs; t++) {
            if (area != t && tabs[t] != null && tabs[t].IsPressedOnce() && pressTimer <= 0)
            {
                ChangeArea(t);
                // A longer debounce after a tab switch, so the click that switched tabs does not
                // register on the rebuilt controls.
                pressTimer = 0.2f;
                return;
            }
        }
        
        if (buttonLookups != null && root != null) {
        
            for (int i = 0; i < buttonLookups.Length; i++) {
        
                Priralin.UIControl_Container button = root.FindControl<UIControl_Container>("itembutton_" + i, true);
                
                if (button == null) { continue; }
                
                UIControl_Button b = button.FindControl<UIControl_Button>(false);
                
                // The first clicked item wins. Its storeInfos index, not the button index, becomes
                // selectedLookup, and then the confirmation panel replaces the grid.
                if (b != null && b.ClickedOnce() && (pressTimer <= 0)) {
                selectedLookup = buttonLookups[i];
                      
                selectedAffordable = CheckPressedAffordable(selectedLookup);   
                
                AddSurePanel();
                SoundManager.The().PlaySFX(SoundManager.SFX_MEDCOLLECT, 1f);
                break;   
                }
            }
        }
        
        if (mode == MODE_SURE) {
            UIControl_Button posButton = root.FindControl<UIControl_Button>("buttonPos", true);
            UIControl_Button negButton = root.FindControl<UIControl_Button>("buttonNeg", true);
            
            if (posButton != null && posButton.ClickedOnce() && (pressTimer <= 0)) {
                
                if (selectedAffordable) {
            
                    // If PressedIdx returns false, as MoneyStore does for purchases and restores,
                    // the confirmation panel stays up.
                    if (PressedIdx(selectedLookup)) {
        
                        AddStoreButtons();
                    }
            
                }
                else {
                    
                    // A negative selectedCost is a love price. Love can't be traded for, so the
                    // user goes to the money store.
                    if (selectedCost < 0) {    //it's love
                        GotoMoneyStore();
                        return;
                    }
                    else {
                        if (game.CanTrade(selectedCost)) {
                            // Trades love for charm in steps. Each step adds 10 × marbleExchange
                            // charm and removes 10 love until charm covers the cost. For example,
                            // with charm 30, cost 100 and marbleExchange 5, two steps give charm
                            // 130 and love -20.
                            while (game.Charm < selectedCost) {
                                game.Charm += 10 * RemoteConfig.data.marbleExchange;
                                game.Love -= 10;
                            }
                            
                            // Its return value is ignored here. The grid is always rebuilt after a
                            // trade.
                            PressedIdx(selectedLookup);
                            
                            AddStoreButtons();
                        }
                        else {
                            GotoMoneyStore();
                            return;
                        }
                    }
                }
            }
            
            // Cancel always returns to the store list through the NegPressed hook.
            if (negButton != null && negButton.ClickedOnce() && (pressTimer <= 0)) {
                NegPressed();
                AddStoreButtons();
                SoundManager.The().PlaySFX(SoundManager.SFX_MEDCOLLECT, 1f);
            }
        }
    }
    
    /// <summary>
    /// An active pressTimer takes priority over everything else. After that, a child popup takes
    /// all updates, and only then is this popup's input polled.
    /// </summary>
    public override void Update(float elapsed)
    {
        base.Update(elapsed);
        
        if (pressTimer > 0) {
            pressTimer -= elapsed;
        }
        else if (extraPopup != null) {
            extraPopup.Update(elapsed);
        }
        else {
            CheckButtonPresses();
        }
    }
}
