/*
 * Each test drives the built game through Game, which runs it as a separate process fed with
 * ';'-separated player commands and collects what it prints. Screen buttons are named directly,
 * "down x", "move x" and "up" touch at a screen x, "frames n" advances time and "key S" presses a
 * key. The tests read Statuses[0] as the state at launch and Statuses[k] as the state after the
 * k-th command, so after Start's three commands the next command gives Statuses[4]. Relaunching
 * the same Game keeps its folder and PlayerPrefs file, which is how stored values are checked
 * across launches.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>
/// One test a job, each through the scene that example/ builds, as a player runs it.
/// </summary>
public class JobTests
{
    // A drag from the screen's middle to this x steers the ball towards 1.44, inside the landing
    // window of ±1.5; to 1134, towards 1.65, outside it.
    private const string SteerJustInside = "down 540;move 1060";
    private const string SteerOutside = "down 540;move 1134";
    /// <summary>
    /// Accepts the policy, closes the daily gift and presses play, so a run is under way and takes
    /// up Statuses[1] to [3].
    /// </summary>
    private const string Start = "AcceptPolicyScreen;CloseGiftScreen;PlayClicked";
    /// <summary>
    /// Drags far to the right and holds for 80 frames so the ball misses the next platform and the
    /// run ends. This adds four statuses, one for each of its commands.
    /// </summary>
    private const string Miss = "down 540;move 1500;frames 80;up";

    [Fact]
    public void Launch_ShowsPolicyOnce_RejectQuits_LinksOpen()
    {
        // Statuses[0] is the screen at launch, before any command runs.
        var game = Play("ShowTermsAndConditions;ShowPrivacyPolicy;RejectPolicyScreen;PlayClicked");
        Assert.Contains("PolicyScreen", Screens(game.Statuses[0]));
        Assert.Contains("open url: terms-and-conditions", game.Lines);
        Assert.Contains("open url: privacy-policy", game.Lines);
        // One status at launch plus one for each of the three commands up to the reject makes
        // four, so the PlayClicked that follows adds none, because the game has quit.
        Assert.Equal(4, game.Statuses.Count);
        // Rejecting the policy stores nothing, so the next launch asks again.
        Assert.DoesNotContain("IsPolicySigned", game.Prefs);

        // The relaunch reads the same prefs file, so accepting now stores the signature for later
        // launches.
        game.Launch("AcceptPolicyScreen");
        Assert.DoesNotContain("PolicyScreen", Screens(game.Last));
        Assert.Contains("IsPolicySigned=1", game.Prefs);

        // A third launch with no commands checks that the stored signature skips the policy screen
        // from the very start.
        Assert.DoesNotContain("PolicyScreen", Screens(game.Launch("").Statuses[0]));
    }

    [Fact]
    public void DailyGift_CoinsOrSkin_OnceADay()
    {
        // With seed 2 the daily gift is 50 coins, and it is stored as well as shown. With the
        // default seed 1 below, it is the gold skin.
        var coins = Play("AcceptPolicyScreen;CloseGiftScreen", seed: 2);
        Assert.Equal("screens: MenuGroup GiftScreen", Screens(coins.Statuses[1]));
        Assert.Contains("| coins 50 |", coins.Statuses[1]);
        Assert.Contains("Coin=50", coins.Prefs);
        Assert.Equal("screens: MenuGroup", Screens(coins.Last));

        var skin = Play("AcceptPolicyScreen");
        Assert.Contains("ClassicBody", skin.Statuses[0]);
        Assert.Contains("GoldBody", skin.Last);
        Assert.Contains("| coins 0 |", skin.Last);

        // Relaunching on the same day opens straight on the menu and plays no gift sound, yet the
        // skin given earlier stays selected.
        skin.Launch("PlayClicked;frames 200");
        Assert.Equal("screens: MenuGroup", Screens(skin.Statuses[0]));
        Assert.DoesNotContain("sound: Gift1", skin.Lines);
        Assert.Contains("GoldBody", skin.Last);
    }

    [Fact]
    public void Run_EveryLandingScores_PlatformsStraightThenSpread()
    {
        // Statuses[4] and [5] are taken after 30 and 70 frames. By 70 frames the first landing has
        // scored, and both early platforms sit at x 0. After 400 frames in all the score is 10 to
        // 12, each landing plays exactly one BallHit1 sound, and later platforms are off centre.
        var game = Play($"{Start};frames 30;frames 40;frames 330");
        Assert.Contains("| score 1 |", game.Statuses[5]);
        Assert.Equal(0, Number(game.Statuses[4], "platform x"));
        Assert.Equal(0, Number(game.Statuses[5], "platform x"));
        var score = Number(game.Last, "score");
        Assert.InRange(score, 10, 12);
        Assert.Equal(score, game.Lines.Count(line => line.StartsWith("sound: BallHit1")));
        Assert.NotEqual(0, Number(game.Last, "platform x"));
        Assert.Contains("LandedOnPaparazziTimes=", game.Prefs);
    }

    [Fact]
    public void Steer_BallFollowsDrag_ClampedAndJitterIgnored_CameraAndShadowFollow()
    {
        // The 5-pixel move to 545 is jitter and leaves the ball at x 0 (Statuses[6]). The move to
        // 720 steers it to 0.38 to 0.5 (Statuses[8]), with the camera trailing and the shadow's x
        // slightly ahead. The move to 2500 is clamped near 2.
        var game = Play($"{Start};down 540;move 545;frames 5;move 720;frames 20;move 2500;frames 20");
        var statuses = game.Statuses;
        Assert.Equal(0, Number(statuses[6], "ball x"));
        var steered = statuses[8];
        Assert.InRange(Number(steered, "ball x"), 0.38f, 0.5f);
        Assert.InRange(Number(steered, "camera x"), 0.01f, 0.5f);
        Assert.InRange(Number(steered, "shadow x") - Number(steered, "ball x"), 0.01f, 0.5f);
        Assert.InRange(Number(game.Last, "ball x"), 1.88f, 2);
        Assert.InRange(Number(game.Last, "camera x"), 1, 2);
    }

    [Fact]
    public void Landing_JustInsideWindowScores_JustOutsideEndsRun()
    {
        // 1.44 lies within the ±1.5 window, so the landing scores. 1.65 lies outside it, so the
        // run ends at score 0.
        var inside = Play($"{Start};{SteerJustInside};frames 40");
        Assert.InRange(Number(inside.Last, "ball x"), 1.3f, 1.5f);
        Assert.Contains("| score 1 |", inside.Last);

        var outside = Play($"{Start};{SteerOutside};frames 40");
        Assert.InRange(Number(outside.Last, "ball x"), 1.5f, 1.65f);
        Assert.Contains("GameOverScreen", Screens(outside.Last));
        Assert.Contains("| score 0 |", outside.Last);
    }

    [Fact]
    public void Miss_StopsRun_StoresBest_ContinueScreenWhileVideoReady()
    {
        // Statuses[^2] is taken right after the Miss's "up", and Last comes 30 frames later.
        // Identical platform text in both shows that the platforms stop once the game is over.
        var game = Play($"{Start};frames 80;{Miss};frames 30");
        var over = game.Statuses[^2];
        Assert.Equal("screens: GameGroup GameOverScreen HighScore", Screens(over));
        Assert.Contains("| score 2 | coins 0 | Best: 2 |", over);
        Assert.Contains("HighScore=2", game.Prefs);
        Assert.Single(game.Lines, line => line.StartsWith("sound: RoundEnd"));
        Assert.Equal(Regex.Match(over, "platform.*? \\|").Value, Regex.Match(game.Last, "platform.*? \\|").Value);

        // Lines are replaced on relaunch, so the single applause sound comes from this second run
        // only.
        game.Launch($"PlayClicked;frames 200;{Miss}");
        Assert.Single(game.Lines, line => line.StartsWith("sound: CrowdApplause"));
    }

    [Fact]
    public void ContinueKeepsScore_DeclineResetsToMenu()
    {
        // Statuses[12] is taken after the "up" that follows the continue. The score of 2 carried
        // over and reached 4. Declining the second continue shows the restart screen
        // (Statuses[^2]) and an interstitial, then resets to the menu with the ball and the
        // platform back at the origin.
        var game = Play($"{Start};frames 80;{Miss};ContinueGameClicked;down 540;frames 100;up;{Miss};DeclineContinueClicked");
        Assert.Contains("ad: rewarded video shown", game.Lines);
        var continued = game.Statuses[12];
        Assert.Equal("screens: GameGroup", Screens(continued));
        Assert.Contains("| score 4 |", continued);

        Assert.Equal("screens: GameGroup RestartScreen HighScore", Screens(game.Statuses[^2]));
        Assert.Contains("ad: interstitial shown", game.Lines);
        Assert.Equal("screens: MenuGroup", Screens(game.Last));
        Assert.Contains("ball x 0.00", game.Last);
        Assert.Contains("platform x 0.00 z 0.00", game.Last);
    }

    [Fact]
    public void Bonuses_CoinCollectedOnLanding_AddsToStoredTotal()
    {
        var game = Play($"{Start};frames 1200");
        var coins = Number(game.Last, "coins");
        Assert.True(coins > 0);
        // coins is a float, but a whole number such as 3 formats as "3", so it matches the integer
        // stored as "Coin=3".
        Assert.Contains($"Coin={coins}", game.Prefs);
        Assert.Contains("CurrentLetter=", game.Prefs);
        var collected = game.Lines.IndexOf(game.Lines.First(line => line.StartsWith("sound: CoinCollect1")));
        // The effect line is expected immediately after the coin sound, which ties the particles
        // to the collection.
        Assert.StartsWith("effect: CoinsCollectedParticles(Clone) at (", game.Lines[collected + 1]);
    }

    [Fact]
    public void Settings_TogglesStoredAndFollowed_FirstLaunchKeepsDefaults()
    {
        // Statuses[0] shows the defaults on a first launch, and Statuses[2] is taken with the
        // settings panel open. Toggling music and vibration turns both off, and closing removes
        // "+settings".
        var game = Play("AcceptPolicyScreen;SettingsClicked;MusicToggled;VibroToggled;CloseSettingsClicked");
        Assert.Contains("| MusicOn SoundsOn VibroOn |", game.Statuses[0]);
        Assert.Contains("screens: MenuGroup GiftScreen +settings |", game.Statuses[2]);
        Assert.Contains("| MusicOff SoundsOn VibroOff |", game.Last);
        Assert.DoesNotContain("+settings", game.Last);

        // The relaunch keeps the stored off values, so no menu music plays. Sounds are still on
        // for the first 40 frames, giving one landing sound, and the landing after SoundsToggled
        // is silent.
        game.Launch("PlayClicked;frames 40;SoundsToggled;frames 40");
        Assert.Contains("| MusicOff SoundsOn VibroOff |", game.Statuses[0]);
        Assert.DoesNotContain("sound: MainMenu pitch 1.00", game.Lines);
        Assert.Single(game.Lines, line => line.StartsWith("sound: BallHit1"));
        Assert.Contains("| MusicOff SoundsOff VibroOff |", game.Last);
    }

    [Fact]
    public void Sounds_MenuMusic_LandingsAtRandomPitch()
    {
        var game = Play($"{Start};frames 300");
        Assert.Contains("sound: MainMenu pitch 1.00", game.Lines);
        var pitches = game.Lines.Where(line => line.StartsWith("sound: BallHit1")).Select(line => Number(line, "pitch")).ToList();
        // Each landing's pitch stays within 1 ± 0.05, and more than one distinct value shows that
        // the pitch varies.
        Assert.All(pitches, pitch => Assert.InRange(pitch, 0.95f, 1.05f));
        Assert.True(pitches.Distinct().Count() > 1);
    }

    [Fact]
    public void Environment_ScrollsWithPlatforms_StopsAtGameOver()
    {
        var game = Play($"{Start};frames 20;frames 20;{Miss};frames 30");
        var statuses = game.Statuses;
        // Statuses[3] is taken just after play at z 0. Statuses[4] and [5] are 20 frames apart,
        // and z falls between them. The last two statuses, 30 frames apart after the miss, have
        // the same z, so the scrolling has stopped.
        Assert.Equal(0, Number(statuses[3], "environment z"));
        Assert.True(Number(statuses[5], "environment z") < Number(statuses[4], "environment z"));
        Assert.Equal(Number(statuses[^2], "environment z"), Number(game.Last, "environment z"));
    }

    [Fact]
    public void StoreOpensAndCloses_LeaderboardShown()
    {
        var game = Play("AcceptPolicyScreen;CloseGiftScreen;OpenStore;CloseStore;LeaderBoardClicked");
        // Statuses[3] is the state after OpenStore, the third command.
        Assert.Equal("screens: MenuGroup StoreScreen", Screens(game.Statuses[3]));
        Assert.Equal("screens: MenuGroup", Screens(game.Last));
        Assert.Contains("leaderboard shown", game.Lines);
    }

    [Fact]
    public void KeyS_SavesNumberedScreenshots()
    {
        var game = Play("key S;frames 1;key S");
        // 0x89 is the first byte of the PNG signature. The second press writes ScreenShot_1.png,
        // so the number goes up with each capture.
        Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(game.Folder, "ScreenShot_0.png"))[0]);
        Assert.True(File.Exists(Path.Combine(game.Folder, "ScreenShot_1.png")));
    }

    [Fact]
    public void FrameTime_ShownAsText()
    {
        // 1000 ms / 60 frames ≈ 16.7 ms, shown to one decimal.
        Assert.EndsWith("| gui 16.7 ms (60 fps)", Play("frames 120").Last);
    }

    [Fact]
    public void Decoration_MovesThroughItsPoints_AndLoops()
    {
        // The next point is taken within 0.15 of the current one.
        var positions = Play("frames 119;frames 30;frames 118;frames 30").Statuses
            .Select(status => Regex.Match(status, @"decoration \((.*?)\)").Groups[1].Value.Split(", ").Select(float.Parse).ToArray()).ToList();
        // Because a point counts as reached within 0.15, a point at x 6 is passed from 5.85 on,
        // hence the lower bounds 6 − 0.15 and 3 − 0.15. Positions are taken after 119, 149, 267
        // and 297 frames, and the last one is back near y 0.
        Assert.InRange(positions[1][0], 5.85f, 6);
        Assert.InRange(positions[2][1], 2.85f, 3);
        Assert.InRange(positions[3][0], -6, -5.5f);
        Assert.InRange(positions[4][0], -4, -2);
        Assert.InRange(positions[4][1], 0, 0.1f);
    }

    [Fact]
    public void StoredBest_ShownAfterRelaunch_WhenRunDoesNotBeatIt()
    {
        // The first run stores a best of 2. The relaunch shows it at once (Statuses[0]) and still
        // shows it after a run that ends at 0.
        var game = Play($"{Start};frames 80;{Miss}");
        game.Launch($"PlayClicked;{Miss}");
        Assert.Contains("| Best: 2 |", game.Statuses[0]);
        Assert.Contains("| score 0 | coins 0 | Best: 2 |", game.Last);
    }
}
