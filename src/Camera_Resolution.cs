/*
 * Sets the first camera found in this hierarchy to roughly 16:9.
 */
using UnityEngine;

public class Camera_Resolution : MonoBehaviour 
{
	void Start () 
	{
		Camera cam = this.gameObject.GetComponentInChildren<Camera>();

		cam.aspect = 16f / 9f;
		// This value replaces the 16/9 just assigned.
		cam.aspect = 1.77f;
	}
}
