/*
 * Builds the two scenes the host registers with Engine. MainMenu is a showroom of four inactive
 * cars with the Purchase panels and popups. Loading is a GameController with four cars, one
 * mission per mission type, pickups, a pedestrian, a traffic car and the mission UI. Each builder
 * clears Clicks and records, for every button it makes, the action the host runs on a press. The
 * builders run while Engine.loading is set, so no Awake runs until the whole scene exists. World
 * turns saved PlayerPrefs and the live objects into the lines that the host prints and compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Type = GameController.Missions.MissionType;

/// <summary>
/// Builds the two scenes as the editor would have laid them out: objects, components, wired fields
/// and the method each button stands for.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each button maps to its press action. The map is cleared on every build, so buttons of the
    /// destroyed scene drop out, and keys compare by reference.
    /// </summary>
    public static readonly Dictionary<Button, Action> Clicks = new Dictionary<Button, Action>();
    /// <summary>
    /// The root whose children Host prints as the screen; each build replaces it.
    /// </summary>
    public static GameObject canvas;
    /// <summary>
    /// Kept so that World can read the objects of the scene on show.
    /// </summary>
    static Purchase purchase;
    static MainMenu mainMenu;
    static GameController game;
    static GameObject traffic, walker;
    static GameObject[] pickups;
    static TSAntiRollBar bar;

    /// <summary>The showroom: car 0 free, then one car priced in score, one in pickups, one in km.</summary>
    public static void MainMenu()
    {
        Clicks.Clear();
        canvas = Obj("Canvas");
        // All four showroom cars start inactive.
        var cars = Enumerable.Range(0, 4).Select(i => Obj("Car" + i, null, false)).ToArray();
        var p = purchase = Obj("Purchase").AddComponent<Purchase>();
        // Price codes: 0 is free with no flag, 1 is score (Car1 at 500), 2 is pickups (Car2 at 2),
        // 3 is distance (Car3 at 1).
        p._price = new[] { Price(cars[0], 0, 0), Price(cars[1], 500, 1), Price(cars[2], 2, 2), Price(cars[3], 1, 3) };
        p.Sound_Touch = new AudioClip { name = "Sound_Touch" };
        p.colorPicker = Obj("ColorPicker").AddComponent<ColorPicker>();
        mainMenu = Obj("MainMenu").AddComponent<MainMenu>();
        mainMenu.vehicles = cars;

        var main = Obj("MainPanel", canvas);
        p.mainTotalScore_txt = Txt("mainTotalScore_txt", main);
        p.mainTotalPickups_txt = Txt("mainTotalPickups_txt", main);
        p.mainTotalDistence_txt = Txt("mainTotalDistence_txt", main);
        // Purchase holds GameObjects here, so the Button's object is stored.
        p.PlayButton_main = Btn("PlayButton_main", main, p.Drive).gameObject;
        // Both Buy buttons start hidden, unlike the Play buttons.
        p.BuyButton_main = Btn("BuyButton_main", main, p.ItemShow, false).gameObject;

        var shop = Obj("ShopPanel", canvas);
        p.TotalScore_text = Txt("TotalScore_text", shop);
        p.TotalPickUps_text = Txt("TotalPickUps_text", shop);
        p.TotalDistenceCoverd_Text = Txt("TotalDistenceCoverd_Text", shop);
        p.price_Text = Txt("price_Text", shop);
        p.acc_bar = Img("acc_bar", shop, 0);
        p.handling_bar = Img("handling_bar", shop, 0);
        p.topspeed_bar = Img("topspeed_bar", shop, 0);
        p.nitro_bar = Img("nitro_bar", shop, 0);
        p.PlayButton = Btn("PlayButton", shop, p.Drive).gameObject;
        p.BuyButton = Btn("BuyButton", shop, p.ItemShow, false).gameObject;
        // Both paint buttons only mark the picker as shown, and World prints it as open.
        p.tyrePaint_btn = Btn("tyrePaint_btn", shop, () => p.colorPicker.showPicker = true);
        p.bodyPaint_btn = Btn("bodyPaint_btn", shop, () => p.colorPicker.showPicker = true);
        Btn("Prev", shop, p.Prev);
        Btn("Next", shop, p.Next);
        Btn("HomeButton", shop, p.HomeButton);

        // The buy and not-enough popups start hidden, so their buttons can't be pressed until game
        // code shows them.
        p.BuyCanvas = Obj("BuyCanvas", canvas, false);
        Btn("Buy_item", p.BuyCanvas, p.Buy_item);
        Btn("No_Buy", p.BuyCanvas, p.No_Buy);
        p.NotEnough = Obj("NotEnough", canvas, false);
        Btn("WatchVideo", p.NotEnough, p.WatchVideo);
        Btn("No_Watch", p.NotEnough, p.No_Watch);
    }

    /// <summary>The mission scene: the same four cars, one mission of each kind, pickups and traffic.</summary>
    public static void Loading()
    {
        Clicks.Clear();
        var g = game = Obj("GameController").AddComponent<GameController>();
        // The AudioSource shares the GameController's object, so GetComponent on that object finds
        // it.
        g.gameObject.AddComponent<AudioSource>();
        g.swipSound = new AudioClip { name = "swipSound" };
        g.AlignText = new Text[0];
        g.Cars = Enumerable.Range(0, 4).Select(i => Car("Car" + i)).ToArray();
        // Each mission takes its own x column. For checkpoints, x is 100: the mission trigger sits
        // at (100, 0, 0), the three items at (100, 0, 50) under the inactive checkpoints_items,
        // the start at (100, 0, 10) and the after position at (100, 0, -10).
        g.missions = new[]
        {
            Mission(Type.checkpoints, "checkpoints", 100, "Race through the three checkpoints before the clock runs out.", "Rex", 90, 10, 60, "checkPoint", "checkpoint1", "checkpoint2", "checkpoint3"),
            Mission(Type.distruction, "destruction", 200, "Smash three crates in the yard.", "Brick", 120, 10, 60, "Exploder", "box1", "box2", "box3"),
            Mission(Type.crossDistence, "distance", 300, "Cross to the harbour, and keep out of the water.", "Vera", 90, 10, 50, "endDistence", "finish"),
            Mission(Type.earnWithDrift, "drift", 400, "Score 300 drift points on the airfield.", "Kenji", 60, 5, 30, "Untagged", "cones"),
        };
        // The checkpoint and crate targets equal the number of items made for those missions.
        g.missions[0].checkPointsToPick = 3;
        g.missions[1].boxesToDistruct = 3;
        g.missions[2].distenceToCover = 2;
        // The water trigger, tagged fail, sits in the distance mission's item group, so it appears
        // and hides with that group.
        Trigger("water", "fail", g.missions[2].missionItems, 300, 30);
        g.missions[3].driftPointsToEarn = 300;

        // The pickups sit on z = 0 at x = 10, 20, 30 and 40. Only the first three spin, and World
        // prints each one's y angle and skips those destroyed.
        pickups = new[] { Trigger("pick1", "pick", null, 10, 0), Trigger("pick2", "pick", null, 20, 0), Trigger("pick3", "pick", null, 30, 0), Trigger("Timer1", "Timer", null, 40, 0) };
        foreach (var pick in pickups.Take(3)) pick.AddComponent<objRotation>();
        traffic = Obj("TrafficCarsContainer");
        // The pedestrian and the traffic car sit under one container, so hiding the container also
        // hides them from the host's ai and wheels searches.
        walker = Obj("Pedestrian", traffic);
        walker.AddComponent<Rigidbody>();
        walker.AddComponent<Animator>();
        walker.AddComponent<TSTrafficAI>();
        walker.AddComponent<PedestrianController>();
        var trafficCar = Obj("TrafficCar", traffic);
        // The anti-roll bar's two wheels are children of the traffic car; World prints the force
        // on each.
        bar = trafficCar.AddComponent<TSAntiRollBar>();
        bar.wheel1 = Obj("Wheel1", trafficCar).AddComponent<TSSimpleCar_Wheel>();
        bar.wheel2 = Obj("Wheel2", trafficCar).AddComponent<TSSimpleCar_Wheel>();

        canvas = Obj("Canvas");
        g.rcc_controlls = Obj("rcc_controlls", canvas);
        g.rcc_controlls.AddComponent<RCC_MobileButtons>();
        g.missionPanel = Obj("missionPanel", canvas, false);
        g.mission_txt = Txt("mission_txt", g.missionPanel);
        g.Statement_timer_txt = Txt("Statement_timer_txt", g.missionPanel);
        Btn("Accept", g.missionPanel, g.MissionAccept);
        g.ChallangerDialoguePanel = Obj("ChallangerDialoguePanel", canvas, false);
        g.challangerName_txt = Txt("challangerName_txt", g.ChallangerDialoguePanel);
        g.challengerDialogue_txt = Txt("challengerDialogue_txt", g.ChallangerDialoguePanel);
        g.PlayerDialoguePanel = Obj("PlayerDialoguePanel", canvas, false);
        g.playerName_txt = Txt("playerName_txt", g.PlayerDialoguePanel);
        g.playerDialogue_txt = Txt("playerDialogue_txt", g.PlayerDialoguePanel);
        g.skip_btn = Btn("skip_btn", canvas, g.SkipDialouge, false);
        g.enterIntoMission_btn = Btn("enterIntoMission_btn", canvas, g.EnterIntoMission, false);
        g.TimerPanel = Obj("TimerPanel", canvas, false);
        g.timer_txt = Txt("timer_txt", g.TimerPanel);
        g.CPandDistencePanel = Obj("CPandDistencePanel", canvas, false);
        g.CPandDistence_txt = Txt("CPandDistence_txt", g.CPandDistencePanel);
        // A panel image at fill 1 prints as its plain name, and its text child hangs under its
        // object.
        g.DrifftScorePanel = Img("DrifftScorePanel", canvas, 1, false);
        g.drifftScore_txt = Txt("drifftScore_txt", g.DrifftScorePanel.gameObject);
        g.PickScorePanel = Img("PickScorePanel", canvas, 1, false);
        g.pick_txt = Txt("pick_txt", g.PickScorePanel.gameObject);
        Btn("Pause", canvas, () => g.Pause_Resume(true));
        Btn("Home", canvas, g.Home);

        g.PauseCanvas = Obj("PauseCanvas", canvas, false);
        Btn("Resume", g.PauseCanvas, () => g.Pause_Resume(false));
        g.Abort_btn = Btn("Abort_btn", g.PauseCanvas, g.MissionAbort);
        // Abort starts not interactable, so a press is refused until game code enables it.
        g.Abort_btn.interactable = false;

        g.LevelUpCanvas = Obj("LevelUpCanvas", canvas, false);
        g.Bar = Img("Bar", g.LevelUpCanvas);
        // The level-up and fail texts start inactive, so they stay off the screen until shown.
        g.totalDistence_txt_up = Txt("totalDistence_txt_up", g.LevelUpCanvas, false);
        g.missionDistence_txt_up = Txt("missionDistence_txt_up", g.LevelUpCanvas, false);
        g.missionScore_txt_up = Txt("missionScore_txt_up", g.LevelUpCanvas, false);
        g.bonusScore_txt_up = Txt("bonusScore_txt_up", g.LevelUpCanvas, false);
        // Both result canvases have a button named Continue, and Host presses the first active one
        // by name. While both canvases are shown, the LevelUp one wins because it was made first.
        Btn("Continue", g.LevelUpCanvas, g.ContinueOnMissionComplete);

        g.LevelFailCanvas = Obj("LevelFailCanvas", canvas, false);
        g.totalDistence_txt_fail = Txt("totalDistence_txt_fail", g.LevelFailCanvas, false);
        g.missionDistence_txt_fail = Txt("missionDistence_txt_fail", g.LevelFailCanvas, false);
        g.missionScore_txt_fail = Txt("missionScore_txt_fail", g.LevelFailCanvas, false);
        g.bonusScore_txt_fail = Txt("bonusScore_txt_fail", g.LevelFailCanvas, false);
        Btn("Continue", g.LevelFailCanvas, g.ContinueOnMissionComplete);
    }

    /// <summary>The world values of the scene on show, a line each.</summary>
    public static List<string> World()
    {
        // A missing key reads as 0, and a car counts as owned only when its Car<i> key is exactly
        // 1.
        var owned = "saved: score " + PlayerPrefs.GetInt("TotalScore") + ", pickups " + PlayerPrefs.GetInt("TotalPickUps")
            + ", km " + PlayerPrefs.GetFloat("DistenceCovered").ToString("0.000") + ", owned:"
            + string.Concat(Enumerable.Range(0, 4).Where(i => PlayerPrefs.GetInt("Car" + i) == 1).Select(i => " Car" + i));
        // Prints the car that Purchase's index points at next to the one MainMenu's index points
        // at, so the two can be compared.
        if (Engine.scene == "MainMenu")
            return new List<string>
            {
                "on show: Purchase " + purchase._price[purchase.PlayerIndex].car.name + ", MainMenu " + mainMenu.vehicles[mainMenu.currentVehicle].name,
                "colour picker " + (purchase.colorPicker.showPicker ? "open" : "closed"),
                owned,
            };
        // Any scene other than MainMenu is read as the Loading scene, and a current car is needed.
        var car = CarController.instence;
        var rcc = car.GetComponent<RCC_CarControllerV3>();
        return new List<string>
        {
            "car " + car.name + " at " + car.transform.position + " facing " + car.transform.rotation.eulerAngles.y + "°, " + rcc.speed + " km/h, drift "
                + (rcc.driftingNow ? "on" : "off") + (car.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll ? ", frozen" : "") + ", RCC " + RCC_Settings.instance.behaviorType,
            "missions:" + string.Concat(game.missions.Select(m => " " + m.missionPrefab.name + (m.missionPrefab.activeSelf ? "" : " hidden")
                + (m.missionPrefab.GetComponent<Collider>().enabled ? "" : " off") + " " + m.givenTime + " s")),
            "mission items:" + string.Concat(game.missions.Where(m => m.missionItems.activeSelf).SelectMany(m => m.missionItems.GetComponentsInChildren<Transform>().Skip(1)).Select(t => " " + t.name)),
            "traffic " + (traffic.activeSelf ? "on" : "off") + ", pickups:" + string.Concat(pickups.Where(x => x).Select(x => " " + x.name + " " + x.transform.rotation.eulerAngles.y + "°")),
            "session " + car.SessionDistence.ToString("0.000") + " km",
            "pedestrian Speed " + walker.GetComponent<Animator>().GetFloat("Speed") + ", Direction " + walker.GetComponent<Animator>().GetFloat("Direction")
                + ", constraints " + walker.GetComponent<Rigidbody>().constraints,
            "anti-roll forces " + bar.wheel1.AntiRollBarForce + ", " + bar.wheel2.AntiRollBarForce,
            owned,
        };
    }

    /// <summary>
    /// The type sets at most one flag; 0 leaves all three false.
    /// </summary>
    static Purchase.PlayerPriceDescription Price(GameObject car, int price, int type) => new Purchase.PlayerPriceDescription
    {
        car = car, PlayerPrice = price, isPrice = type == 1, isPickUp = type == 2, isDistence = type == 3,
    };

    /// <summary>
    /// The car starts inactive and carries a Rigidbody, which the RCC speed and World read for the
    /// frozen state.
    /// </summary>
    static GameObject Car(string name)
    {
        var car = Obj(name, null, false);
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<RCC_CarControllerV3>();
        car.AddComponent<CarController>();
        return car;
    }

    static GameController.Missions Mission(Type type, string name, float x, string statement, string challenger,
        int time, int cut, int minimum, string itemTag, params string[] items)
    {
        var m = new GameController.Missions
        {
            missionType = type, missionStatement = statement, givenTime = time, reduceTime_ForNextMission = cut, minimumtime_ForMission = minimum,
            missionPrefab = Trigger("mission_" + name, "mission", null, x, 0),
            missionItems = Obj(name + "_items", null, false),
            startpos = Obj(name + "_start"),
            afterMissionPos = Obj(name + "_after"),
        };
        m.challanger.name = challenger;
        m.challanger.Dialogue = new[] { "So you want this job?", "Then don't keep me waiting." };
        m.player.Dialogue = new[] { "That's why I'm here.", "Watch me." };
        // Items sit 50 beyond their mission's column, at (x, 0, 50), and carry the mission's tag.
        foreach (var item in items) Trigger(item, itemTag, m.missionItems, x, 50);
        m.startpos.transform.position = new Vector3(x, 0, 10);
        m.afterMissionPos.transform.position = new Vector3(x, 0, -10);
        // The after-mission spot faces the other way, at a y angle of 180.
        m.afterMissionPos.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        return m;
    }

    /// <summary>
    /// A new object is already active, so SetActive(true) does nothing and only SetActive(false)
    /// hides it; this happens after parenting.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// A trigger is a tagged object with a default Collider at (x, 0, z); it has no size, since the
    /// host reports contacts by name.
    /// </summary>
    static GameObject Trigger(string name, string tag, GameObject parent, float x, float z)
    {
        var g = Obj(name, parent);
        g.tag = tag;
        g.AddComponent<Collider>();
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static Text Txt(string name, GameObject parent, bool active = true) => Obj(name, parent, active).AddComponent<Text>();

    static Image Img(string name, GameObject parent, float fill = 1, bool active = true)
    {
        var image = Obj(name, parent, active).AddComponent<Image>();
        image.fillAmount = fill;
        return image;
    }

    static Button Btn(string name, GameObject parent, Action click, bool active = true)
    {
        var button = Obj(name, parent, active).AddComponent<Button>();
        // The indexer overwrites, so a button keeps only its last action.
        Clicks[button] = click;
        return button;
    }
}
