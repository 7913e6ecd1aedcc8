/*
 * Runs a two-player split-screen match round by round: it holds the shared countdown, the round
 * state and the win tally, and decides each round's result. Both players' GameSystem objects must
 * signal StartReady before a round begins; StartPlay then resets the timer and sends each of them
 * GamePlayReady. Update counts down, and when time runs out GameFinish shows the results screen
 * and sets a flag. Update polls that flag until neither player's isDoing is true, then starts
 * GameResult once. Pausing works through Time.timeScale, which also freezes the countdown because
 * it reads Time.deltaTime.
 */
using UnityEngine;
using System.Collections;

public class SystemMgr : MonoBehaviour 
{
	public delegate void SelectCheck(int _num,int _x,int _y);

	public enum GameStat{Ready,Play,Pause};

	/// <summary>
	/// Static event raised by SelectCheckAll, so every subscriber receives the same selection
	/// number and coordinates.
	/// </summary>
	public static event SelectCheck _selectCheck;
	public static SystemMgr _systemMgr;	
	public SystemMgr.GameStat _gameStat;
	
	public GameSystem _gameSystemP1;
	public GameSystem _gameSystemP2;
	
	public GameObject _panelP1;
	public GameObject _penelP2;
	
	public int _playDir = 0;
		
	public bool _onPlay=false;
	public float _defultTime;
	public float _playTime = 0;
	public UILabel _timeTextP1;
	public UILabel _timeTextP2;
	
	public UILabel _winInfoP1;
	public UILabel _winInfoP2;
	
	public GameObject _resultUi;
	public GameObject _timesup;
	
	public GameObject _panelExit;
	
	private bool _resultReady = false;
	private int _startReady;
	private int _winCountP1;
	private int _winCountP2;
	public int _highScore = 0;	
	private TweenScale _tweenScaleTimerP1;
	private TweenScale _tweenScaleTimerP2;
	
	
	void Awake() 
	{
		// Static access point to the most recently awakened SystemMgr.
		_systemMgr = this;
		
		_tweenScaleTimerP1 = _timeTextP1.GetComponent<TweenScale>();
		_tweenScaleTimerP2 = _timeTextP2.GetComponent<TweenScale>();
	}

	void Start () 
	{
		_gameStat =  GameStat.Ready;
		
		
		_defultTime = PlayerPrefs.GetInt("PlayTime");
		_playTime = _defultTime;					
		
		// The ### format rounds to whole seconds, so 59.6 seconds is displayed as 60.
		_timeTextP1.text = "[5E5E5EFF]" + _playTime.ToString("###");
		_timeTextP2.text = "[5E5E5EFF]" + _playTime.ToString("###");
		
		_playDir = PlayerPrefs.GetInt("PlayDir");
		
		SetDir();
		
		_winCountP1 = _winCountP2 = 0;
		
		_highScore = PlayerPrefs.GetInt("HighScore");

	}
	
	public void StartReady()
	{
		_startReady++;
		
		// Each call counts one ready signal, and the round starts on the second one.
		if(_startReady >= 2) 
		{
			StartCoroutine( StartPlay() );
		}
	}
	
	int _playCount = 0;
	
	IEnumerator StartPlay()
	{
		
		GameObject.Find("AdMobMgr").SendMessage("HideBanner");
		
		
		_playCount++;
		
		_playTime = _defultTime;					
					
		_timeTextP1.text = "[5E5E5EFF]" + _playTime.ToString("###");
		_timeTextP2.text = "[5E5E5EFF]" + _playTime.ToString("###");				
		
		yield return new WaitForSeconds( 1.0f );
		
		_gameStat = GameStat.Play;		

		_resultUi.SetActive(false);

		_onPlay = true;

		_gameSystemP1.SendMessage("GamePlayReady");
		_gameSystemP2.SendMessage("GamePlayReady");		

	}
	
	void Update()
	{
		if(_onPlay) 
		{
			// Because this uses Time.deltaTime, setting Time.timeScale to 0 in GamePause stops the
			// countdown.
			_playTime -= Time.deltaTime;
			
			if(_playTime >= 10) 
			{
				_timeTextP1.text = "[5E5E5EFF]" + _playTime.ToString("###");
				_timeTextP2.text = "[5E5E5EFF]" + _playTime.ToString("###");
			}

			// Below ten seconds the text turns red and the timer's scale tweens run; they are
			// disabled again when time reaches zero.
			if(_playTime < 10 && _playTime > 0) 
			{
				_timeTextP1.text = "[E52F2FFF]" + _playTime.ToString("###");
				_timeTextP2.text = "[E52F2FFF]" + _playTime.ToString("###");		
				_tweenScaleTimerP1.enabled = true;
				_tweenScaleTimerP2.enabled = true;
			}
						
			if(_playTime <= 0) 
			{
				_onPlay = false;
				_playTime = 0;
				_timeTextP1.text = "Time Over";
				_timeTextP2.text = "Time Over";				
				_tweenScaleTimerP1.enabled = false;
				_tweenScaleTimerP2.enabled = false;
				GameFinish();
			}
			
		}
		
		// Results wait until both players' isDoing flags are false; clearing _resultReady first
		// makes GameResult start only once per round.
		if(_resultReady && _gameSystemP1.isDoing == false && _gameSystemP2.isDoing == false)
		{
			_resultReady = false;
			StartCoroutine( GameResult() );
		}
	}
	
