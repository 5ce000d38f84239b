// The scenes the scripts expect, built as the game's scene files would hold them, with blank
// placeholders for art and every field that the scripts' code reaches set as the inspector would.
using System;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of each scene in code; Build gives index 0 the showroom and any other index,
/// such as 1 or 16, the same level layout.
/// </summary>
public static class Scenes
{
    public static void Build(int index)
    {
        if (index == 0) Showroom(); else Level();
    }

    /// <summary>
    /// Creates the object with the given component types, then parents it and sets its active flag;
    /// a null parent leaves it at the scene root.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes an object holding one component of type T and returns that component, so each label,
    /// image or sound sits on its own named object.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component =>
        Obj(name, parent, active, typeof(T)).GetComponent<T>();

    /// <summary>
    /// The placeholder clip matters: the stub's AudioSource.Play sets isPlaying only when clip is
    /// not null, so a source without one would never count as playing.
    /// </summary>
    static AudioSource Sound(string name, Transform parent)
    {
        var source = Add<AudioSource>(name, parent);
        source.clip = new AudioClip { name = name + " clip" };
        return source;
    }

    /// <summary>
    /// Sets the tag and returns the same object so calls can be nested. Tags must match exactly,
    /// case included, because the stub's FindGameObjectWithTag compares them with ==.
    /// </summary>
    static GameObject Tagged(GameObject g, string tag)
    {
        g.tag = tag;
        return g;
    }

