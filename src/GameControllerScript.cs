/*
 * Runs one truck-driving level: it spawns the chosen vehicle, moves the screen through objective,
 * control selection, play, pause, rewind, level clear and game over states, and keeps cash,
 * experience and progress in PlayerPrefs. Start spawns the player, resets the per-level prefs and
 * schedules the step from the objective screen to control selection. selectControls then wires the
 * camera and input and enters play. Every frame Update formats the countdown and calls
 * SwitchStates, which shows the dialogs for currentState, so a state set by a button handler
 * reaches the screen on the next frame. UpdateTime lowers presentLevelTimer once per scaled second
 * and ends the game at zero, while the menu handlers load scenes asynchronously as OnGUI draws a
 * bar from counter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public class GameControllerScript : MonoBehaviour
{
    public GameObject StartingTip1;
    /// <summary>
    /// SwitchStates maps each value to a set of dialogs. UpdateTime changes the timer only in
    /// isGamePlay, and OnGUI draws the loading bar only in isLoading.
    /// </summary>
    public enum GameState{
		isObjective,
		isControlSelection,
		isGamePlay,
		isPause,
		isLevelClear,
		isGameOver,
		isLoading,
		isRewind
	}
    public float nextLevelUnlockXP;
    public GameObject CantProceedPanel;
    public AudioSource EngineON;
    private bool checkforBelt;
    public GameObject loadingPanel;
	private bool isWiperOn;

    public static bool controlDeactive = false;

    /// <summary>
    /// Seconds left in the level. Start seeds it from gameTimer, UpdateTime lowers it, and rewinds
    /// and TimeChallenge raise it. At zero or below the game ends.
    /// </summary>
    private float presentLevelTimer;
	private int mins;
	private int secs;
    private int millisecs;
    /// <summary>
    /// Stays between 0 and 59 during play and drives the third field of the displayed time.
    /// </summary>
    private int frameCounter;
    private string levelTime;
	private float gameScore;
    //Start GasBreakControls
    [Header("All Brakes and Accel buttons")]
    public GameObject[] GasBrakeButtons;

	//Game object Refrences
    public GameState currentState;
	private GameObject playerRef;
    private LightController playerLights;

    [Header(" ----------- GearImagesGoHere ----------- ")]
    public Image[] gearImage;
	
	[Header("Player Vehicles")]
	public GameObject[] truckArray;
    public bool isTrailer;
	
	[Header("Level Elements")]
	public Transform instPoint;
	public Transform DestinationPoint;
	public GameObject cameraObj;
    public GameObject shadow;
    public GameObject trailerShadow;
	/// <summary>
	/// Indexed by the scene's build index, offset by 15 when the mode pref is 1. Entry 0 holds 900
	/// and every other entry holds 250. UpdateTime counts the chosen entry down one unit per scaled
	/// second.
	/// </summary>
	public int[] gameTimer = {900,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250,250};

    /// <summary>
    /// Seconds Start waits before calling controlSelectionFunction to leave the objective screen.
    /// </summary>
    public int cutSceneSubsTime;
	
	
	[Header("QualitySettings")]
	private int currQualitySetting;
	private int nextQualitySetting;
	public Text qualityText1;
	
	[Header("Canvas Elements")]
	public GameObject[] controls;
	public GameObject[] objectiveElements;
	public GameObject objectiveDialogue;
	public GameObject gameplayDialogue;
	public GameObject pauseDialogue;
	public GameObject controlDialogue;
	public GameObject levelClearDialogue;
	public GameObject gameOverDialogue;
	public GameObject loadingDialogue;
	
	[Header("Time and Score")]
	public Text gameTime;
	public Text gameScoreDisplay;
	public Text pauseGameTime;
	public Text levelClearTime;
	public Text gameOverTime;
	public Text pauseScore;
	public Text levelClearScore;
    public Text expPointsCurrent;
	public Text speed;
	public Text gameOverScore; 
    public Text xp;
    /// <summary>
    /// Local x the replay button moves to when LevelClear hides the next-level button.
    /// </summary>
    private float replayButtonX = 220f;
    public Text moneyText;
    public GameObject winningText;
	public GameObject nextLevelButton;
    public GameObject sameLevelButton;
    public static bool isdoubleReward;
	
	[Header("Lights Canvas Elements")]
	public GameObject LightsOn;
	public GameObject LeftInd;
	public GameObject RightInd;
	public GameObject DoubleInd;
	
	[Header("Controls Canvas Elements")]
	public GameObject buttonControls;
	public GameObject steeringControls;
	public GameObject tiltControls;
	private int typeOfControl;
	
	[Header("winning position")]
	public int first,second,third;
	
	[Header("winning cash")]
	public int Cash1,Cash2,Cash3;
	
	[Header("Sound/Music")]
	public AudioSource bgMusic;
	public AudioClip winningSound;
	public AudioClip instructions;
	private AudioClip levelMusicClip;
	
	[Header("Loading")]
	public GameObject loadingBG;
	public Texture truck;
	public Texture blackBG;
	public Texture blueBG;
	/// <summary>
	/// Each menu handler sets this just before starting showProgress, and the coroutine polls its
	/// isDone.
	/// </summary>
	private AsyncOperation loadingProgress;
	/// <summary>
	/// Loading bar progress from 0 to 100, read by OnGUI.
	/// </summary>
	private float counter;
	
	[Header("Extra")]
	public bool isEndless;
	public bool isTimeChallenge;

    [Header("Activate Rewind Feature")]
    public bool deactivateRewindCanvas;

    /// <summary>
    /// Start copies the inspector value here so it can be read through the class.
    /// </summary>
    public static bool deactivateRewindCanvasStatic;
    public GameObject tutorialPanel;

	/// <summary>
	/// Fakes a slowing progress bar, since counter is not tied to the real load progress. At one
	/// step per frame, counter reaches 60 after 120 frames at 0.5, reaches 80 after 400 more frames
	/// at 0.05, then creeps toward 100 at 0.01, which takes 2000 further frames. It runs on frames
	/// with yield null, so it keeps moving while Time.timeScale is 0.
	/// </summary>
	IEnumerator showProgress(){
        loadingBG.SetActive(true);
		while (!loadingProgress.isDone) {
			if(counter < 60f){
				counter += 0.5f;
			}
			else if(counter < 80f){
				counter += 0.05f;
			}
			else if(counter < 100f){
				counter += 0.01f;
			}
			yield return null;
		}
		// Snapping to 100 fills the bar once the load finishes, whatever value the slow steps had
		// reached.
		counter = 100f;
	}
    void Awake(){
        // Adds the scene named TruckHero 1 on top of this one, so its objects exist alongside this
        // controller.
        Application.LoadLevelAdditive("TruckHero 1");
    }
    public void startPanel()
    {
        loadingPanel.SetActive(false);
    }
	/// <summary>
	/// Relies on instPlayer having set playerRef, so the camera follows the spawned vehicle.
	/// </summary>
	void SetCamera(){
		cameraObj.GetComponent<VPCameraController>().target = playerRef.transform;
	}
	
	/// <summary>
	/// Maps typeOfControl 0, 1 and 2 to buttons, steering wheel and tilt. Any other value leaves
	/// the vehicle's input type as it was.
	/// </summary>
	void SetControls(){
		switch(typeOfControl){
			case 0: 
					playerRef.GetComponent<VPStandardInput>().controlType = VPStandardInput.ControlTypeBasic.Buttons;
					break;
			case 1: 
					playerRef.GetComponent<VPStandardInput>().controlType = VPStandardInput.ControlTypeBasic.Steering_Wheel;
					break;
			case 2: 
					playerRef.GetComponent<VPStandardInput>().controlType = VPStandardInput.ControlTypeBasic.Tilt_Accelerometer;
					break;
			default:
					break;
		}
	}

    /// <summary>
    /// Hides the first entry of controls. Start schedules it 0.3 s after load, so controls needs at
    /// least one element.
    /// </summary>
    void MiniMapoff()
    {
        controls[0].SetActive(false);
    }

    /// <summary>
    /// Activates every entry in GasBrakeButtons, the same set EngineOnOff hides and shows. Start
    /// schedules it one second after load.
    /// </summary>
    void gasButtonoff()
    {
        foreach (var item in GasBrakeButtons)
        {
            item.SetActive(true);

        }
    }

    /// <summary>
    /// Start shows this tip 4 s after load, and OK1 hides it.
    /// </summary>
    public void StartPanel1()
    {
        StartingTip1.SetActive(true);
    }
    public void OK1()
    {
        StartingTip1.SetActive(false);
    }

	/// <summary>
	/// Order matters here: the player must exist before later steps use playerRef. Time.timeScale
	/// is reset before the state machine begins in isObjective.
	/// </summary>
	void Start(){
        Invoke("StartPanel1", 4f);


        // PlayerPrefs.GetInt returns 0 when SelectedVehicle was never stored, so the first
        // truckArray entry is the fallback.
        instPlayer(PlayerPrefs.GetInt("SelectedVehicle"));
        PlayerPrefs.SetInt("currentExp", 0);
        if (PlayerPrefs.GetInt("intro") == 0)
        {
            PlayerPrefs.SetInt("intro", 1);
        }

        // These Invoke delays run in scaled time. They fire because Start also resets
        // Time.timeScale to 1 below; pause, game over and level clear leave it at 0, and that
        // value carries over into a newly loaded scene.
        Invoke("gameplayoff", 0.5f);
        Invoke("gasButtonoff", 1f);
        // The engine and seat belt flags start true, so the first press of either toggle turns its
        // flag false.
        isSeatBeltOn = true;
        checkforBelt = true;
        isEngineOn = true;
        Invoke("startPanel", 1f);
        Invoke("MiniMapoff", .3f);
        deactivateRewindCanvasStatic = deactivateRewindCanvas;
        
        AudioListener.pause = false;
		// Score keeps the cash held when the level began. Within this class only Start writes
		// Score, and gameOver copies it back into Cash.
		PlayerPrefs.SetInt("Score",PlayerPrefs.GetInt("Cash"));
		// Calls UpdateTime at once and then every scaled second. It stops while timeScale is 0 and
		// slows during the 0.3 rewind speed.
		InvokeRepeating("UpdateTime",0,1);
		Time.timeScale = 1;
		Invoke("controlSelectionFunction",cutSceneSubsTime);
		currentState = GameState.isObjective;
		// The ad request flags start cleared for each level. pauseGame, gameOver, LevelClear,
		// clearScreen and DoubleReward set them to 1.
		PlayerPrefs.SetInt("adss_gameover",0);
        PlayerPrefs.SetInt("adss_pause", 0);
		PlayerPrefs.SetInt("adss_clear",0);
        PlayerPrefs.SetInt("adss_rewardVideo", 0);
        // Volume is muted only when both the Music and Sound prefs are 1. pauseElements(2)
        // restores it with the same test.
        if (PlayerPrefs.GetInt("Music") == 1 && PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.volume = 0.0f;
        }
        else
        {
            AudioListener.volume = 1.0f;
        }
		if(PlayerPrefs.GetInt("Sound") == 0){
            // The level's own music is kept in levelMusicClip so PlayMusic can restore it after the
            // instruction clip.
            levelMusicClip = bgMusic.clip;
			bgMusic.clip = instructions;
			bgMusic.Play();
			// With looping off the instruction clip plays once. PlayMusic replaces it after play
			// begins.
			bgMusic.loop = false;
		}
		// Mode 1 reads gameTimer 15 entries past the scene index, so scene 2 reads entry 17. Modes
		// 0 and 2 read the scene index directly. Any other mode leaves presentLevelTimer at 0, so
		// the first UpdateTime in play ends the game.
		if(PlayerPrefs.GetInt("mode") == 1){
            print("mod 1");
			presentLevelTimer = gameTimer[Application.loadedLevel+15];
		}
		else if(PlayerPrefs.GetInt("mode") == 0){
            print("mod 0");
            presentLevelTimer = gameTimer[Application.loadedLevel];
		}
        else if (PlayerPrefs.GetInt("mode") == 2)
        {
            print("mod 2");
            // Both branches read the same entry, so isTimeChallenge does not change the starting
            // time here.
            if (!isTimeChallenge)
            {
                presentLevelTimer = gameTimer[Application.loadedLevel];
            }
            else
            {
                presentLevelTimer = gameTimer[Application.loadedLevel];
            }
        }

	}
    void LoadingOFF()
    {
        loadingDialogue.SetActive(false);
    }

	/// <summary>
	/// LevelClear schedules this for 0.5 s later. It sets the level-clear state again, pays the
	/// reward and then freezes the game.
	/// </summary>
	void clearScreen(){
		currentState = GameState.isLevelClear;
        // Scene index 1 never raises the clear ad flag. Unlike LevelClear, this check ignores the
        // noads pref.
        if (Application.loadedLevel != 1)
        {
            Debug.Log("in Ad area clear level ");
            PlayerPrefs.SetInt("adss_clear", 1);

        }
		winningText.SetActive(false);
        // The guard compares Cash + 2500 with 2,100,000,000 but then adds 5000, which still stays
        // under int.MaxValue: Cash 2,099,997,500 passes and becomes 2,100,002,500. The text reads
        // 500 on both paths.
        if (PlayerPrefs.GetInt("Cash") + 2500 <= 2100000000)
        {
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 5000);
            levelClearScore.text = "500";

        }
        else
        {
            levelClearScore.text = "500";

        }
        // Freezes physics, Invoke timers and UpdateTime until a scene loads or something sets
        // timeScale back.
        Time.timeScale = 0;
	}
	
	/// <summary>
	/// With on equal to 1, it shows every entry of controls plus only the control group for
	/// typeOfControl. With any other value, it hides all of them. An unknown typeOfControl with on
	/// equal to 1 changes nothing and only logs.
	/// </summary>
	void ToggleControlElements(int on){
		if(on == 1){
				switch(typeOfControl){
					case 0: 
							buttonControls.SetActive(true);
							steeringControls.SetActive(false);
							tiltControls.SetActive(false);
							foreach(GameObject x in controls) x.SetActive(true);
							break;
					case 1: 
							buttonControls.SetActive(false);
							steeringControls.SetActive(true);
							tiltControls.SetActive(false);
							foreach(GameObject x in controls) x.SetActive(true);
							break;
					case 2: 
							buttonControls.SetActive(false);
							steeringControls.SetActive(false);
							tiltControls.SetActive(true);
							foreach(GameObject x in controls) x.SetActive(true);
							break;
					default:
							Debug.Log("Problem in the ShowControlElements Funtion");
							break;
				}
		}
		else{
				foreach(GameObject x in controls) x.SetActive(false);
				buttonControls.SetActive(false);
				steeringControls.SetActive(false);
				tiltControls.SetActive(false);
		}
	}
	
	/// <summary>
	/// Acts only during control selection, so a repeated selectControls call during play changes
	/// typeOfControl without re-entering play mode.
	/// </summary>
	void switchToPlayMode(){
			if(currentState == GameState.isControlSelection){
				controlDialogue.SetActive(false);
				ToggleControlElements(1);
                currentState = GameState.isGamePlay;
				SetCamera();
				SetControls();
                // PlayMusic runs 2 scaled seconds later. A pause before then holds it back,
                // because timeScale 0 stops Invoke timers.
                Invoke("PlayMusic", 2f);
			}
	}

	/// <summary>
	/// The bar fills the bottom tenth of the screen. At counter 50 the blue fill covers the left
	/// half, and the truck texture starts exactly at the fill's edge.
	/// </summary>
	void OnGUI(){
        switch (currentState)
        {
			case GameState.isLoading: 
						GUI.DrawTexture(new Rect(0f,Screen.height*0.9f,Screen.width,Screen.height*0.1f),blackBG);
						GUI.DrawTexture(new Rect((counter/100)*Screen.width,Screen.height*0.9f,Screen.width*0.1f,Screen.height*0.1f),truck);
						GUI.DrawTexture(new Rect(0f,Screen.height*0.9f,(counter/100)*Screen.width,Screen.height*0.1f),blueBG);
						break;
			default:
						break;
        }
	}
	/// <summary>
	/// Timer changes happen only in play. During a rewind the timer rises by one per tick, giving
	/// back the time spent.
	/// </summary>
	void UpdateTime(){
		if(currentState == GameState.isGamePlay){
			gameTime.text = levelTime;
            if (rewindInProgress)
            {
                presentLevelTimer = presentLevelTimer + 1;
            }
            else
            {
                presentLevelTimer = presentLevelTimer - 1;

            }
		    // Testing <= 0 also catches a timer that started at 0 or went negative.
		    if(presentLevelTimer <= 0)
				gameOver();
		}
	}

    /// <summary>
    /// Restores the level clip saved in Start and loops it, but only when the Music pref is 0.
    /// Otherwise whatever clip is loaded keeps playing.
    /// </summary>
    void PlayMusic()
    {
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            bgMusic.clip = levelMusicClip;
            bgMusic.Play();
            bgMusic.loop = true;
        }
    }
	/// <summary>
	/// The SelectedVehicle pref indexes truckArray, and the vehicle spawns at instPoint's position
	/// and rotation.
	/// </summary>
	void instPlayer(int index){
		playerRef = Instantiate(truckArray[index],instPoint.position,instPoint.rotation)as GameObject;
        playerLights = playerRef.GetComponent<LightController>();
        if (isTrailer){
            Debug.Log("trailerAttached");
        }
        else if(trailerShadow)
        {
            cameraObj.SetActive(true);
        }
        // The spawned vehicle's LightController receives the canvas indicator and headlight
        // objects.
        playerLights.LeftIndImage = LeftInd;
		playerLights.RightIndImage = RightInd;
		playerLights.DoubleIndImage = DoubleInd;
		playerLights.FullLightsImage = LightsOn;
	}

	/// <summary>
	/// Update calls this every frame, so the dialogs listed for a state are forced on or off each
	/// frame, overriding SetActive calls made elsewhere.
	/// </summary>
	void SwitchStates(){
		switch(currentState){

			case GameState.isObjective: 
										objectiveDialogue.SetActive(true);
										controlDialogue.SetActive(false);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(false);
										break;
			case GameState.isControlSelection: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(true);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(false);
                                        loadingDialogue.SetActive(false);
										break;
			case GameState.isGamePlay: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(false);
                                        gameplayDialogue.SetActive(true);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(false);
                                        // Escape pauses from play and from rewind. In the pause
                                        // state it resumes through pauseElements(2).
                                        if (Input.GetKeyDown(KeyCode.Escape))
							                pauseGame();
										break;
			case GameState.isPause: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(false);
										gameplayDialogue.SetActive(false);
										pauseDialogue.SetActive(true);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(false);
                                        loadingDialogue.SetActive(false);
                                        if (Input.GetKeyDown(KeyCode.Escape))
                                            pauseElements(2);
                                        break;
			case GameState.isLevelClear: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(false);
										gameplayDialogue.SetActive(false);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(true);
										gameOverDialogue.SetActive(false);
                                        loadingDialogue.SetActive(false);
                                        break;
			case GameState.isGameOver: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(false);
										gameplayDialogue.SetActive(false);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(true);
                                        loadingDialogue.SetActive(false);
										break;
			case GameState.isLoading: 
										objectiveDialogue.SetActive(false);
										controlDialogue.SetActive(false);
                                        gameplayDialogue.SetActive(false);
										pauseDialogue.SetActive(false);
										levelClearDialogue.SetActive(false);
										gameOverDialogue.SetActive(false);
										loadingDialogue.SetActive(true);
										break;
                //Rewind feature states
            case GameState.isRewind:
                                        objectiveDialogue.SetActive(false);
                                        controlDialogue.SetActive(false);
                                        gameplayDialogue.SetActive(false);
                                        pauseDialogue.SetActive(false);
                                        levelClearDialogue.SetActive(false);
                                        gameOverDialogue.SetActive(false);
                                        loadingDialogue.SetActive(false);
                                        if (Input.GetKeyDown(KeyCode.Escape))
                                            pauseGame();
                                        break;
            default:
										break;
		}
	}
	
	/// <summary>
	/// Hides the driving controls, freezes time and mutes the audio. The ad flag is raised only
	/// when the noads pref is 0.
	/// </summary>
	public void pauseGame(){
		if(PlayerPrefs.GetInt("noads") == 0)
        {
            PlayerPrefs.SetInt("adss_pause", 1);

        }
        pauseDialogue.SetActive(true);
		currentState = GameState.isPause;
		ToggleControlElements(0);
		Time.timeScale = 0;
		AudioListener.volume = 0;
        pauseGameTime.text = levelTime;
		// Shows the Score pref, which Start set to the cash held at level start.
		pauseScore.text = PlayerPrefs.GetInt("Score").ToString();
	}

	public void gameOver(){
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            PlayerPrefs.SetInt("adss_gameover", 1);
        }
        // Sets the state directly as well as through GameOverInWater. UpdateTime can also reach
        // this once the timer runs out.
        currentState = GameState.isGameOver;
		Time.timeScale = 0;
		gameOverDialogue.SetActive(true);
		gameOverTime.text = levelTime;
		// Returns Cash to its level-start value, dropping cash added during the level, such as the
		// Rewarded1 bonus paid in Update.
		PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Score"));
		gameOverScore.text = PlayerPrefs.GetInt("Score").ToString();
	}

	public void LevelClear(){
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            PlayerPrefs.SetInt("adss_clear", 1);
        }
        if (PlayerPrefs.GetInt("Music") == 0){
			bgMusic.clip = winningSound;
			bgMusic.loop = false;
			bgMusic.Play();
		}
		winningText.SetActive(true);
		ToggleControlElements(0);
		// LevelsCleared only moves upward. If it stores 2, clearing scene 3 writes 4; if it stores
		// 7, it stays 7.
		if(PlayerPrefs.GetInt("LevelsCleared") <= Application.loadedLevel + 1){
			PlayerPrefs.SetInt("LevelsCleared",(Application.loadedLevel + 1));
		}
		// From scene index 16 up, no next-level button is shown, and the replay button moves to
		// replayButtonX to fill its place.
		if(Application.loadedLevel >= 16) {
			nextLevelButton.SetActive(false);
            sameLevelButton.GetComponent<RectTransform>().localPosition = new Vector3(replayButtonX, sameLevelButton.GetComponent<RectTransform>().localPosition.y, sameLevelButton.GetComponent<RectTransform>().localPosition.z);

        }
        currentState = GameState.isLevelClear;
        levelClearTime.text = levelTime;
        // Time is not frozen yet, so the 0.5 s Invoke delay runs before clearScreen stops the
        // game.
        Invoke("clearScreen", 0.5f);

    }
	
	/// <summary>
	/// Start reaches this through Invoke after cutSceneSubsTime, and GameplayButtons(0) can reach
	/// it sooner. The state guard makes whichever call comes second do nothing.
	/// </summary>
	public void controlSelectionFunction(){
		if(currentState == GameState.isObjective){
			currentState = GameState.isControlSelection;
			foreach(GameObject x in objectiveElements) x.SetActive(false);
			controlDialogue.SetActive(true);
		}

	}
	
	/// <summary>
	/// Passing 0 loads the menu scene, 1 reloads this level and 2 resumes. On resume, the volume
	/// comes back as Start set it: unless both Music and Sound are 1.
	/// </summary>
	public void pauseElements(int action){
		// Cases 0 and 1 leave Time.timeScale at 0 from pauseGame. The load and showProgress still
		// run, and the next scene's Start sets the scale back to 1.
		switch(action){
			case 0:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(0);
					StartCoroutine(showProgress());
					break;
            case 1:	currentState = GameState.isLoading;
                    loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
					StartCoroutine(showProgress());
					break;
			case 2:	Time.timeScale = 1f;
					currentState = GameState.isGamePlay;
					pauseDialogue.SetActive(false);
					ToggleControlElements(1);
					if(PlayerPrefs.GetInt("Music") != 1 || PlayerPrefs.GetInt("Sound") != 1)
						AudioListener.volume = 1f;
					break;
			default:break;
			
		}
					
	}
	
	/// <summary>
	/// Case 2 loads the scene at the next build index. LevelClear hides that button from scene
	/// index 16 upward.
	/// </summary>
	public void levelClearMenu(int action){
		switch(action){
			case 0:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(0);
					StartCoroutine(showProgress());
					break;
            case 1:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
					StartCoroutine(showProgress());
					break;
            case 2:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(Application.loadedLevel + 1);
					StartCoroutine(showProgress());
					break;
			default:break;
		}
	}
	/// <summary>
	/// Offers only the menu (0) and a reload of the current scene (1). Other values do nothing.
	/// </summary>
	public void gameOverMenu(int action){
		switch(action){
			case 0:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(0);
					StartCoroutine(showProgress());
					break;
            case 1:	currentState = GameState.isLoading;
					loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
					StartCoroutine(showProgress());
					break;
			default:break;
		}	
	}

	// UI Elements call this function to control gameplay
	
	
	/************ lights start **************/
    public void EngineOnOff()
    {
        // When isEngineOn becomes false, it plays EngineON, hides all gas and brake buttons, shows
        // child 0 of the object tagged EngineButton and plays that object's sound. Switching back
        // shows the buttons again and hides child 0.
        isEngineOn = !isEngineOn;

        if (!isEngineOn)
        {
            EngineON.Play();
            foreach (var item in GasBrakeButtons)
            {
                item.SetActive(false);

            }
            GameObject.FindGameObjectWithTag("EngineButton").transform.GetChild(0).gameObject.SetActive(true);
            GameObject.FindGameObjectWithTag("EngineButton").GetComponent<AudioSource>().Play();
        }
        else
        {
            foreach (var item in GasBrakeButtons)
            {
                item.SetActive(true);

            }
            GameObject.FindGameObjectWithTag("EngineButton").transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    public void SeatBeltOnOff()
    {
        // isSeatBeltOn starts true in Start. When it flips to false, the static isBeltOn becomes
        // true and the button stops its blinking animation, swaps child 2 for child 1 and goes
        // silent. Toggling back sets isBeltOn false and swaps the children again.
        isSeatBeltOn = !isSeatBeltOn;

        if (!isSeatBeltOn)
        {
            isBeltOn = true;

            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(0).gameObject.GetComponent<Animator>().enabled = false;
            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(1).gameObject.SetActive(true);
            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(2).gameObject.SetActive(false);
            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(0).GetComponent<Image>().color = Color.white;

            GameObject.FindGameObjectWithTag("SeatBeltButton").GetComponent<AudioSource>().Stop();


        }
        else
        {
            isBeltOn = false;
            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(1).gameObject.SetActive(false);
            GameObject.FindGameObjectWithTag("SeatBeltButton").transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Indices 0 to 6 map to control selection, left, right and double indicators, headlights,
    /// engine and seat belt. Other values are ignored.
    /// </summary>
    public void GameplayButtons(int action)
    {
        switch (action)
        {
            case 0: controlSelectionFunction();
                break;
            case 1: playerLights.leftIndOn();
                break;
            case 2: playerLights.rightIndOn();
                break;
            case 3: playerLights.doubleIndicators();
                break;
            case 4: playerLights.frontLightsToggle();
                // Reads isLightOn after the toggle, so the button's child 0 matches the headlight
                // state.
                if (playerLights.isLightOn)
                {
                    GameObject.FindGameObjectWithTag("headLightButton").transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                    GameObject.FindGameObjectWithTag("headLightButton").transform.GetChild(0).gameObject.SetActive(false);
                break;
            case 5: EngineOnOff();
                break;
            case 6: SeatBeltOnOff();
                break;
            default: break;
        }
    }

    /// <summary>
    /// Plays the sound on the object tagged SeatBeltButton, the same source SeatBeltOnOff stops.
    /// </summary>
    void seatbeltSound()
    {
        GameObject.FindGameObjectWithTag("SeatBeltButton").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// 0 reverse, 1 brake, 2 wiper, 3 horn, 4 radio chatter. Only the wiper case keeps state here.
    /// </summary>
    public void playSound(int soundToPlay){
		switch(soundToPlay){
			case 0: playerLights.playReverseSound(); 
					break;
			case 1: playerLights.playBrakeSound();
					break;
			case 2:	playerLights.playWiperSound();
					// isWiperOn starts false, so the first press starts the wiper Animator and
					// turns its button green. The next press stops it and turns the button white.
					isWiperOn = !isWiperOn;
					if(isWiperOn)
					{
						GameObject.FindWithTag("wiper").GetComponent<Animator>().enabled = true;
						GameObject.FindWithTag("wiperButton").transform.GetChild(0).GetComponent<Image>().color = Color.green;
					}
					else
					{
						GameObject.FindWithTag("wiper").GetComponent<Animator>().enabled = false; 
						GameObject.FindWithTag("wiperButton").transform.GetChild(0).GetComponent<Image>().color = Color.white;
					}
					break;
			case 3:	playerLights.playHornSound();
					break;
			case 4:	playerLights.playRadioChatter();
					break;
			default: Debug.Log("Wrong entry in playSound");
					break;
		}
	}
	/*********** lights end **************/
	
	
	/*********** controls begin **************/
    void camVelocity()
    {
    }

	/// <summary>
	/// Stores the choice before switchToPlayMode, because SetControls and ToggleControlElements
	/// read typeOfControl.
	/// </summary>
	public void selectControls(int controlsType){
		typeOfControl = controlsType;
		switchToPlayMode();
        Invoke("camVelocity", 1f);
           }

	/*********** controls end **************/
	
	void Update(){
        // Update runs these every frame in every state, including while paused or frozen.
        CantProceedPanel.transform.GetChild(2).GetComponent<Text>().text = PlayerPrefs.GetInt("exp").ToString();

        
        xp.text = PlayerPrefs.GetInt("currentExp").ToString()+"/"+nextLevelUnlockXP.ToString();
        // Any negative currentExp written elsewhere is clamped back to 0 on the next frame.
        if (PlayerPrefs.GetInt("currentExp") < 0)
        {
            PlayerPrefs.SetInt("currentExp", 0);
        }


        // A finished pref of 1 resets the rewind count to 2, and clearing the pref again makes the
        // reset happen once.
        if (PlayerPrefs.GetInt("finished") == 1)
        {
            count = 2;
            remainingRewindTxt.text = "" + count;
            PlayerPrefs.SetInt("finished", 0);
        }
        if (currentState == GameState.isGamePlay)
        {
            // With presentLevelTimer 250, mins is 4 and secs is 10.
            mins = (int)(presentLevelTimer / 60);
            secs = (int)(presentLevelTimer % 60);
            millisecs = (int)(presentLevelTimer % 60);
            frameCounter = frameCounter + 1;
            if (frameCounter == 60)
            {
                frameCounter = 0;
            }

            // The third field is 60 minus frameCounter, so it runs from 60 down to 1 and wraps
            // every 60 frames, tied to frames rather than to the timer. 250 seconds shows as 04:10
            // followed by that field.
            levelTime = string.Format("{0:00}:{1:00}:{2:00}", mins, secs, (60 - frameCounter));
            gameTime.text = levelTime;
        }
        SwitchStates();
        // Pays 2000 cash once per Rewarded1 flag, then clears the flag so the next frame does not
        // pay again.
        if(PlayerPrefs.GetInt("Rewarded1") == 1)
        {
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 2000);
            PlayerPrefs.SetInt("Rewarded1", 0);
        }
        // This overwrites the level-clear score text with the current Cash on every frame,
        // replacing the text clearScreen sets.
        levelClearScore.text = PlayerPrefs.GetInt("Cash").ToString();
    }

    public void TimeChallenge()
    {
        // Adds 120 seconds: 30 left becomes 150, shown as 02:30.
        presentLevelTimer = presentLevelTimer + 120f;
    }
	
	/// <summary>
	/// Rotates Lights child 3 to RotValue degrees on z. For 0, 270 and 180 it turns one child green
	/// and whitens the child lit by the previous step, so going 180, 0, 270 and back keeps a single
	/// child green. Other angles only rotate.
	/// </summary>
	public void RotateLight(){
		Lights.transform.GetChild(3).transform.eulerAngles = new Vector3(0,0,playerLights.RotValue);
		if(playerLights.RotValue == 0)
		{
			Lights.transform.GetChild(2).GetComponent<Image>().color = Color.green ;
			Lights.transform.GetChild(0).GetComponent<Image>().color = Color.white;
		}
		else if(playerLights.RotValue == 270)
		{
			Lights.transform.GetChild(1).GetComponent<Image>().color = Color.green;
			Lights.transform.GetChild(2).GetComponent<Image>().color = Color.white;
		}
		else if(playerLights.RotValue == 180)
		{
			Lights.transform.GetChild(0).GetComponent<Image>().color = Color.green;
			Lights.transform.GetChild(1).GetComponent<Image>().color = Color.white;
		}
	}
	
	/// <summary>
	/// On top of gameOver, it hides the driving controls, which gameOver leaves visible.
	/// </summary>
	public void GameOverInWater(){
		currentState = GameState.isGameOver;
		gameOver();
		gameOverDialogue.SetActive(true);
		ToggleControlElements(0);
	}


    //Rewind manager
    public GameObject Lights, rewindCanvas;
    private bool isRewind;
    private bool isEngineOn;
    private bool isSeatBeltOn;
    public static bool isBeltOn;
    /// <summary>
    /// While true, UpdateTime adds time instead of subtracting it. rewindcanvas ignores calls
    /// during this period.
    /// </summary>
    private bool rewindInProgress;
    public Text remainingRewindTxt;
    public GameObject rewindStopButn;
    private bool EngineONOFF = true;
    /// <summary>
    /// Rewinds left. rewindManagerStart spends one, and the finished pref resets the count to 2.
    /// </summary>
    public int count = 2;


    /// <summary>
    /// The count parameter hides the field of the same name and is only printed. Outside a rewind
    /// it enters isRewind, hides the controls and slows time to 0.3 while the rewind canvas is
    /// shown.
    /// </summary>
    public void rewindcanvas(int count)
    {
        print("in gamecontroller script ----------- " + count);
        if (!rewindInProgress)
        {

            currentState = GameState.isRewind;
          
            Debug.Log("in rewindcanvas function ");
            foreach (var item in controls)
            {
                item.SetActive(false);
            }
            Time.timeScale = 0.3f;
            rewindCanvas.SetActive(true);
        }
    }
    /// <summary>
    /// Start schedules this 0.5 s after load to hide the gameplay dialog.
    /// </summary>
    void gameplayoff()
    {
        gameplayDialogue.SetActive(false);
    }

    /// <summary>
    /// Controls stay hidden on both paths until rewindManagerEnd. With count 2, two calls bring it
    /// to 1 and then 0. A third call finds 0, spends nothing and shows the slowed canvas again.
    /// </summary>
    public void rewindManagerStart()
    {
        rewindCanvas.SetActive(false);
        
            foreach (var item in controls)
            {
                item.SetActive(false);
            }
            if (count == 0)
            {
            Time.timeScale = 0.3f;
            rewindCanvas.SetActive(true);

        }
        else
        { 
            currentState = GameState.isGamePlay;
               // The count is spent before the text is refreshed, so the label shows the rewinds
               // still left.
               count--;
            rewindInProgress = true;
            Time.timeScale = 1f;
            remainingRewindTxt.text = "" + count;
            rewindStopButn.SetActive(true);

            }
       
        
    
    }

    /// <summary>
    /// Ends a rewind: it restores the controls, normal speed and play state.
    /// </summary>
    public void rewindManagerEnd()
    {
        foreach (var item in controls)
        {
            item.SetActive(true);
        }
        currentState = GameState.isGamePlay;
        rewindStopButn.SetActive(false);
        rewindCanvas.SetActive(false);
        rewindInProgress = false;
        Time.timeScale = 1f;
        // Zeroing the vehicle's velocity makes it resume from rest after the rewind.
        playerRef.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

    }

    public void WatchAds()
    {
     
    }
    /// <summary>
    /// Raises the reward video flag and mutes all audio. This class does not restore the volume.
    /// </summary>
    public void DoubleReward()
    {
        PlayerPrefs.SetInt("adss_rewardVideo", 1);

        AudioListener.volume = 0;
    }
    /// <summary>
    /// Only hides the rewind canvas. currentState and the 0.3 time scale stay as rewindcanvas set
    /// them.
    /// </summary>
    public void skipbutn()
    {
        rewindCanvas.SetActive(false);
    }

}
