using UnityEngine;

/// <summary>
/// Keeps the camera behind and above its target while canUpdate is set.
/// </summary>
public class CamSmoothFollow : MonoBehaviour
{
	public Transform target;
	
	public float distance = 10f;
	public float height = 5f;
	
	[HideInInspector]
	public bool canUpdate = true;
	
	void LateUpdate()
	{
		if(canUpdate && target)
		{
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.localEulerAngles = new Vector3(0, target.eulerAngles.y, 0);
		}
	}
}
