using UnityEngine;

/// <summary>
/// A person; a hit counts as a kill.
/// </summary>
public class HumanScript : MonoBehaviour
{
	public float explosionForce = 250f;
	
	/// <summary>
	/// Releases the body and pushes it away from the explosion.
	/// </summary>
	public void AddExplosionForce(Vector3 position)
	{
		rigidbody.constraints = RigidbodyConstraints.None;
		
		rigidbody.AddForce((transform.position - position).normalized * explosionForce);
	}
}
