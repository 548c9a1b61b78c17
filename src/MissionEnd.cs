using UnityEngine;

/// <summary>
/// The mission end window; GameController fills its labels and lights its stars.
/// </summary>
public class MissionEnd : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel killedLabel;
	public UILabel objectsLabel;
	public UILabel scoreLabel;
	
	public GameObject leftStar;
	public GameObject middleStar;
	public GameObject rightStar;
}
