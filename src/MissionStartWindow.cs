using UnityEngine;

/// <summary>
/// Shows the mission before it starts; the player's tap closes it and, with the loading label
/// hidden, lets the timer run.
/// </summary>
public class MissionStartWindow : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel messageLabel;
	
	// NGUI sends OnClick when the window is tapped.
	void OnClick()
	{
		gameObject.SetActive(false);
		
		GameController.SharedController().loadingLabel.gameObject.SetActive(false);
	}
}
