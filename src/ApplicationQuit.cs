/*
 * Quits the application while the Escape key is held down.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour {

	private void Update(){
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
