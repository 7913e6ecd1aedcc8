/*
 * On OnClick, makes Escape later send OnClick to the object named _backKeyName.
 */
using UnityEngine;

public class BackKeyConnect : MonoBehaviour {
	public string _backKeyName;

	void OnClick()
	{
		BackKeyMgr._backKeyMgr._connectedBackKey = _backKeyName;
	}
}
