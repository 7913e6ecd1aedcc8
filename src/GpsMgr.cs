/*
 * Connects the game to Google Play Games on Android, submits the locally stored high score to a
 * leaderboard, and shows the leaderboard and achievement screens. Start subscribes to the
 * connection's static connect and disconnect events, and OnDestroy removes those handlers again.
 * Each time a player connects, the best score saved in PlayerPrefs is sent to the leaderboard
 * named by _lbHighestLevelName. The iOS branches are present but empty.
 */
using UnityEngine;

public class GpsMgr : MonoBehaviour {
	
	// for Google Play
	public string[] ACHIEVEMENT_NAME = new string[21];	
	public string _lbHighestLevelName;
	private string LEADERBOARD_1 = "DUALMATCHHIGHLEVEL";
	private static bool IsInitialized = false;
	
	void Start() 
	{				
		if (Application.platform == RuntimePlatform.Android) 
		{
			StartAndroid();		
		}			  
		else if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
		}
	}
			
	void ShowRankingLeaderboard()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{			
			LoginAndShowLeaderboard();
		}			  
		else if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
		}		
	}
	
	// GooglePlay Buildin Function
	void StartAndroid() 
	{
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		
		// The handlers are also called directly for the current state, because a connection made
		// before this subscription would never raise the event here.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
		{			
			OnPlayerConnected();
		}
			
		if(GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED) 
		{
			OnPlayerDisconnected();
		}
	}
	
	void OnPlayerConnected() 
	{	
		MyScoreUpdate();
	}
	
	void OnPlayerDisconnected() 
	{
	}
	
	void OnDestroy() {
		
		// Static events would keep referencing this destroyed component, so the handlers are
		// removed unless the connection singleton is already gone.
		if(!GooglePlayConnection.IsDestroyed) 
		{
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		}
	}
	
	void LoginAndShowLeaderboard()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
			{
				showHighestLevel();							
			}
			else
			{
				GooglePlayConnection.Instance.connect();
				showHighestLevel();
			}			
		}			  
		else if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
		}		
	}
	
	void MyScoreUpdate()
	{
		// GetInt returns 0 when no HighScore has been saved yet; SystemMgr writes that key after a
		// match.
		int _highScore = PlayerPrefs.GetInt("HighScore");
		submitScore(_lbHighestLevelName,_highScore);
	}
	
	void showHighestLevel()
	{
		int _highScore = PlayerPrefs.GetInt("HighScore");
		submitScore(_lbHighestLevelName,_highScore);
    	showLeaderBoard(_lbHighestLevelName);
	}
	
	void showLeaderBoard(string _lederBoardName)
    {
		GooglePlayManager.Instance.ShowLeaderBoard(_lederBoardName);	
		Debug.Log ("Shwoing Leader Board UI for " + _lederBoardName);		
    }
	
	void submitScore(string _lederBoardName, long _score)
    {
		GooglePlayManager.Instance.SubmitScore(_lederBoardName, _score);
		Debug.Log("Score " + _score +" Submited for " + _lederBoardName);		
    }
	
	void showAchievementsUI()
    {
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
		{
			GooglePlayManager.Instance.ShowAchievementsUI();
		}
		else
		{
			GooglePlayConnection.Instance.connect();
			GooglePlayManager.Instance.ShowAchievementsUI();
		}
    }
	
	/// <summary>
	/// _value indexes ACHIEVEMENT_NAME, which holds 21 entries, so only 0 to 20 are valid and any
	/// other value throws.
	/// </summary>
	void reportAchievement(int _value)
    {
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
		{
			GooglePlayManager.Instance.UnlockAchievement(ACHIEVEMENT_NAME[_value]);
		}
		else
		{
			GooglePlayConnection.Instance.connect();	
			GooglePlayManager.Instance.UnlockAchievement(ACHIEVEMENT_NAME[_value]);
		}
    }
}
