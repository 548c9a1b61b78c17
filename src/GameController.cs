/*
 * Runs one play session: Start reads the mission time, level, total score and mode flags from the
 * Controller singleton and sets up the HUD and lighting, then Update counts the clock down once
 * the loading label is hidden. Other scripts report progress through the static SharedController
 * accessor, calling UpdateScore, IncreaseKillings, UpdateMissionCount, EndMissions and the like.
 * When the clock runs out or EndMissions is called, the isGameOver flag keeps the end sequence
 * from running twice: the player is stopped, the score is submitted once, and after the player's
 * stop delay either the mission-end window or the game-over box appears. Bomb placement is limited
 * by a remaining count and by a flag that each bomb sets again when it removes itself.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	public CamSmoothFollow camFollow;
	
	[HideInInspector]
	public bool isUsingControls = false;
	
	public Light mainLight;
	
	public UILabel scoreLabel;
	public UILabel msgLabel;
	public UILabel bonusLabel;
	public UILabel cheerLabel;
	public UILabel loadingLabel;
	public UILabel countingLabel;
	public UILabel bombsLabel;
	
	public GameObject missionsBox;
	
	public GameObject explosionEffect;
	public GameObject goatBomb;
	public GameObject trainGroup;
	
	public GameObject coinsSprite;
	
	public GameObject pausePanel;
	
	public Gastaroid gastroid;
	
	public MissionStartWindow missionStartWindow;
	public MissionEnd missionEndWindow;
	
	public UISlider timeBar;
	
	public GameObject gameOverBox;
	
	public RocketScript rocket;
	
	public AudioClip[] successTone;
	public AudioClip[] failTone;
	
	public AudioClip timesUpClip;
	public AudioClip seconds30Clip;
	
	public Material nightSkybox;
	
	[HideInInspector]
	public Material daySkybox;
	
	/// <summary>
	/// Seconds left in the session. It starts at 180, is replaced by the Controller's mission time
	/// when a Controller exists, and counts down in UpdateTime. IncreaseTime adds 15 and
	/// DecreaseTime takes 10, clamping at 0.
	/// </summary>
	float time;
	int score;
	/// <summary>
	/// Bombs the player may still place. It is 4 by default and 8 when unlimited dynamite is
	/// purchased or the pro flag is set, and InitalizeBomb takes one away per bomb.
	/// </summary>
	int maxBombCount;
	
	int rocketCount;
	bool isRocketLaunched;
	
	/// <summary>
	/// Only the first instance to run Awake is stored here; later instances leave it as it is.
	/// </summary>
	static GameController sharedInstance;
	
	int totalKillings = 0;
	int totalHydrants = 0;
	int totalPlanes = 0;
	int missionCount = 0;
	
	/// <summary>
	/// Running level and total score, seeded from the Controller in Start and advanced together in
	/// UpdateScore.
	/// </summary>
	int oldLevel = 0;
	
	int oldTotalScore = 0;
	
	/// <summary>
	/// InitalizeBomb clears this, and TogglePlaceBomb sets it again when that bomb destroys itself,
	/// so PlaceBomb waits for the current bomb to go.
	/// </summary>
	bool canPlaceBomb;
	
	[HideInInspector]
	public bool areMissionCompleted;
	
	[HideInInspector]
	public bool createNewTrain;
	
	/// <summary>
	/// Set by SwitchLights. While true, Update dims the ambient light and the main light every
	/// frame.
	/// </summary>
	bool switchLight;
	bool isLastMinSoundPlayed;
	bool is30SecSoundPlayed;
	/// <summary>
	/// Guards the end sequence, which both UpdateTime and EndMissions can start.
	/// </summary>
	bool isGameOver;
	
	void Awake()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		isGameOver = false;
		
		// Kept so HideFireRainEffect can put the day sky back after SwitchLights has swapped in
		// the night sky.
		daySkybox = RenderSettings.skybox;
		
		// This scene gets darker ambient and directional lighting. Both lights are looked up by
		// object name, so renaming either one in the scene makes these lines fail.
		if(Application.loadedLevelName.Equals("GamePlayScene2"))
		{
			RenderSettings.ambientLight = new Color(0.243137256f, 0.243137256f, 0.243137256f);
			
			GameObject.Find("Directional light").light.color = new Color(0.909803927f, 0.909803927f, 0.909803927f);
			
			GameObject.Find("Directional lightPlayer").light.color = new Color(0.909803927f, 0.909803927f, 0.909803927f);
			
			
			GameObject.Find("Directional light").light.intensity = 0.3f;
			GameObject.Find("Directional lightPlayer").light.intensity = 0.3f;
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			GameObject.Find("Directional lightPlayer").light.shadows = LightShadows.None;
		}
		
		missionEndWindow.gameObject.SetActive(false);
		missionStartWindow.gameObject.SetActive(false);
		
		pausePanel.SetActive(false);
		
		isRocketLaunched = false;
		
		createNewTrain = false;
		
		isUsingControls = false;
		
		canPlaceBomb = true;
		
		time = 180f;
		
		maxBombCount = 4;
		
		rocketCount = 10;
		
		missionCount = 0;
		
		isLastMinSoundPlayed = false;
		
		switchLight = false;
		
		areMissionCompleted = false;
		
		hasCheckedForCBVideo = false;
		
		is30SecSoundPlayed = false;
		
		isScoreSubmitted = false;
				
		// Everything in this block needs the persistent Controller. Without one, the defaults set
		// above stay, and Update never runs UpdateTime.
		if(Controller.SharedController())
		{
			// The low-energy clip plays after two-thirds of the mission time, e.g. 180 s × 0.66 =
			// 118.8 s after start.
			StartCoroutine(PlayLowEnergySound());
			
			time = Controller.SharedController().GetMissionTime();
			oldLevel = Controller.SharedController().GetLevel();
			oldTotalScore = Controller.SharedController().GetTotalScore();
			
			UpdateEnergy();
			
			Controller.SharedController().source.enabled = false;
			Controller.SharedController().listener.enabled = false;
			
			int energyCount = Controller.SharedController().GetEnergyCount();
			
			float energyValue = energyCount/8.0f;
			
			int missionNumber = Controller.SharedController().missionNumber;
			
			string objName = string.Empty;
			
			// Mission numbers 1 to 6 pick an object name. Environments 1 and 3 differ from the
			// others only for missions 1 and 2, and any other number leaves the name empty.
			if(Controller.SharedController().envNumber == 1 || Controller.SharedController().envNumber == 3)
			{
				switch(missionNumber)
				{
					case 1:
							objName = "Shrooms";
						break;
					
					case 2:
							objName = "Barrel";
						break;
											
					case 3:
							objName = "Horses";
						break;
					case 4:
							objName = "People";
						break;
					
					case 5:
							objName = "Knights";
						break;
					
					case 6:
							objName = "Boxes";
						break;
				}
			}
			else
			{
				switch(missionNumber)
				{
					case 1:
							objName = "Crates";
						break;
					
					case 2:
							objName = "Lamps";
						break;
											
					case 3:
							objName = "Horses";
						break;
					case 4:
							objName = "People";
						break;
					
					case 5:
							objName = "Knights";
						break;
						
					case 6:
							objName = "Boxes";
						break;
				}
			}
			
			if(Controller.SharedController().IsUnlimitedDynamitePurchased() || Controller.SharedController().isProVersion)
			{
				maxBombCount = 8;
			}
			else
			{
				
			}
			
			if(Controller.SharedController().isMissions)
			{
				// The mission HUD shows progress as found/required, starting at 0.
				// UpdateMissionCount rewrites it.
				bombsLabel.text = "0" + "/" + Controller.SharedController().GetMissionCount();
				
				loadingLabel.text= string.Empty;
				
				missionStartWindow.titleLabel.text = "Mission: " + Controller.SharedController().missionNumber;
				
				missionStartWindow.messageLabel.text = Controller.SharedController().GetMissionInfo();
				
				missionStartWindow.gameObject.SetActive(true);
			}
			else
			{
				// Free play shows a loading hint and hides the missions box.
				loadingLabel.text = "The more you PLAY,\nthe more you will GROW!"; 
				
				missionsBox.SetActive(false);
			}
		}
		
		if(explosionEffect)
		{
			explosionEffect.SetActive(false);
		}
		
		timeBar.value = 1.0f;
		
		score = 0;
		
		msgLabel.gameObject.SetActive(false);
		bonusLabel.gameObject.SetActive(false);
		cheerLabel.gameObject.SetActive(false);
		
		// This only runs when the label is showing text; in mission mode the text was emptied
		// above. On mobile the label is hidden 7 s later, and because Update holds the clock while
		// it is active, the countdown starts late there.
		if(loadingLabel.gameObject.activeSelf && !loadingLabel.text.Equals(string.Empty))
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				StartCoroutine(RemoveLoadingLabel());
			}
			else
			{
				loadingLabel.gameObject.SetActive(false);
			}
		}
		
		countingLabel.text = string.Empty;
	
		if(AdManager.SharedController())
		{
		}
		
		totalKillings = 0;
	}
	
	IEnumerator PlayLowEnergySound()
	{
		yield return new WaitForSeconds(Controller.SharedController().GetMissionTime() * 0.66f);
		
		PlayerController.SharedController().PlayLowEnergyClip();
	}
	
	public void UpdateEnergy()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Keyboard shortcuts: B places a bomb and T toggles the player's acceleration.
		if(Input.GetKeyDown(KeyCode.B))
		{
			PlaceBomb ();
		}
		
		if(Input.GetKeyDown(KeyCode.T))
		{
			PlayerController.SharedController().ToggleAcceleration ();
		}
		
		// The clock only advances once the loading label is inactive and a Controller exists.
		if(!loadingLabel.gameObject.activeSelf && Controller.SharedController() != null)
		{
			UpdateTime();
		}
		
		if(switchLight)
		{
			// The ambient light eases toward dark grey each frame. The main light loses 0.25
			// intensity per second down to a floor of 0.25; from 1.0 it reaches the floor in 3 s.
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, new Color(0.09803922f, 0.09803922f, 0.09803922f), Time.deltaTime * 0.5f);
			
			mainLight.intensity -= Time.deltaTime * 0.25f;
			
			if(mainLight.intensity < 0.25f)
			{
				mainLight.intensity = 0.25f;
			}
		}
	}
	
	public static GameController SharedController()
	{
		return sharedInstance;
	}
	
	public void UpdateScore(int val, string name)
	{		
		// Awards that arrive after the clock has run out, or that are zero or negative, are
		// ignored entirely.
		if(time > 0 && val > 0)
		{
			// A name containing "coin" is shown on its own; any other name is shown with its
			// value, as in "name + 50".
			if(name.Contains("coin"))
			{
				bonusLabel.text = name;
			}
			else
			{
				bonusLabel.text = name + " + " + val;
			}
			
			score += val;
			
			int totalScore = oldTotalScore + val;
			
			if(Controller.SharedController())
			{
				// Level is the total score divided by levelChangeValue, plus one. For example, a
				// total of 2500 with a change value of 1000 gives 2 + 1 = 3, and the level is
				// never allowed below 1.
				int level = totalScore/Controller.SharedController().levelChangeValue + 1;
				
				if(level <= 1)
				{
					level = 1;
				}
				
				if(level > oldLevel)
				{
				}
				
				oldTotalScore = totalScore;
				oldLevel = level;
			}
			
			// Each achievement fires once, for the award that takes the score past its threshold.
			if(score >= 5000 && score - val < 5000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.score5000", true);
			}
			if(score >= 2000 && score - val < 2000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.score2000", true);
			}
			if(score >= 1000 && score - val < 1000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.score1000", true);
			}
			
			scoreLabel.text = string.Empty + score;
			
			// The label only appears for a non-empty name, but the hide timer below is started
			// either way.
			if(!name.Equals(string.Empty))
			{
				bonusLabel.gameObject.SetActive(true);
			}
			
			// Each award starts its own one-second timer that hides the bonus label.
			StartCoroutine(HideBonus());
		}
	}
	
	public void IncreaseTime()
	{
		time += 15f;
		
		msgLabel.text = "Time Extended";
		
		// Switching the label off and on again makes it reappear even while an earlier message is
		// still up.
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		
		StartCoroutine(HideTimeMessage());
		
		SoundManager.SharedController().PlayTimeIncrementSound();
	}
	
	public void DecreaseTime()
	{
		time -= 10f;
		
		if(time < 0)
			time = 0;
		
		msgLabel.text = "Time Reduced";
		
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		
		StartCoroutine(HideTimeMessage());
		
		SoundManager.SharedController().PlayTimeIncrementSound();
	}
	
	public void IncreaseKillings()
	{
		totalKillings ++;
	}
	
	public void IncreaseHydrants()
	{
		totalHydrants ++;
		
		// Rain starts only when the count equals exactly 20, so it happens once per session.
		// HideRain turns it off 20 s later.
		if(totalHydrants == 20)
		{
			PlayerController.SharedController().rainEffect.SetActive(true);
			
			msgLabel.gameObject.SetActive(true);
			msgLabel.text = "Rain Shower";
			
			StartCoroutine(HideMessageLabel());
			
			StartCoroutine(HideRain());
		}
		
		if(Controller.SharedController())
		{
			// The Controller receives the running total on every call, not just the increment.
			Controller.SharedController().SetTotalRainmaker(totalHydrants);
		}
	}
	
	IEnumerator HideMessageLabel()
	{
		yield return new WaitForSeconds(2);
		
		msgLabel.gameObject.SetActive(false);
	}
	
	IEnumerator HideRain()
	{
		yield return new WaitForSeconds(20);
		
		PlayerController.SharedController().rainEffect.SetActive(false);
	}
	
	public void IncreasePlanes()
	{
		totalPlanes ++;
		
		if(Controller.SharedController())
		{
			Controller.SharedController().SetTotalSnowman(totalPlanes);
		}
	}
	
	void LaunchRocket()
	{
		// The flag keeps the countdown from starting twice. StartRocketCount then ticks once a
		// second from rocketCount (10) down to 0.
		if(!isRocketLaunched)
		{
			isRocketLaunched = true;
			
			countingLabel.gameObject.SetActive(true);
			countingLabel.text = string.Empty + rocketCount;
			
			InvokeRepeating("StartRocketCount", 1.0f, 1.0f);
		}
	}
	
	void StartRocketCount()
	{
		rocketCount --;
		
		countingLabel.text = string.Empty + rocketCount;
		
		// At zero the repeating call is cancelled, the counter is hidden and the rocket fires, if
		// one is assigned.
		if(rocketCount == 0)
		{
			CancelInvoke("StartRocketCount");
			
			countingLabel.gameObject.SetActive(false);
			
			ActivateRocket();
		}
	}
	
	public  void ActivateRocket()
	{
		if(rocket)
		{
			rocket.Activate();
		}
	}
	
	IEnumerator HideTimeMessage()
	{
		yield return new WaitForSeconds(1);
		
		msgLabel.gameObject.SetActive(false);
	}
	
	IEnumerator RemoveLoadingLabel()
	{
		yield return new WaitForSeconds(7f);
		
		if(loadingLabel.gameObject.activeSelf)
		{
			loadingLabel.gameObject.SetActive(false);
		}
	}
	
	IEnumerator HideBonus()
	{
		yield return new WaitForSeconds(1);
		
		bonusLabel.gameObject.SetActive(false);
	}
	
	void On_JoystickTouchStart( MovingJoystick move )
	{
		isUsingControls = true;
	}
	
	
	void UpdateTime()
	{
		// After EndMissions, the clock stops here and the timeout branch below can no longer run.
		if(areMissionCompleted)
		{
			return;
		}
		
		time -= Time.deltaTime;
		
		if(time >= 0)
		{
			// The bar shows the fraction of mission time left, e.g. 90 s of 180 s gives 0.5.
			timeBar.value = time/Controller.SharedController().GetMissionTime();
			
			// The int cast truncates, so this matches for the whole second from 30.0 to just under
			// 31; the flag limits it to one play.
			if(!is30SecSoundPlayed && (int)time == 30)
			{
				is30SecSoundPlayed = true;
				
				// A temporary AudioSource is added to the player and destroyed once the clip has
				// had time to finish.
				AudioSource _source = PlayerController.SharedController().gameObject.AddComponent<AudioSource>();
		
				_source.volume = 1.0f;
				_source.playOnAwake = false;
				_source.clip = seconds30Clip;
				_source.rolloffMode = AudioRolloffMode.Linear;
				_source.Play();
		
				Destroy(_source, _source.clip.length);
			}
		}
		else
		{
			if(Controller.SharedController())
			{
				// The times-up clip plays once, and never when the pro flag is set.
				if(!isLastMinSoundPlayed && !Controller.SharedController().isProVersion)
				{
					isLastMinSoundPlayed = true;
					
					AudioSource _source = PlayerController.SharedController().gameObject.AddComponent<AudioSource>();
		
					_source.volume = 1.0f;
					_source.playOnAwake = false;
					_source.clip = timesUpClip;
					_source.rolloffMode = AudioRolloffMode.Linear;
					_source.Play();
			
					Destroy(_source, _source.clip.length);
				}
				
				if(Controller.SharedController().isMissions)
				{
					if(!isGameOver)
					{
						isGameOver = true;
						
						// StopMove returns the delay that ShowScreen waits before showing the end
						// screen.
						float waitTime = PlayerController.SharedController().StopMove();

						if(Controller.SharedController())
						{
							CalculateAndSubmitScore();
						}

						// A mission that times out passes 0 stars, which ShowMissionEndWindow
						// shows as a failure.
						StartCoroutine(ShowScreen(waitTime, 0));
					}
				}
				else
				{
					if(!isGameOver)
					{
						isGameOver = true;
						
						float waitTime = PlayerController.SharedController().StopMove();
						
						if(Controller.SharedController())
						{
							CalculateAndSubmitScore();
						}
						
						// Free play passes -1; ShowScreen ignores the star count outside mission
						// mode.
						StartCoroutine(ShowScreen(waitTime, -1));
					}
				}
			}
			else
			{
				// Without a Controller the player is stopped every frame after time runs out, and
				// no end screen is shown.
				PlayerController.SharedController().StopMove();
			}
		}
	}
	
	IEnumerator ShowScreen(float delay, int stars)
	{
		yield return new WaitForSeconds(delay);
		
		if(Controller.SharedController())
		{
			if(Controller.SharedController().isMissions)
			{
				ShowMissionEndWindow(stars);
			}
			else
			{
				gameOverBox.SetActive(true);
			}
		}
	}
	
	void ShowMissionEndWindow(int stars)
	{
		missionEndWindow.gameObject.SetActive(true);
		
		AudioSource source = PlayerController.SharedController().gameObject.AddComponent<AudioSource>();
				
		source.playOnAwake = false;
		source.volume = 1.0f;
		source.rolloffMode = AudioRolloffMode.Linear;
		
		// 0 means failure with all stars hidden. Any other value, including 3 from EndMissions,
		// shows all three stars.
		if(stars == 0)
		{
			missionEndWindow.titleLabel.text = "Mission\nFailed";
			
			missionEndWindow.middleStar.SetActive(false);
			missionEndWindow.leftStar.SetActive(false);
			missionEndWindow.rightStar.SetActive(false);
			
			// A random tone is picked from the fail or success array, so the chosen array must not
			// be empty.
			source.clip = failTone[Random.Range(0, failTone.Length)];
		}
		else
		{
			missionEndWindow.titleLabel.text = "Mission\nCompleted";
			
			missionEndWindow.middleStar.SetActive(true);
			missionEndWindow.leftStar.SetActive(true);
			missionEndWindow.rightStar.SetActive(true);
			
			source.clip = successTone[Random.Range(0, successTone.Length)];
		}
		
		source.Play();
		Destroy(source, source.clip.length);
		
		Controller.SharedController().SetStars(stars);
		
		missionEndWindow.killedLabel.text = "People: " + totalKillings.ToString();
		// Objects are the score left after taking 15 per recorded kill, e.g. a score of 300 with 4
		// kills gives 300 − 60 = 240.
		missionEndWindow.objectsLabel.text = "Objects: " + (score - (totalKillings*15)).ToString();
		
		missionEndWindow.scoreLabel.text = "Total Score: " + score.ToString();
		
		missionEndWindow.gameObject.SetActive(true);
	}
	
	bool isScoreSubmitted = false;
	
	public void CalculateAndSubmitScore()
	{
		// Both the timeout path and EndMissions call this method; the flag makes sure the score is
		// recorded only once.
		if(isScoreSubmitted)
		{
			return;
		}
		
		isScoreSubmitted = true;
		
		// The result of SetHighScore only decides whether the cheer or the game-over sound plays,
		// and only in free play.
		bool hasSetHighscore = Controller.SharedController().SetHighScore(score);
		Controller.SharedController().SetTotalScore(score);
		Controller.SharedController().SetTotalKills(totalKillings);
		
		if(!Controller.SharedController().isMissions)
		{
			if(hasSetHighscore)
			{
				SoundManager.SharedController().PlayCheerSound();
			}
			else
			{
				SoundManager.SharedController().PlayGameOverSound();
			}
		}
		
		// Leaderboard scores are only sent for a positive score, and only on iPhone.
		if(score > 0)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				KTGameCenter.SharedCenter().SubmitScore(score, Controller.highScoreId);
				KTGameCenter.SharedCenter().SubmitKillsScore(totalKillings, Controller.totalKillingsId);
				KTGameCenter.SharedCenter().SubmitKillsScore(score, Controller.totalScoreId);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
			}
		}
		
		// Here the ad-video check needs the clock to have run out. EndMissions makes the same
		// check without that condition.
		if(AdManager.SharedController() && time <= 0 && !hasCheckedForCBVideo)
		{
			hasCheckedForCBVideo = true;
			
			Controller.SharedController().CheckForChartboostVideo();
		}
	}
	
	bool hasCheckedForCBVideo = false;
	
	/// <summary>
	/// Called when the mission goal is met. It unlocks the next mission, freezes the clock through
	/// areMissionCompleted, and on mission 8 submits the environment's achievement; for
	/// environments 1 to 3 it also unlocks the next one. After the player's stop delay it shows the
	/// window with 3 stars.
	/// </summary>
	public void EndMissions(bool playSound)
	{
		if(isGameOver)
		{
			return;
		}
		
		isGameOver = true;
		
		// If this object has an AudioSource, it is unmuted and played.
		if(gameObject.GetComponent<AudioSource>())
		{
			gameObject.GetComponent<AudioSource>().mute = false;
			gameObject.GetComponent<AudioSource>().Play();
		}
		
		int missionNumber = Controller.SharedController().missionNumber;
		int envNumber = Controller.SharedController().envNumber;
		
		Controller.SharedController().UnlockMission(missionNumber + 1);
		
		areMissionCompleted = true;
		
		if(missionNumber == 8 && envNumber == 1)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.map1missions", true);
			
			Controller.SharedController().UnlockLevel(envNumber + 1);
		}
		else if(missionNumber == 8 && envNumber == 2)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.map2missions", true);
			
			Controller.SharedController().UnlockLevel(envNumber + 1);
		}
		else if(missionNumber == 8 && envNumber == 3)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.map3missions", true);
			
			Controller.SharedController().UnlockLevel(envNumber + 1);
		}
		else if(missionNumber == 8 && envNumber == 4)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "grp.com.rhino.simulator.map4missions", true);
		}
		
		float waitTime = PlayerController.SharedController().StopMove();
		
		StartCoroutine(ShowScreen(waitTime, 3));

		if(AdManager.SharedController())
		{
			if(!hasCheckedForCBVideo)
			{
				hasCheckedForCBVideo = true;
				
				Controller.SharedController().CheckForChartboostVideo();
			}
		}
		
		// This runs after the video check above, so hasCheckedForCBVideo is already set and the
		// check inside CalculateAndSubmitScore is skipped.
		CalculateAndSubmitScore();
	}
	
	void On_JoystickMoveStart(MovingJoystick move)
	{
		ApplyWalkOrRunAnimation(move);
		
		isUsingControls = true;
	}
	
	void On_JoystickMove(MovingJoystick move)
	{
		ApplyWalkOrRunAnimation(move);
		
		isUsingControls = true;
	}
	
	void On_JoystickMoveEnd(MovingJoystick move)
	{
		isUsingControls = false;
	}
	
	
	void On_JoystickTap(MovingJoystick move)
	{
	}
	
	void On_JoystickDoubleTap(MovingJoystick move)
	{
	}
	
	void On_JoystickTouchUp(MovingJoystick move)
	{
		isUsingControls = false;
	}
	
	void On_ButtonDown( string buttonName )
	{
		if(buttonName.Equals("ToggleButton"))
		{
			PlayerController.SharedController().ToggleAcceleration();
		}
	}
	
	void ApplyWalkOrRunAnimation( MovingJoystick stick )
	{
	}
	
	/// <summary>
	/// RemoveExplosion is started by name so that a new call stops the earlier timer; each
	/// explosive keeps its own removal timer.
	/// </summary>
	public void PlayExplosion(GameObject obj)
	{
		StopCoroutine("RemoveExplosion");
		StopCoroutine("RemoveExplosive");
		
		// A single shared effect object is moved to the exploding object. Switching it off first
		// restarts it even while it is still playing.
		explosionEffect.SetActive(false);
		explosionEffect.transform.position = obj.transform.position;
		explosionEffect.SetActive(true);
		
		StartCoroutine("RemoveExplosion", 3f);
		// The exploding object itself is destroyed 1 s later.
		StartCoroutine(RemoveExplosive(obj, 1f));
	}
	
	IEnumerator RemoveExplosion(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		explosionEffect.SetActive(false);
	}
	
	IEnumerator RemoveExplosive(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		Destroy(obj);
	}
	
	void PlaceBomb()
	{
		// Needs both a free slot (no live bomb) and a remaining count above zero.
		if(canPlaceBomb && maxBombCount > 0)
		{
			InitalizeBomb();
		}
	}
	
	public void InitalizeBomb()
	{
		maxBombCount --;
		
		canPlaceBomb = false;
		
		// The bomb spawns 1.5 units above the player, facing the player's yaw and matching the
		// player's scale. Its countdown is reset by Set, then ticked each second by StartCount.
		GameObject _bomb = Instantiate(goatBomb, new Vector3(PlayerController.SharedController().transform.position.x, PlayerController.SharedController().transform.position.y + 1.5f, PlayerController.SharedController().transform.position.z), goatBomb.transform.rotation) as GameObject;

		_bomb.transform.localEulerAngles = new Vector3(0, PlayerController.SharedController().transform.eulerAngles.y, 0);
		_bomb.transform.localScale = PlayerController.SharedController().transform.localScale;
		
		_bomb.GetComponent<GoatBombScript>().Set();
		_bomb.GetComponent<GoatBombScript>().InvokeRepeating("StartCount", 1f, 1f);
		
		// Parenting to the player makes the +10 on z a step along the player's own forward axis,
		// scaled by the player's scale. Reparenting to the parent of the player's root keeps that
		// world position but stops the bomb following the player.
		_bomb.transform.parent = PlayerController.SharedController().transform;
		_bomb.transform.localPosition = new Vector3(_bomb.transform.localPosition.x, _bomb.transform.localPosition.y, _bomb.transform.localPosition.z + 10);
		
		_bomb.transform.parent = PlayerController.SharedController().transform.root.parent;
		
		// The bomb starts at rest; GoatBombScript's FixedUpdate then pushes it forward.
		_bomb.rigidbody.velocity = Vector3.zero;
	}
	
	IEnumerator RemoveMsg()
	{
		yield return new WaitForSeconds(1);
		
		countingLabel.text = string.Empty;
	}
	
	public void TogglePlaceBomb()
	{
		canPlaceBomb = true;
	}
	
	IEnumerator SwitchLights()
	{
		yield return new WaitForSeconds(60);
		
		// Sixty seconds after this coroutine starts, the night sky replaces the day sky and the
		// lights begin dimming in Update.
		RenderSettings.skybox = SharedController().nightSkybox;
		
		switchLight = true;
		
		msgLabel.text = "Darkness";
		
		msgLabel.gameObject.SetActive(true);
		
		StartCoroutine(HideMessageLabel());
	}
	
	IEnumerator HideFireRainEffect()
	{
		yield return new WaitForSeconds(20);
		
		// Puts back the day sky saved in Start and turns off the player's fire-rain effect.
		RenderSettings.skybox = SharedController().daySkybox;
		
		PlayerController.SharedController().fireRainEffect.SetActive(false);
	}
	
	public void UpdateMissionCount(int val = 1)
	{
		// The count is clamped to the required total, e.g. with 5 required, a count of 5 plus 1
		// stays 5.
		missionCount += val;
		
		if(missionCount > Controller.SharedController().GetMissionCount())
		{
			missionCount = Controller.SharedController().GetMissionCount();
		}
		
		bombsLabel.text = missionCount.ToString() + "/" + Controller.SharedController().GetMissionCount();
	}
	
	public void UpdateCam()
	{
		// After 0.1 s the camera follow is allowed to update again.
		StartCoroutine(ToggleCanUpdate());
	}
	
	IEnumerator ToggleCanUpdate()
	{
		yield return new WaitForSeconds(0.1f);
		
		SharedController().camFollow.canUpdate = true;
	}
}