	void GameFinish()
	{
		_resultUi.SetActive(true);
		_timesup.SetActive(true);
		_timesup.SendMessage("ResetToBeginning");
		_timesup.SendMessage("Play");
		_resultReady = true;
		_gameStat = GameStat.Ready;
	}
	
	/// <summary>
	/// The winner gets 0, the loser 1 and both get 2 on a tie; only a winner's or a tied score can
	/// set a new high score.
	/// </summary>
	IEnumerator GameResult()
	{
		// Every second played round shows a full-screen ad and restarts this count.
		if(_playCount >= 2) 
		{
			_playCount = 0;

			GameObject.Find("AdMobMgr").SendMessage("ShowFullBanner");
		}
		
		yield return new WaitForSeconds( 2.0f );
		
		int _scoreP1 = _gameSystemP1._gameScore;
		int _scoreP2 = _gameSystemP2._gameScore;
		
		if( _scoreP1 > _scoreP2 )
		{
			_gameSystemP1.GameResult(0);
			_gameSystemP2.GameResult(1);
			_winCountP1++;
			
			if(_highScore < _scoreP1) 
			{
				_highScore = _scoreP1;
				PlayerPrefs.SetInt("HighScore",_highScore);
				_gameSystemP1.SendMessage("ShowNewHighScore");				
			}
			
			
		}
		
		if( _scoreP1 < _scoreP2 )
		{
			_gameSystemP1.GameResult(1);
			_gameSystemP2.GameResult(0);
			_winCountP2++;
			
			if(_highScore < _scoreP2) 
			{
				_highScore = _scoreP2;
				PlayerPrefs.SetInt("HighScore",_highScore);
				_gameSystemP2.SendMessage("ShowNewHighScore");
			}
		}
		
		if( _scoreP1 == _scoreP2 )
		{
			_gameSystemP1.GameResult(2);
			_gameSystemP2.GameResult(2);		
			if(_highScore < _scoreP1) 
			{
				_highScore = _scoreP1;
				PlayerPrefs.SetInt("HighScore",_highScore);
				_gameSystemP1.SendMessage("ShowNewHighScore");
				_gameSystemP2.SendMessage("ShowNewHighScore");
			}
		}
		
		// Clearing the ready count means two new StartReady calls are needed before the next
		// round.
		_startReady=0;
		WinInfoUpdate();
		
		GameObject.Find("Sound_GameOver").GetComponent<AudioSource>().Play();
		
		_timesup.SetActive(false);
		
		GameObject.Find("AdMobMgr").SendMessage("ShowBanner");
		
	}
	
	void SetDir()
	{
		if(_playDir == 1) 
		{
			_panelP1.transform.localEulerAngles = new Vector3(0,0,-90.0f);
			_penelP2.transform.localEulerAngles = new Vector3(0,0,90.0f);
		}
	}
	
	public void SelectCheckAll(int _num,int _x, int _y)
	{
		_selectCheck(_num,_x,_y);		
	}
	
	void WinInfoUpdate()
	{		
		_winInfoP1.text = _winCountP1.ToString();
		_winInfoP2.text = _winCountP2.ToString();
	}
	
	public void GoLobby()
	{
		// Time.timeScale carries across scene loads, so it is restored first to keep the lobby
		// from loading frozen.
		Time.timeScale=1;
		Application.LoadLevel("Lobby");
	}
	
    void OnApplicationFocus (bool focusStatus) 
	{
		// Unity calls this both when focus is gained and when it is lost; during play, either case
		// shows the exit panel and pauses.
		if(_gameStat == GameStat.Play) 
		{
			_panelExit.SetActive(true);
			GamePause();
			
			// Sets BackKeyMgr's connected back key to Bn_CloseExit while the exit panel is open.
			BackKeyMgr._backKeyMgr._connectedBackKey = "Bn_CloseExit";
		}			
    }
	
	void GamePause()
	{
		Time.timeScale=0;
	}
	
	void GameAgainPlay()
	{
		Time.timeScale=1;
	}
	
}
