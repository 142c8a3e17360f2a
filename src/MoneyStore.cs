/*
 * Money store popup with a Love tab, a Charm tab and, on iPhone, a Restore tab. Love items start
 * in-app purchases, Charm items spend a balance for charm, and Restore asks the purchase manager
 * to restore purchases. Every frame, Update compares each product's purchased quantity with the
 * count saved in PlayerPrefs and credits love for the difference. Button labels are filled per tab
 * in SetupStoreButtonText.
 */
using UnityEngine;
using Priralin;

public class MoneyStore : HomeStorePopup
{ 
    /// <summary>
    /// Passes a null character to the base. areaNames must exist before AddControls labels the
    /// tabs. areaNames[2] is only assigned on iPhone.
    /// </summary>
    public MoneyStore(GameScreen sc, int are = 0) : base(null, sc, are)
    {
        areaNames = new string[numTabs];
        areaNames[0] = "Love";
        areaNames[1] = "Charm";
        
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            areaNames[2] = "Restore";
        }
        
        AddControls();
        
        StartSlideIn();
    }
    
    
    /// <summary>
    /// Ignores indices past the available product count, and does nothing while a transaction is
    /// pending. The product id is a fixed prefix followed by idx.
    /// </summary>
    public void PressedIAP(int idx)
    {
        if (idx >= InAppPurchaseManager.Get().GetAvailableItemCount()) { return; }
        
        if (InAppPurchaseManager.Get().CountPendingTransactions() == 0)
        {
            SoundManager.The().PlaySFX(SoundManager.SFX_POSITIVE2, 1f, true); 
            InAppPurchaseManager.Get().RequestPurchase("com.priralin.dc2.iap" + idx);  
            // The confirmation question becomes a wait message. CheckButtonPresses ignores all
            // input until the transaction is no longer pending.
            sureQuestion.text = "Processing IAP - Please Wait..";
        }
        
    }
    

    
    #region StoreActions
    
    
    public override void SetupStoreButtonText(Priralin.UIControl_Container button, int level, int id)
    {
        base.SetupStoreButtonText(button, level, id);
        
        // Reads storeInfos[id], so each item's id must also be a valid storeInfos index.
        StoreItemInfo info = storeInfos[id];
        
        // The Restore tab blanks the level and cost values and shows fixed titles.
        if (area == 2) {
            
            string name = "Restore";
            string levelValue = "";
            string costName = "Purchases";
            string cost = "";
            
            UIControl_Label levelTitle = button.FindControl<UIControl_Label>("levelTitle", true);
            levelTitle.text = name;
    
            UIControl_Label levelText = button.FindControl<UIControl_Label>("levelText", true);
            levelText.text = levelValue;
    
            UIControl_Label costTitle = button.FindControl<UIControl_Label>("costTitle", true);
            costTitle.text = costName;
            
            UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
            costText.text = cost;
        }
        else if (area == 1) {
            UIControl_Label levelTitle = button.FindControl<UIControl_Label>("levelTitle", true);
            levelTitle.text = "Charm";
    
            UIControl_Label levelText = button.FindControl<UIControl_Label>("levelText", true);
            // The Charm tab's level label shows the charm that GetCharm grants for this item.
            levelText.text = ""+ GetCharm(info);
        }
        else if (area == 0) {
        
            
            string name = "Not";
            string levelValue = "Availaible";
            string costName = "Try Later";
            string cost = "";
            
                // Love tab labels come from the purchase manager's data for this id. If there is
                // no data, the placeholder texts stay.
                InAppPurchaseItemData itemData = InAppPurchaseManager.Get().GetAvailableItemData(id);
                if (itemData != null) {
                        
                    string coins = "" + (game.GetCoinsForIAP(id));
                    
                    name = "" + itemData.title;
                    levelValue = "" + itemData.currency + " " + itemData.price;
                    costName = "Gives";
                    cost = "" + coins;
                } 
            
            UIControl_Label levelTitle = button.FindControl<UIControl_Label>("levelTitle", true);
            levelTitle.text = name;
    
            UIControl_Label levelText = button.FindControl<UIControl_Label>("levelText", true);
            levelText.text = levelValue;
    
            UIControl_Label costTitle = button.FindControl<UIControl_Label>("costTitle", true);
            costTitle.text = costName;
            
            UIControl_Label costText = button.FindControl<UIControl_Label>("itemcost", true);
            costText.text = cost;
        }
    }
    
    /// <summary>
    /// Id 1 grants 200 charm, id 2 grants 500, and any other id grants 50.
    /// </summary>
    public static int GetCharm(StoreItemInfo inf)
    {
        int val = 50;
            
        if (inf.id == 1) {
            val = 200;
        }
        
        if (inf.id == 2) {
            val = 500;
        }
        
        return val;
    }
    
    public override bool PressedIdx(int idx)
    {
        // Only acts while the popup is fully slid in, when state is STATE_IN.
        if (state != STATE_IN) { return false; }
        
        StoreItemInfo info = storeInfos[idx];
        
        // Restore and Love items return false so the confirmation panel stays while the platform
        // works.
        if (info.type == "Restore") {
            InAppPurchaseManager.Get().RestorePurchases();
            return false;
        }
    
        
        if (info.type == "Love") {
            PressedIAP(info.id);
            return false;
        }
    
        // Types other than Charm change nothing and return true, which rebuilds the grid.
        if (info.type != "Charm") {
            return true;
        }
       
        int balance = game.Charm;
        int cost = info.cost;
        // A negative cost is paid in love. For example, cost -20 with love 50 leaves love 30 and
        // adds GetCharm(info) charm. If the balance is short, nothing changes but true is still
        // returned.
        int mod = cost;
        
        if (mod < 0) {
            balance = game.Love;
            mod = -mod;
        }
        
        if (mod <= balance) {
            
            if (cost < 0) {
                game.Love -= mod;
            }
            else {
                game.Charm -= mod;
            }
            
            SoundManager.The().PlaySFX(SoundManager.SFX_POSITIVE0, 1f, true);
        
            game.Charm += GetCharm(info);
        }
        
        return true;
    }
    
    #endregion
    
    public override void AddControls()
    {
        base.AddControls();
        homeText[0].text = "Love Bank";
    }
    
    public override void AddSurePanel()
    {
        base.AddSurePanel();
        
        // Rewrites only this exact question text. Any other question is left as is.
        if (sureQuestion.text == "Charm now?") {
            sureQuestion.text = "Buy now?";
        }   
    }
    
    public override void Cleanup()
    {
        base.Cleanup();
    }
    
    public override bool CheckPressedAffordable(int idx)
    {
        StoreItemInfo info = storeInfos[idx];
        
        if (info.type != "Charm") {
            return true;
        }
        
        int balance = game.Charm;
        int cost = info.cost;
        int mod = cost;
        
        // Costs below -10000 count as affordable without checking a balance.
        if (mod < -10000) {
            return true;
        }
        
        if (mod < 0) {
            balance = game.Love;
            mod = -mod;
        }
        
        return (mod <= balance);
    }
    
    public override void FinishedSlideIn()
    {
        base.FinishedSlideIn();
    }
    
    public override void FinishedSlideOut()
    {
        base.FinishedSlideOut();
    }
    
    /// <summary>
    /// Called after new purchases are credited, to rebuild the store grid.
    /// </summary>
    private void Finished()
    {
        AddStoreButtons();
    }
    
    
    public override void Update(float elapsed)
    {
        string keyPrefix = "";
        // The "GAME_" prefix on Android keeps the PlayerPrefs keys separate on that platform.
        if (Application.platform == RuntimePlatform.Android) {
            keyPrefix = "GAME_";
        }
        
        int num = InAppPurchaseManager.Get().GetAvailableItemCount();
        
        for (int i = 0; i < num; i++) {
            InAppPurchaseItemData data = InAppPurchaseManager.Get().GetAvailableItemData(i);
            int purchasedQuantity = InAppPurchaseManager.Get().GetPurchasedQuantity(data.itemId);
            int prefsQ = PlayerPrefs.GetInt(keyPrefix + data.itemId, 0);
            
            // For example, a saved count of 1 and a purchased quantity of 3 credits 2 ×
            // GetCoinsForIAP(i) love. Saving the new quantity means each unit is credited only
            // once.
            if (prefsQ < purchasedQuantity) {
    
                int newUnits = purchasedQuantity - prefsQ;
                
                // Uses the loop index i, the same index passed to GetAvailableItemData.
                game.Love += newUnits * game.GetCoinsForIAP(i);
                PlayerPrefs.SetInt(keyPrefix + data.itemId, purchasedQuantity);
                SoundManager.The().PlaySFX(SoundManager.SFX_POSITIVE1, 1f, true);
                Finished();
            }
        }
        
        base.Update(elapsed);
    }
}
