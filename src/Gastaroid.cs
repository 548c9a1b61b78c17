/*
 * Makes an object charge forward once something is in front of it. Until it starts, each frame it
 * casts a 40-unit ray from one unit above its position along its forward axis, and any hit not
 * tagged MetalFence starts it. Once moving, FixedUpdate holds its velocity at 10 units per second
 * forward.
 */
using UnityEngine;

public class Gastaroid : MonoBehaviour
{
	bool shouldMove;
	
	// Use this for initialization
	void Start ()
	{
		shouldMove = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!shouldMove)
		{
			RaycastHit _hit;
			
			if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), transform.forward, out _hit, 40))
			{
				if(!_hit.transform.tag.Equals("MetalFence"))
				{
					Activate();
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		if(shouldMove)
		{
			rigidbody.velocity = transform.forward * 10;
		}
	}
	
	void OnCollisionEnter(Collision other)
    {
		// Only a fully frozen ObjectScript body is released, letting the charge knock it loose.
		if(other.gameObject.GetComponent<ObjectScript>() && other.rigidbody && other.rigidbody.constraints == (	
                                RigidbodyConstraints.FreezePositionX |
                                RigidbodyConstraints.FreezePositionY |
                    			RigidbodyConstraints.FreezePositionZ |
                    			RigidbodyConstraints.FreezeRotation)
		)
		{
			other.rigidbody.constraints = RigidbodyConstraints.None;
		}
    }
	
	public void Activate()
	{
		// The flag means the run animation and the achievement count happen only once.
		if(!shouldMove)
		{
			animation.Play("run");
			
			shouldMove = true;
			
			PlayerController.SharedController().IncreaseAchievementCount(gameObject, 1);
		}
	}
}
