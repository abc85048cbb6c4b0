/*
 * Each test launches the game through Host into its own temporary save folder, drives it with text
 * commands such as start, fly, swipe, ads, retry, sound, music and the shop purchases, then checks
 * scene objects by name and the GameSettings row in the save's SQLite file. Play sends the
 * commands and captures everything written to the console, so a test can assert on log messages
 * and exception text as well as results. Save and Saved change or read row ID 1 directly, and most
 * changes show up only after the next Host.Launch. The tests share Host's static scene, so they
 * must run one after another.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, as Unity's is: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job played from the example's start and frames, each test with its own save folder.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests for every test, so every test gets a fresh folder and starts
    /// from a save that does not exist yet.
    /// </summary>
    readonly string save = Directory.CreateTempSubdirectory().FullName;

    static Plane Plane => Host.Get("Plane").GetComponent<Plane>();
    static string Label(string name) => Host.Get(name).GetComponent<Text>().text;
    static bool Showing(string image) => Host.Get(image).GetComponent<Image>().enabled;
    static AudioSource Audio(string name) => Host.Get(name).GetComponent<AudioSource>();
    /// <summary>
    /// The banner is checked through the shown flag on the scene's current AdmobManager, so after a
    /// retry it reads the new manager's banner.
    /// </summary>
    static bool BannerShown => Host.Get("Admob").GetComponent<AdmobManager>().bannerView.shown;

    /// <summary>Runs the commands and returns all that they printed.</summary>
    static string Play(params string[] commands)
    {
        // The real console is kept and put back afterwards, so only output written during these
        // commands is returned. That output holds each command's result and anything the game
        // logged while it ran.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands)
            Console.WriteLine(Host.Run(command));
        Console.SetOut(console);
        return output.ToString();
    }

    // A steep climb into the ceiling barrier.
    static readonly string[] crash = { "swipe 600", "fly 2" };

    /// <summary>
    /// This is the database file that Launch creates in the save folder, so the tests read and
    /// write the same row as the game.
    /// </summary>
    SqliteConnection Open()
    {
        var connection = new SqliteConnection("URI=file:" + Path.Combine(save, "com.Crazy_Games.Folly_Plane.db"));
        connection.Open();
        return connection;
    }

    /// <summary>
    /// Only row ID 1 is read. The value is cast to long because SQLite integer columns come back as
    /// Int64. The column name goes straight into the SQL, so it must be one of the fixed names used
    /// below.
    /// </summary>
    long Saved(string column)
    {
        using SqliteConnection connection = Open();
        using SqliteCommand command = new SqliteCommand("SELECT " + column + " FROM GameSettings WHERE ID = 1", connection);
        return (long)command.ExecuteScalar();
    }

    /// <summary>
    /// The game does not see a write here until it reads the row again: at the next Launch, or at
    /// start for Sound.
    /// </summary>
    void Save(string column, long value)
    {
        using SqliteConnection connection = Open();
        using SqliteCommand command = new SqliteCommand("UPDATE GameSettings SET " + column + " = @value WHERE ID = 1", connection);
        command.Parameters.AddWithValue("@value", value);
        command.ExecuteNonQuery();
    }

    [Fact]
    public void LaunchMakesTheSaveThenReadsTheChangedRowBack()
    {
        // The first launch writes the defaults (100 coins, all upgrade levels 0, music and sound
        // on) and pauses the game on the menu with timeScale 0.
        Host.Launch(save);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Equal(new long[] { 100, 0, 0, 0, 1, 1 }, new[] { "Coin", "PlaneSizeLevel", "PlaneMovement", "PlaneFuelReducationRate", "Music", "Sound" }.Select(Saved));
        Assert.Equal(new[] { "100", "1", "0/5", "500", "0/5", "500" }, new[] { "Coin Label", "Level Label", "PS Level", "PS Price", "PFRR Level", "PFRR Price" }.Select(Label));
        Assert.True(BannerShown);

        // Values written between launches test that Launch reads the row back and does not
        // overwrite it.
        Save("Coin", 7000);
        Save("PlaneSizeLevel", 5);
        Save("PlaneMovement", 5);
        Save("PlaneFuelReducationRate", 3);
        Save("Music", 0);
        Host.Launch(save);
        Assert.Equal(new[] { "7000", "5/5", "3/5", "4000" }, new[] { "Coin Label", "PS Level", "PFRR Level", "PFRR Price" }.Select(Label));
        Assert.False(Host.Get("Plane Size").activeSelf);
        Assert.True(Host.Get("Header").activeSelf);
        // The plane's scale drops 0.02 for each size level: level 1 gives 0.98 (see the shop
        // test), and level 5 gives 1 - 5 × 0.02 = 0.9.
        Assert.Equal(0.9f, Plane.transform.localScale.x, 3);
        Assert.True(Audio("Main Music").mute);
        // The button shows the sprite for the action it will take, so muted music shows "music
        // play".
        Assert.Equal("music play", Host.Get("Music Button").GetComponent<Image>().sprite.name);

        Save("PlaneFuelReducationRate", 5);
        Host.Launch(save);
        // The header stays while any of the three upgrades is below 5/5. With the fuel rate at 3
        // it was shown, and at 5 it is hidden.
        Assert.False(Host.Get("Header").activeSelf);
    }

    [Fact]
    public void StartButtonUnpausesAndSetsSoundFromTheSave()
    {
        Host.Launch(save);
        // Sound is written after launch and still takes effect, so the game reads it when the
        // player presses start.
        Save("Sound", 0);
        Play("start");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.Get("Menu").activeSelf);
        Assert.True(Host.Get("Sound Button").activeSelf);
        Assert.True(Audio("Other Sounds").mute && Audio("Plane Sound").mute);
        Assert.Equal("sound off", Host.Get("Sound Button").GetComponent<Image>().sprite.name);
        Assert.False(BannerShown);
    }

    [Fact]
    public void FlightMovesRaisesTheLevelDrainsFuelAndTurns()
    {
        Host.Launch(save);
        // At level 1 the speed is 5, so one second moves the plane about 5 units. Fuel drops 5 per
        // second at fuel-rate level 0, and the fuel bar's x scale is fuel / 100.
        Play("start", "fly 1");
        Assert.InRange(Plane.transform.position.x, 4.9f, 5.2f);
        Assert.Equal(95, Plane.fuel, 0);
        Assert.Equal(0.95f, Host.Get("Fuel Status").transform.localScale.x, 2);
        // The camera moves in its own Update, so it follows the plane's last frame.
        Assert.InRange(Host.Get("Main Camera").transform.position.x - Plane.transform.position.x, 4.9f, 5f);

        // This brings the total flight to 15.1 seconds, which crosses into level 2, where the
        // speed becomes 6.
        Play("fly 14.1");
        Assert.Equal("2", Label("Level Label"));
        Assert.Equal(6, Plane.speed);
        Assert.True(Showing("Level Up IMG"));
        Assert.Equal("level change", Audio("Other Sounds").lastPlayed.name);
        // The level-up image hides again after about 2 more seconds.
        Play("fly 2.1");
        Assert.False(Showing("Level Up IMG"));

        // At movement level 0, a 30-unit swipe tilts the plane 2 degrees. At level 5 the same
        // swipe gives 3 degrees, as the shop test shows.
        Play("swipe 30");
        Assert.Equal(2, Plane.transform.eulerAngles.z, 3);
        Play("fly 1");
        Assert.True(Plane.transform.position.y > 0.15f);

        // Out of fuel before the first Fuel pickup.
        Host.Launch(save);
        Play("start");
        // Fuel is set close to empty so it runs out within half a second.
        Plane.fuel = 0.05f;
        Play("fly 0.5");
        Assert.False(Plane.GetComponent<Animator>().enabled);
        Assert.Equal("plane stopped", Plane.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0, Audio("Plane Sound").volume);
        Assert.True(Plane.speed < 5);
        Assert.True(Plane.transform.position.y < -0.5f);
    }

    [Fact]
    public void PickupsAddCoinsChangeTheLevelAndFillTheTank()
    {
        Host.Launch(save);
        Play("start");
        // The three coins add 85 to the starting 100, which makes 185. The expected 190 means
        // another 5 is picked up along the route.
        foreach (string tag in new[] { "Coin 10", "Coin 25", "Coin 50" })
            Host.Get("Road " + tag).SetActive(true);
        Play("fly 3.1");
        Assert.Equal("190", Label("Coin Label"));
        Assert.False(Host.Get("Road Coin 50").activeSelf);
        // Without a pickup, fuel would be about 100 − 3.1 × 5 = 84.5. A value above 99 shows that
        // the tank was refilled.
        Assert.True(Plane.fuel > 99);

        // Steered to the height of the level pickups of the next two segments.
        Host.Get("Road2 Level Up").SetActive(true);
        Host.Get("Road4 Level Down").SetActive(true);
        // Moving the plane to y 2 lines it up with the Level Up pickup. The later move to y −2
        // does the same for Level Down.
        Plane.transform.position = new Vector3(Plane.transform.position.x, 2, 0);
        Play("fly 4");
        Assert.Equal("2", Label("Level Label"));
        Assert.True(Showing("Level Up IMG"));
        Plane.transform.position = new Vector3(Plane.transform.position.x, -2, 0);
        Play("fly 3.5");
        Assert.Equal("1", Label("Level Label"));
        Assert.True(Showing("Level Down IMG") && !Showing("Level Up IMG"));
    }

    [Fact]
    public void PassingATriggerMovesTheSegmentBehindAheadWithTheLevelsPickups()
    {
        Host.Launch(save);
        // After 17 seconds the plane is past a trigger, so the segment behind it has been moved
        // ahead and stocked with level-2 pickups.
        Play("start", "fly 17");
        // Road1 is reused at level 2, Road4 was at level 1.
        Assert.Equal(160, Host.Get("Road1").transform.position.x);
        Assert.Equal(140, Host.Get("Road4").transform.position.x);
        Assert.True(Host.Get("Road1 Coin 5").activeSelf && Host.Get("Road1 Fuel").activeSelf && Host.Get("Road1 Coin 10").activeSelf);
        Assert.False(Host.Get("Road1 Coin 25").activeSelf || Host.Get("Road1 Level Up").activeSelf);
        Assert.False(Host.Get("Road4 Coin 10").activeSelf);
        Assert.False(Host.Get("Road1").GetComponent<Road>().status);
    }

    [Fact]
    public void BarrierHitEndsTheRunAndSavesTheCoins()
    {
        Host.Launch(save);
        // Flying 1.2 seconds collects one 5-coin pickup, and the crash saves the total of 105.
        Play("start", "fly 1.2");
        Play(crash);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(105, Saved("Coin"));
        Assert.True(Showing("Game Over IMG") && !Showing("Level Up IMG"));
        Assert.True(Host.Get("Dead Menu").activeSelf && BannerShown);
        Assert.True(Audio("Main Music").mute && Audio("Plane Sound").mute);
        Assert.Equal("level win", Audio("Other Sounds").lastPlayed.name);
    }

    [Fact]
    public void OtherCollisionLevelsThePlane()
    {
        Host.Launch(save);
        Play("start");
        // In noclip the ground, a barrier without a PolygonCollider2D, is hit but does not end the run.
        Plane.noclip = true;
        Play("swipe -600", "fly 2");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Plane.transform.position.y);
        Assert.Equal(0, Plane.transform.eulerAngles.z);
    }

    [Fact]
    public void RewardedVideoContinuesThreeTimes()
    {
        Host.Launch(save);
        // The 4 seconds of flight give the rewarded video time to load. The test that crashes at
        // once gets an exception from ads instead.
        Play("start", "fly 4");
        Play(crash);
        // count is the number of continues still left after each video: 2, 1, then 0, shown as
        // "2/3" and so on. After the third video the ads button is gone.
        for (int count = 2; count >= 0; count--)
        {
            Play("ads");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Host.Get("Dead Menu").activeSelf || Showing("Game Over IMG") || BannerShown);
            Assert.True(Plane.fuel > 99.9f && Plane.noclip && !Audio("Main Music").mute);
            Assert.Equal(0, Plane.transform.position.y, 1);
            // Through the ceiling while noclip lasts, caught in it when noclip ends.
            Play("swipe 300", "fly 2.3", "swipe -300");
            Assert.Equal(1, Time.timeScale);
            Play("fly 4");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(count + "/3", Label("Ads Count"));
        }
        Assert.False(Host.Get("Ads Button").activeSelf);
    }

    [Fact]
    public void AdsBeforeTheVideoLoadedChangesNothing()
    {
        Host.Launch(save);
        Play("start");
        Play(crash);
        Assert.Contains("NullReferenceException", Play("ads"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Get("Dead Menu").activeSelf);
    }

    [Fact]
    public void RetryReloadsTheSceneWithTheSavedCoins()
    {
        Host.Launch(save);
        Play("start", "fly 1.2");
        Play(crash);
        // The old manager is kept so the test can check that retry hid the banner of the crashed
        // scene.
        AdmobManager crashed = Host.Get("Admob").GetComponent<AdmobManager>();
        Play("retry");
        Assert.False(crashed.bannerView.shown);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Get("Menu").activeSelf);
        Assert.Equal("105", Label("Coin Label"));
        Assert.Equal(0, Plane.transform.position.x);

        // The crashed scene's ad handlers are gone: a video after a retry continues once, cleanly.
        Play("start", "fly 4");
        Play(crash);
        // Two crashes with a retry between them show that the earlier scene's handlers no longer
        // answer. The video prints no exception and clears the rewarded flag.
        Play("retry", "start", "fly 4");
        Play(crash);
        Assert.DoesNotContain("Exception", Play("ads"));
        Assert.False(Host.Get("Admob").GetComponent<AdmobManager>().rewarded);
    }

    [Fact]
    public void SoundToggleWorksOnlyWhilePlaying()
    {
        Host.Launch(save);
        // While playing, the sound toggle mutes both sound sources, swaps the sprite and saves 0.
        Play("start", "sound");
        Assert.True(Audio("Other Sounds").mute && Audio("Plane Sound").mute);
        Assert.Equal("sound off", Host.Get("Sound Button").GetComponent<Image>().sprite.name);
        Assert.Equal(0, Saved("Sound"));
        Play("sound");
        Assert.False(Audio("Other Sounds").mute);
        Assert.Equal(1, Saved("Sound"));

        // After the crash, the toggle changes neither the mute state nor the save.
        Play(crash);
        Play("sound");
        Assert.False(Audio("Other Sounds").mute);
        Assert.Equal(1, Saved("Sound"));
    }

    [Fact]
    public void MusicToggleIsSavedForTheNextLaunch()
    {
        Host.Launch(save);
        // The music toggle works on the menu and is saved, so the next launch starts muted.
        Play("music");
        Assert.True(Audio("Main Music").mute);
        Assert.Equal(0, Saved("Music"));
        Host.Launch(save);
        Assert.True(Audio("Main Music").mute);
        Assert.Equal("music play", Host.Get("Music Button").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ShopRaisesLevelsThatActInFlight()
    {
        Host.Launch(save);
        // 46600 is the starting 100 plus the 46500 that all fifteen purchases cost. The first size
        // level costs 500, which leaves 46100.
        Save("Coin", 46600);
        Host.Launch(save);
        Play("size");
        Assert.Equal(new[] { "46100", "1/5", "1000" }, new[] { "Coin Label", "PS Level", "PS Price" }.Select(Label));
        Assert.Equal(0.98f, Plane.transform.localScale.x, 3);
        Assert.Equal(1, Saved("PlaneSizeLevel"));
        Assert.Equal(46100, Saved("Coin"));

        Play("size", "size", "size", "size", "movement", "movement", "movement", "movement", "movement",
            "fuelrate", "fuelrate", "fuelrate", "fuelrate", "fuelrate");
        Assert.Equal("100", Label("Coin Label"));
        // An upgrade's shop item is hidden at 5/5, and the header is hidden once all three items
        // are.
        Assert.False(Host.Get("Plane Movement").activeSelf || Host.Get("Header").activeSelf);
        Assert.Equal(0.9f, Plane.transform.localScale.x, 3);

        Host.Launch(save);
        Assert.Equal(new[] { "5/5", "5/5", "5/5" }, new[] { "PS Level", "PM Level", "PFRR Level" }.Select(Label));
        Play("start", "swipe 30");
        Assert.Equal(3, Plane.transform.eulerAngles.z, 3);
        Play("fly 1");
        // At fuel-rate level 5 the plane burns 1 fuel per second, against 5 per second at level 0.
        Assert.Equal(99, Plane.fuel, 0);
    }

    [Fact]
    public void ShopWithTooFewCoinsOnlyLogs()
    {
        Host.Launch(save);
        // With 100 coins the 500 purchase only logs this message, and the label, the level and the
        // save stay the same.
        Assert.Contains("Yetersiz Folly Para", Play("size"));
        Assert.Equal(new[] { "100", "0/5" }, new[] { "Coin Label", "PS Level" }.Select(Label));
        Assert.Equal(0, Saved("PlaneSizeLevel"));
    }

    [Fact]
    public void NoAdsOpensTheStorePage()
    {
        Host.Launch(save);
        // The noads command prints the store page address for the game's package, not a purchase.
        Assert.Contains("https://play.google.com/store/apps/details?id=com.Crazy_Games.Folly_Plane", Play("noads"));
    }
}
