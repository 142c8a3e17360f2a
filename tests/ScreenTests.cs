/*
 * Walks the game's screens through Harness taps and frames. On the home screen, pets wander, think
 * and are selected or walked by touch. Command buttons move between home, mall and games room,
 * carrying the pets along and removing the previous screen's root. Other tests cover the stores
 * and stars these screens open, the pet store forced on a player with no pet, and notifications
 * scheduled on pause. One test runs under a culture whose decimal separator is a comma, to show
 * layout strings still split into exactly two parts.
 */
using System.Globalization;
using Priralin;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    static FixedScreen Current { get { return (FixedScreen)game.CurrentScreen; } }

    [Fact]
    public void HomePetsWanderThinkAndShowStats()
    {
        Harness.Start(null, 2);
        HomeScreen home = game.homeScreen;
        Assert.Equal(2, home.charControllers.Count);
        Assert.Equal("Pet0", Harness.Find<UIControl_Label>("nameText").text);
        Assert.Equal("Love Level 1", Harness.Find<UIControl_Label>("levelText").text);
        Assert.Equal("100%", Harness.Find<UIControl_Label>("energyBar").text);

        CharacterControl_Home pet = home.charControllers[0];
        Vector2 before = pet.theChar.position;
        // Timers near zero make the pet walk and think within ten frames instead of waiting out
        // their usual delays.
        pet.timer = 0.01f;
        pet.thoughtTimer = 0f;
        Harness.Frames(10);
        Assert.NotEqual(before.x, pet.theChar.position.x);
        UIControl_Container bubble = pet.theChar.currentThought.root;
        string thought = bubble.FindControl<UIControl_Label>("thoughtText", true).text;
        Assert.Contains(thought, LitJson.JsonMapper.ToObject<ThoughtData>(Content.LoadText("Config/ThoughtConfig")).hungryThoughts);
        // The bubble is a child of the shared UI root while shown, and within 100 more frames the
        // thought ends and the bubble is removed from the root.
        Assert.Contains(bubble, game.The.ui.children);
        Harness.Frames(100);
        Assert.Null(pet.theChar.currentThought);
        Assert.DoesNotContain(bubble, game.The.ui.children);
    }

    [Fact]
    public void LayoutStringsKeepTheirPointWhereTheLocaleUsesAComma()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        // A clone of the invariant culture with ',' as decimal separator: any offset or size built
        // with current-culture number formatting would split into more than two parts.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Harness.Start(null, 1);
            Harness.Frames(5);
            Assert.Equal(2, Harness.Find<UIControl_Container>("statsRoot").info.offset.Split(',').Length);
            UIControl0 pet = game.The.ui.children.Find(c => c.id.StartsWith("Graphics/Characters/"));
            Assert.Equal(2, pet.info.offset.Split(',').Length);
            Assert.Equal(2, pet.info.size.Split(',').Length);
        }
        finally { CultureInfo.CurrentCulture = old; }
    }

    [Fact]
    public void TouchSelectsAPetOrWalksTheSelectedOne()
    {
        Harness.Start(null, 2);
        // With the pets placed at x 0.3 and 0.7, the touch 10% across and halfway down the second
        // pet's box falls on it alone.
        game.homeScreen.charControllers[0].charPos = new Vector2(0.3f, 0.6f);
        CharacterControl_Home second = game.homeScreen.charControllers[1];
        second.charPos = new Vector2(0.7f, 0.6f);
        Harness.Frames(1);
        Character ch = second.theChar;
        Harness.Touch(ch.position.x + 0.1f * ch.widPerc, ch.position.y + 0.5f * ch.heightPerc);
        Assert.Equal(1, game.homeScreen.selectedChar);
        Assert.Equal(ch.name, Harness.Find<UIControl_Label>("nameText").text);

        // With a pet selected, a touch on open floor starts it walking toward the touch, with 0.7
        // as the target y.
        Harness.Touch(0.5f, 0.7f);
        Assert.True(second.moving);
        Assert.Equal(0.7f, second.targetPos.y, 3);
    }

    [Fact]
    public void CommandsWalkToMallGamesRoomAndBackHome()
    {
        Harness.Start(null, 2);
        // command1 leads to the mall, command0 home and command2 the games room; FramesUntil waits
        // out the walk between them.
        Harness.Tap("command1");
        Harness.FramesUntil<MallScreen>();
        Assert.Equal(2, Current.charControllers.Count);
        Assert.Null(Harness.Find<UIControl_Container>("homeRoot"));

        Harness.Tap("command0");
        Harness.FramesUntil<HomeScreen>();
        Assert.Null(Harness.Find<UIControl_Container>("mallRoot"));
        Assert.Equal(2, Current.charControllers.Count);

        Harness.Tap("command2");
        Harness.FramesUntil<GamesRoomScreen>();
    }

    [Fact]
    public void MallShopCommandsOpenTheirStores()
    {
        Harness.Start(null, 1);
        game.GoToMall(0);
        Harness.Frames(30);
        // command2 opens the pet store and command1 the accessory store; each popup appears some
        // frames after the tap, hence the 300-frame waits.
        Harness.Tap("command2");
        for (int i = 0; i < 300 && game.mallScreen.popup == null; i++)
            Harness.Frames(1);
        Assert.IsType<PetStore>(game.mallScreen.popup);

        Harness.Frames(30);
        Harness.Tap("closeButton", 30);
        Assert.Null(game.mallScreen.popup);
        Harness.Tap("command1");
        for (int i = 0; i < 300 && game.mallScreen.popup == null; i++)
            Harness.Frames(1);
        Assert.IsType<AccessoryStore>(game.mallScreen.popup);
    }

    [Fact]
    public void GamesRoomShowsStarsAndStartsTheChosenGame()
    {
        Harness.Start(null, 2);
        // Pet 1's Simon progress is set to 10 before the room opens, and the room then draws 2
        // star_jump and 10 star_empty sprites.
        PlayerPrefs.SetInt("LevelProg_1_" + game.SCREEN_SIMON, 10);
        game.GoToGamesRoom(1);
        Harness.Frames(30);

        GamesRoomScreen room = game.gamesScreen;
        Assert.Equal(1, room.charControllers[room.selectedChar].theChar.charId);
        Assert.Equal(2, System.Array.FindAll(game.The.ui.children.ToArray(), c => c.info.spriteId == "star_jump").Length);
        Assert.Equal(10, System.Array.FindAll(game.The.ui.children.ToArray(), c => c.info.spriteId == "star_empty").Length);

        // command3 starts the Simon game with the selected pet, id 1, and the room's stars are
        // gone once it runs.
        Harness.Tap("command3");
        Harness.FramesUntil<SimonScreen>();
        Assert.Equal(1, game.simonScreen.cha.charId);
        Assert.Null(System.Array.Find(game.The.ui.children.ToArray(), c => c.info.spriteId == "star_empty"));
    }

    [Fact]
    public void NoPetOpensThePetStoreWithHelpAgainWhenClosed()
    {
        Harness.Start();
        Harness.Frames(20);
        // With no pet owned the home screen opens the pet store with a help panel; closing help
        // leaves no extra popup.
        Assert.IsType<PetStore>(game.homeScreen.popup);
        Assert.Equal("Pulling At The Bar", Harness.Find<UIControl_Label>("helpTitle").text);
        Harness.Tap("helpClose", 30);
        Assert.Null(Harness.Find<UIControl_Label>("helpTitle"));
        Assert.Null(game.homeScreen.popup.extraPopup);

        HomeStorePopup first = game.homeScreen.popup;
        // Closing the store just opens another PetStore, a new instance, while no pet is owned.
        Harness.Tap("closeButton", 30);
        Assert.IsType<PetStore>(game.homeScreen.popup);
        Assert.NotSame(first, game.homeScreen.popup);
    }

    [Fact]
    public void PauseReschedulesNotificationsForEachPet()
    {
        Harness.Start(null, 2);
        // Each pause replaces the whole schedule: 28 for two pets with pet 1's hungry message at
        // index 14, so 14 a pet, and 29 once pet 0's saved energy is lowered to 0.2.
        Harness.host.SendMessage("OnApplicationPause", true);
        Assert.Equal(28, LocalNotifications.scheduled.Count);
        Assert.Contains("I'm Hungry, lets go eat! Love Pet1", LocalNotifications.scheduled[14]);

        PlayerPrefs.SetFloat("Last_EnergyValue_0", 0.2f);
        Harness.host.SendMessage("OnApplicationPause", true);
        Assert.Equal(29, LocalNotifications.scheduled.Count);
    }
}
