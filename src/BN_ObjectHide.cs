/*
 * Deactivates the _target object whenever this object receives an OnClick message.
 */
using UnityEngine;

public class BN_ObjectHide : MonoBehaviour {
	public GameObject _target;

	void OnClick () {
		_target.SetActive(false);
	}
}
