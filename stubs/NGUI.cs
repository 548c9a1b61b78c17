// Stand-in for the NGUI widgets the scripts use (UILabel, UISlider), which cannot be had here.
// Only the members the scripts call; the host reads them to print the screen.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
	public float value;
}
