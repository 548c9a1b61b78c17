// The start: plays the engine's part and no more. It builds the gameplay scene, runs fixed frames
// and passes a player's commands on, one a line (key B, key T, button ToggleButton, tap NAME,
// wait SECONDS), printing what the screen shows after each.
// Arguments: [ENVIRONMENT [MISSION [PLATFORM]]]; mission 0 is free play, the device an iPhone
// unless another RuntimePlatform is named.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class GameScene
{
	public const float FrameTime = 0.02f;

	public static void Main(string[] args)
	{
		Application.platform = args.Length > 2 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[2]) : RuntimePlatform.IPhonePlayer;
		Build(args.Length > 0 ? int.Parse(args[0]) : 1, args.Length > 1 ? int.Parse(args[1]) : 0);
		Wait(FrameTime);
		Console.Write(Screen());
		string line;
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			if(words.Length < 2) continue;
			Console.WriteLine("> " + line.Trim());
			switch(words[0])
			{
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
				case "button": GameController.SharedController().SendMessage("On_ButtonDown", words[1]); break;
				case "tap": GameObject.Find(words[1]).SendMessage("OnClick"); break;
				case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture) - FrameTime); break;
			}
			Wait(FrameTime);
			Console.Write(Screen());
		}
	}

	/// <summary>
	/// Builds the gameplay scene of an environment: free play, or the given mission.
	/// </summary>
	public static GameController Build(int env = 1, int mission = 0)
	{
		Application.LoadLevel("GamePlayScene" + env);
		RenderSettings.skybox = new Material { name = "DaySkybox" };

		Controller controller = Add<Controller>("Controller", null);
		controller.envNumber = env;
		controller.missionNumber = mission;
		controller.isMissions = mission > 0;
		controller.source = controller.gameObject.AddComponent<AudioSource>();
		controller.listener = controller.gameObject.AddComponent<AudioListener>();

		Light light = Add<Light>("Directional light", null);
		Add<Light>("Directional lightPlayer", null);
		Add<AdManager>("AdManager", null);

		PlayerController player = Body<PlayerController>("Player", 0, 0, 0, false);
		player.gameObject.AddComponent<AudioSource>();
		player.lowEnergyClip = Clip("LowEnergy");
		player.rainEffect = Add<Transform>("RainEffect", player.transform).gameObject;
		player.fireRainEffect = Add<Transform>("FireRainEffect", player.transform).gameObject;
		player.rainEffect.SetActive(false);

		SoundManager sound = Add<AudioSource>("SoundManager", null).gameObject.AddComponent<SoundManager>();
		sound.timeIncrementClip = Clip("TimeIncrement");
		sound.cheerClip = Clip("Cheer");
		sound.gameOverClip = Clip("GameOver");
		sound.explosionClip = Clip("Explosion");

		Transform ui = new GameObject("UI Root").transform;
		GameController game = Add<GameController>("GameController", null);
		game.camFollow = Add<CamSmoothFollow>("Main Camera", null);
		game.camFollow.target = player.transform;
		game.mainLight = light;
		game.scoreLabel = Add<UILabel>("Score", ui);
		game.msgLabel = Add<UILabel>("Message", ui);
		game.bonusLabel = Add<UILabel>("Bonus", ui);
		game.cheerLabel = Add<UILabel>("Cheer", ui);
		game.loadingLabel = Add<UILabel>("Loading", ui);
		game.countingLabel = Add<UILabel>("Counting", ui);
		game.timeBar = Add<UISlider>("TimeBar", ui);
		game.missionsBox = Add<Transform>("MissionsBox", ui).gameObject;
		game.bombsLabel = Add<UILabel>("Bombs", game.missionsBox.transform);
		game.gameOverBox = Add<Transform>("GameOverBox", ui).gameObject;
		game.gameOverBox.SetActive(false);
		game.pausePanel = Add<Transform>("PausePanel", ui).gameObject;

		game.missionStartWindow = Add<MissionStartWindow>("MissionStartWindow", ui);
		game.missionStartWindow.titleLabel = Add<UILabel>("Title", game.missionStartWindow.transform);
		game.missionStartWindow.messageLabel = Add<UILabel>("Message", game.missionStartWindow.transform);
		MissionEnd end = game.missionEndWindow = Add<MissionEnd>("MissionEndWindow", ui);
		end.titleLabel = Add<UILabel>("Title", end.transform);
		end.killedLabel = Add<UILabel>("Killed", end.transform);
		end.objectsLabel = Add<UILabel>("Objects", end.transform);
		end.scoreLabel = Add<UILabel>("TotalScore", end.transform);
		end.leftStar = Add<Transform>("LeftStar", end.transform).gameObject;
		end.middleStar = Add<Transform>("MiddleStar", end.transform).gameObject;
		end.rightStar = Add<Transform>("RightStar", end.transform).gameObject;

		game.successTone = new[] { Clip("Success") };
		game.failTone = new[] { Clip("Fail") };
		game.timesUpClip = Clip("TimesUp");
		game.seconds30Clip = Clip("Seconds30");
		game.nightSkybox = new Material { name = "NightSkybox" };
		game.explosionEffect = Add<Transform>("ExplosionEffect", null).gameObject;
		game.rocket = Add<RocketScript>("Rocket", null);

		// The bomb's prefab waits in an inactive holder; its effect is a child that it copies.
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		GoatBombScript bomb = Body<GoatBombScript>("GoatBomb", 0, 0, 0, false);
		bomb.transform.parent = prefabs;
		bomb.rigidbody.mass = 10;
		bomb.effect = Add<Transform>("BombEffect", bomb.transform).gameObject;
		game.goatBomb = bomb.gameObject;

		// Props and people ahead of the player, within a bomb's reach.
		Body<ObjectScript>("Barrel", -3, 0, 15, true);
		Body<ObjectScript>("Crate", 3, 0, 18, true);
		Body<HumanScript>("Person", 0, 0, 20, true);
		Body<HumanScript>("Person", -5, 0, 22, true);

		// A creature away to the side, with a rock in its sight.
		game.gastroid = Body<Gastaroid>("Gastaroid", -40, 0, 0, false);
		game.gastroid.gameObject.AddComponent<Animation>();
		Body<ObjectScript>("Rock", -40, 0, 25, true);

		// A tree that the camera sees, with its leaves.
		EnableDisable tree = Add<EnableDisable>("Tree", null);
		tree.gameObject.AddComponent<Renderer>();
		tree.gameObject.AddComponent<Collider>();
		Add<Renderer>("Leaves", tree.transform);
		return game;
	}

	/// <summary>
	/// Runs the frames of the given game time.
	/// </summary>
	public static void Wait(float seconds)
	{
		for(int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
		{
			Engine.RunFrame(FrameTime);
		}
	}

	/// <summary>
	/// The active widgets under the UI root: labels with text, the time bar, and windows, boxes
	/// and stars by name.
	/// </summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		foreach(Transform widget in GameObject.Find("UI Root").transform)
		{
			Show(widget, "", screen);
		}
		return screen.ToString();
	}

	static void Show(Transform widget, string indent, StringBuilder screen)
	{
		if(!widget.gameObject.activeSelf) return;
		UILabel label = widget.GetComponent<UILabel>();
		UISlider slider = widget.GetComponent<UISlider>();
		if(label)
		{
			if(label.text != string.Empty) screen.AppendLine(indent + widget.gameObject.name + ": " + label.text.Replace("\n", " "));
		}
		else if(slider)
		{
			screen.AppendLine(indent + widget.gameObject.name + ": " + slider.value.ToString("0.000", CultureInfo.InvariantCulture));
		}
		else
		{
			screen.AppendLine(indent + "[" + widget.gameObject.name + "]");
		}
		foreach(Transform child in widget)
		{
			Show(child, indent + "  ", screen);
		}
	}

	static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		return o.GetComponent<T>() ?? o.AddComponent<T>();
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// An object with a box and a body, frozen in place when asked.
	/// </summary>
	static T Body<T>(string name, float x, float y, float z, bool frozen) where T : Component, new()
	{
		T body = Add<T>(name, null);
		body.transform.position = new Vector3(x, y, z);
		body.gameObject.AddComponent<Collider>().size = new Vector3(2, 4, 2);
		Rigidbody rigidbody = body.gameObject.AddComponent<Rigidbody>();
		rigidbody.drag = 2;
		rigidbody.constraints = frozen
			? RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation
			: RigidbodyConstraints.None;
		return body;
	}
}
