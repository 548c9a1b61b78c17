using UnityEngine;

/// <summary>
/// Flies straight up once activated.
/// </summary>
public class RocketScript : MonoBehaviour
{
	public float speed = 20f;
	
	bool isLaunched;
	
	public void Activate()
	{
		isLaunched = true;
	}
	
	void Update()
	{
		if(isLaunched)
		{
			transform.position += Vector3.up * speed * Time.deltaTime;
		}
	}
}
