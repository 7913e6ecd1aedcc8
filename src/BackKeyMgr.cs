using UnityEngine;

public class BackKeyMgr : MonoBehaviour {

	public static BackKeyMgr _backKeyMgr;

	public string _connectedBackKey;



	// Use this for initialization
	void Start () {
		_backKeyMgr = this;
	}

	// Update is called once per frame
	void Update () 
    {
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			BackKeyChange();
		}
	}

	void BackKeyChange()
	{
		// Looked up by name on each press. The object must be active and handle OnClick.
		GameObject.Find(_connectedBackKey).SendMessage("OnClick");
	}
}
