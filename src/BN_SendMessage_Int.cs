/*
 * Like a plain message send on click, but passes _value as the argument.
 */
using UnityEngine;

public class BN_SendMessage_Int : MonoBehaviour 
{
	public GameObject _sendMessageTarget;
	public string _message;
	public int _value;

	void OnClick()
	{
		_sendMessageTarget.SendMessage(_message, _value);
	}
}
