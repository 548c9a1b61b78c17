using UnityEngine;

/// <summary>
/// Game-wide settings and progress, kept in PlayerPrefs. Other scripts reach it through
/// SharedController().
/// </summary>
public class Controller : MonoBehaviour
{
	public static string highScoreId = "highscore";
	public static string totalKillingsId = "totalkillings";
	public static string totalScoreId = "totalscore";
	
	public int missionNumber = 1;
	public int envNumber = 1;
	
	public bool isMissions;
	public bool isProVersion;
	
	public int levelChangeValue = 1000;
	
	public AudioSource source;
	public AudioListener listener;
	
	// Targets of missions 1 to 8.
	int[] missionCounts = {5, 8, 10, 12, 15, 18, 20, 25};
	
	static Controller sharedInstance;
	
	void Awake()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	public static Controller SharedController()
	{
		return sharedInstance;
	}
	
	/// <summary>
	/// Stores the score only above the stored best, and says whether it did.
	/// </summary>
	public bool SetHighScore(int score)
	{
		if(score <= PlayerPrefs.GetInt(highScoreId))
		{
			return false;
		}
		
		PlayerPrefs.SetInt(highScoreId, score);
		
		return true;
	}
	
	public void SetTotalScore(int score)
	{
		PlayerPrefs.SetInt(totalScoreId, GetTotalScore() + score);
	}
	
	public int GetTotalScore()
	{
		return PlayerPrefs.GetInt(totalScoreId);
	}
	
	public void SetTotalKills(int kills)
	{
		PlayerPrefs.SetInt(totalKillingsId, PlayerPrefs.GetInt(totalKillingsId) + kills);
	}
	
	public int GetLevel()
	{
		return GetTotalScore()/levelChangeValue + 1;
	}
	
	public void SetTotalRainmaker(int count)
	{
		SetBest("rainmaker", count);
	}
	
	public void SetTotalSnowman(int count)
	{
		SetBest("snowman", count);
	}
	
	/// <summary>
	/// Keeps the highest count reached in one game.
	/// </summary>
	void SetBest(string key, int count)
	{
		if(count > PlayerPrefs.GetInt(key))
		{
			PlayerPrefs.SetInt(key, count);
		}
	}
	
	public void SetStars(int stars)
	{
		PlayerPrefs.SetInt("stars" + envNumber + "_" + missionNumber, stars);
	}
	
	public void UnlockMission(int mission)
	{
		PlayerPrefs.SetInt("mission" + envNumber + "_" + mission, 1);
	}
	
	public void UnlockLevel(int env)
	{
		PlayerPrefs.SetInt("level" + env, 1);
	}
	
	/// <summary>
	/// Full energy is 8.
	/// </summary>
	public int GetEnergyCount()
	{
		return PlayerPrefs.GetInt("energy", 8);
	}
	
	public float GetMissionTime()
	{
		return 180f;
	}
	
	public int GetMissionCount()
	{
		return missionCounts[missionNumber - 1];
	}
	
	public string GetMissionInfo()
	{
		return "Hit " + GetMissionCount() + " targets in " + GetMissionTime() + " seconds";
	}
	
	/// <summary>
	/// Only the store writes this record.
	/// </summary>
	public bool IsUnlimitedDynamitePurchased()
	{
		return PlayerPrefs.GetInt("unlimiteddynamite") == 1;
	}
	
	public void CheckForChartboostVideo()
	{
		AdManager.SharedController().ShowVideo();
	}
}
