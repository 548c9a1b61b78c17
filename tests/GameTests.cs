/*
 * Checks the game's behaviour end to end on the example scene. Each test builds a scene through
 * GameScene.Build, advances simulated time with Wait, and asserts on UI labels, object state,
 * PlayerPrefs, the achievement ids in KTGameCenter's submitted list, and the "Sound: ..." lines
 * written to the console. xUnit creates a new instance per test, so the constructor resets the
 * static engine state between tests. Parallel runs are disabled for the same reason. Within a test
 * the order matters: Start or Build comes first, then input or messages, then Wait so that timers
 * and coroutines can run.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, each started as a player or the scene starts it, on the example's scene.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Captures all console output for this test. Sound assertions read it through Count, so a
	/// count covers everything logged since the constructor ran, including earlier Start calls in
	/// the same test.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests()
	{
		// Each test has its own instance and writer, so sound counts begin at zero.
		Console.SetOut(log);
		// The PlayerPrefs stub is an in-memory dictionary that lives as long as the process.
		// Without this, high scores, unlocks and achievement counters would carry over from
		// earlier tests.
		PlayerPrefs.DeleteAll();
		// Platform is a settable static, and one test switches it to Android.
		Application.platform = RuntimePlatform.LinuxPlayer;
		// Empties the list that Submitted searches.
		KTGameCenter.SharedCenter().submitted.Clear();
	}

	/// <summary>
	/// Free-play tests pass mission 0; the first test shows mission 3 opening the mission window
	/// instead. Only one frame is run before returning, so start-up code has run but no timer has
	/// advanced much.
	/// </summary>
	static GameController Start(int env = 1, int mission = 0, bool creature = true)
	{
		GameController game = GameScene.Build(env, mission);
		game.gastroid.enabled = creature;
		Wait(GameScene.FrameTime);
		return game;
	}

	static void Wait(float seconds) { GameScene.Wait(seconds); }

	/// <summary>
	/// The frame after the press lets scripts that poll Input.GetKeyDown react to it.
	/// </summary>
	static void Press(KeyCode key)
	{
		Engine.PressKey(key);
		Wait(GameScene.FrameTime);
	}

	/// <summary>
	/// Regex.Escape makes the text match literally. The result is the number of non-overlapping
	/// occurrences in the whole log.
	/// </summary>
	int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

	/// <summary>
	/// Uses a substring match on each submitted id.
	/// </summary>
	int Submitted(string text) { return KTGameCenter.SharedCenter().submitted.FindAll(s => s.Contains(text)).Count; }

	static PlayerController Player { get { return PlayerController.SharedController(); } }

	[Fact]
	public void GameStartShowsTheHintInFreePlayAndTheMissionWindowInMissions()
	{
		GameController game = Start();
		Assert.Equal("The more you PLAY,\nthe more you will GROW!", game.loadingLabel.text);
		Assert.False(game.loadingLabel.gameObject.activeSelf);
		Assert.False(game.missionsBox.activeSelf);

		game = Start(1, 3, false);
		Assert.Equal("0/10", game.bombsLabel.text);
		Assert.Equal("Mission: 3", game.missionStartWindow.titleLabel.text);
		Assert.Equal(Controller.SharedController().GetMissionInfo(), game.missionStartWindow.messageLabel.text);
		Assert.True(game.missionStartWindow.gameObject.activeSelf);
	}

	[Fact]
	public void GameStartDimsSceneTwoAndKeepsTheHintOnPhones()
	{
		Application.platform = RuntimePlatform.Android;
		GameController game = Start(2);
		Assert.Equal(0.3f, GameObject.Find("Directional light").light.intensity);
		Assert.Equal(LightShadows.None, GameObject.Find("Directional lightPlayer").light.shadows);
		// 6.9 s and then 0.2 s bracket the moment, about seven seconds in, when the hint is hidden
		// on phones.
		Wait(6.9f);
		Assert.True(game.loadingLabel.gameObject.activeSelf);
		Assert.Equal(1f, game.timeBar.value);
		Wait(0.2f);
		Assert.False(game.loadingLabel.gameObject.activeSelf);
	}

	[Fact]
	public void TapOnTheMissionWindowStartsTheTimer()
	{
		GameController game = Start(1, 1);
		Wait(1);
		// The bar is still full one second after start, because the mission timer waits for the
		// window tap.
		Assert.Equal(1f, game.timeBar.value);
		GameObject.Find("MissionStartWindow").SendMessage("OnClick");
		Wait(18);
		Assert.False(game.missionStartWindow.gameObject.activeSelf);
		// 18 s after the tap the bar reads 0.9, which means 18 of 180 seconds have gone.
		Assert.Equal(0.9f, game.timeBar.value, 2);
	}

	[Fact]
	public void TimerFillsTheBarAndPlaysItsClipsOnce()
	{
		GameController game = Start();
		// 119 + 32 s plus one frame leaves 180 − 151 = 29 s, so the bar reads 29/180 ≈ 0.16. Each
		// clip must also appear exactly once in the log.
		Wait(119);
		Assert.Equal(1, Count("Sound: LowEnergy"));
		Wait(32);
		Assert.Equal(29f / 180, game.timeBar.value, 2);
		Assert.Equal(1, Count("Sound: Seconds30"));
	}

	[Fact]
	public void FreePlayTimeoutSubmitsOnceThenShowsTheGameOverBox()
	{
		GameController game = Start();
		game.UpdateScore(10, "Barrel");
		// 180.5 s runs past the 180-second limit. The score of 10 becomes the high score, and the
		// game-over box appears only about 2 s later.
		Wait(180.5f);
		Assert.Equal(10, PlayerPrefs.GetInt(Controller.highScoreId));
		Assert.Equal(1, Count("Sound: TimesUp"));
		Assert.Equal(1, Count("Sound: Cheer"));
		Assert.False(game.gameOverBox.activeSelf);
		Wait(2);
		Assert.True(game.gameOverBox.activeSelf);
		game.CalculateAndSubmitScore();
		Assert.Equal(10, PlayerPrefs.GetInt(Controller.totalScoreId));

		// The log is not reset here, so the TimesUp count staying at 1 shows that the pro-version
		// timeout plays GameOver instead.
		Start();
		Controller.SharedController().isProVersion = true;
		Wait(181);
		Assert.Equal(1, Count("Sound: GameOver"));
		Assert.Equal(1, Count("Sound: TimesUp"));
	}

	[Fact]
	public void MissionTimeoutShowsTheFailedWindow()
	{
		GameController game = Start(1, 1, false);
		game.missionStartWindow.SendMessage("OnClick");
		Player.Hit(GameObject.Find("Person"), true);
		Player.Hit(GameObject.Find("Barrel"), true);
		// The 180 s mission timer runs from the tap, and the extra 2.5 s gives the failed window
		// time to appear. The person and barrel hits add up to the 16 points checked below.
		Wait(182.5f);
		MissionEnd end = game.missionEndWindow;
		Assert.Equal("Mission\nFailed", end.titleLabel.text);
		Assert.False(end.leftStar.activeSelf || end.middleStar.activeSelf || end.rightStar.activeSelf);
		Assert.Equal("People: 1", end.killedLabel.text);
		Assert.Equal("Objects: 1", end.objectsLabel.text);
		Assert.Equal("Total Score: 16", end.scoreLabel.text);
		Assert.Equal(1, Count("Sound: Fail"));
		Assert.False(game.gameOverBox.activeSelf);
	}

	[Fact]
	public void KeyBPlacesABombThatCountsDownAndHitsWhatIsNear()
	{
		GameController game = Start();
		// After two presses the bomb sits about 10 units ahead at height 1.5 and the countdown
		// reads 2.
		Press(KeyCode.B);
		Press(KeyCode.B);
		GameObject bomb = GameObject.Find("GoatBomb");
		Assert.True((bomb.transform.position - new Vector3(0, 1.5f, 10)).magnitude < 0.5f);
		Assert.Equal("2", game.countingLabel.text);
		Wait(1);
		Assert.Equal("1", game.countingLabel.text);
		Wait(2);
		// Three seconds after placing, the blast has scored 32 and freed the barrel's rigidbody.
		// The bomb object is used as a boolean to check that it still exists now and is gone 0.5 s
		// later.
		Assert.Equal("32", game.scoreLabel.text);
		Assert.Equal(RigidbodyConstraints.None, GameObject.Find("Barrel").GetComponent<Rigidbody>().constraints);
		Assert.True(bomb);
		Wait(0.5f);
		Assert.False(bomb);
		Assert.True(GameObject.Find("BombEffect"));
		Assert.Equal(1, Count("Sound: Explosion"));
		Wait(1);
		Assert.False(GameObject.Find("BombEffect"));
	}

	[Theory]
	[InlineData(false, false, 4)]
	[InlineData(true, false, 8)]
	[InlineData(false, true, 8)]
	public void BombAllowanceIsDoubledByProOrUnlimitedDynamite(bool pro, bool dynamite, int bombs)
	{
		// The pref is set before Build, while pro is set after it; both still double the
		// allowance.
		PlayerPrefs.SetInt("unlimiteddynamite", dynamite ? 1 : 0);
		GameScene.Build();
		Controller.SharedController().isProVersion = pro;
		for(int i = 0; i < 10; i++)
		{
			Press(KeyCode.B);
			// 3.5 s per press covers the countdown and the explosion. With 10 presses, only the
			// allowance of 4 or 8 should explode.
			Wait(3.5f);
		}
		Assert.Equal(bombs, Count("Sound: Explosion"));
	}

	[Fact]
	public void HitScoresPeopleAndObjects()
	{
		GameController game = Start();
		Player.Hit(GameObject.Find("Person"), true);
		Player.Hit(GameObject.Find("Barrel"), true);
		// Together the two hits score 16, and the bonus label names the last hit with its 1 point.
		// The label hides within 1.1 s.
		Assert.Equal("16", game.scoreLabel.text);
		Assert.Equal("Barrel + 1", game.bonusLabel.text);
		Assert.True(game.bonusLabel.gameObject.activeSelf);
		Wait(1.1f);
		Assert.False(game.bonusLabel.gameObject.activeSelf);
	}

	[Fact]
	public void UpdateScoreIgnoresNonPositiveValuesAndShowsNoBonusForAnEmptyName()
	{
		GameController game = Start();
		// Zero and negative values leave the score label untouched. An empty name still adds
		// points but shows no bonus.
		game.UpdateScore(0, "Barrel");
		game.UpdateScore(-5, "Barrel");
		Assert.Equal(string.Empty, game.scoreLabel.text);
		game.UpdateScore(5, string.Empty);
		Assert.Equal("5", game.scoreLabel.text);
		Assert.False(game.bonusLabel.gameObject.activeSelf);
	}

	[Fact]
	public void EachScoreAchievementIsGivenOnceEvenWhenAnAwardJumpsPastIt()
	{
		GameController game = Start();
		// The totals run 950, 1250, 5250, 5260. The third award passes both 2000 and 5000 at once,
		// and the fourth must not resubmit any of them.
		game.UpdateScore(950, "a");
		game.UpdateScore(300, "b");
		game.UpdateScore(4000, "c");
		game.UpdateScore(10, "d");
		Assert.Equal(1, Submitted("score1000"));
		Assert.Equal(1, Submitted("score2000"));
		Assert.Equal(1, Submitted("score5000"));
	}

	[Fact]
	public void MissionProgressIsClampedAndCompletesTheMission()
	{
		GameController game = Start(1, 1, false);
		UnityEngine.Object.Destroy(GameObject.Find("AdManager"));
		Wait(GameScene.FrameTime);
		game.missionStartWindow.SendMessage("OnClick");
		Player.Hit(GameObject.Find("Person"), true);
		// Mission 1 needs 5. The person hit counts as 1, and adding 10 clamps the progress at 5/5.
		Assert.Equal("1/5", game.bombsLabel.text);
		Player.IncreaseAchievementCount(null, 10);
		Assert.Equal("5/5", game.bombsLabel.text);
		Assert.Equal(15, PlayerPrefs.GetInt(Controller.highScoreId));
		Wait(2.1f);
		MissionEnd end = game.missionEndWindow;
		Assert.Equal("Mission\nCompleted", end.titleLabel.text);
		Assert.True(end.leftStar.activeSelf && end.middleStar.activeSelf && end.rightStar.activeSelf);
		// Completion sets this per-mission pref and shows three stars about 2 s later.
		Assert.Equal(1, PlayerPrefs.GetInt("mission1_2"));
		Assert.Equal(1, Count("Sound: Success"));
	}

	[Theory]
	[InlineData(3, 8, 1)]
	[InlineData(4, 8, 0)]
	[InlineData(1, 7, 0)]
	public void OnlyMissionEightUnlocksTheNextEnvironmentUpToFour(int env, int mission, int unlocked)
	{
		// Scoring 25 finishes the mission. Environment 3, mission 8 unlocks level 4. Environment 4
		// unlocks nothing because the cap is four. Mission 7 unlocks no level and submits no map
		// achievement.
		Start(env, mission, false);
		Player.IncreaseAchievementCount(null, 25);
		Assert.Equal(unlocked, PlayerPrefs.GetInt("level" + (env + 1)));
		Assert.Equal(mission == 8 ? 1 : 0, Submitted("map" + env + "missions"));
	}

	[Fact]
	public void ControllerKeepsTheBestScoreAndTheLevelOfTheTotal()
	{
		Start();
		Controller controller = Controller.SharedController();
		// Only a strictly higher score returns true and replaces the stored one.
		Assert.True(controller.SetHighScore(10));
		Assert.False(controller.SetHighScore(10));
		Assert.False(controller.SetHighScore(5));
		Assert.Equal(10, PlayerPrefs.GetInt(Controller.highScoreId));
		controller.SetTotalScore(999);
		// A total of 999 gives level 1, and 1501 gives level 3.
		Assert.Equal(1, controller.GetLevel());
		controller.SetTotalScore(1501);
		Assert.Equal(3, controller.GetLevel());
	}

	[Fact]
	public void KeyTAndTheToggleButtonRunAndStopThePlayer()
	{
		GameController game = Start();
		Press(KeyCode.T);
		Wait(1);
		// After one second of running the player is at z 10 when rounded to whole units. After the
		// toggle it stays there.
		Assert.Equal(10f, Player.transform.position.z, 0);
		game.SendMessage("On_ButtonDown", "ToggleButton");
		Wait(1);
		Assert.Equal(10f, Player.transform.position.z, 0);
	}

	[Fact]
	public void JoystickMessagesSetIsUsingControls()
	{
		GameController game = Start();
		foreach(string message in new[] { "On_JoystickTouchStart", "On_JoystickMoveStart", "On_JoystickMove", "On_JoystickMoveEnd", "On_JoystickTouchUp" })
		{
			game.SendMessage(message, new MovingJoystick());
			// Start and move messages set the flag; the End and Up messages clear it.
			Assert.Equal(!message.EndsWith("End") && !message.EndsWith("Up"), game.isUsingControls);
		}
	}

	[Fact]
	public void TimeBonusAndPenaltyShowAMessageAndStopAtZero()
	{
		GameController game = Start();
		game.IncreaseTime();
		Assert.Equal("Time Extended", game.msgLabel.text);
		Wait(1.1f);
		Assert.False(game.msgLabel.gameObject.activeSelf);
		Assert.Equal(1, Count("Sound: TimeIncrement"));
		for(int i = 0; i < 25; i++)
		{
			game.DecreaseTime();
		}
		// 25 decrements drive the time to zero and stop there. One increase then gives 15/180 ≈
		// 0.083 after a frame.
		Assert.Equal("Time Reduced", game.msgLabel.text);
		game.IncreaseTime();
		Wait(GameScene.FrameTime);
		Assert.Equal(15f / 180, game.timeBar.value, 3);
	}

	[Fact]
	public void TheTwentiethHydrantStartsARainShower()
	{
		GameController game = Start();
		for(int i = 0; i < 19; i++)
		{
			game.IncreaseHydrants();
		}
		Assert.False(Player.rainEffect.activeSelf);
		// The 20th hydrant starts the rain, which stops within 20 s. The 21st does not restart it,
		// although the rainmaker counter still reaches 21.
		game.IncreaseHydrants();
		Assert.True(Player.rainEffect.activeSelf);
		Assert.Equal("Rain Shower", game.msgLabel.text);
		Wait(20);
		Assert.False(Player.rainEffect.activeSelf);
		game.IncreaseHydrants();
		Assert.False(Player.rainEffect.activeSelf);
		Assert.Equal(21, PlayerPrefs.GetInt("rainmaker"));
		game.IncreasePlanes();
		game.IncreaseKillings();
		game.CalculateAndSubmitScore();
		Assert.Equal(1, PlayerPrefs.GetInt("snowman"));
		Assert.Equal(1, PlayerPrefs.GetInt(Controller.totalKillingsId));
	}

	[Fact]
	public void ALaterExplosionKeepsTheEffectForItsOwnThreeSeconds()
	{
		GameController game = Start();
		GameObject barrel = GameObject.Find("Barrel"), crate = GameObject.Find("Crate");
		game.PlayExplosion(barrel);
		Wait(2);
		// The second explosion moves the effect to the crate. 1.5 + 1.6 = 3.1 s after it, the
		// effect is off, so the crate's own three seconds count, not the barrel's.
		game.PlayExplosion(crate);
		Wait(1.5f);
		Assert.True(game.explosionEffect.activeSelf);
		Assert.Equal(crate.transform.position.x, game.explosionEffect.transform.position.x);
		Assert.False(barrel || crate);
		Wait(1.6f);
		Assert.False(game.explosionEffect.activeSelf);
	}

	[Fact]
	public void TheRocketCountsDownOnceThenFliesUp()
	{
		GameController game = Start();
		game.SendMessage("LaunchRocket");
		Assert.Equal("10", game.countingLabel.text);
		Wait(1);
		// A second launch message does not restart the countdown. Ten seconds after the first
		// launch the label is hidden and the rocket is above the ground.
		game.SendMessage("LaunchRocket");
		Assert.Equal("9", game.countingLabel.text);
		Wait(9.5f);
		Assert.False(game.countingLabel.gameObject.activeSelf);
		Assert.True(game.rocket.transform.position.y > 0);
	}

	[Fact]
	public void DarknessFallsAfterAMinuteAndFireRainEndsAfterTwentySeconds()
	{
		GameController game = Start();
		game.StartCoroutine("SwitchLights");
		// Just past 60 s the night skybox and the Darkness message appear. Within 4 more seconds
		// the main light is at 0.25 and the message is gone.
		Wait(60.1f);
		Assert.Same(game.nightSkybox, RenderSettings.skybox);
		Assert.Equal("Darkness", game.msgLabel.text);
		Wait(4);
		Assert.Equal(0.25f, game.mainLight.intensity);
		Assert.False(game.msgLabel.gameObject.activeSelf);

		// About 20 s after this coroutine starts, the day skybox is back and the fire rain is off.
		game.StartCoroutine("HideFireRainEffect");
		Wait(20.1f);
		Assert.Same(game.daySkybox, RenderSettings.skybox);
		Assert.False(Player.fireRainEffect.activeSelf);
	}

	[Fact]
	public void UpdateCamLetsTheCameraFollowAgainAfterATenthOfASecond()
	{
		GameController game = Start();
		game.camFollow.canUpdate = false;
		Player.transform.position = new Vector3(0, 0, 50);
		game.UpdateCam();
		// At 0.06 s the camera is still behind the origin. By 0.12 s it has followed to z 40, 10
		// units behind the player at 50.
		Wait(0.06f);
		Assert.True(game.camFollow.transform.position.z < 0);
		Wait(0.06f);
		Assert.Equal(40f, game.camFollow.transform.position.z, 1);
	}

	[Fact]
	public void OnlyALongExitFromViewTurnsTheChildrenOff()
	{
		Start();
		GameObject tree = GameObject.Find("Tree");
		Renderer leaves = GameObject.Find("Leaves").GetComponent<Renderer>();
		tree.GetComponent<Renderer>().isVisible = false;
		// Invisibility of 0.3 s is too short to turn anything off. 0.6 s turns off the leaves and
		// the collider but keeps the tree's own renderer on. Becoming visible again restores them
		// without waiting a frame.
		Wait(0.3f);
		tree.GetComponent<Renderer>().isVisible = true;
		Wait(0.3f);
		Assert.True(leaves.enabled);
		tree.GetComponent<Renderer>().isVisible = false;
		Wait(0.6f);
		Assert.False(leaves.enabled || tree.GetComponent<Collider>().enabled);
		Assert.True(tree.GetComponent<Renderer>().enabled);
		tree.GetComponent<Renderer>().isVisible = true;
		Assert.True(leaves.enabled && tree.GetComponent<Collider>().enabled);
	}

	[Theory]
	[InlineData("Untagged", true)]
	[InlineData("MetalFence", false)]
	public void TheCreatureChargesAtAnythingButAMetalFence(string tag, bool charges)
	{
		// Build is called without Start, so the creature keeps its default enabled state.
		GameController game = GameScene.Build(1, 1);
		GameObject.Find("Rock").tag = tag;
		Wait(3);
		Assert.Equal(charges, game.gastroid.GetComponent<Animation>().IsPlaying("run"));
		Assert.Equal(charges ? "1/5" : "0/5", game.bombsLabel.text);
		// Masking leaves only the FreezeRotation bit. A charge clears it on the rock, while a
		// MetalFence tag leaves it set.
		Assert.Equal(charges ? RigidbodyConstraints.None : RigidbodyConstraints.FreezeRotation, GameObject.Find("Rock").GetComponent<Rigidbody>().constraints & RigidbodyConstraints.FreezeRotation);
	}
}
