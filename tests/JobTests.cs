/*
 * Runs the game through Program.Start and command lines passed to Program.Execute, then checks the
 * scene left behind: shown state, label text, image colours, PlayerPrefs, time scale, listener
 * volume and the textures in Host.Draws. Console output goes to a StringWriter before startup;
 * since the stub's Debug.Log writes to Console and Host.Call logs the inner exception a script
 * throws, Dispose finds any such exception in that log. Objects are fetched by the names Scenes.cs
 * gives them, with (Clone) appended to instantiated prefabs.
 */
using System;
using System.IO;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example host with the player's commands, from a fresh start in scene 0.
public class JobTests : IDisposable
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        Console.SetOut(log);
        Program.Start();
    }

    // A script that throws is logged by the engine and the frame goes on; no job may do that.
    public void Dispose() => Assert.DoesNotContain("Exception", log.ToString());

    static void Run(params string[] lines) => Array.ForEach(lines, Program.Execute);
    static GameObject Obj(string name) => Program.Find(name);
    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden panel counts as hidden even when its own
    /// flag is on, and a destroyed object counts as hidden too.
    /// </summary>
    static bool Shown(string name) => Obj(name).activeInHierarchy;
    static string Label(string name) => Obj(name).GetComponent<Text>().text;
    static Color Colour(string name) => Obj(name).GetComponent<Image>().color;
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    static GameControllerScript Level => Obj("GameController").GetComponent<GameControllerScript>();
    static LightController Lights => Obj("Truck1(Clone)").GetComponent<LightController>();

    // Starts level 1 and picks the controls once the objective has run.
    static void Play(int controls = 0) => Run("scene 1", "wait 3.1", "click selectControls " + controls);

    [Fact]
    public void ShowroomBrowsingWrapsAndTurnsOtherCarsBack()
    {
        Run("click Right");
        Assert.Equal("Vehcile 3", Label("CarName"));
        Run("wait 1", "click Left");
        Assert.Equal("Vehcile 1", Label("CarName"));
        Assert.Equal(270f, Obj("Car3").transform.eulerAngles.y);
    }

    [Fact]
    public void ShowroomSpinsTheChosenCarAndEasesTheRoot()
    {
        Run("click Left", "wait 1");
        // After one second the chosen Car2 is expected 10 degrees past its built 270 and the
        // platform root at z 30; the last argument is the number of decimal places compared.
        Assert.Equal(280f, Obj("Car2").transform.eulerAngles.y, 2);
        Assert.Equal(30f, Obj("Platform").transform.position.z, 2);
    }

    [Fact]
    public void TiltSteeringRegistersClampsAndUnregistersTheAxis()
    {
        Play(2);
        // An input of -1.5 should reach the Horizontal axis clamped to -1; pausing should
        // unregister it, and resuming should register the very same VirtualAxis instance again,
        // now holding the unclamped 0.4.
        Run("tilt -1.5", "wait 0.04");
        var axis = CnInputManager.GetVirtualAxis("Horizontal");
        Assert.Equal(-1f, axis.Value);
        Run("key Escape", "wait 0.04");
        Assert.Null(CnInputManager.GetVirtualAxis("Horizontal"));
        Run("key Escape", "tilt 0.4", "wait 0.04");
        Assert.Same(axis, CnInputManager.GetVirtualAxis("Horizontal"));
        Assert.Equal(0.4f, axis.Value);
    }

    [Fact]
    public void TrailerZoneSwapsOnlyForThePlayer()
    {
        Run("scene 1", "wait 0.1");
        var zone = Obj("TrailerZone");
        // The zone's own Collider is on an untagged object, so sending OnTriggerEnter with it must
        // not spawn the trailer truck.
        Host.Send(zone, "OnTriggerEnter", zone.GetComponent<Collider>());
        Assert.Null(Obj("TruckWithTrailer(Clone)"));
        // After entering, the trailer truck is expected at the marker's z 205 within 0.9 s while
        // Truck1's copy lingers, and that copy gone 0.2 s later; entering again must not add a
        // second trailer truck.
        Run("enter", "wait 0.9");
        Assert.Equal(205f, Obj("TruckWithTrailer(Clone)").transform.position.z);
        Assert.NotNull(Obj("Truck1(Clone)"));
        Run("wait 0.2");
        Assert.Null(Obj("Truck1(Clone)"));
        Run("enter", "wait 1.1");
        Assert.Single(Host.Scene, g => g.name == "TruckWithTrailer(Clone)");
    }

    [Fact]
    public void LevelStartSpawnsTheTruckSetsPrefsAndRunsTheTimedCalls()
    {
        Run("pref SelectedVehicle 1", "pref Cash 300", "pref adss_pause 1", "pref currentExp 9", "scene 1", "wait 0.02");
        Assert.Contains("LoadLevelAdditive", log.ToString());
        // SelectedVehicle 1 should pick Truck2, the second truckArray entry, placed at the spawn
        // point's z 10, with the HUD's hazard image handed to its LightController.
        var truck = Obj("Truck2(Clone)");
        Assert.Equal(10f, truck.transform.position.z);
        Assert.Same(Obj("HazardImage"), truck.GetComponent<LightController>().DoubleIndImage);
        // Expected after start: currentExp back to 0, intro set to 1, Score equal to the Cash of
        // 300 and adss_pause cleared.
        Assert.Equal((0, 1, 300, 0), (Pref("currentExp"), Pref("intro"), Pref("Score"), Pref("adss_pause")));
        var music = Obj("Music").GetComponent<AudioSource>();
        Assert.Equal(("instructions clip", true, false), (music.clip.name, music.isPlaying, music.loop));
        // With the waits summing to 0.36 s the minimap is hidden and the gameplay panel shown, by
        // 0.56 s the loading panel replaces it, by 1.06 s the gas button is up, and by 4.06 s the
        // starting tip shows.
        Run("wait 0.34");
        Assert.False(Shown("MiniMap"));
        Assert.True(Shown("GameplayDialogue"));
        Run("wait 0.2");
        Assert.False(Shown("GameplayDialogue"));
        Assert.True(Shown("LoadingPanel"));
        Run("wait 0.5");
        Assert.False(Shown("LoadingPanel"));
        Assert.True(Shown("GasButton"));
        Run("wait 3");
        Assert.True(Shown("StartingTip"));
        Run("click OK1");
        Assert.False(Shown("StartingTip"));
    }

    [Fact]
    public void MusicAndSoundPrefsSetTheVolume()
    {
        Run("pref Music 1", "pref Sound 1", "scene 1", "wait 0.02");
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Obj("Music").GetComponent<AudioSource>().isPlaying);
        Run("pref Sound 0", "scene 1", "wait 0.02");
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void ChoosingControlsStartsPlayWithTheTruck()
    {
        Run("scene 1", "wait 3.1");
        Assert.False(Shown("ObjectiveText"));
        Assert.True(Shown("ControlDialogue"));
        Run("click selectControls 1");
        Assert.True(Shown("SteeringControls") && Shown("Dashboard") && Shown("MiniMap"));
        Assert.False(Shown("ButtonControls") || Shown("TiltControls") || Shown("ControlDialogue"));
        Assert.Equal(GameControllerScript.GameState.isGamePlay, Level.currentState);
        Assert.Same(Obj("Truck1(Clone)").transform, Obj("Camera").GetComponent<VPCameraController>().target);
        Assert.Equal(VPStandardInput.ControlTypeBasic.Steering_Wheel, Obj("Truck1(Clone)").GetComponent<VPStandardInput>().controlType);
        Run("wait 2.1");
        var music = Obj("Music").GetComponent<AudioSource>();
        Assert.Equal(("Music clip", true, true), (music.clip.name, music.isPlaying, music.loop));
    }

    [Fact]
    public void WrongEntriesAreLogged()
    {
        Run("scene 1", "wait 3.1", "click selectControls 7", "click playSound 9");
        Assert.Contains("Problem in the ShowControlElements Funtion", log.ToString());
        Assert.Contains("Wrong entry in playSound", log.ToString());
    }

    [Fact]
    public void ClockCountsDownUpDuringARewindAndLosesAtZero()
    {
        Play();
        Run("wait 1");
        // The clock reads 04:09 after one second; TimeChallenge adds two minutes, giving 06:08 a
        // second later; a rewind counts it up two seconds to 06:10, and the next 370 s use up
        // exactly those 6 min 10 s, so the level is lost.
        Assert.StartsWith("04:09:", Label("GameTime"));
        Run("click TimeChallenge", "wait 1");
        Assert.StartsWith("06:08:", Label("GameTime"));
        Run("click rewindcanvas 0", "click rewindManagerStart", "wait 2");
        Assert.StartsWith("06:10:", Label("GameTime"));
        Run("click rewindManagerEnd", "wait 370");
        Assert.Equal(GameControllerScript.GameState.isGameOver, Level.currentState);
        Assert.True(Shown("GameOverDialogue"));
    }

    [Fact]
    public void Mode1ReadsTheTimerFifteenFurtherOn()
    {
        Run("pref mode 1", "scene 1");
        // Set before any wait; with mode 1, level 1 is expected to read entry 16, so its 100 s
        // shows as 01:40.
        Level.gameTimer[16] = 100;
        Run("wait 3.1", "click selectControls 0", "wait 0.1");
        Assert.StartsWith("01:40:", Label("GameTime"));
    }

    [Fact]
    public void PauseAndResume()
    {
        Play();
        // Escape should stop time and sound, show the Score pref 40 on the pause panel, hide the
        // dashboard and raise adss_pause; pauseElements 2 should undo all of it.
        Run("pref Score 40", "key Escape", "wait 0.04");
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.True(Shown("PauseDialogue"));
        Assert.Equal("40", Label("PauseScore"));
        Assert.False(Shown("Dashboard"));
        Assert.Equal(1, Pref("adss_pause"));
        Run("click pauseElements 2");
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.True(Shown("Dashboard"));
    }

    [Fact]
    public void NoadsKeepsTheAdFlagsDown()
    {
        Run("pref noads 1");
        Play();
        Run("click pauseGame", "click gameOver", "click LevelClear");
        Assert.Equal((0, 0, 0), (Pref("adss_pause"), Pref("adss_gameover"), Pref("adss_clear")));
    }

    [Fact]
    public void LevelClearPaysAndStopsTime()
    {
        Play();
        Run("pref Cash 1000", "click LevelClear");
        Assert.Equal("winning clip", Obj("Music").GetComponent<AudioSource>().clip.name);
        Assert.True(Shown("WinningText") && !Shown("Dashboard"));
        Assert.Equal(2, Pref("LevelsCleared"));
        Run("wait 0.6");
        Assert.True(Shown("LevelClearDialogue") && Shown("NextLevelButton"));
        // By 0.6 s after the clear, Cash should be 6000, that is 5000 over the 1000 set, with time
        // stopped; LevelsCleared 2 is already recorded at the moment of clearing.
        Assert.Equal((6000, 0f), (Pref("Cash"), Time.timeScale));
    }

    [Fact]
    public void LevelClearRespectsTheCashCapAndMovesReplayFromLevel16()
    {
        // Cash of 2,100,000,000 should stay unchanged after clearing level 16, which has no next
        // button and moves the replay button from x 100 to 220.
        Run("pref Cash 2100000000", "scene 16", "wait 0.1", "click LevelClear", "wait 0.6");
        Assert.Equal(2100000000, Pref("Cash"));
        Assert.False(Shown("NextLevelButton"));
        Assert.Equal(220f, Obj("ReplayButton").GetComponent<RectTransform>().localPosition.x);
    }

    [Fact]
    public void LosingRestoresCashAndHidesControlsInWater()
    {
        Run("pref Cash 500");
        Play();
        // Cash changed to 900 during play should come back to 500, the value before the level, and
        // show as the game-over score.
        Run("pref Cash 900", "click GameOverInWater", "wait 0.02");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("GameOverDialogue") && !Shown("Dashboard"));
        Assert.Equal(("500", 500, 1), (Label("GameOverScore"), Pref("Cash"), Pref("adss_gameover")));
    }

    [Fact]
    public void LeavingALevelShowsTheLoadingBarThenLoads()
    {
        Play();
        Run("click LevelClear", "wait 1", "click levelClearMenu 2", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
        // With level 1 still loaded, the black bar is drawn first at (0, 540, 800, 60); the third
        // draw should be 204 wide and the second at x 204, the width 484.4 after 1.6 s more, and
        // scene 2 loaded 0.4 s later.
        Assert.Equal((new Rect(0, 540, 800, 60), "blackBG"), (Host.Draws[0].position, Host.Draws[0].image.name));
        Assert.Equal(204f, Host.Draws[2].position.width, 2);
        Assert.Equal(204f, Host.Draws[1].position.x, 2);
        Run("wait 1.6");
        Assert.Equal(484.4f, Host.Draws[2].position.width, 1);
        Run("wait 0.4");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(GameControllerScript.GameState.isObjective, Level.currentState);
        Run("click gameOverMenu 0", "wait 3");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void DashboardLightsFollowTheButtons()
    {
        Play();
        Run("click GameplayButtons 1");
        Assert.True(Shown("LeftIndImage"));
        Run("click GameplayButtons 3");
        Assert.True(Shown("HazardImage") && !Shown("LeftIndImage"));
        Run("click GameplayButtons 3");
        Assert.False(Shown("HazardImage"));
        // Each round presses button 4 and RotateLight once, stepping RotValue from 0 to 270, 180,
        // then 0; the matching dial turns green, the needle takes the same angle, and the light
        // images show only while the value is not 0.
        foreach (var (mode, lit) in new[] { (270f, "DialLow"), (180f, "DialFull"), (0f, "DialOff") })
        {
            Run("click GameplayButtons 4", "click RotateLight");
            Assert.Equal(mode, Lights.RotValue);
            Assert.Equal(mode != 0, Lights.isLightOn);
            Assert.Equal(mode != 0, Shown("LightsOnImage") && Shown("HeadLightOnIcon"));
            Assert.Equal(Color.green, Colour(lit));
            Assert.Equal(mode, Obj("DialNeedle").transform.eulerAngles.z);
        }
        Run("click GameplayButtons 0");
        Assert.Equal(GameControllerScript.GameState.isGamePlay, Level.currentState);
    }

    [Fact]
    public void EngineAndSeatBeltToggle()
    {
        Play();
        // Button 5 toggles the engine: off hides gas and brake and plays the engine sound with its
        // off icon; button 6 toggles the belt, and belt on stops the warning animator.
        Run("click GameplayButtons 5");
        Assert.False(Shown("GasButton") || Shown("BrakeButton"));
        Assert.True(Obj("EngineSound").GetComponent<AudioSource>().isPlaying && Shown("EngineOffIcon"));
        Run("click GameplayButtons 5");
        Assert.True(Shown("GasButton") && !Shown("EngineOffIcon"));
        Run("click GameplayButtons 6");
        Assert.True(GameControllerScript.isBeltOn);
        Assert.False(Obj("BeltWarning").GetComponent<Animator>().enabled);
        Assert.True(Shown("BeltOnIcon") && !Shown("BeltOffIcon"));
        Run("click GameplayButtons 6");
        Assert.False(GameControllerScript.isBeltOn);
        Assert.True(!Shown("BeltOnIcon") && Shown("BeltOffIcon"));
    }

    [Fact]
    public void TruckSoundsPlayAndTheWiperToggles()
    {
        Play();
        // playSound 0 to 4 should start the five truck sounds in this order, with 2 also switching
        // the wiper animator and icon on; a second 2 switches them off.
        for (int i = 0; i < 5; i++) Run("click playSound " + i);
        foreach (var sound in new[] { "ReverseSound", "BrakeSound", "WiperSound", "HornSound", "RadioChatter" })
            Assert.True(Obj(sound).GetComponent<AudioSource>().isPlaying, sound);
        Assert.True(Obj("Wiper").GetComponent<Animator>().enabled);
        Assert.Equal(Color.green, Colour("WiperIcon"));
        Run("click playSound 2");
        Assert.False(Obj("Wiper").GetComponent<Animator>().enabled);
        Assert.Equal(Color.white, Colour("WiperIcon"));
    }

    [Fact]
    public void RewindSpendsTheCountUntilNoneIsLeft()
    {
        Play();
        Run("click rewindcanvas 1");
        Assert.Equal((GameControllerScript.GameState.isRewind, 0.3f), (Level.currentState, Time.timeScale));
        Assert.True(Shown("RewindCanvas") && !Shown("Dashboard"));
        Run("click skipbutn");
        Assert.False(Shown("RewindCanvas"));
        // Two rewinds each spend one of the 2, leaving 1 then 0, and ending one zeroes the truck
        // velocity set to (3, 0, 4).
        for (int left = 1; left >= 0; left--)
        {
            Run("click rewindcanvas 1", "click rewindManagerStart");
            Assert.Equal((1f, left.ToString()), (Time.timeScale, Label("RewindCount")));
            Assert.True(Shown("RewindStopButton") && !Shown("RewindCanvas"));
            Run("click rewindcanvas 1");
            Assert.False(Shown("RewindCanvas"));
            Obj("Truck1(Clone)").GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
            Run("click rewindManagerEnd");
            Assert.Equal(GameControllerScript.GameState.isGamePlay, Level.currentState);
            Assert.True(Shown("Dashboard") && !Shown("RewindStopButton"));
            Assert.Equal(default, Obj("Truck1(Clone)").GetComponent<Rigidbody>().velocity);
        }
        // With none left, starting a rewind only leaves the canvas open at 0.3; the finished pref
        // should then refill the count to 2.
        Run("click rewindcanvas 1", "click rewindManagerStart");
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(Shown("RewindCanvas"));
        Run("pref finished 1", "wait 0.02");
        Assert.Equal((2, "2"), (Level.count, Label("RewindCount")));
    }

    [Fact]
    public void RewardsAndExperience()
    {
        Run("scene 1", "wait 0.02", "pref Cash 100", "pref Rewarded1 1", "pref currentExp -3", "pref exp 7", "wait 0.04");
        // Rewarded1 should add 2000 to the Cash of 100 and a negative currentExp should come back
        // as 0; the labels show 0/500, the exp pref 7 and the new cash.
        Assert.Equal((2100, 0), (Pref("Cash"), Pref("currentExp")));
        Assert.Equal(("0/500", "7", "2100"), (Label("XP"), Label("CantProceedExp"), Label("ClearScore")));
        Run("click DoubleReward");
        Assert.Equal((1, 0f), (Pref("adss_rewardVideo"), AudioListener.volume));
    }
}
