/*
 * Plays the game end to end through Host's text commands (wait, tap, point, key, show) and checks
 * the scene objects, the catcher's public fields, saved prefs and console output. xUnit makes a
 * new GameTests instance per test, so Host.Build runs before each one. Parallel runs are off
 * because the tests share static helpers and swap the process-wide console writers. The helpers
 * chain together: StartMode reaches a mode's help card, Begin starts the run with the spawner
 * stopped, Drop lands one chosen block on the catcher, and Lose ends the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// What the game does, from the title to the ending, then the rules behind it; all through the host's
/// scene, driven with the host's commands as a player would.
public class GameTests
{
    public GameTests() => Host.Build();

    /// <summary>
    /// Runs the commands in order and joins the text each one returns, so a test can compare the
    /// whole reply, e.g. "tap ArcadeMode: nothing hit\n".
    /// </summary>
    static string Do(params string[] commands) => string.Concat(commands.Select(Host.Command));
    static GameObject Find(string name) => Host.Find(name);
    static PlantManager Plant => Find("Plant").GetComponent<PlantManager>();
    /// <summary>
    /// Keeps only the first line of the show reply, the list of active screens, e.g. "screens: Main
    /// Ending" once a run has ended.
    /// </summary>
    static string Screens => Do("show").Split('\n')[0];
    /// <summary>
    /// Takes the first listed colour that differs from the catcher's current one, so the block is
    /// sure to mismatch; after a recolour it can name a different colour, which is why one test
    /// stores it first.
    /// </summary>
    static string Other => new[] { "紫", "红", "黄", "蓝", "绿" }.First(c => c != Plant.PlantColor);
    /// <summary>
    /// Counts both spawned and dropped blocks, since it takes every object in Engine.objects that
    /// has a CubePrefabScript.
    /// </summary>
    static GameObject[] Blocks => Engine.objects.Where(g => g.GetComponent<CubePrefabScript>() != null).ToArray();

    /// <summary>
    /// The writer is never swapped back, so later writes keep going into it until the next call.
    /// </summary>
    static string Printed(Action act, bool error = false)
    {
        var text = new StringWriter();
        // The tests pass error for "sound:" lines and leave it off for the share and feedback
        // lines.
        if (error) Console.SetError(text); else Console.SetOut(text);
        act();
        return text.ToString();
    }

    /// From the title to a started mode, its help card still up, so no blocks fall yet.
    static void StartMode(string mode) => Do("wait 1", "tap GameStart", "wait 1.3", "tap " + mode, "wait 1.2");

    /// The run's clock started with the spawner stopped, so only dropped blocks fall.
    static void Begin()
    {
        // Tapping the help card stamps Plant.t with Time.time, as BeginRun shows; stopping
        // TopArea's spawner afterwards leaves only dropped blocks in play.
        Do("tap Help", "wait 0.1");
        Find("TopArea").GetComponent<CreatPrefabScript>().StopPrefab();
    }

    /// A block dropped just above the catcher, and the time for it to fall on it.
    static void Drop(string colour, string form = "块")
    {
        // The colour and form are set before the wait, and the default form "块" is the plain
        // scoring block.
        var block = UnityEngine.Object.Instantiate(Host.Prefab.GetComponent<CubePrefabScript>());
        (block.colorname, block.formname) = (colour, form);
        block.transform.position = Plant.transform.position + new Vector3(0, 0.6f, 0);
        Do("wait 0.6");
    }

    /// A wrong block with no lives left, and the 2 s until the ending shows.
    static void Lose()
    {
        // Only ends the run when life is 0; with a life left, the wrong block costs that life
        // instead.
        Drop(Other);
        // With Drop's 0.6 s this makes 2.2 s. The ending is still absent at 1.8 s and shown by 2.2
        // s.
        Do("wait 1.6");
    }

    [Fact]
    public void Start_ShowsTitleAndSlidesItsButtonsIn()
    {
        Assert.Equal("screens: Title", Screens);
        // The start button waits parked at x = -7 and needs 1 s to slide in.
        Assert.Equal(-7f, Find("GameStart").transform.position.x);
        Do("wait 1");
        Assert.Equal(new Vector3(0.8f, -3f, 0), Find("GameStart").transform.position);
        Assert.Equal(new Vector3(-0.8f, -4f, 0), Find("Promot").transform.position);
    }

    [Fact]
    public void ChooseMode_SlidesModeButtonsInWithCollidersOffWhileMoving()
    {
        Do("wait 1", "tap GameStart", "wait 0.5");
        // At 0.5 s the mode buttons are still moving with their colliders off, so a tap hits
        // nothing; by 1.3 s they are in place and GameStart has slid out.
        Assert.False(Find("ClassMode").collider.enabled);
        Assert.Equal("tap ArcadeMode: nothing hit\n", Do("tap ArcadeMode"));
        Do("wait 0.8");
        Assert.Equal(new Vector3(1f, -2.5f, 0), Find("ClassMode").transform.position);
        Assert.Equal(new Vector3(0f, -3.5f, 0), Find("ZenMode").transform.position);
        Assert.Equal(new Vector3(-1f, -4.5f, 0), Find("ArcadeMode").transform.position);
        Assert.Equal(-7f, Find("GameStart").transform.position.x);
        Assert.True(Find("ClassMode").collider.enabled && Find("GameStart").collider.enabled);
    }

    [Theory]
    [InlineData("ClassMode", "经典")]
    [InlineData("ZenMode", "禅")]
    [InlineData("ArcadeMode", "街机")]
    public void StartMode_ShowsPlayScreenWithTheModesHelpCard(string mode, string picture)
    {
        // The taps in StartMode report "sound: Click" on standard error.
        Assert.Contains("sound: Click", Printed(() => StartMode(mode), error: true));
        Assert.Equal("screens: Main", Screens);
        Assert.Equal(picture, Find("Help").GetComponent<tk2dSprite>().spriteName);
        Assert.Equal(mode, Find("Main").GetComponent<GameManager>().Mode);
        Assert.Equal(new Vector3(1, 1, 1), Plant.transform.localScale);
        // The catcher's colour must occur within the string of the five colour names.
        Assert.Contains(Plant.PlantColor, "紫红黄蓝绿");
        // The help card holds back spawning, so no blocks exist yet.
        Assert.Empty(Blocks);
    }

    [Fact]
    public void BeginRun_HelpCardTapStartsTheClockAndTheBlocks()
    {
        StartMode("ClassMode");
        Do("tap Help");
        Assert.False(Find("Help").activeSelf);
        Assert.Equal(Time.time, Plant.t);
        Do("wait 1");
        Assert.NotEmpty(Blocks);
        // After 1 s every spawned block is still between y -6 and 4.1.
        Assert.All(Blocks, b => Assert.InRange(b.transform.position.y, -6f, 4.1f));
    }

    [Fact]
    public void Steer_CatcherFollowsPointerWithinItsRange()
    {
        StartMode("ClassMode");
        Begin();
        Do("point 1.5", "wait 0.1");
        Assert.Equal(1.5f, Plant.transform.position.x, 3);
        // The pointer at x 3 leaves the catcher at 1.5, so 1.5 is its right-hand limit.
        Do("point 3", "wait 0.1");
        Assert.Equal(1.5f, Plant.transform.position.x, 3);
    }

    [Fact]
    public void Classic_SameColourScoresAndRaisesTheTouchArea_HeartAddsALife()
    {
        StartMode("ClassMode");
        // No Begin is needed, because a dropped block scores even while the help card is up.
        Drop(Plant.PlantColor);
        Assert.Equal(1, Plant.score);
        Assert.Equal(-0.8f, Find("TouchArea").transform.position.y, 3);
        // A matching "心" block adds a life and shows one more life icon.
        Drop(Plant.PlantColor, "心");
        Assert.Equal(1, Plant.life);
        Assert.True(Find("life1").activeSelf);
        Assert.False(Find("life2").activeSelf);
    }

    [Fact]
    public void Zen_SpeedsUpScoresOneAndEndsOnAWrongBlock()
    {
        StartMode("ZenMode");
        Begin();
        Do("wait 5");
        // After 5 s of Zen the fall speed reads 2.5, to one decimal place.
        Assert.Equal(2.5f, Plant.Cp.speed, 1);
        Drop(Plant.PlantColor);
        Assert.Equal(1, Plant.score);
        Lose();
        Assert.Equal("screens: Main Ending", Screens);
    }

    [Fact]
    public void Arcade_ScoresBuildsTheComboAndEndsAfterSixtySeconds()
    {
        StartMode("ArcadeMode");
        Begin();
        Drop(Plant.PlantColor);
        // The second catch in the Arcade test below brings the speed to 3, so each combo step adds
        // 0.5 here.
        Assert.Equal((1, 1, 2.5f), (Plant.score, Plant.Com, Plant.Cp.speed));
        Do("wait 29.4");
        // This is 30 s after Begin, counting Drop's 0.6 s; the time bar's ClipRect.x then reads
        // -0.5.
        Assert.Equal(-0.5f, Plant.TimeLive.ClipRect.x, 2);
        Do("wait 31");
        // At 61 s the run has stopped, but the ending only shows within the next 1.1 s.
        Assert.Equal("screens: Main", Screens);
        Do("wait 1.1");
        Assert.Equal("screens: Main Ending", Screens);
    }

    [Fact]
    public void Ending_ShowsScoreAndSavesTheFirstBest()
    {
        StartMode("ClassMode");
        Drop(Plant.PlantColor);
        Lose();
        Assert.Equal("1", Find("EndScore").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("1", Find("BestScore").GetComponent<tk2dTextMesh>().text);
        // The best is saved per mode under the key "ClassScore".
        Assert.Equal(1, SSWPrefs.GetInt("ClassScore"));
    }

    [Fact]
    public void Restart_PlaysTheSameModeFromAFreshStart()
    {
        StartMode("ZenMode");
        Drop(Plant.PlantColor);
        Lose();
        Do("tap Restart", "wait 1.2");
        Assert.Equal("screens: Main", Screens);
        Assert.Equal("ZenMode", Find("Main").GetComponent<GameManager>().Mode);
        // Score and life are back to 0, the help card is up again and the catcher scale is back to
        // 1.
        Assert.Equal((0, 0), (Plant.score, Plant.life));
        Assert.True(Find("Help").activeSelf);
        Assert.Equal(1f, Plant.transform.localScale.x);
    }

    [Fact]
    public void ToMune_ReturnsToTheTitleWithModeButtonsParked()
    {
        StartMode("ClassMode");
        Lose();
        Do("tap ToMune", "wait 1");
        Assert.Equal("screens: Title", Screens);
        // The mode buttons end up parked at x = 7 and GameStart is back in its title spot.
        Assert.Equal(new Vector3(7f, -2.5f, 0), Find("ClassMode").transform.position);
        Assert.Equal(new Vector3(0.8f, -3f, 0), Find("GameStart").transform.position);
    }

    [Fact]
    public void Music_TapTogglesTheMusicAndTheButtonSprite()
    {
        var music = Find("SenceManager").GetComponent<AudioManager>().Music;
        Do("wait 1", "tap Music");
        Assert.True(music.mute);
        Assert.Equal("音乐关", Find("Music").GetComponent<tk2dSprite>().spriteName);
        Do("tap Music");
        Assert.False(music.mute);
        Assert.Equal("音乐开", Find("Music").GetComponent<tk2dSprite>().spriteName);
    }

    [Fact]
    public void Share_SendsTheScoreMessage()
    {
        StartMode("ZenMode");
        Drop(Plant.PlantColor);
        Lose();
        // The share message starts with "share: " and carries the score as "1分".
        Assert.Matches("^share: .*1分", Printed(() => Do("tap Share")));
    }

    [Fact]
    public void Feedback_OpensTheFeedbackScreen()
    {
        Assert.Equal("feedback: opened\n", Printed(() => Do("wait 1", "tap FeedBack")));
    }

    [Fact]
    public void Quit_BackKeyQuitsTheApplication()
    {
        bool quit = false;
        // The quitting event is the only sign of the quit, so the test records it.
        Application.quitting += () => quit = true;
        Do("key escape");
        Assert.True(quit);
    }

    [Fact]
    public void SSWPrefs_StoresUnderTheAppIdAndDoesNothingBeforeInit()
    {
        SSWPrefs.Init("7");
        SSWPrefs.SetInt("k", 3);
        // Keys are stored under the app id and an underscore: Init("7") and key "k" give "7_k".
        Assert.Equal(3, PlayerPrefs.GetInt("7_k"));
        // Clearing the private hasInited flag acts as if Init was never called. SetInt is then
        // ignored, and the getters return 0 and "" instead of the defaults passed in.
        typeof(SSWPrefs).GetField("hasInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        SSWPrefs.SetInt("k", 5);
        Assert.Equal(3, PlayerPrefs.GetInt("7_k"));
        Assert.Equal(0, SSWPrefs.GetInt("k", 9));
        Assert.Equal("", SSWPrefs.GetString("k", "x"));
        // Initialising again puts SSWPrefs back in an initialised state for later tests.
        SSWPrefs.Init("");
    }

    [Fact]
    public void Classic_LevelsUpOnceEachTimeAtTheTop_AndScoresTheShownLevel()
    {
        StartMode("ClassMode");
        var sounds = Printed(() =>
        {
            for (int i = 0; i < 15; i++)
            {
                Drop(Plant.PlantColor);
                // A 1 s wait after every fifth catch (i = 4, 9, 14) lets each level up play once:
                // 15 catches give level 3 and three Levelup sounds.
                if (i % 5 == 4) Do("wait 1");
            }
        }, error: true);
        Assert.Equal((15, 3), (Plant.score, Plant.level));
        // Splitting on the sound text gives one more piece than it has matches.
        Assert.Equal(3, sounds.Split("sound: Levelup").Length - 1);
        Assert.Equal(-1.5f, Find("TouchArea").transform.position.y, 3);
        Drop(Plant.PlantColor);
        // The next catch adds 2, the number LevelText shows, although level reads 3: 15 + 2 = 17.
        Assert.Equal(17, Plant.score);
        Assert.Equal("2", Plant.LevelText.text);
    }

    [Fact]
    public void Classic_HeartsStopAtFive()
    {
        StartMode("ClassMode");
        // Six hearts leave life at 5, so the sixth adds nothing.
        for (int i = 0; i < 6; i++) Drop(Plant.PlantColor, "心");
        Assert.Equal(5, Plant.life);
        Assert.True(Find("life5").activeSelf);
    }

    [Fact]
    public void Classic_WrongColourCostsALife_OrWithNoneEndsTheRunTwoSecondsLater()
    {
        StartMode("ClassMode");
        Drop(Plant.PlantColor, "心");
        Drop(Plant.PlantColor);
        // The colour is stored first because Other changes once the catcher takes the dropped
        // colour.
        var other = Other;
        Drop(other);
        Do("wait 1");
        // The wrong block takes the only life, recolours the catcher to the block's colour and
        // lowers TouchArea to -1.5.
        Assert.Equal((0, other), (Plant.life, Plant.PlantColor));
        Assert.Equal(-1.5f, Find("TouchArea").transform.position.y, 3);
        Drop(Other);
        Do("wait 1.2");
        // With no lives, the next wrong block drops life to -1, and the ending comes 2 s later.
        Assert.Equal((-1, "screens: Main"), (Plant.life, Screens));
        Do("wait 0.4");
        Assert.Equal("screens: Main Ending", Screens);
    }

    [Theory]
    [InlineData("ClassMode")]
    [InlineData("ZenMode")]
    [InlineData("ArcadeMode")]
    public void Bar_ScoresNothingAndAWrongOneOnlyRecolours(string mode)
    {
        StartMode(mode);
        Drop(Plant.PlantColor, "条");
        Drop(Plant.PlantColor);
        var (score, combo, life, other) = (Plant.score, Plant.Com, Plant.life, Other);
        Drop(other, "条");
        Do("wait 2.5");
        // A matching bar adds no score, since the total is 1 after a bar and a catch. A wrong bar
        // only recolours, leaving the combo and life unchanged and the run going.
        Assert.Equal((1, combo, life, other), (score, Plant.Com, Plant.life, Plant.PlantColor));
        Assert.Equal("screens: Main", Screens);
    }

    [Fact]
    public void Arcade_WrongColourRecoloursAndResetsTheCombo()
    {
        StartMode("ArcadeMode");
        Drop(Plant.PlantColor);
        Drop(Plant.PlantColor);
        Assert.Equal(3f, Plant.Cp.speed);
        Drop(Other);
        Do("wait 2.5");
        // A wrong colour in Arcade keeps the score, resets the combo to 0 and does not end the
        // run.
        Assert.Equal((2, 0, "screens: Main"), (Plant.score, Plant.Com, Screens));
    }

    [Fact]
    public void Best_IsSavedOnlyWhenBeatenAndKeptPerMode()
    {
        StartMode("ClassMode");
        Drop(Plant.PlantColor);
        Drop(Plant.PlantColor);
        Lose();
        Do("tap Restart", "wait 1.2");
        Drop(Plant.PlantColor);
        Lose();
        // A second Classic run scoring 1 leaves the earlier best of 2 in place.
        Assert.Equal(("1", "2"), (Find("EndScore").GetComponent<tk2dTextMesh>().text, Find("BestScore").GetComponent<tk2dTextMesh>().text));
        Do("tap ToMune");
        StartMode("ZenMode");
        Drop(Plant.PlantColor);
        Lose();
        Assert.Equal("1", Find("BestScore").GetComponent<tk2dTextMesh>().text);
        // Each mode keeps its own best, so Zen's first run saves 1 without touching Classic's 2.
        Assert.Equal((2, 1), (SSWPrefs.GetInt("ClassScore"), SSWPrefs.GetInt("ZenScore")));
    }
}
