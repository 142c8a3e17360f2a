/*
 * Checks smaller pieces of game logic in isolation, most after a Harness.Start because they read
 * prefs, remote config or the UI tree. The state machine, resource reader and e-mail tests run
 * without one. Tests that change shared values such as Screen.width, returnAdsGoogle or the
 * platform set them back before finishing.
 */
using System.Collections.Generic;
using Priralin;
using UnityEngine;
using Xunit;

public class PiecesTests
{
    /// <summary>
    /// Counts SlideFinished calls so the slide test can see the callback fire exactly once.
    /// </summary>
    class Listener : Messenger
    {
        public int finished;
        public override void SlideFinished() { finished++; }
    }

    [Fact]
    public void StateMachineStartsTheFirstStateAndSwitches()
    {
        List<string> log = new List<string>();
        SimpleStateMachine sm = new SimpleStateMachine();
        sm.RegisterState(p => log.Add("start1 from " + p), n => log.Add("end1 to " + n), () => log.Add("update1"), 1);
        sm.RegisterState(p => log.Add("start2 from " + p), null, null, 2);
        sm.Update();
        sm.Update();
        Assert.True(sm.SetState(2));
        Assert.False(sm.SetState(3));
        // Registering starts nothing: the first Update starts state 1 from -1, the second runs its
        // update, SetState(2) ends 1 toward 2 and starts 2 from 1, and the unregistered 3 returns
        // false and logs nothing.
        Assert.Equal(new[] { "start1 from -1", "update1", "end1 to 2", "start2 from 1" }, log);
    }

    [Fact]
    public void TextAssetStreamReaderReadsAResource()
    {
        using (TextAssetStreamReader reader = TextAssetStreamReader.Create("Config/MWConfig"))
        {
            // The first line of the Config/MWConfig text resource is the app name; a missing
            // resource gives null rather than a reader.
            Assert.Equal("appName=Date City 2", reader.ReadLine());
        }
        Assert.Null(TextAssetStreamReader.Create("Config/Missing"));
    }

    [Fact]
    public void SlideTextSlidesInStaysSlidesOutAndCallsBack()
    {
        Harness.Start();
        Listener listener = new Listener();
        SlideText slide = new SlideText(listener, "Hello");
        // After 0.1 s the label is up and anchored at 87.5% of screen height; at 0.9 s it is
        // displaying, at 2.9 s it is fully in, and at 3.0 s it is sliding out.
        slide.Update(0.1f);
        Assert.Equal("Hello", Harness.Find<UIControl_Label>("message_text").text);
        Assert.Equal("0%sw,87.5%sh", slide.root.info.offset);
        slide.Update(0.8f);
        Assert.True(slide.displaying);
        slide.Update(2f);
        Assert.Equal(SlideOn.STATE_IN, slide.state);
        slide.Update(0.1f);
        Assert.Equal(SlideOn.STATE_SLIDING_OUT, slide.state);
        Assert.Equal(0, listener.finished);
        // Another 0.9 s finishes the slide out, calls SlideFinished once and removes the label
        // from the UI.
        slide.Update(0.9f);
        Assert.Equal(1, listener.finished);
        Assert.Null(Harness.Find<UIControl_Label>("message_text"));
    }

    [Fact]
    public void AdFlagsFollowTheRemoteSettings()
    {
        Harness.Start();
        game.showReturnAd = true;
        Assert.True(game.showReturnAd);
        // returnAdsGoogle 0 turns the flag off even though it was set true.
        RemoteConfig.data.returnAdsGoogle = 0;
        Assert.False(game.showReturnAd);
        RemoteConfig.data.returnAdsGoogle = 1;

        // With _showHomeAd reset to 0 each read of showHomeAd counts once, and only the third of
        // the four reads is true.
        game._showHomeAd = 0;
        Assert.Equal(new[] { false, false, true, false }, new[] { game.showHomeAd, game.showHomeAd, game.showHomeAd, game.showHomeAd });
    }

    [Fact]
    public void EmailComposerOpensOnAndroidOnly()
    {
        // Console output is captured because the composer writes its e-mail line there; only the
        // call made on Android writes one.
        System.IO.TextWriter old = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        game.showEmailComposer("a@b.c", "Hi", "text", false);
        Application.platform = RuntimePlatform.Android;
        game.showEmailComposer("a@b.c", "Hello", "text", false);
        Application.platform = RuntimePlatform.LinuxPlayer;
        System.Console.SetOut(old);
        Assert.Equal("E-mail to a@b.c: Hello", log.ToString().Trim());
    }

