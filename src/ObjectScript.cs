using UnityEngine;

/// <summary>
/// A prop that stays frozen in place until something releases it.
/// </summary>
public class ObjectScript : MonoBehaviour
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
