/*
 * Lobby menu that stores the chosen match length and screen orientation in PlayerPrefs, highlights
 * the selected buttons, and loads the matching game scene.
 */
using UnityEngine;
using System.Collections;

public class LobbyMgr : MonoBehaviour {
	
	public UISprite[] _bnTime;
	public UISprite[] _bnDir;	
	private int[] _setTimeValue = {60,90,120,240};
	private int _setDir;
	
	// Use this for initialization
	void Start () 
	{
		// Every lobby visit resets the stored choices to 60 seconds and direction 0, which matches
		// _setDir's initial value.
		PlayerPrefs.SetInt("PlayTime",_setTimeValue[0]);
		PlayerPrefs.SetInt("PlayDir",0);
	}
	
	public void StartGame()
	{	
		if(_setDir == 0) 
		{			
			StartCoroutine( GoGameLand() );	
		}
		if(_setDir == 1) 
		{			
			StartCoroutine( GoGamePort() );	
		}
	}
	
	IEnumerator GoGameLand()
	{
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel("Game_Land");
	}
	IEnumerator GoGamePort()
	{
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel("Game_Port");
	}
	
	void SetTime(int _value)
	{
		// _value indexes _setTimeValue, so 0 to 3 map to 60, 90, 120 and 240 seconds; SetTime(2)
		// stores 120.
		PlayerPrefs.SetInt("PlayTime",_setTimeValue[_value]);		
		for(int i=0;i<_bnTime.Length;i++) 
		{
			_bnTime[i].spriteName = "switch_off_bg";
		}
		_bnTime[_value].spriteName = "setting_btn_blue_n";
	}
	void SetDir(int _value)
	{
		_setDir = _value;
		PlayerPrefs.SetInt("PlayDir",_value);		
		for(int i=0;i<_bnDir.Length;i++) 
		{
			_bnDir[i].spriteName = "switch_off_bg";
		}
		_bnDir[_value].spriteName = "setting_btn_blue_n";
	}
	
	void GameQuit()
	{
		Application.Quit();
	}
	
}
