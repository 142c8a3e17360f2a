/*
 * Drives the store popups through the harness by tapping controls by id, then checks labels,
 * charm, love, owned pets and prefs. Helpers open the mall, pet store and kitchen, and run frames
 * so each popup exists before taps. Every test begins with a fresh Harness.Start.
 */
using Priralin;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static string Label(string id)
    {
        // The cast throws if the current screen is not a FixedScreen; the search covers the
        // popup's whole control tree.
        return ((FixedScreen)game.CurrentScreen).popup.root.FindControl<UIControl_Label>(id, true).text;
    }

    // Takes the first pet to the mall.
    static void GoToMall()
    {
        game.GoToMall(0);
        Harness.Frames(30);
    }

    // Opens the pet store in the mall with the first pet walked in.
    static PetStore OpenPetStore()
    {
        GoToMall();
        game.mallScreen.AddPetStorePopup(0);
        Harness.Frames(20);
        return (PetStore)game.mallScreen.popup;
    }

    // Walks the first pet to the kitchen at home.
    static void OpenKitchen()
    {
        Harness.Start(null, 1);
        Harness.Tap("command0");
        // Polls one frame at a time, for up to 300 frames, until the kitchen popup opens, then
        // runs 20 more frames.
        for (int i = 0; i < 300 && game.homeScreen.popup == null; i++)
            Harness.Frames(1);
        Harness.Frames(20);
    }

    [Fact]
    public void PetShopBuysWithCharmThenCostAndNameMoveOn()
    {
        Harness.Start();
        Harness.Frames(20);
        Harness.Tap("helpClose", 20);
        Harness.Tap("tab1", 10);
        Assert.Equal("Daisy", Label("levelTitle"));
        Harness.Tap("tab0", 10);
        Harness.Tap("itembutton_0");
        Assert.Equal("Rex", Label("suretext1"));
        Assert.Equal("100", Label("itemcost"));
        // Confirming spends 100 of the 200 starting charm, adds a pet to the home screen and makes
        // Rex the owned head.
        Harness.Tap("buttonPos", 40);

        Assert.Equal(100, game.Charm);
        Assert.Single(game.homeScreen.charControllers);
        Assert.Equal("Rex", Characters.The().ownedHead.name);
        MenuOption rex = Characters.The().types[0].options;
        // With one Rex owned, the next costs 300 and would be named Max.
        Assert.Equal(300, rex.GetCurrentCost(0));
        Assert.Equal("Max", rex.GetNextName(0));
    }

    [Fact]
    public void APetBoughtWithLoveTakesThePromptsAnswerOrKeepsItsName()
    {
        Harness.Start(null, 1);
        OpenPetStore();
        Harness.Tap("itembutton_1");
        Harness.Tap("buttonPos", 40);
        Assert.Equal(0, game.Love);
        EtceteraWrapper.AnswerPrompt("bartholomew the great");
        Harness.Frames(40);
        // The prompt's answer is cut to ten characters, so the pet is named Bartholome.
        Assert.Equal("Bartholome", game.homeScreen.charControllers[1].theChar.name);

        OpenPetStore();
        Harness.Tap("tab1", 10);
        Harness.Tap("itembutton_0");
        Harness.Tap("buttonPos", 40);
        // Cancelling keeps the default name, and an answer given after the cancel is ignored, so
        // the third pet stays Daisy.
        EtceteraWrapper.CancelPrompt();
        EtceteraWrapper.AnswerPrompt("late");
        Harness.Frames(40);
        Assert.Equal("Daisy", game.homeScreen.charControllers[2].theChar.name);
    }

    [Fact]
    public void TooLittleCharmTradesLoveInStepsOfTen()
    {
        Harness.Start(null, 1);
        game.Charm = 100;
        OpenPetStore();
        Harness.Tap("tab1", 10);
        Harness.Tap("itembutton_0");
        // With only 100 charm, the confirm offers to trade love instead of buying outright.
        Assert.Equal("Trade Love for Charm?", Label("sureQuestion"));
        Harness.Tap("buttonPos", 40);

        // One step of ten love is traded (20 to 10), charm is used up, and Daisy becomes the owned
        // tail.
        Assert.Equal(10, game.Love);
        Assert.Equal(0, game.Charm);
        Assert.Equal("Daisy", Characters.The().ownedTail.name);
    }

    [Fact]
    public void TooLittleToTradeOpensTheBank()
    {
        Harness.Start(null, 1);
        game.Charm = 100;
        // Owning one pet of type 0 already raises Rex to 300, so the bank is offered.
        PlayerPrefs.SetInt("NumTypeOwned_0", 1);
        OpenPetStore();
        Harness.Tap("itembutton_0");
        Assert.Equal("300", Label("itemcost"));
        Assert.Equal("Get More Love?", Label("sureQuestion"));
        Harness.Tap("buttonPos");

        // Nothing is bought: one pet owned, charm unchanged.
        Assert.IsType<MoneyStore>(game.mallScreen.popup);
        Assert.Equal(1, Characters.The().numberOwned);
        Assert.Equal(100, game.Charm);
    }

    [Fact]
    public void AccessoryShopDressesTheSelectedPet()
    {
        Harness.Start(null, 1);
        GoToMall();
        game.mallScreen.AddAccessoryStorePopup(0);
        Harness.Frames(20);
        Assert.Equal("Wardrobe 0/20", Label("homeLine0"));
        Harness.Tap("itembutton_1");
        Harness.Tap("buttonPos", 10);

        Character pet = Characters.The().ownedHead;
        Assert.Equal(80, game.Charm);
        // The Cap takes the hat point and sets both gear stats to 2.
        Assert.Equal("Cap", pet.accessories[Character.ACC_POINT_HAT].name);
        Assert.Equal(2, pet.gearStrength);
        Assert.Equal(2, pet.gearAgility);

        Harness.Tap("itembutton_0");
        Harness.Tap("buttonPos", 10);
        // The Top Hat takes the same point, the gear stats follow the worn hat, and the wardrobe
        // count rises to one.
        Assert.Equal("Top Hat", pet.accessories[Character.ACC_POINT_HAT].name);
        Assert.Equal(1, pet.gearStrength);
        Assert.Equal(0, pet.gearAgility);
        Assert.Equal(1, Characters.The().WardrobeContents());
        Assert.Equal("Wardrobe 1/20", Label("homeLine0"));
    }

    [Fact]
    public void TheKitchenFeedsThePetForItsCost()
    {
        OpenKitchen();
        Harness.Tap("itembutton_0");
        Harness.Tap("buttonPos", 10);
        // Feeding spends charm and fills fed to 1, compared to two decimal places, shown as 100%.
        Assert.Equal(180, game.Charm);
        Assert.Equal(1f, Characters.The().ownedHead.fed, 2);
        Assert.Equal("100%", Harness.Find<UIControl_Label>("fedBar").text);
    }

    [Fact]
    public void FoodThatCantBePaidFeedsNothing()
    {
        OpenKitchen();
        Harness.Tap("itembutton_2");
        // The third food can't be paid for, so the bank opens; love stays 20 and fed stays 0.
        Assert.Equal("Get More Love?", Label("sureQuestion"));
        Harness.Tap("buttonPos");
        Assert.IsType<MoneyStore>(game.homeScreen.popup);
        Assert.Equal(20, game.Love);
        Assert.Equal(0f, Characters.The().ownedHead.fed);
    }

    [Fact]
    public void BankListsPacksCreditsOnlyWhatBillingReports()
    {
        Harness.Start(null, 1);
        GoToMall();
        game.mallScreen.AddMoneyStorePopup(0, true);
        Harness.Frames(20);
        Assert.Equal("Purse", Label("levelTitle"));
        Assert.Equal("USD 0.99", Label("levelText"));
        Assert.Equal("50", Label("itemcost"));

        Harness.Tap("itembutton_1");
        Harness.Tap("buttonPos", 10);
        // Buying only shows a waiting message, and love is credited only once billing reports a
        // purchase.
        Assert.Equal("Processing IAP - Please Wait..", Label("sureQuestion"));
        Assert.Equal(20, game.Love);

        // Billing reports one unit for three frames, which credits 200 love (20 to 220); the
        // quantity is reset before the check.
        InAppPurchaseManager.Get().SetPurchasedQuantity("com.priralin.dc2.iap1", 1);
        Harness.Frames(3);
        InAppPurchaseManager.Get().SetPurchasedQuantity("com.priralin.dc2.iap1", 0);
        Assert.Equal(220, game.Love);

        Harness.Tap("tab1", 10);
        Harness.Tap("itembutton_0");
        Harness.Tap("buttonPos", 10);
        // The second tab trades 10 love, leaving 210 love and 250 charm.
        Assert.Equal(210, game.Love);
        Assert.Equal(250, game.Charm);
    }

    [Fact]
    public void RestoreTabOnIPhoneOnly()
    {
        Harness.Start(null, 1);
        GoToMall();
        game.mallScreen.AddMoneyStorePopup(0, true);
        // Off iPhone the bank has no third area name, so there is no restore tab.
        Assert.Null(game.mallScreen.popup.areaNames[2]);

        // The platform reads iPhone only while the popup is rebuilt, and the third tab then shows
        // Restore.
        Application.platform = RuntimePlatform.IPhonePlayer;
        game.mallScreen.RemoveCharPopup();
        game.mallScreen.AddMoneyStorePopup(0, true);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Harness.Frames(20);
        Harness.Tap("tab2", 10);
        Assert.Equal("Restore", Label("levelTitle"));
    }
}
