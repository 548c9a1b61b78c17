// Stand-in for the ad manager, an ad service that is not rebuilt here: it shows no ad and prints
// the request. SharedController() returns it while one is in the scene.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	static AdManager sharedInstance;

	void Awake()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}

	public static AdManager SharedController()
	{
		return sharedInstance;
	}

	public void ShowVideo()
	{
		Console.WriteLine("Ad: video requested, none shown");
	}
}
