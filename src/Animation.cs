/*
 * Destroys its own GameObject when OnAnimationFinish is invoked.
 */
using UnityEngine;

public class Animation : MonoBehaviour {

	void OnAnimationFinish() {
		Destroy(gameObject);
	}
}
