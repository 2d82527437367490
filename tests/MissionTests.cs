/*
 * Drives the mission scene through the Play host by typed commands and checks what the game shows
 * and what it saves. Each test starts from a clean save with car 0 already in the scene. Take and
 * Win chain the commands that open a mission and finish it, so most tests begin with one of them.
 * Game, Car and Saved are read anew on each access, so assertions see the state left by the last
 * Run, even after a scene reload.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : Session
{
    static GameController Game => GameController.instence;
    static CarController Car => CarController.instence;
    /// <summary>
    /// The stored running total starts at zero, because Session clears every saved key before the
    /// host starts.
    /// </summary>
    static int Saved => PlayerPrefs.GetInt("TotalScore");

    // Car 0 is driven into the mission scene.
    public MissionTests() => Run("press PlayButton");

    /// <summary>
    /// Compares whole positions with y fixed at 0, so the car must sit exactly on the expected
    /// spawn or return point.
    /// </summary>
    static void AssertAt(float x, float z) => Assert.Equal(new Vector3(x, 0, z), Car.transform.position);

    /// <summary>
    /// GetComponentsInChildren returns the root first and leaves out inactive children, so Skip(1)
    /// drops the container and the names left are the items now shown.
    /// </summary>
    static IEnumerable<string> ShownItems(int mission) =>
        Game.missions[mission].missionItems.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name);

    /// <summary>
    /// Enters the offer trigger, accepts and skips the dialogue, leaving the mission running.
    /// </summary>
    void Take(string mission) => Run("enter mission_" + mission, "press Accept", "press skip_btn");

    void Win(string mission, params string[] triggers)
    {
        Take(mission);
        // All the trigger entries and the three-second wait for the completion screen go through
        // one Run, so the returned output covers all of them.
        Run(triggers.Select(t => "enter " + t).Append("wait 3").ToArray());
    }

    [Fact]
    public void InterstitialOnFirstLoadThenEveryFourthAndOnlyTheChosenCar()
    {
        // Eight trips home and back, each recording whether the interstitial call was printed.
        var shown = Enumerable.Range(0, 8).Select(_ => Run("press Home", "press PlayButton").Contains("ConsoliAds: Show(1)")).ToList();

        // Exactly one of the first four loads shows it, and the next four repeat that pattern, so
        // the ad recurs every fourth load.
        Assert.Single(shown.Take(4), s => s);
        Assert.Equal(shown.Take(4), shown.Skip(4));
        Assert.Equal(new[] { "Car0" }, Game.Cars.Where(c => c.activeSelf).Select(c => c.name));
    }

    [Fact]
    public void OfferShowsInsideTheTriggerAndHidesOnLeaving()
    {
        // Entering only the offer trigger shows the mission text and time limit without starting
        // anything.
        Run("enter mission_destruction");
        Assert.True(Game.missionPanel.activeSelf);
        Assert.Equal("Smash three crates in the yard.", Game.mission_txt.text);
        Assert.Equal("In 120 sec", Game.Statement_timer_txt.text);

        Run("exit mission_destruction");
        Assert.False(Game.missionPanel.activeSelf);
    }

    [Fact]
    public void AcceptRunsTheDialogueAndSkipCutsIt()
    {
        Run("enter mission_checkpoints", "press Accept");
        // Accepting freezes the car while the dialogue plays.
        Assert.Equal(RigidbodyConstraints.FreezeAll, Car.GetComponent<Rigidbody>().constraints);
        Assert.Equal("Rex: So you want this job?", Game.challangerName_txt.text + ": " + Game.challengerDialogue_txt.text);
        // After three seconds the challenger panel gives way to the player's reply.
        Run("wait 3");
        Assert.False(Game.ChallangerDialoguePanel.activeSelf);
        Assert.Equal("That's why I'm here.", Game.playerDialogue_txt.text);
        Assert.True(Game.PlayerDialoguePanel.activeSelf);

        // After skip and ten seconds, the dialogue controls are gone, the timer runs and the car
        // sits at the checkpoint mission's start.
        Run("press skip_btn", "wait 10");
        Assert.False(Game.PlayerDialoguePanel.activeSelf || Game.enterIntoMission_btn.gameObject.activeSelf || Game.skip_btn.gameObject.activeSelf);
        Assert.True(Game.TimerPanel.activeSelf);
        AssertAt(100, 10);
    }

    [Fact]
    public void EnterStartsTheCheckpointMissionAndEachCheckpointCounts()
    {
        // Waiting out the whole dialogue and then pressing enterIntoMission_btn is the other way
        // in.
        Run("enter mission_checkpoints", "press Accept", "wait 12");
        Assert.False(Game.ChallangerDialoguePanel.activeSelf);
        Run("press enterIntoMission_btn");

        // Only the first checkpoint is shown, and the time limit of 90 seconds reads 01:30.
        Assert.Equal(new[] { "checkpoint1" }, ShownItems(0));
        Assert.Equal("01:30", Game.timer_txt.text);
        AssertAt(100, 10);
        // Every offer trigger is still visible at the start and hidden one second later.
        Assert.True(Game.missions.All(m => m.missionPrefab.activeSelf));
        Run("wait 1");
        Assert.True(Game.missions.All(m => !m.missionPrefab.activeSelf));

        // Each checkpoint reached counts and reveals only the next one.
        Run("enter checkpoint1");
        Assert.Equal("1/3", Game.CPandDistence_txt.text);
        Assert.Equal(new[] { "checkpoint2" }, ShownItems(0));
        Run("enter checkpoint2", "enter checkpoint3", "wait 1");
        Assert.True(Game.LevelUpCanvas.activeSelf);
    }

    [Fact]
    public void DestructionCompletesAtTheLastBox()
    {
        Take("destruction");
        // Two of the three boxes count without completing the mission.
        Run("enter box1", "enter box2", "wait 1");
        Assert.Equal("2/3", Game.CPandDistence_txt.text);
        Assert.False(Game.LevelUpCanvas.activeSelf);
        Run("enter box3", "wait 1");
        Assert.True(Game.LevelUpCanvas.activeSelf);
    }

    [Fact]
    public void CrossDistanceCompletesAtItsEnd()
    {
        Take("distance");
        Run("enter finish", "wait 1");
        Assert.True(Game.LevelUpCanvas.activeSelf);
    }

    [Fact]
    public void DriftScoreGrowsWhileDriftingUntilComplete()
    {
        Take("drift");
        // Traffic is off and drift handling on while the drift mission runs.
        Assert.False(GameController.itsCars.activeSelf);
        Assert.Equal(RCC_Settings.BehaviorType.Drift, RCC_Settings.instance.behaviorType);

        Run("drift on", "wait 2");
        // The text reads score/target; after two seconds the score must be above 0 but under the
        // target of 300.
        var score = int.Parse(Game.drifftScore_txt.text.Split('/')[0]);
        Assert.InRange(score, 1, 299);
        Assert.EndsWith("/300", Game.drifftScore_txt.text);
        Run("wait 8");
        Assert.True(Game.LevelUpCanvas.activeSelf);
        // Completion switches the handling back to SemiArcade.
        Assert.Equal(RCC_Settings.BehaviorType.SemiArcade, RCC_Settings.instance.behaviorType);

        Run("press Continue");
        Assert.True(GameController.itsCars.activeSelf);
    }

    [Fact]
    public void TimerCountsDownAndFailsAtZero()
    {
        Take("drift");
        // The drift mission gives 60 seconds, so 30 seconds in it shows 00:30.
        Run("wait 30");
        Assert.Equal("00:30", Game.timer_txt.text);
        // 31 more seconds pass zero; the extra 3 let the fail screen appear.
        Run("wait 31", "wait 3");
        Assert.True(Game.LevelFailCanvas.activeSelf);
        var failed = int.Parse(Game.missionScore_txt_fail.text);
        // A fail still earns 50 to 499 with no bonus, and that amount is saved at once.
        Assert.InRange(failed, 50, 499);
        Assert.Equal("0", Game.bonusScore_txt_fail.text);
        Assert.Equal(failed, Saved);
        Assert.Equal(60, Game.missions[3].givenTime);

        Run("press Continue", "wait 3");
        // Continue after a fail adds nothing more.
        Assert.Equal(failed, Saved);
        Take("distance");
        // Driving into water also fails the distance mission, and its score is added to the
        // earlier one.
        Run("enter water", "wait 3");
        Assert.True(Game.LevelFailCanvas.activeSelf);
        Assert.Equal(failed + int.Parse(Game.missionScore_txt_fail.text), Saved);

        // Last: each call also ticks the countdown.
        Assert.Equal("01:02:05", Game.convertToHHMMSS(3725.4f));
        // 3725.4 s is 1 h 2 min 5 s with the fraction dropped; 65 s is under an hour, so only
        // minutes and seconds show.
        Assert.Equal("01:05", Game.convertToHHMMSS(65f));
    }

    [Fact]
    public void CompleteScreenAddsWhatItShowsToTheSavedTotal()
    {
        var total = 0;
        // Plays each mission through its three triggers, keeping the expected saved total as it
        // goes.
        foreach (var (mission, items) in new[] { ("checkpoints", new[] { "checkpoint1", "checkpoint2", "checkpoint3" }), ("destruction", new[] { "box1", "box2", "box3" }) })
        {
            Win(mission, items);
            var score = int.Parse(Game.missionScore_txt_up.text);
            var bonus = int.Parse(Game.bonusScore_txt_up.text);
            Assert.InRange(score, 500, 1499);
            Assert.InRange(bonus, 100, 299);
            // No distance was driven, so the total reads 0 KM.
            Assert.Equal("0 KM", Game.totalDistence_txt_up.text);
            // The += yields the new sum, so the saved score must equal everything shown on the
            // completion screens so far.
            Assert.Equal(total += score + bonus, Saved);
            Run("press Continue", "wait 3");
            // Continue must not add the reward a second time.
            Assert.Equal(total, Saved);
        }
    }

    [Fact]
    public void ContinueReturnsToFreeRoam()
    {
        Win("checkpoints", "checkpoint1", "checkpoint2", "checkpoint3");
        Run("press Continue");

        // Continue brings back traffic, controls and every offer trigger, frees the car and puts
        // it at the checkpoint mission's return point facing 180 degrees.
        Assert.False(Game.LevelUpCanvas.activeSelf || Game.missions[0].missionItems.activeSelf);
        Assert.True(GameController.itsCars.activeSelf && Game.rcc_controlls.activeSelf);
        Assert.True(Game.missions.All(m => m.missionPrefab.activeSelf));
        Assert.Equal(RigidbodyConstraints.None, Car.GetComponent<Rigidbody>().constraints);
        AssertAt(100, -10);
        Assert.Equal(180, Car.transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void ReplayedDestructionCountsFromZero()
    {
        Win("destruction", "box1", "box2", "box3");
        Run("press Continue");
        Take("destruction");
        Run("enter box1", "wait 1");

        // Replaying destruction starts its box count again, so one box shows 1/3 and no
        // completion.
        Assert.Equal("1/3", Game.CPandDistence_txt.text);
        Assert.False(Game.LevelUpCanvas.activeSelf);
    }

    [Fact]
    public void ReplayedCheckpointsAfterAnotherMissionShowTheirOwnItems()
    {
        Win("checkpoints", "checkpoint1", "checkpoint2", "checkpoint3");
        Run("press Continue");
        Win("destruction", "box1", "box2", "box3");
        Run("press Continue");
        Take("checkpoints");

        // After another mission has run, only the first checkpoint shows again and the destruction
        // items stay hidden.
        Assert.Equal(new[] { "checkpoint1" }, ShownItems(0));
        Assert.False(Game.missions[1].missionItems.activeSelf);
    }

    [Fact]
    public void EachSuccessCutsTheTimeAndTheMinimumSwitchesTheTriggerOff()
    {
        var times = new List<int>();
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Game.missions[0].missionPrefab.GetComponent<Collider>().enabled);
            Win("checkpoints", "checkpoint1", "checkpoint2", "checkpoint3");
            Run("press Continue");
            times.Add(Game.missions[0].givenTime);
        }

        // Two wins cut givenTime from the 01:30 start to 80 and then 70 seconds; after that the
        // offer trigger is off, and the host reports this when it is entered.
        Assert.Equal(new[] { 80, 70 }, times);
        Assert.Contains("mission_checkpoints is switched off", Run("enter mission_checkpoints"));
    }

    [Fact]
    public void PauseFreezesAndAbortReturnsToFreeRoam()
    {
        Take("destruction");
        Run("enter box1", "press Pause");
        var shown = Game.timer_txt.text;
        Run("wait 2");
        Assert.True(Game.PauseCanvas.activeSelf);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Car.GetComponent<Rigidbody>().constraints);
        // While paused, the car is frozen and the timer text stays the same; after Resume, two
        // seconds change it.
        Assert.Equal(shown, Game.timer_txt.text);
        Run("press Resume", "wait 2");
        Assert.NotEqual(shown, Game.timer_txt.text);

        Run("press Pause", "press Abort_btn");
        // Abort closes the pause, hides the items, disables Abort, resets the destruction counter
        // and frees the car at the destruction mission's return point.
        Assert.False(Game.PauseCanvas.activeSelf || Game.missions[1].missionItems.activeSelf || Game.Abort_btn.interactable);
        Assert.Equal(0, Car.DistrictionCounter);
        Assert.Equal(RigidbodyConstraints.None, Car.GetComponent<Rigidbody>().constraints);
        AssertAt(200, -10);
    }

    [Fact]
    public void PickupsAddToTheSavedCountAndTimerItemsVanish()
    {
        // Pickups work in free roam without a mission; each one adds to the stored count and is
        // removed from the scene.
        Run("enter pick1", "enter pick2");
        Assert.Equal(2, PlayerPrefs.GetInt("TotalPickUps"));
        Assert.Equal("2", Game.pick_txt.text);
        Assert.True(Game.PickScorePanel.gameObject.activeSelf);
        Assert.Null(GameObject.Find("pick1"));
        // After 1.5 s the pickup panel is hidden, and a timer item also disappears when entered.
        Run("wait 1.5", "enter Timer1");
        Assert.False(Game.PickScorePanel.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Timer1"));
    }

    [Fact]
    public void DistanceDrivenIsSavedOnce()
    {
        // 120 for 30 seconds gives the 1 KM shown, the same as 120 km/h over half a minute.
        Run("drive 120", "wait 30", "drive 0");
        Win("distance", "finish");
        Assert.Equal("1 KM", Game.missionDistence_txt_up.text);
        Assert.Equal("1 KM", Game.totalDistence_txt_up.text);

        Run("press Continue", "press Home");
        // Continue and Home must not both add the trip, so the stored distance stays about 1.
        Assert.InRange(PlayerPrefs.GetFloat("DistenceCovered"), 0.99f, 1.01f);
    }

    [Fact]
    public void HomeShowsTheNewBalances()
    {
        Win("destruction", "box1", "box2", "box3");
        // Home reloads the showroom, whose score label must match the saved total and not be zero.
        Run("press Home");

        var shop = (Purchase)Object.FindObjectOfType(typeof(Purchase));
        Assert.Equal(Saved.ToString(), shop.TotalScore_text.text);
        Assert.NotEqual("0", shop.TotalScore_text.text);
    }
}
