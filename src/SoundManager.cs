using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource on its object. Other scripts reach it through
/// SharedController().
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip timeIncrementClip;
	public AudioClip cheerClip;
	public AudioClip gameOverClip;
	public AudioClip explosionClip;
	
	static SoundManager sharedInstance;
	
	void Awake()
	{
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	public static SoundManager SharedController()
	{
		return sharedInstance;
	}
	
	public void PlayTimeIncrementSound()
	{
		audio.PlayOneShot(timeIncrementClip);
	}
	
	public void PlayCheerSound()
	{
		audio.PlayOneShot(cheerClip);
	}
	
	public void PlayGameOverSound()
	{
		audio.PlayOneShot(gameOverClip);
	}
	
	public void PlayExplosionSound()
	{
		audio.PlayOneShot(explosionClip);
	}
}
