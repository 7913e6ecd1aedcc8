/*
 * Spawns emoticon sprites by cloning a hidden template object under the same parent and choosing
 * the sprite by number.
 */
using UnityEngine;

public class EmoticonSend : MonoBehaviour {
	
	public GameObject _emoticon;
		
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void SendEmoticon(int _value)
	{
		GameObject g_instance = Instantiate(_emoticon) as GameObject;
		// Set instantiated GameObject parent to the template's parent.
		g_instance.transform.parent = _emoticon.transform.parent;
		g_instance.transform.localPosition = Vector3.zero;
		g_instance.transform.localScale = Vector3.one;		
		g_instance.transform.localEulerAngles = _emoticon.transform.localEulerAngles;
		// Sprite names follow the pattern emoticon_N, so a value of 3 selects emoticon_3.
		g_instance.GetComponent<UISprite>().spriteName="emoticon_" + _value.ToString();
		g_instance.SetActive(true);
	}
}
