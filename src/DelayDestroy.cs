/*
 * Destroys its own game object once delayTime seconds have passed.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour {
	public float delayTime = 2.0f;

	void Start(){
		Destroy(gameObject, delayTime);
	}
}