    // Scene 0, the menu: the vehicle showroom.
    static void Showroom()
    {
        var showroom = Obj("Showroom").AddComponent<CarRotate>();
        showroom.root = Obj("Platform").transform;
        showroom.CarNameUI = Add<Text>("CarName", Obj("MenuCanvas").transform);
        showroom.cars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var car = Obj("Car" + (i + 1));
            // Cars line up along z at 50, 80 and 110 for Car1 to Car3, each starting at yaw 270,
            // the angle the showroom test expects a car turned back to.
            car.transform.position = new Vector3(0, 0, 50 + 30 * i);
            car.transform.rotation = Quaternion.Euler(0, 270, 0);
            for (int part = 0; part < 2; part++)
                Add<MeshFilter>(car.name + "Part" + part, car.transform).mesh = new Mesh { triangles = new int[3 * (100 * (i + 1) + 10 * part)] };
            showroom.cars[i] = car;
        }
    }

    // Scene 1 and up: a level.
    static void Level()
    {
        // Every level field is filled with a named object under one canvas; panels that appear
        // later are created inactive, the rest active.
        var level = Obj("GameController").AddComponent<GameControllerScript>();
        var canvas = Obj("Canvas").transform;
        level.objectiveDialogue = Obj("ObjectiveDialogue", canvas);
        level.objectiveElements = new[] { Obj("ObjectiveText", canvas), Obj("ObjectiveArrow", canvas) };
        level.controlDialogue = Obj("ControlDialogue", canvas, false);
        level.gameplayDialogue = Obj("GameplayDialogue", canvas);
        level.gameTime = Add<Text>("GameTime", level.gameplayDialogue.transform);
        level.pauseDialogue = Obj("PauseDialogue", canvas, false);
        level.pauseGameTime = Add<Text>("PauseTime", level.pauseDialogue.transform);
        level.pauseScore = Add<Text>("PauseScore", level.pauseDialogue.transform);
        level.levelClearDialogue = Obj("LevelClearDialogue", canvas, false);
        var clear = level.levelClearDialogue.transform;
        level.levelClearTime = Add<Text>("ClearTime", clear);
        level.levelClearScore = Add<Text>("ClearScore", clear);
        level.nextLevelButton = Obj("NextLevelButton", clear);
        // Only the replay button gets a RectTransform, placed at x 100; the level-16 test expects
        // it at x 220 after a clear.
        level.sameLevelButton = Obj("ReplayButton", clear, true, typeof(RectTransform));
        level.sameLevelButton.transform.localPosition = new Vector3(100, -150, 0);
        level.gameOverDialogue = Obj("GameOverDialogue", canvas, false);
        level.gameOverTime = Add<Text>("GameOverTime", level.gameOverDialogue.transform);
        level.gameOverScore = Add<Text>("GameOverScore", level.gameOverDialogue.transform);
        level.loadingDialogue = Obj("LoadingDialogue", canvas, false);
        level.loadingPanel = Obj("LoadingPanel", canvas);
        level.loadingBG = Obj("LoadingBG", canvas, false);
        level.truck = new Texture { name = "truck" };
        level.blackBG = new Texture { name = "blackBG" };
        level.blueBG = new Texture { name = "blueBG" };
        level.StartingTip1 = Obj("StartingTip", canvas, false);
        level.winningText = Obj("WinningText", canvas, false);
        level.xp = Add<Text>("XP", canvas);
        // The experience test expects this 500 to show up as the right half of the XP label,
        // 0/500.
        level.nextLevelUnlockXP = 500;
        level.CantProceedPanel = Obj("CantProceedPanel", canvas, false);
        Obj("CantProceedTitle", level.CantProceedPanel.transform);
        Obj("CantProceedOK", level.CantProceedPanel.transform);
        Add<Text>("CantProceedExp", level.CantProceedPanel.transform);
        level.rewindCanvas = Obj("RewindCanvas", canvas, false);
        level.rewindStopButn = Obj("RewindStopButton", canvas, false);
        level.remainingRewindTxt = Add<Text>("RewindCount", canvas);
        level.remainingRewindTxt.text = "2";
        level.GasBrakeButtons = new[] { Obj("GasButton", canvas, false), Obj("BrakeButton", canvas, false) };
        level.buttonControls = Obj("ButtonControls", canvas, false);
        level.steeringControls = Obj("SteeringControls", canvas, false);
        level.tiltControls = Obj("TiltControls", canvas, false, typeof(TiltControl));

        // The HUD controls: the minimap and the dashboard with its tagged buttons.
        var dashboard = Obj("Dashboard", canvas).transform;
        // The minimap and dashboard form the controls array; of the dashboard icons below, the
        // engine-off and headlight-on icons start hidden and the belt-off icon shown.
        level.controls = new[] { Obj("MiniMap", canvas), dashboard.gameObject };
        var engine = Tagged(Sound("EngineButton", dashboard).gameObject, "EngineButton");
        Obj("EngineOffIcon", engine.transform, false);
        var belt = Tagged(Sound("SeatBeltButton", dashboard).gameObject, "SeatBeltButton");
        Obj("BeltWarning", belt.transform, true, typeof(Animator), typeof(Image));
        Obj("BeltOnIcon", belt.transform, false);
        Obj("BeltOffIcon", belt.transform);
        Obj("HeadLightOnIcon", Tagged(Obj("HeadLightButton", dashboard), "headLightButton").transform, false);
        Obj("WiperIcon", Tagged(Obj("WiperButton", dashboard), "wiperButton").transform, true, typeof(Image));
        level.LightsOn = Obj("LightsOnImage", dashboard, false);
        level.LeftInd = Obj("LeftIndImage", dashboard, false);
        level.RightInd = Obj("RightIndImage", dashboard, false);
        level.DoubleInd = Obj("HazardImage", dashboard, false);
        level.Lights = Obj("LightsDial", dashboard);
        // One Image per headlight mode; the dashboard test expects DialLow, DialFull and DialOff
        // to turn green in turn as the light mode steps 270, 180, 0.
        foreach (var mode in new[] { "DialFull", "DialLow", "DialOff" }) Add<Image>(mode, level.Lights.transform);
        Obj("DialNeedle", level.Lights.transform);

        level.bgMusic = Sound("Music", null);
        level.bgMusic.loop = true;
        level.winningSound = new AudioClip { name = "winning clip" };
        level.instructions = new AudioClip { name = "instructions clip" };
        level.EngineON = Sound("EngineSound", null);
        level.cameraObj = Obj("Camera", null, true, typeof(VPCameraController));
        level.instPoint = Obj("SpawnPoint").transform;
        level.instPoint.position = new Vector3(0, 0, 10);
        level.cutSceneSubsTime = 3;
        level.truckArray = new[] { Truck("Truck1"), Truck("Truck2") };

        // The trailer zone sits at z 200 and its marker at z 205, where the trailer test expects
        // the swapped truck to appear.
        var zone = Obj("TrailerZone", null, true, typeof(Collider), typeof(attachTrailer)).GetComponent<attachTrailer>();
        zone.transform.position = new Vector3(0, 0, 200);
        zone.cube_pos = Obj("TrailerMarker");
        zone.cube_pos.transform.position = new Vector3(0, 0, 205);
        zone.player_truck = Host.Prefab(Tagged(Obj("TruckWithTrailer", null, true, typeof(Rigidbody), typeof(Collider)), "Player"));
    }

    static GameObject Truck(string name)
    {
        var truck = Tagged(Obj(name, null, true, typeof(LightController), typeof(VPStandardInput), typeof(Rigidbody), typeof(Collider)), "Player");
        var lights = truck.GetComponent<LightController>();
        lights.reverseSound = Sound("ReverseSound", truck.transform);
        lights.brakeSound = Sound("BrakeSound", truck.transform);
        lights.wiperSound = Sound("WiperSound", truck.transform);
        lights.hornSound = Sound("HornSound", truck.transform);
        lights.radioChatter = Sound("RadioChatter", truck.transform);
        // The wiper, tagged wiper, starts with its Animator disabled; the sound test expects it
        // enabled after the wiper sound and disabled after the next one.
        Tagged(Obj("Wiper", truck.transform, true, typeof(Animator)), "wiper").GetComponent<Animator>().enabled = false;
        // Host.Prefab removes the whole truck hierarchy from Host.Scene and marks it an asset, so
        // it gets no lifecycle calls and tag searches skip it until Instantiate copies it.
        return Host.Prefab(truck);
    }
}
