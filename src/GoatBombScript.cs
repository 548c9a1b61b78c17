/*
 * Drives a placed bomb. GameController calls Set right after spawning, which resets a two-tick
 * countdown on the shared counting label and starts the bomb moving, then a one-second
 * InvokeRepeating of StartCount ticks it down. At zero the bomb spawns a copy of its effect,
 * starts its explosion, destroys itself after 1.5 s and frees bomb placement again.
 */
using UnityEngine;
using System.Collections;

public class GoatBombScript : MonoBehaviour
{
	[HideInInspector]
	public UILabel counterLabel;
	
	public GameObject effect;
	
	bool shouldMove = false;
	
	int counter;
	
	public void Set()
	{
		counter = 2;
		
		// The bomb borrows GameController's counting label, so it overwrites whatever is shown
		// there.
		counterLabel = GameController.SharedController().countingLabel;
		
		counterLabel.text = string.Empty + counter;
		
		effect.SetActive(false);
		
		shouldMove = true;
	}
	
	IEnumerator ToggleMove()
	{
		yield return new WaitForSeconds(1);
		
		shouldMove = false;
	}
	
	void FixedUpdate()
	{
		if(shouldMove)
		{
		    // While moving, the bomb is pushed along the player's current forward direction, not
		    // its own.
		    rigidbody.AddForce(PlayerController.SharedController().transform.TransformDirection(Vector3.forward) * 250 * Time.deltaTime);
		}
	}
	
	void StartCount()
	{
		counter --;
		
		counterLabel.text = string.Empty + counter;
		
		// With counter set to 2, this is reached on the second tick, about 2 s after placement.
		if(counter == 0)
		{
			counterLabel.text = string.Empty;
			
			CancelInvoke("StartCount");
			
			shouldMove = false;
			
			
			GameObject _eff = Instantiate(effect) as GameObject;
			_eff.transform.position = transform.position;
			_eff.transform.parent = transform.parent;
			_eff.SetActive(true);
			
			StartCoroutine(RemoveObject(1.5f));
			// The effect is destroyed at 2.5 s, after the bomb has already gone at 1.5 s.
			GameController.SharedController().StartCoroutine(EndExplosion(2.5f, _eff));
			
			StartCoroutine(StartExplosion());
		}
	}
	
	IEnumerator SetupExplosion()
	{
		yield return new WaitForSeconds(2);
		
		shouldMove = false;
		
		GameObject _eff = Instantiate(effect) as GameObject;
		_eff.transform.position = transform.position;
		_eff.transform.parent = transform.parent;
		_eff.SetActive(true);
		
		StartCoroutine(RemoveObject(1.5f));
		GameController.SharedController().StartCoroutine(EndExplosion(2.5f, _eff));
		
		StartCoroutine(StartExplosion());
	}
	
	IEnumerator StartExplosion()
	{
		yield return new WaitForSeconds(0.5f);
		
		shouldMove = false;
		
		SoundManager.SharedController().PlayExplosionSound();
		
		// The centre is taken now, and the damage lands 0.5 s later at that point, 1 s after the
		// countdown ends and before the bomb is destroyed.
		StartCoroutine(ExplosionDamage(collider.bounds.center, 15f));
	}
	
	IEnumerator ExplosionDamage(Vector3 center, float radius)
	{
		yield return new WaitForSeconds(0.5f);
		
		Collider[] hitColliders = Physics.OverlapSphere(center, radius);
		
        int i = 0;
		
        while (i < hitColliders.Length)
		{
            // The bomb itself and terrain colliders are skipped, and only ObjectScript or
            // HumanScript objects are affected.
            if(hitColliders[i].gameObject != gameObject && hitColliders[i].tag != "TerrainTag")
			{
				if(hitColliders[i].gameObject.GetComponent<ObjectScript>() || hitColliders[i].gameObject.GetComponent<HumanScript>())
				{
					// The bomb's position is sent as the blast origin; receivers without
					// AddExplosionForce are silently skipped.
					hitColliders[i].SendMessage("AddExplosionForce", transform.position, SendMessageOptions.DontRequireReceiver);
					
					PlayerController.SharedController().Hit(hitColliders[i].gameObject, true);
				}
			}
			
            i++;
        }
	}
	
	IEnumerator RemoveObject(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Placement is allowed again before the bomb is destroyed.
		GameController.SharedController().TogglePlaceBomb();
		
		Destroy(gameObject);
	}
	
	// Run on the GameController, as the bomb is destroyed before the effect is.
	IEnumerator EndExplosion(float delay, GameObject eff)
	{
		yield return new WaitForSeconds(delay);
		
		Destroy(eff);
	}
}