    [Fact]
    public void TradeStarsAndXPRules()
    {
        Harness.Start();
        game.Charm = 5;
        game.Love = 25;
        // With Charm 5 and Love 25, CanTrade allows up to 105 and refuses 106.
        Assert.True(game.CanTrade(105));
        Assert.False(game.CanTrade(106));

        // Sample star counts: time 150 gives 2, height 80 gives 2, distance 60 gives 1 and Simon 9
        // gives 2; with the Cheat_EasyStars pref a Simon score of 2 already earns 2.
        Assert.Equal(2, game.CalcStarCountTime(150, 0));
        Assert.Equal(2, game.CalcStarCountHeight(80, 0));
        Assert.Equal(1, game.CalcStarCountDist(60, 0));
        Assert.Equal(2, game.CalcStarCountSimon(9, 0));
        PlayerPrefs.SetInt("Cheat_EasyStars", 1);
        Assert.Equal(2, game.CalcStarCountSimon(2, 0));

        // The XP target is 3 at level 1 and 6 at level 3; IAP packs 0 to 2 give 50, 200 and 500
        // coins, and index 3 gives 0.
        Assert.Equal(3, game.CalcXPTargetFromLevel(1));
        Assert.Equal(6, game.CalcXPTargetFromLevel(3));
        Assert.Equal(new[] { 50, 200, 500, 0 }, new[] { game.GetCoinsForIAP(0), game.GetCoinsForIAP(1), game.GetCoinsForIAP(2), game.GetCoinsForIAP(3) });
    }

    [Fact]
    public void TextColourAndGeometryHelpers()
    {
        // Scores are hundredths of seconds, so 1234 reads 12.34, right-aligned to nine characters;
        // 123400 reads 1234.00 and fills the width with no padding.
        Assert.Equal("    12.34 seconds ", game.ScoreToString(1234));
        Assert.Equal("1234.00 seconds ", game.ScoreToString(123400));
        // Gradient colours are r,g,b,a strings: 0.75 gives 127,255,0,255 and 0.25 gives
        // 255,127,0,255.
        Assert.Equal("127,255,0,255", game.GetGradientColour(0.75f));
        Assert.Equal("255,127,0,255", game.GetGradientColour(0.25f));

        // On a 1000-pixel-wide screen the fretboard starts at x 400 and its inner part at 418 with
        // a width of 576.6; width is put back to 1024 because Screen.width is shared by every
        // test.
        Screen.width = 1000;
        Assert.Equal(400f, game.GetFretboardStartX());
        Assert.Equal(418f, game.GetFretboardInnerStartX(), 3);
        Assert.Equal(576.6f, game.GetFretboardInnerWidth(), 3);

        UIControl_Sprite sprite = new UIControl_Sprite();
        // Arguments 100,100,200,100 keep the middle half of v, 0.25 to 0.75; 100,100,100,200 crop
        // u the same way.
        game.SetNoStretchUVs(sprite, 100, 100, 200, 100);
        Assert.Equal(0.25f, sprite.info.uvMin.y);
        Assert.Equal(0.75f, sprite.info.uvMax.y);
        game.SetNoStretchUVs(sprite, 100, 100, 100, 200);
        Assert.Equal(0.25f, sprite.info.uvMin.x);
        Screen.width = 1024;
    }

    [Fact]
    public void ZooRatingIsOwnedCountTimesLevels()
    {
        Harness.Start();
        // Two owned pets at levels 3 and 4 give a rating of 2 × (3 + 4) = 14, and GetZooRating
        // also stores the owned count, 2, in Total_Characters.
        PlayerPrefs.SetInt("Character_Owned1", 1);
        PlayerPrefs.SetInt("Character_Owned4", 1);
        PlayerPrefs.SetInt("CharacterLevel_1", 3);
        PlayerPrefs.SetInt("CharacterLevel_4", 4);
        Assert.Equal(14, game.The.GetZooRating());
        Assert.Equal(2, PlayerPrefs.GetInt("Total_Characters"));
    }
}
