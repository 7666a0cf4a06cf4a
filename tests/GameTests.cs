// A test for each thing the game does, run through the example's scenes and commands.
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // the engine stand-in keeps static state
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Data.countAd = 0;
        InterstitialAd.shown = 0;
        Input.touches.Clear();
        EventSystem.current.pointerOverUI = false;
    }

    static void Run(params string[] lines)
    {
        // Command output is thrown away, and the tests read the objects directly instead.
        foreach (string line in lines) Program.Command(line, TextWriter.Null);
    }

    static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
    static Vector3 Position(string name) => Get<Transform>(name).position;

    [Fact]
    public void FlyAStage()
    {
        Run("load Stage1", "play 4");
        // After 4 s (240 frames) the player is expected at 16 units a second from −3.24, that is
        // 60.76, with the wall 7 units behind it and the camera 3.24 ahead.
        Assert.Equal(16f * 4 - 3.24f, Position("Player").x, 2);
        Assert.Equal(Position("Player").x - 7f, Position("Wall").x, 3);
        Assert.Equal(Position("Player").x + 3.24f, Position("Main Camera").x, 3);
        Assert.Equal(1f, Get<SpriteRenderer>("Finger").color.a);
        Run("play 1 1");
        Assert.True(Get<Transform>("Player").rotation.eulerAngles.z > 45f);
        Run("load Stage1", "play 9");
        Assert.InRange(Get<SpriteRenderer>("Finger").color.a, -0.82f, -0.78f);
        Run("load Stage2", "play 9");
        Assert.Equal(1f, Get<SpriteRenderer>("Finger").color.a);
    }

    [Fact]
    public void ClearAStage()
    {
        Run("load Stage3", "play 100");
        // Stage3 has 16 rings (1600 / 100), and "play 100" ends early once the player stops on
        // clearing.
        Assert.Equal(3, PlayerPrefs.GetInt("ClearedStage"));
        Assert.Equal(100, PlayerPrefs.GetInt("Percentage3"));
        Assert.Equal(16, PlayerPrefs.GetInt("RingCount3"));
        Assert.Equal("16/16 rings", Get<Text>("Clear Rings").text);
        Assert.True(Get<Canvas>("Clear Canvas").enabled);
        Assert.False(Get<Canvas>("Retry Canvas").enabled);
        Assert.False(Get<AudioSource>("Main Camera").isPlaying);
        Assert.Equal(0f, Position("Clear Rings").x);
        Assert.Equal(0f, Position("Conglaturations").x);
        float x = Position("Player").x;
        // Once the stage is cleared, a further second of play leaves x unchanged.
        Run("play 1");
        Assert.Equal(x, Position("Player").x);
    }

    [Fact]
    public void FailAStageKeepsTheBest()
    {
        Run("load Stage1", "play 10", "play 1 1");
        // 1959 is Stage1's goal in ringsUpTo, so after about 10 s the player near x 157 gives
        // floor(8.0…), which is 8.
        int percent = (int)System.Math.Floor(Position("Player").x * 100 / 1959);
        Assert.InRange(percent, 8, 9);
        Assert.Equal(percent + "%", Get<Text>("Percent").text);
        Assert.Equal(percent, PlayerPrefs.GetInt("Percentage1"));
        Assert.Equal(1, PlayerPrefs.GetInt("RingCount1"));
        Assert.True(Get<Canvas>("Retry Canvas").enabled);
        Assert.False(Get<Canvas>("Clear Canvas").enabled);
        Assert.Equal(0f, Position("Percent").x);
        Assert.Equal(0f, Position("Retry").x);
        Run("click Retry", "play 1 -1");
        Assert.Equal("-1%", Get<Text>("Percent").text);
        // A worse retry shows its own percent but leaves the saved best and the ring count
        // unchanged.
        Assert.Equal(percent, PlayerPrefs.GetInt("Percentage1"));
        Assert.Equal(1, PlayerPrefs.GetInt("RingCount1"));
    }

    [Fact]
    public void PassedRingsTakeTheOtherColour()
    {
        Run("load Stage2", "play 13");
        GameObject[] rings = GameObject.FindGameObjectsWithTag("Ring");
        // Tagged objects come back in layout order, so rings[i] sits at x 100·(i+1); after 13 s on
        // Stage2 the player is near 204.76, past rings[1] at 200 but short of rings[2] at 300.
        Assert.False(rings[1].GetComponent<BoxCollider2D>().enabled);
        Assert.True(rings[2].GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1f, rings[1].GetComponent<Renderer>().material.color.r);
        Assert.Equal(0f, rings[2].GetComponent<Renderer>().material.color.r);
        Assert.Equal("2", Get<Text>("Combo Text").text);
        Assert.True(Get<TypefaceAnimator>("Combo Text").isPlaying);
        Assert.Equal(0.1f, Get<TrailRenderer>("TrailWhite").time, 4);
        Assert.Equal(0.1f, Get<TrailRenderer>("TrailBlack").time, 4);
        Run("load Stage1", "play 7");
        rings = GameObject.FindGameObjectsWithTag("Ring");
        Assert.Equal(0f, rings[0].GetComponent<Renderer>().material.color.r);
        Assert.Equal(1f, rings[1].GetComponent<Renderer>().material.color.r);
        Assert.Equal("1", Get<Text>("Combo Text").text);
    }

    [Fact]
    public void RetryCountsPlaysAndEveryThirdFailShowsAnAd()
    {
        Run("load Stage4", "play 1 1", "click Retry", "play 1 1");
        // Retrying reloads the same scene: Stage4 is build index 6, three places after Opening,
        // Credits and Config.
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, InterstitialAd.shown);
        Run("click Retry");
        Assert.Equal(-3.24f, Position("Player").x);
        Assert.False(Get<Canvas>("Retry Canvas").enabled);
        Run("play 1 1");
        // The third failed play shows one ad and resets countAd to 0; the next failed play shows
        // none.
        Assert.Equal(1, InterstitialAd.shown);
        Assert.Equal(0, Data.countAd);
        Run("click Retry", "play 1 1");
        Assert.Equal(1, InterstitialAd.shown);
    }

    [Fact]
    public void DeveloperTapsCountFromCreditsOpening()
    {
        Run("load Opening", "click Credit");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        for (int i = 0; i < 10; i++) Run("click Developer");
        Run("click Back");
        Assert.Equal("Opening", SceneManager.GetActiveScene().name);
        Assert.Equal(10, PlayerPrefs.GetInt("ClearedStage"));
        Run("click Credit");
        for (int i = 0; i < 10; i++) Run("click Developer");
        Run("click Back");
        Assert.Equal(10, PlayerPrefs.GetInt("ClearedStage"));
        Run("click Credit");
        for (int i = 0; i < 20; i++) Run("click Developer");
        Run("click Back");
        // Ten taps in one Credits visit give ClearedStage 10, another ten keep it at 10, and
        // twenty in one visit bring it back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ClearedStage"));
    }

    static float Drag(string scene, string over)
    {
        // Drag puts a finger down, runs one frame, moves the finger up 50 pixels, plays a second,
        // then lifts it; the " ui" suffix marks the finger as over UI for both touches.
        Run("load " + scene, "touch began 500 500" + over, "play 0.02", "touch moved 500 550" + over, "play 1", "touch none");
        return Position("Player").y;
    }

    [Fact]
    public void TouchSteersUnlessItBeganOverUI()
    {
        float still = Drag("Stage1", " ui");
        Run("load Stage1", "play 1.02");
        Assert.Equal(Position("Player").y, still);
        // The same run without UI is expected to rise 50 × 0.008 × 1.2 / 0.2 = 2.4 units higher
        // than the run that began over UI.
        Assert.Equal(50 * 0.008f * 1.2f / 0.2f, Drag("Stage1", "") - still, 2);
    }

    [Fact]
    public void ConfigSensitivityIsKept()
    {
        float still = Drag("Stage1", " ui");
        // One frame in Config (0.02 s rounds to 1 frame) is enough for the slider at 0.4 to be
        // saved as Speed 2.
        Run("load Config", "slider 0.4", "play 0.02");
        Assert.Equal(2f, PlayerPrefs.GetFloat("Speed"), 4);
        // With Speed 2 the same drag is expected to rise 50 × 0.008 × 2 = 0.8 units.
        Assert.Equal(50 * 0.008f * 2f, Drag("Stage1", "") - still, 2);
        Run("load Config");
        // The layout sets the slider to 1.2, so reading 0.4 here means the saved Speed was applied
        // back to it on load.
        Assert.Equal(0.4f, Get<Slider>("ConfigSlider").value, 4);
        Run("play 0.02");
        Assert.Equal(2f, PlayerPrefs.GetFloat("Speed"), 4);
    }
}
