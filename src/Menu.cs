/*
 * Turns this object to face the "_Target" object every frame.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	Transform target;
	Transform tr;
	
	void Start(){
		tr = transform;
		target = GameObject.Find("_Target").transform;
	}
	
	void Update(){
		tr.LookAt(target);
	}
}
