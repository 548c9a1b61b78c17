using UnityEngine;

/// <summary>
/// The player: runs forward on request, and turns hits into score and mission progress. Other
/// scripts reach it through SharedController().
/// </summary>
public class PlayerController : MonoBehaviour
{
	public GameObject rainEffect;
	public GameObject fireRainEffect;
	
	public AudioClip lowEnergyClip;
	
	public float runSpeed = 10f;
	
	// Seconds between stopping and the end screen.
	public float stopDelay = 2f;
	
	bool isRunning;
	int achievementCount;
	
	static PlayerController sharedInstance;
	
	void Awake()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	public static PlayerController SharedController()
	{
		return sharedInstance;
	}
	
	void FixedUpdate()
	{
		if(isRunning)
		{
			rigidbody.velocity = transform.forward * runSpeed;
		}
	}
	
	public void PlayLowEnergyClip()
	{
		audio.PlayOneShot(lowEnergyClip);
	}
	
	public void ToggleAcceleration()
	{
		isRunning = !isRunning;
		
		if(!isRunning)
		{
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Returns the delay before the end screen.
	/// </summary>
	public float StopMove()
	{
		isRunning = false;
		
		rigidbody.velocity = Vector3.zero;
		
		return stopDelay;
	}
	
	/// <summary>
	/// A person is a kill worth 15 points, anything else 1; either counts toward the mission.
	/// </summary>
	public void Hit(GameObject obj, bool isBomb)
	{
		if(obj.GetComponent<HumanScript>())
		{
			GameController.SharedController().IncreaseKillings();
			GameController.SharedController().UpdateScore(15, obj.name);
		}
		else
		{
			GameController.SharedController().UpdateScore(1, obj.name);
		}
		
		IncreaseAchievementCount(obj, 1);
	}
	
	/// <summary>
	/// In missions, reaching the mission's target completes it.
	/// </summary>
	public void IncreaseAchievementCount(GameObject obj, int val)
	{
		if(!Controller.SharedController() || !Controller.SharedController().isMissions)
		{
			return;
		}
		
		achievementCount += val;
		
		GameController.SharedController().UpdateMissionCount(val);
		
		if(achievementCount >= Controller.SharedController().GetMissionCount())
		{
			GameController.SharedController().EndMissions(true);
		}
	}
}
