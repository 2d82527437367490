/*
 * Runs one level of a mission-based driving game. It enables the chosen car, takes a mission from
 * its statement through a timed dialogue to the drive, then shows a fail or completion screen and
 * returns the car to its saved spot. Other scripts reach it through the static instence, and the
 * current mission is always missions[CarController.currentMissionNumber]. The countdown lives in
 * interval, and Update starts the fail path once it drops below zero. Controlls is the one switch
 * that shows the driving UI and frees or freezes the car's Rigidbody, so each screen change passes
 * through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Start leaves only the entry at PlayerPrefs "PlayerIndex" active, so that index must be below
	/// Cars.Length.
	/// </summary>
	public GameObject[] Cars;
	[HideInInspector]
	public int indexLevel;
	[HideInInspector]
	public int cruntLevel;
	[HideInInspector]
	public int playerindex;
	[HideInInspector]
	public int mytime;
	/// <summary>
	/// Seconds left on the mission clock. It is counted down only inside convertToHHMMSS, so it
	/// stands still whenever the timer text is not being refreshed.
	/// </summary>
	[HideInInspector]
	public float interval;

	/// <summary>
	/// Whole seconds left: the floor of interval after each tick.
	/// </summary>
	[HideInInspector]
	public float sec;
	public Text[] AlignText;


	private string Message;

	private int totalScore;


	public GameObject PauseCanvas;

	public GameObject rcc_controlls;

	/// <summary>
	/// Within this class, only the prefab, items, dialogue, givenTime and savedTimeForMissionFail
	/// are read.
	/// </summary>
	[System.Serializable]
	public class Missions    //missions class
	{
		public enum MissionType //mission types
		{
			checkpoints,
			crossDistence,
			highJump,
			stunts,
			earnWithDrift,
			distruction
		}
		public MissionType missionType; //assign which type of mission this is going to be
		public GameObject missionPrefab; //mission big prefab
		public GameObject missionItems;     //mission objects assigning

		public string missionStatement;
		public PlayerDriver player = new PlayerDriver();
		public Challanger challanger = new Challanger();

		public int givenTime;                //given time to complete mission
		[HideInInspector]
		public int savedTimeForMissionFail;
		public int reduceTime_ForNextMission;   //reducing time to upraise dufflculty
		public int minimumtime_ForMission;          //min time for this mission to consider it complete(added this parameter for cross distence mission)
		public int scoreReward;                 //mission reward , after complete mission added to total score
		[HideInInspector]
		public int successCounter;                  //this is just to count the number of mission competed

		public int distenceToCover;                 //how much distence player need to go
		public int boxesToDistruct;                 //how many boxes need to be distructed in this mission
		public int driftPointsToEarn;               //how much drift points player need to score in this mission
		public int checkPointsToPick;               //how many boxes user needs to pick

		public GameObject startpos;               // from where the car will start the mission               
		public GameObject afterMissionPos;      // where car will go after mission completion

		[HideInInspector]
		public bool isCompletedOnce; //this is saving to check if mission is complete at least once to open next mission
		[HideInInspector]
		public bool minimumTimeReached;
	}
	/// <summary>
	/// Every entry needs a missionPrefab, because InActiveMissionPrefab toggles all of them.
	/// </summary>
	public Missions[] missions = new Missions[1];

	/// <summary>
	/// Random.Range on ints excludes its upper bound. A failed mission therefore scores 50 to 499,
	/// and a completed one scores 500 to 1499.
	/// </summary>
	private int minMissionScore = 500;      //mission score range lower bound
	private int maxMissionScore = 1500;        //mission score range higher bound

	//Level up
	[Header("Mission Compleate ")]
	public GameObject LevelUpCanvas;
	public Image Bar;
	public Text totalDistence_txt_up;
	public Text missionDistence_txt_up;
	public Text missionScore_txt_up;
	public Text bonusScore_txt_up;


	[Header("Mission Fail ")]
	public GameObject LevelFailCanvas;
	public Text totalDistence_txt_fail;
	public Text missionDistence_txt_fail;
	public Text missionScore_txt_fail;
	public Text bonusScore_txt_fail;

	//misstion ui
	[Header("Mission UI ")]
	public static GameObject itsCars = null;
	public GameObject missionPanel;
	public GameObject PlayerDialoguePanel;
	public GameObject ChallangerDialoguePanel;
	public GameObject TimerPanel;
	public GameObject CPandDistencePanel;
	public Image DrifftScorePanel;
	public Image PickScorePanel;
	public Text playerDialogue_txt;
	public Text challengerDialogue_txt;
	public Text CPandDistence_txt;
	public Text mission_txt;
	public Text timer_txt;
	public Text challangerName_txt;
	public Text playerName_txt;
	public Text drifftScore_txt;
	public Text pick_txt;
	public Text Statement_timer_txt;

	[HideInInspector]
	public string enterdName;
	public Button enterIntoMission_btn;
	public Button skip_btn;
	public Button Abort_btn;

	RCC_CarControllerV3[] carController;
	RCC_MobileButtons rcc_inputs;
	RCC_Camera rcc_cam;

	[HideInInspector]
	public bool levelup;
	public bool levelFail;
	public bool pickedUp;
	public bool driffted;
	public bool startTimer;
	public bool missionAccepted;
	public bool missionRejected;
	public bool skipDialouge;
	public bool removeMissionStatement;

	AudioSource clip;
	public AudioClip swipSound;
	/// <summary>
	/// This is static, so it keeps counting across scene loads and drives the interstitial in
	/// Start.
	/// </summary>
	static int ads;


	public static GameController instence  //Game sontroller singleton to access properties
	{
		get;
		set;
	}

	void Awake()
	{
		playerindex = PlayerPrefs.GetInt("PlayerIndex");
		indexLevel = PlayerPrefs.GetInt("LevelNumber");
		enterdName = PlayerPrefs.GetString("PlayerName");

	}
	void Start()
	{
		// On the first Start ads is 0: the ad shows and ads becomes 1. The next three Starts raise
		// it to 2, then 3, then 4, which wraps to 0. The fifth Start shows the ad again.
		if (ads == 0)
		{
			ConsoliAds.Instance.LoadInterstitial(1);
			ConsoliAds.Instance.Show(1);
			ads = 1;
		}
		else {
			ads = ads + 1;
			if (ads == 4)
				ads = 0;
		}



		// A later controller leaves the first one as instence and skips all setup below. The ad
		// counter above has still ticked for it.
		if (GameController.instence == null) GameController.instence = this;
		else return;

		carController = FindObjectsOfType(typeof(RCC_CarControllerV3)) as RCC_CarControllerV3[];
		rcc_inputs = FindObjectOfType(typeof(RCC_MobileButtons)) as RCC_MobileButtons;
		clip = GetComponent<AudioSource>();

		for (int i = 0; i < Cars.Length; i++)
		{
			Cars[i].SetActive(false);
		}
		Cars[playerindex].SetActive(true);
		itsCars = GameObject.Find("TrafficCarsContainer");
		// The running total is read here, and each result screen adds what it shows to it.
		totalScore = PlayerPrefs.GetInt("TotalScore");


	}
	void Update()
	{
		// interval is reset to 0 straight away, so this branch runs only once per timeout.
		if (interval < 0)
		{
			print("fail");
			interval = 0;

			StartCoroutine(InActiveMissionPrefab(true, 0));
			LevelFail(true);
		}
		// This call draws the timer and is also what advances the countdown. Pausing (startTimer
		// false) or any result screen therefore stops time.
		if ((startTimer) && interval > 0 && !levelup && !levelFail)
		{
			this.timer_txt.text = convertToHHMMSS(interval);

		}
	}



	/// <summary>
	/// It lowers interval by the frame time but formats the seconds passed in, which is the value
	/// from before this tick. For example, 75.4 gives 15 seconds and 1 minute, so "01:15". 3725
	/// gives "01:02:05"; the hour part appears only from one hour up.
	/// </summary>
	public string convertToHHMMSS(float seconds)
	{
		interval -= Time.deltaTime;
		sec = Mathf.FloorToInt(interval);


		float remainingSeconds = seconds % 60;
		float remainingMinutes = Mathf.Floor((seconds % 3600) / 60);
		float remainingHours = Mathf.Floor(seconds / 3600);

		string formattedHour = (remainingHours == 0) ? string.Empty : doubleDigitFormat((uint)remainingHours) + ":";
		string formattedMinut = (remainingMinutes > 0) ? doubleDigitFormat((uint)remainingMinutes) : "00";
		string formattedSecond = (remainingSeconds > 0) ? ":" + doubleDigitFormat((uint)remainingSeconds) : ":00";

		return formattedHour + formattedMinut + formattedSecond;
	}
	/// <summary>
	/// Pads 0–9 with a leading zero, so 7 becomes "07".
	/// </summary>
	string doubleDigitFormat(uint value)
	{
		return (value > 9) ? value.ToString() : "0" + value.ToString();
	}



	
	/// <summary>
	/// Setting levelFail first stops the timer display in Update. The screen then reveals total
	/// distance, session distance, score and a zero bonus at 0.3-second steps. Total distance is
	/// recomputed by CarController before it is read back from PlayerPrefs "DistenceCovered".
	/// </summary>
	IEnumerator LavelFaildCor(bool level)
	{
		ShowDriftScore(false);
		ShowTimer(false);
		levelFail = true;
		yield return new WaitForSeconds(1f);
		
		LevelFailCanvas.SetActive(true);
		yield return new WaitForSeconds(1f);
		CarController.instence.CalculateTotalDistence();
		totalDistence_txt_fail.text = System.Math.Round(PlayerPrefs.GetFloat("DistenceCovered", 0), 1) + " KM";
		totalDistence_txt_fail.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		yield return new WaitForSeconds(0.3f);
		missionDistence_txt_fail.text = System.Math.Round(CarController.instence.SessionDistence, 1) + " KM";
		missionDistence_txt_fail.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		int missionScore = UnityEngine.Random.Range(50, minMissionScore);
		int bonusScore = 0;

		yield return new WaitForSeconds(0.3f);
		missionScore_txt_fail.text = missionScore.ToString();
		missionScore_txt_fail.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		yield return new WaitForSeconds(0.3f);
		bonusScore_txt_fail.text = bonusScore.ToString();
		bonusScore_txt_fail.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);

		// The sum is added to the field loaded in Start and saved immediately.
		PlayerPrefs.SetInt("TotalScore", (totalScore += missionScore + bonusScore));


	}

	/// <summary>
	/// Waits _time, then reveals the completion lines the same way as the fail screen, with a bonus
	/// of 100 to 299. Code before the first yield runs inside StartCoroutine itself, so a false
	/// status freezes the car immediately. Callers must call Controlls(true) after it.
	/// </summary>
	IEnumerator LevelUpCor(float _time, bool status)
	{
		ShowDriftScore(false);
		ShowTimer(false);
		Controlls(false);
		// Continue only hides the screen; no score is drawn or saved.
		if (!status)
		{
			LevelUpCanvas.SetActive(false);
			yield break;
		}

		yield return new WaitForSeconds(_time);
		LevelUpCanvas.SetActive(status);
		yield return new WaitForSeconds(1f);
		totalDistence_txt_up.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		CarController.instence.CalculateTotalDistence();
		totalDistence_txt_up.text = System.Math.Round(PlayerPrefs.GetFloat("DistenceCovered", 0), 1) + " KM";
		yield return new WaitForSeconds(0.3f);
		missionDistence_txt_up.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		missionDistence_txt_up.text = System.Math.Round(CarController.instence.SessionDistence, 1) + " KM";      //sesstion distence
		int missionScore = UnityEngine.Random.Range(minMissionScore, maxMissionScore);
		int bonusScore = UnityEngine.Random.Range(100, 300);

		yield return new WaitForSeconds(0.3f);
		missionScore_txt_up.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		missionScore_txt_up.text = missionScore.ToString();
		yield return new WaitForSeconds(0.3f);
		bonusScore_txt_up.gameObject.SetActive(true);
		clip.PlayOneShot(swipSound);
		bonusScore_txt_up.text = bonusScore.ToString();

		PlayerPrefs.SetInt("TotalScore", (totalScore += missionScore + bonusScore));


	}







	public void LevelFail(bool level)
	{

		// Restores givenTime from the copy ShowTimer made, so the statement shows the same time
		// when the mission is offered again.
		missions[CarController.currentMissionNumber].givenTime = missions[CarController.currentMissionNumber].savedTimeForMissionFail;
		StartCoroutine(LavelFaildCor(level));
		Controlls(false);

	}

	/// <summary>
	/// Switches to the camera on the object named "Animation"; wait turns that camera off after
	/// _time seconds.
	/// </summary>
	void CenimaView()
	{
		GameObject.Find("Animation").GetComponent<Camera>().enabled = true;
	}

	IEnumerator wait(float _time)
	{
		yield return new WaitForSeconds(_time);
		GameObject.Find("Animation").GetComponent<Camera>().enabled = false;
	}


	public bool UndoPickUp(bool status)
	{
		pickedUp = status;
		return status;
	}
	/// <summary>
	/// Statement_timer_txt reads the current mission's givenTime, so currentMissionNumber must
	/// already be set.
	/// </summary>
	public void ShowMissionStatement(string statment, bool status)
	{
		mission_txt.text = statment;
		missionPanel.SetActive(status);
		Statement_timer_txt.text = "In " + missions[CarController.currentMissionNumber].givenTime + " sec";
	}
	/// <summary>
	/// The car stays frozen and Skip stays visible while ShowDailouge plays. The enter button
	/// appears only when the dialogue ends.
	/// </summary>
	public void MissionAccept()
	{

		removeMissionStatement = true;
		ShowMissionStatement(string.Empty, false);
		StartCoroutine(ShowDailouge());
		skip_btn.gameObject.SetActive(true);
		Controlls(false);
	}


	public void SkipDialouge()
	{
		// This stops every coroutine on this component, not just the dialogue. A pending result
		// screen, pick-score hide or prefab toggle is dropped as well.
		StopAllCoroutines();
		EnterIntoMission();
		skip_btn.gameObject.SetActive(false);
		ChallangerDialoguePanel.SetActive(false);
		PlayerDialoguePanel.SetActive(false);
		Controlls(true);
	}



	/// <summary>
	/// After one second, all mission prefabs are switched off. Abort stays usable until
	/// MissionAbort disables it.
	/// </summary>
	public void EnterIntoMission()
	{
		ShowMissionStatement(string.Empty, false);
		enterIntoMission_btn.gameObject.SetActive(false);
		skip_btn.gameObject.SetActive(false);
		Abort_btn.interactable = true;
		missionAccepted = true;
		missionRejected = false;
		Controlls(true);
		StartCoroutine(InActiveMissionPrefab(false, 1));
	}

	/// <summary>
	/// Seeds interval and the fail copy with the same value. With status true, Update starts the
	/// countdown on the next frame.
	/// </summary>
	public void ShowTimer(int givenTime, bool status)
	{
		TimerPanel.SetActive(status);
		missions[CarController.currentMissionNumber].savedTimeForMissionFail = givenTime;
		mytime = givenTime;

		interval = mytime;

		startTimer = status;
		print("given time :" + interval);

	}
	public void ShowTimer(bool status)
	{
		TimerPanel.SetActive(status);
	}
	/// <summary>
	/// Checkpoints 3 of 5 read "3/5"; a distance of 120 of 500 reads "120M /500M ".
	/// </summary>
	public void CPandDistenceShow(int required, int scored, bool isChekPoint)
	{
		CPandDistencePanel.SetActive(true);

		if (isChekPoint == true)
		{
			CPandDistence_txt.text = scored + "/" + required;
		}
		else
		{
			CPandDistence_txt.text = scored + "M /" + required + "M ";
		}
	}
	public void CPandDistenceShow(bool status)
	{
		CPandDistencePanel.SetActive(status);
	}
	/// <summary>
	/// missionAccepted is cleared at once, although the screen itself appears one second later.
	/// </summary>
	public void MissionCompleteShow(bool status)
	{
		StartCoroutine(LevelUpCor(1f, status));
		missionAccepted = false;
	}


	public void ContinueOnMissionComplete()
	{
		ConsoliAds.Instance.LoadInterstitial(2);
		ConsoliAds.Instance.Show(2);
		itsCars.SetActive(true);
		StartCoroutine(InActiveMissionPrefab(true, 0));
		// Position and rotation come from the values CarController saved before the mission.
		CarController.instence.transform.position = CarController.carSavedPos;
		CarController.instence.transform.rotation = Quaternion.Euler(CarController.carSavedRot);
		CarController.instence.GetCheckPoints(true, 0);
		missions[CarController.currentMissionNumber].missionItems.SetActive(false);
		// The false call runs the start of LevelUpCor synchronously, which freezes the car.
		// Controlls(true) below must stay after it.
		MissionCompleteShow(false);
		LevelFailCanvas.SetActive(false);
		CarController.instence.isDriftMission = false;
		ShowDriftScore(false);
		levelFail = false;
		Controlls(true);

		// Counters are cleared so the next mission starts from zero.
		CarController.instence.CheckPCounter = 0;
		CarController.instence.DistrictionCounter = 0;
	}



	[System.Serializable]
	public class PlayerDriver
	{
		public string[] Dialogue;
	}
	[System.Serializable]
	public class Challanger
	{
		public string name;
		public string[] Dialogue;
	}

	/// <summary>
	/// Alternates lines, each shown for 3 seconds: challenger line i, then player line i while
	/// player lines remain. With three challenger and two player lines, the order is C0, P0, C1,
	/// P1, C2. Player lines beyond the challenger count are never shown.
	/// </summary>
	IEnumerator ShowDailouge()
	{
		int inerLoopCounter = 0;
		string[] TemPlayer = missions[CarController.currentMissionNumber].player.Dialogue;
		string[] TemChallange = missions[CarController.currentMissionNumber].challanger.Dialogue;

		for (int i = 0; i < TemChallange.Length; i++)
		{

			ChooseDailougePanelToShow(ChallangerDialoguePanel, challengerDialogue_txt, challangerName_txt, missions[CarController.currentMissionNumber].challanger.name, TemChallange[i], true);
			yield return new WaitForSeconds(3f);
			ChooseDailougePanelToShow(ChallangerDialoguePanel, challengerDialogue_txt, challangerName_txt, missions[CarController.currentMissionNumber].challanger.name, TemChallange[i], false);
			// inerLoopCounter equals i here, so the inner loop runs once and reads player line i
			// only while i is below the player count.
			if (inerLoopCounter != TemPlayer.Length)
				for (int j = i; j <= i; j++)
				{
					inerLoopCounter += 1;
					ChooseDailougePanelToShow(PlayerDialoguePanel, playerDialogue_txt, playerName_txt, enterdName, TemPlayer[j], true);
					yield return new WaitForSeconds(3f);
					ChooseDailougePanelToShow(PlayerDialoguePanel, playerDialogue_txt, playerName_txt, enterdName, TemPlayer[j], false);
				}
		}
		enterIntoMission_btn.gameObject.SetActive(true);
		skip_btn.gameObject.SetActive(false);

	}

	public void ChooseDailougePanelToShow(GameObject panel, Text txt, Text name_txt, string name, string massage, bool status)
	{

		panel.SetActive(status);
		txt.text = massage;
		name_txt.text = name;
	}
	public void ShowDriftScore(int scored, int required, bool status)
	{
		DrifftScorePanel.gameObject.SetActive(status);
		drifftScore_txt.text = scored + "/" + required;
	}
	/// <summary>
	/// Hiding the panel also zeroes the car's drift score, so each result or continue path resets
	/// drift progress.
	/// </summary>
	public void ShowDriftScore(bool status)
	{
		DrifftScorePanel.gameObject.SetActive(status);
		CarController.instence.driftScore = 0;
	}
	/// <summary>
	/// None clears every constraint, so any constraint set on the car elsewhere is lost when
	/// controls return.
	/// </summary>
	public void Controlls(bool status)
	{
		rcc_controlls.SetActive(status);
		if (!status)
		{
			CarController.instence.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		}
		else
		{
			CarController.instence.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
	}

	/// <summary>
	/// Sets all mission prefabs to status after _time seconds; the name says inactive, but status
	/// decides.
	/// </summary>
	IEnumerator InActiveMissionPrefab(bool status, float _time)
	{
		yield return new WaitForSeconds(_time);
		for (int i = 0; i < missions.Length; i++)
		{
			missions[i].missionPrefab.SetActive(status);
		}
	}
	/// <summary>
	/// Only the panel is hidden after 1.5 seconds; pick_txt stays active. Each call starts its own
	/// hide timer.
	/// </summary>
	public void showPickScore(int score)
	{
		PickScorePanel.gameObject.SetActive(true);
		pick_txt.gameObject.SetActive(true);
		print("score show");
		pick_txt.text = score.ToString();

		StartCoroutine(PickScoreInctive_cor(1.5f));
	}
	IEnumerator PickScoreInctive_cor(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		PickScorePanel.gameObject.SetActive(false);

	}

	/// <summary>
	/// Clearing startTimer halts the countdown, because it only ticks while the timer text
	/// refreshes. Resuming continues from the remaining interval.
	/// </summary>
	public void Pause_Resume(bool IsPaused)
	{
		startTimer = !IsPaused;
		Controlls(!IsPaused);
		PauseCanvas.SetActive(IsPaused);

	}


	/// <summary>
	/// After the shared continue path, Abort is disabled until EnterIntoMission turns it back on.
	/// </summary>
	public void MissionAbort()
	{
		itsCars.SetActive(true);
		PauseCanvas.SetActive(false);
		Controlls(true);
		StartCoroutine(InActiveMissionPrefab(true, 0));
		// Abort reuses the continue path, which shows the second interstitial.
		ContinueOnMissionComplete();
		Abort_btn.interactable = false;
	}


	/// <summary>
	/// Leaves the level by loading the scene named "MainMenu".
	/// </summary>
	public void Home()
	{
		SceneManager.LoadScene("MainMenu");
	}





}
