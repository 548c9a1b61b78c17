/*
 * Turns child renderers and the collider on or off as this object's renderer enters or leaves a
 * camera's view, waiting half a second before hiding.
 */
using UnityEngine;
using System.Collections;

public class EnableDisable : MonoBehaviour {

	bool isVisible = true;

	void Start () {
	
	}
	
	void OnBecameVisible() {
		ChangeVisibility (true);
	}
	
	void OnBecameInvisible() {
		StartCoroutine (ConfirmChangeVisibility ());
	}
	
	IEnumerator ConfirmChangeVisibility () {
		yield return new WaitForSeconds (0.5f);
		// Hide only if still unseen after the delay, so brief exits change nothing.
		if (!renderer.isVisible) {
			ChangeVisibility (false);
		}
	}
	
	void ChangeVisibility (bool visible) {
		
		if (isVisible != visible) {
			isVisible = visible;
			
			// This includes the object's own renderer, which the last line re-enables.
			Renderer[] children = gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer child in children) {
				child.enabled = visible;
			}
			
			collider.enabled = visible;
		}
		// always keep renderer enabled because it detects camera
		renderer.enabled = true;
	}
}
