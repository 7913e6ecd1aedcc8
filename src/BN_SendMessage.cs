/*
 * On OnClick, calls the method named _message on _sendMessageTarget's components.
 */
using UnityEngine;

public class BN_SendMessage : MonoBehaviour {
	public GameObject _sendMessageTarget;
	public string _message;
	
	void OnClick()
	{
		_sendMessageTarget.SendMessage(_message);
	}
}
