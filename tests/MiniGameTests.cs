/*
 * Plays the mini-games frame by frame through Harness and checks their physics, scoring, sounds
 * and return to the games room, along with how DateOver turns stars into level progress, XP and
 * presents. Each test wipes prefs with Harness.Start, creates one or two pets and enters a game
 * through a game.Start call. PlayUntilOver steps single frames until a condition holds. Tests that
 * change the shared RemoteConfig.data chances put them back in finally, so later tests see the
 * configured values.
 */
using System;
using Priralin;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    static Character Pet { get { return Characters.The().ownedHead; } }

    /// <summary>
    /// Checks the condition before each frame, so a condition that already holds runs no frames;
    /// the final assert fails the test if max frames pass without it.
    /// </summary>
    static void PlayUntilOver(Func<bool> over, int max = 3000)
    {
        for (int i = 0; i < max && !over(); i++)
            Harness.Frames(1);
        Assert.True(over());
    }

    [Fact]
    public void JumpRunsFallsAtAGapAndReturnsToTheGamesRoom()
    {
        Harness.Start(null, 1);
        game.StartJumpGame(Pet);
        JumpScreen jump = game.jumpScreen;
        // Taken before play so the restart below can show platform 3 is laid out at the same place
        // again.
        Vector2 third = jump.platforms[3].position;
        PlayUntilOver(() => jump.over);

        // With no input the runner falls at a gap, somewhere between x 1.5 and 1.8; a fall adds no
        // completed level but still fills fun to 1.
        Assert.InRange(jump.control.position.x, 1.5f, 1.8f);
        Assert.Equal(0, Pet.levelProg[game.SCREEN_JUMP].LevelComplete);
        Assert.Equal(1f, Pet.fun, 2);
        Harness.FramesUntil<GamesRoomScreen>();

        game.StartJumpGame(Pet);
        Assert.Equal(third, game.jumpScreen.platforms[3].position);
    }

    [Fact]
    public void JumpSpringsBounceAndTapJumpsTwice()
    {
        Harness.Start(null, 1);
        game.StartJumpGame(Pet);
        CharacterControl_Jump ctrl = game.jumpScreen.control;
        Platform first = game.jumpScreen.platforms[0];
        // The first platform becomes a spring for just this bounce and is made plain again once it
        // has run.
        first.kind = Platform.KIND_SPRING;
        Harness.Frames(1);
        PlayUntilOver(() => ctrl.currentJumpTime <= 0, 60);
        // A finished bounce leaves currentJumpTime at exactly 0, not below it.
        Assert.Equal(0f, ctrl.currentJumpTime);
        first.kind = Platform.KIND_PLAIN;

        Harness.Frames(120);
        // After 120 frames on plain platforms currentJumpTime reads -1.
        Assert.Equal(-1f, ctrl.currentJumpTime);
        // Holding the button for 12 frames gives two jumps and lifts the runner above 0.6.
        Input.mouseButtons[0] = true;
        Harness.Frames(12);
        Input.mouseButtons[0] = false;
        Assert.Equal(2, ctrl.numJumps);
        Assert.True(ctrl.position.y > 0.6f);
    }

    [Fact]
    public void ClimbBouncesUpUntilSteeredOffAndFallsBelowTheCamera()
    {
        Harness.Start(null, 1);
        game.StartClimbGame(Pet);
        ClimbScreen climb = game.climbScreen;
        // PosYOffset is read before and after 200 frames of bouncing to show the camera climbs
        // while the game is still on.
        float startCamera = climb.PosYOffset();
        Harness.Frames(200);
        Assert.True(climb.PosYOffset() > startCamera);
        Assert.False(climb.over);

        // A sideways tilt of 0.2 steers the pet off the platforms until it falls below the camera
        // offset, which ends the game.
        Input.acceleration = new Vector3(0.2f, 0, 0);
        PlayUntilOver(() => climb.over);
        Assert.True(climb.control.position.y < climb.PosYOffset());
        Harness.FramesUntil<GamesRoomScreen>();
    }

    static int PlatformImages()
    {
        // Counts UI children whose custom texture comes from Graphics/Platforms/, which are the
        // platform images the jump and climb screens add.
        return game.The.ui.children.FindAll(c => c.info.customTexture != null && c.info.customTexture.StartsWith("Graphics/Platforms/")).Count;
    }

    [Fact]
    public void PlatformsAreDrawnAgainstTheCameraUntilTheGameEnds()
    {
        Harness.Start(null, 1);
        game.StartJumpGame(Pet);
        Harness.Frames(30);
        Assert.Equal(JumpScreen.NUM_PLATFORMS, PlatformImages());
        UISpriteHelper sprite = game.jumpScreen.platforms[1].sprite;
        float x = sprite.position.x;
        Harness.Frames(10);
        // Ten frames later platform 1's sprite has moved left as the jump camera follows the
        // runner.
        Assert.True(sprite.position.x < x);

        // The climb game is started while the jump game is still running; the count below shows
        // the climb's platform images are what remain.
        game.StartClimbGame(Pet);
        ClimbScreen climb = game.climbScreen;
        climb.platforms[0].kind = Platform.KIND_SPRING;
        Harness.Frames(1);
        Assert.Equal("0 m", Harness.Find<UIControl_Label>("scoreText").text);
        Assert.Equal(ClimbScreen.NUM_PLATFORMS, PlatformImages());
        sprite = climb.platforms[10].sprite;
        float y = sprite.position.y;
        // For 60 frames the pet stays inside the 0 to 1 screen range while platform 10's sprite y
        // keeps growing as the camera climbs.
        for (int i = 0; i < 60; i++)
        {
            Harness.Frames(1);
            Assert.InRange(Pet.position.y, 0f, 1f);
        }
        Assert.True(sprite.position.y > y);

        // After EndDate(0) and the return to the games room no platform image is left in the UI
        // tree.
        climb.EndDate(0);
        Harness.FramesUntil<GamesRoomScreen>();
        Assert.Equal(0, PlatformImages());
    }

    [Fact]
    public void ClimbSpringsAndRocketsJumpHigher()
    {
        Harness.Start(null, 1);
        game.StartClimbGame(Pet);
        ClimbScreen climb = game.climbScreen;
        CharacterControl_Climb ctrl = climb.control;
        Platform p = climb.platforms[0];
        // Setting y to the platform's y plus platformAdjust and PLATFORM_BOUNDS places the control
        // on platform 0, so StartJump reads that platform's kind.
        ctrl.position = new Vector2(p.position.x + 0.1f, p.position.y + ctrl.platformAdjust + CharacterControl_Climb.PLATFORM_BOUNDS);

        // jumpMod is 1 on a plain platform, 1.8 on a spring and 5 on a rocket; Initialise puts it
        // back to 1.
        ctrl.StartJump();
        Assert.Equal(1f, ctrl.jumpMod);
        p.kind = Platform.KIND_SPRING;
        ctrl.StartJump();
        Assert.Equal(1.8f, ctrl.jumpMod);
        p.kind = Platform.KIND_ROCKET;
        ctrl.StartJump();
        Assert.Equal(5f, ctrl.jumpMod);
        ctrl.Initialise();
        Assert.Equal(1f, ctrl.jumpMod);
    }

    [Fact]
    public void MusicHitsANoteAtTheLineAndEndsOnTheThirdMiss()
    {
        Harness.Start(null, 1);
        game.StartMusicGame(Pet);
        SingScreen sing = game.MainScreen;
        Harness.Frames(20);
        // Twenty frames in, the sing game has the crowd loop as its background and Bell as its hit
        // sound.
        Assert.Equal("Sounds/Crowd0", SoundManager.The().PlayingBackground.clip.name);
        Assert.Equal("Bell", TunePlayer.The().hitSoundName);

        // Waits until the first note has passed the hit line, HIT_LINE times the screen height,
        // then taps the centre.
        PlayUntilOver(() => sing.notes.Count > 0 && sing.notes[0].y > SingScreen.HIT_LINE * Screen.height);
        Harness.Touch(0.5f, 0.5f);
        Assert.Equal(0, sing.misses);
        // The hit counts no miss and leaves no note lower than HIT_WINDOW above the line.
        Assert.Empty(sing.notes.FindAll(n => n.y > (SingScreen.HIT_LINE - SingScreen.HIT_WINDOW) * Screen.height));

        // Three more taps with no note near the line each count a miss, and the third miss ends
        // the game.
        for (int i = 0; i < 3; i++)
            Harness.Touch(0.5f, 0.5f);
        Assert.True(sing.over);
        Assert.Equal(3, sing.misses);
        Assert.Equal(game.ScoreToString(sing.score), Harness.Find<UIControl_Label>("scoreText").text);
        Harness.FramesUntil<GamesRoomScreen>();
    }

    [Fact]
    public void GearLowersTheDifficultyOfItsStatsGame()
    {
        Harness.Start(null, 1);
        game.StartMusicGame(Pet);
        float plain = Pet.levelProg[game.SCREEN_SING].GetDifficulty();
        Characters.The().PurchaseAccessory("Cap", 1010, Character.ACC_POINT_HAT, 1, 2, "255,0,0,255", Pet);
        // Starting the game again picks up the new hat, after which gearMOD is twice gearEffect
        // and the difficulty falls below its value without gear.
        game.StartMusicGame(Pet);

        LevelProgress prog = Pet.levelProg[game.SCREEN_SING];
        Assert.Equal(RemoteConfig.data.gearEffect * 2, prog.gearMOD, 3);
        Assert.True(prog.GetDifficulty() < plain);
    }

    [Fact]
    public void SimonRepeatsTheSequenceAndEndsOnAWrongPad()
    {
        Harness.Start(null, 2);
        // Bell is set first so the assert below shows the Simon game switches the hit sound to
        // Chime.
        TunePlayer.The().hitSoundName = "Bell";
        game.StartSimonGame(Characters.The().ownedTail);
        Assert.Equal("Chime", TunePlayer.The().hitSoundName);
        SimonScreen simon = game.simonScreen;
        // Forty frames let the first sequence play before a pad is tapped.
        Harness.Frames(40);
        int first = simon.sequence[0];
        Harness.Tap("pad" + first);
        Assert.Equal(1, simon.score);
        Assert.Equal("1", Harness.Find<UIControl_Label>("scoreText").text);
        // A correct pad scores 1 and lengthens the sequence to 2 while keeping its first entry.
        Assert.Equal(2, simon.sequence.Count);
        Assert.Equal(first, simon.sequence[0]);

        Harness.Frames(60);
        // Adding 1 modulo NUM_PADS picks a pad other than the expected one whenever there are two
        // or more pads, so this tap is wrong.
        Harness.Tap("pad" + ((simon.sequence[0] + 1) % SimonScreen.NUM_PADS));
        Assert.True(simon.over);
        Harness.FramesUntil<GamesRoomScreen>();
    }

    [Fact]
    public void DateOverWithoutStarsOnlyPlaysTheDay()
    {
        Harness.Start(null, 1);
        game.StartJumpGame(Pet);
        // With zero stars there is no progress and no XP, but today's play is still stamped under
        // PlayedDay_<weekday>_0 with GetDaysFromTick, and Charm 200 and Love 20 stay at their
        // starting amounts.
        game.jumpScreen.DateOver(Pet, game.SCREEN_JUMP, 0);

        Assert.Equal(0, Pet.levelProg[game.SCREEN_JUMP].LevelComplete);
        Assert.Equal(0, Pet.xp);
        Assert.Equal(game.GetDaysFromTick(), PlayerPrefs.GetInt("PlayedDay_" + (int)DateTime.Now.DayOfWeek + "_0"));
        Assert.Equal(1f, Pet.GetWellLoved(), 2);
        Assert.Equal(200, game.Charm);
        Assert.Equal(20, game.Love);
        Assert.Equal(0, Characters.The().numAcc);
    }

    [Fact]
    public void DateOverWithStarsLevelsUpAndGivesAPresent()
    {
        Harness.Start(null, 1);
        ConfigData data = RemoteConfig.data;
        // The present chances are saved here because the test forces them to 0 or 1 below.
        double accChance = data.accChance, pigChance = data.pigChance;
        try
        {
            game.StartJumpGame(Pet);
            // An accChance of 1 forces an accessory present, which shows up in the wardrobe.
            data.accChance = 1;
            // Three stars give 3 XP, which meets CalcXPTargetFromLevel(1) = 3, so the pet reaches
            // level 2 with XP back at 0 and LevelComplete at 1.
            game.jumpScreen.DateOver(Pet, game.SCREEN_JUMP, 3);
            Assert.Equal(1, Pet.levelProg[game.SCREEN_JUMP].LevelComplete);
            Assert.Equal(2, Pet.level);
            Assert.Equal(0, Pet.xp);
            Assert.Equal(1, Characters.The().WardrobeContents());

            data.accChance = 0;
            // With accChance 0 and pigChance 1 the present adds Charm between minPresentCharm and
            // maxPresentCharm, and the single star adds 1 XP.
            data.pigChance = 1;
            game.jumpScreen.DateOver(Pet, game.SCREEN_JUMP, 1);
            Assert.InRange(game.Charm, 200 + data.minPresentCharm, 200 + data.maxPresentCharm);
            Assert.Equal(1, Pet.xp);

            // With both chances at 0 the present goes to Love, between minPresentPigs and
            // maxPresentPigs.
            data.pigChance = 0;
            game.jumpScreen.DateOver(Pet, game.SCREEN_JUMP, 1);
            Assert.InRange(game.Love, 20 + data.minPresentPigs, 20 + data.maxPresentPigs);
        }
        finally
        {
            data.accChance = accChance;
            data.pigChance = pigChance;
        }
        // Thirty frames let the last date's message slide in with its star count and present.
        Harness.Frames(30);
        string text = Harness.Find<UIControl_Label>("message_text").text;
        Assert.StartsWith("1 stars", text);
        Assert.Contains("Present: ", text);

        Harness.FramesUntil<GamesRoomScreen>();
        Assert.Null(Harness.Find<UIControl_Label>("message_text"));
        // Back in the games room the selected pet is id 0, and its height is 0.14 of the screen
        // width expressed in screen-height units.
        Character back = game.gamesScreen.charControllers[game.gamesScreen.selectedChar].theChar;
        Assert.Equal(0, back.charId);
        Assert.Equal(0.14f * Screen.width / Screen.height, back.heightPerc, 3);
    }
}
