/*
 * Runs the player car's side of a mission game, using trigger contacts to start missions and to
 * count checkpoints, destroyed boxes and pickups, and reporting progress to the GameController
 * singleton's UI methods. While the car stays in a mission trigger, the mission statement is
 * shown; once the controller's missionAccepted flag is set, StartMission enables that mission's
 * items, starts its timer and moves the car to the start point. Reaching a goal calls
 * ResetThingsForNextMission, which shortens the next attempt's time and clears the shared mission
 * flags. Every frame, Update adds to the driven distance from the RCC controller's speed and,
 * during drift missions, adds drift points. The pickup count and the distance are kept across runs
 * in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class CarController : MonoBehaviour
{
    AudioSource clip;
    public AudioClip pickUpMusic;
    public AudioClip TimerMusic;
    public AudioClip destinationMusic;

    RCC_CarControllerV3 rcc_controlls;

    [HideInInspector]
    public static int currentMissionNumber = 0;
    [HideInInspector]
    public int CheckPCounter;
    [HideInInspector]
    public int DistrictionCounter;
    [HideInInspector]
    public int driftScore;
    [HideInInspector]
    public int indexLevel;
    [HideInInspector]
    public int level_PickUps;
    [HideInInspector]
    public int Total_Pick;
    [HideInInspector]
    public int level_Distence;
    [HideInInspector]
    public int Total_distence;
    [HideInInspector]
    public static Vector3 carSavedPos;
    [HideInInspector]
    public static Vector3 carSavedRot;
    [HideInInspector]
    public float totalDistanceCovered = 0;
    [HideInInspector]
    public float tempDistance;
    [HideInInspector]
    public bool countDistence;
    [HideInInspector]
    public bool isDriftMission;


    public static CarController instence { get; set; }
    Transform[] allCheckPoints;

    private RCC_Settings RCCSettingsInstance;

    /// <summary>
    /// Lazily caches RCC_Settings.Instance on first read; the methods below use
    /// RCC_Settings.instance directly instead.
    /// </summary>
    private RCC_Settings RCCSettings
    {
        get
        {
            if (RCCSettingsInstance == null)
                RCCSettingsInstance = RCC_Settings.Instance;

            return RCCSettingsInstance;
        }
    }

    private void Awake()
    {

        // Both fields start from the saved total; textDis stays fixed as the base that
        // CalculateTotalDistence adds this session's distance to.
        totalDistanceCovered = PlayerPrefs.GetFloat("DistenceCovered", 0);
        textDis = PlayerPrefs.GetFloat("DistenceCovered", 0);
    }


    [HideInInspector]
    public float textDis;
    [HideInInspector]
    public float SessionDistence;

    void Start()
    {
        // Runs before the singleton check, so every instance resets the shared behaviour to
        // SemiArcade, including after a drift mission.
        RCC_Settings.instance.behaviorType = RCC_Settings.BehaviorType.SemiArcade;

        // Only the first instance registers; any later one returns before fetching its RCC
        // controller, AudioSource and saved pickup count.
        if (instence == null)
            instence = this;

        else
            return;

        Total_Pick = PlayerPrefs.GetInt("TotalPickUps");
        rcc_controlls = GetComponent<RCC_CarControllerV3>();
        clip = GetComponent<AudioSource>();
    }

    void Update()
    {
        SessionDistence = DistenceIn_KM();

        if (isDriftMission)
        {
            // The drift score is redrawn each frame of a drift mission, whether or not the car is
            // drifting.
            GameController.instence.ShowDriftScore(driftScore, GameController.instence.missions[currentMissionNumber].driftPointsToEarn, true);
            if (rcc_controlls.driftingNow)
            {
                // The cast truncates toward zero, so a roll of 2.7 adds 2 and any roll below 1
                // adds nothing.
                driftScore += (int)Random.Range(0.1f, 3f);

                if (driftScore >= GameController.instence.missions[currentMissionNumber].driftPointsToEarn)
                {
                    GameController.instence.ShowDriftScore(false);
                    ResetThingsForNextMission();

                    // Cleared after the reset so Update stops scoring; the behaviour type was
                    // already set back to SemiArcade inside the reset.
                    isDriftMission = false;
                }
            }
        }

    }

    private void OnDisable()
    {
        // Saves the running distance total whenever the car is disabled or destroyed.
        CalculateTotalDistence();
    }

    void OnCollisionEnter(Collision trig)
    {
        if (trig.gameObject.tag == "envoirnment")
            if (!GameController.instence)
            {
            }
    }

    void OnTriggerEnter(Collider trig)
    {
        //src of checkpoints
        if (trig.gameObject.tag == "checkPoint")
        {
            // allCheckPoints[0] is the items root, so checkpoint k sits at index k; after the
            // first pickup CheckPCounter is 1 and index 2, the next checkpoint, is enabled below.
            CheckPCounter++;
            GameController.instence.CPandDistenceShow(GameController.instence.missions[currentMissionNumber].checkPointsToPick, CheckPCounter, true);
            trig.gameObject.SetActive(false);

            print(GameController.instence.missions[currentMissionNumber].checkPointsToPick + "  :  " + CheckPCounter);
            if (GameController.instence.missions[currentMissionNumber].checkPointsToPick <= CheckPCounter)
            {
                ResetThingsForNextMission();
            }
            else
            {
                allCheckPoints[CheckPCounter + 1].gameObject.SetActive(true);
            }

            // Raised for half a second; the coroutine then stores the value returned by
            // UndoPickUp(false).
            GameController.instence.pickedUp = true;
            StartCoroutine(UndoPickups_cor(0.5f));
        }

        //box for distruction
        if (trig.gameObject.tag == "Exploder")
        {
            DistrictionCounter++;
            GameController.instence.CPandDistenceShow(GameController.instence.missions[currentMissionNumber].boxesToDistruct, DistrictionCounter, true);

            if (GameController.instence.missions[currentMissionNumber].boxesToDistruct <= DistrictionCounter)
            {
                ResetThingsForNextMission();
            }
        }

        //check for the on screen timer
        if (trig.gameObject.tag == "Timer")
        {
            Destroy(trig.gameObject);
        }

        //show pick up on screen
        if (trig.gameObject.tag == "pick")
        {
            // The pickup total is saved at once and read back from PlayerPrefs for display, so the
            // shown score matches the stored one.
            Destroy(trig.gameObject);
            Total_Pick++;
            PlayerPrefs.SetInt("TotalPickUps", Total_Pick);
            GameController.instence.showPickScore(PlayerPrefs.GetInt("TotalPickUps"));
        }

        //trigger for the destination when distence covering is set
        if (trig.gameObject.tag == "endDistence")
        {
            trig.gameObject.SetActive(false);
            ResetThingsForNextMission();
        }

        if (trig.gameObject.tag == "fail")
        {
            GameController.instence.LevelFail(true);
        }
    }

    //trigger of the mission activation
    void OnTriggerStay(Collider trig)
    {
        //mission categories 
        if (trig.gameObject.tag == "mission")
        {
            // There is no break, so every mission whose prefab is this trigger gets started; the
            // index is passed to StartMission because currentMissionNumber is only updated after
            // the call.
            for (int a = 0; a < GameController.instence.missions.Length; a++)
            {
                if (GameController.instence.missions[a].missionPrefab.transform == trig.transform)
                {
                    StartMission(GameController.instence.missions[a].missionType, trig.gameObject, a);
                    currentMissionNumber = a;
                }
            }
        }
    }

    //reset the mission statement when player moves away without taking a task.
    void OnTriggerExit(Collider trig)
    {
        if (trig.gameObject.tag == "mission")
        {
            // Clearing removeMissionStatement lets the statement show again the next time the car
            // enters a mission trigger.
            GameController.instence.ShowMissionStatement(string.Empty, false);
            GameController.instence.removeMissionStatement = false;
        }
    }


    IEnumerator UndoPickups_cor(float _time)
    {
        yield return new WaitForSeconds(_time);
        GameController.instence.pickedUp = GameController.instence.UndoPickUp(false);
    }

    //to spawn or destroy the checkpoints on the after taking the mission.
    public void GetCheckPoints(bool status, int loopStartFrom)
    {
        for (int a = loopStartFrom; a < allCheckPoints.Length; a++)
        {
            allCheckPoints[a].gameObject.SetActive(status);
        }
    }

    //function to get the mission data (location for the on screen text) and set it to playwr
    void StartMission(GameController.Missions.MissionType type, GameObject trig, int currentMission)
    {
        //get the location from the mission editor.
        GameController.Missions mission = GameController.instence.missions[currentMission];

        // OnTriggerStay calls this every physics step, so the statement is re-shown each step
        // until removeMissionStatement is set.
        if (!GameController.instence.removeMissionStatement)
        {
            GameController.instence.ShowMissionStatement(mission.missionStatement, true);
        }

        //on player Action start the game's task/missions.
        if (GameController.instence.missionAccepted)
        {
            // Mission types outside these six show their statement but never start.
            if (type == GameController.Missions.MissionType.checkpoints ||
                type == GameController.Missions.MissionType.distruction ||
                type == GameController.Missions.MissionType.crossDistence ||
                type == GameController.Missions.MissionType.stunts ||
                type == GameController.Missions.MissionType.earnWithDrift ||
                type == GameController.Missions.MissionType.highJump
                )
            {
                mission.missionItems.SetActive(true);

                if (type == GameController.Missions.MissionType.earnWithDrift)
                {
                    // For drift missions the traffic container is found by name and hidden, and
                    // the car switches to the Drift behaviour until the reset.
                    GameController.itsCars = GameObject.Find("TrafficCarsContainer");
                    GameController.itsCars.SetActive(false);
                    isDriftMission = true;
                    RCC_Settings.instance.behaviorType = RCC_Settings.BehaviorType.Drift;

                }

                // GetComponentsInChildren includes the missionItems root itself at index 0.
                // The array is gathered from this mission's own items at each start.
                allCheckPoints = mission.missionItems.GetComponentsInChildren<Transform>();

                // Checkpoint missions enable everything, then disable from index 2 on, leaving
                // only the root and the first checkpoint active.
                if (type == GameController.Missions.MissionType.checkpoints)
                {
                    GetCheckPoints(true, 0);
                    GetCheckPoints(false, 2);
                }

                else
                {
                    GetCheckPoints(true, 0);
                }


                GameController.instence.ShowTimer(mission.givenTime, true);

                //temp set car new position
                carSavedPos = mission.afterMissionPos.transform.position;
                carSavedRot = mission.afterMissionPos.transform.rotation.eulerAngles;

                //move car to its mission start scene.
                transform.position = mission.startpos.transform.position;
                // Moving the car to the start point also takes it out of the mission trigger,
                // which ends the repeated OnTriggerStay calls.
                transform.rotation = mission.startpos.transform.rotation;
            }
        }
    }

    public void ResetThingsForNextMission()
    {
        RCC_Settings.instance.behaviorType = RCC_Settings.BehaviorType.SemiArcade;

        GameController.instence.ShowTimer(0, false);

        GameController.instence.MissionCompleteShow(true);
        GameController.instence.missions[currentMissionNumber].successCounter++;

        // For example, givenTime 60 and reduceTime_ForNextMission 10 give a next time of 50; the
        // check then compares 40 with minimumtime_ForMission.
        int fulltime = GameController.instence.missions[currentMissionNumber].givenTime;
        int resetTime = GameController.instence.missions[currentMissionNumber].reduceTime_ForNextMission;


        //set the new time for the next attempt
        int finalTime = fulltime - resetTime;
        GameController.instence.missions[currentMissionNumber].givenTime = finalTime;
        if (finalTime - (resetTime) <= GameController.instence.missions[currentMissionNumber].minimumtime_ForMission)
        {
            // With the collider off, the mission trigger no longer fires, so OnTriggerStay can't
            // start this mission again.
            GameController.instence.missions[currentMissionNumber].missionPrefab.GetComponent<Collider>().enabled = false;
            GameController.instence.missions[currentMissionNumber].minimumTimeReached = true;
        }
        //restore everything to mode
        GameController.instence.missionAccepted = false;
        GameController.instence.missionRejected = false;
        // Only the checkpoint counter is reset here; DistrictionCounter and driftScore keep their
        // values.
        CheckPCounter = 0;
        GameController.instence.CPandDistenceShow(false);
        GameController.instence.startTimer = false;
        GameController.instence.ShowTimer(false);

        // Marks the mission done at least once.
        GameController.instence.missions[currentMissionNumber].isCompletedOnce = true;

    }

    //for distence section
    public float DistenceIn_KM()
    {
        // Each call adds one frame's worth, so calls from outside Update also move tempDistance
        // forward.
        tempDistance += rcc_controlls.speed * Time.deltaTime;
        // Dividing by 3600 turns speed times seconds into speed times hours; at speed 36 for 100
        // seconds tempDistance reaches 3600 and this returns 1.
        return tempDistance / 60 / 60;
    }

    //save it in acumilator
    public void CalculateTotalDistence()
    {
        // The total is the distance saved when the car woke plus this session's, so running it
        // again (each result screen and OnDisable) saves the same total.
        totalDistanceCovered = textDis + DistenceIn_KM();
        PlayerPrefs.SetFloat("DistenceCovered", totalDistanceCovered);
    }

}
