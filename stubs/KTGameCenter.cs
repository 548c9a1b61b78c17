// Stand-in for the Game Center plug-in (KTGameCenter), which cannot be had here: no service is
// reached; it records and prints what it is sent.
using System;
using System.Collections.Generic;

public class KTGameCenter
{
	static readonly KTGameCenter sharedCenter = new KTGameCenter();

	public readonly List<string> submitted = new List<string>();

	public static KTGameCenter SharedCenter()
	{
		return sharedCenter;
	}

	public void SubmitAchievement(float percent, string achievementId, bool showBanner)
	{
		Record("achievement " + achievementId + " " + percent + "%");
	}

	public void SubmitScore(int score, string leaderboardId)
	{
		Record("score " + score + " to " + leaderboardId);
	}

	public void SubmitKillsScore(int score, string leaderboardId)
	{
		Record("score " + score + " to " + leaderboardId);
	}

	void Record(string entry)
	{
		submitted.Add(entry);
		Console.WriteLine("Game Center: " + entry);
	}
}
