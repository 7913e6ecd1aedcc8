/*
 * Is one board tile: it holds its Cell and grid point and turns pointer input into selections. A
 * press selects this tile through OnSelectMe, which sends OnClickAction to target only while
 * SystemMgr reports Play. On release, the swipe direction picks a neighbour coordinate that is
 * handed to SystemMgr.SelectCheckAll, and a tile subscribed to SystemMgr._selectCheck selects
 * itself when the player number and point match, giving GameSystem its second tap. ItemBlock, sent
 * by GameSystem.HitItem, shows a hit effect and a block image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class MatchItem : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler{
	
	public GameObject target;
	
	public Cell cell;
	
	// Grid Point on Array
	public TilePoint point;
	
	private GameObject[] flashPrefab;
	
	#region >>> User Input Control
	
	private Vector2 _firstPressPos;
	private Vector2 _secondPressPos;
	private Vector2 _currentSwipe;

	/// <summary>
	/// Compared with the player number in selection events, and chooses the swipe mapping when
	/// _playDir is 1.
	/// </summary>
	public int _playerNum;
	
	//injection this._fxHit, _blockImg
	public GameObject _fxHit;
	public GameObject _blockImg;

	#endregion
	
	#region MetOd
	
	void Start(){
		// Static event; the tile unsubscribes when it is destroyed.
		SystemMgr._selectCheck += SelectCheck;
	}
	
	void OnDestroy(){
		SystemMgr._selectCheck -= SelectCheck;
	}
	
	void SelectCheck(int _num, int _x, int _y){
		// Only the tile at the given point on the given player's board reacts.
		if(_num == _playerNum && _x == point.x && _y == point.y){
			OnSelectMe();
		}
	}

	void OnSelectMe(){
		
		if(SystemMgr._systemMgr._gameStat != SystemMgr.GameStat.Play) return;
		
		if(target){
			target.SendMessage("OnClickAction", this);
		}
	}
	
	//=========================================
	// Collider Click Event
	//=========================================
	public void OnMouseDown() {
	}
	
	#endregion
	
	#region Input Manager's
	
	public virtual void OnPointerDown(PointerEventData ped){
		OnSelectMe();
		
		_firstPressPos = new Vector2(ped.position.x, ped.position.y);
	}
	
	public virtual void OnDrag (PointerEventData ped) {
	}

	public void SelectWithTrigger(){
		OnSelectMe();
	}

	public virtual void OnPointerUp(PointerEventData ped) {
		_secondPressPos = new Vector2(ped.position.x, ped.position.y);
		
		//create vector from the to guesters
		_currentSwipe = new Vector2(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);

		//normalize the 2d vector
		_currentSwipe.Normalize();
		
		// The swipe is normalized, so the 0.5 limit on the other axis keeps only swipes within 30
		// degrees of an axis; diagonals choose no direction. Screen up means row y - 1 because
		// rows grow downward.
		if(SystemMgr._systemMgr._playDir == 0){
			//p1 up
			if(_currentSwipe.y > 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				SendCheckAll("up");
			}
			//down swipe(p1 : UL,DR p2 : UR,DL)
			if(_currentSwipe.y < 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				SendCheckAll("down");
			}
			//left swipe
			if(_currentSwipe.x < 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				SendCheckAll("left");
			}
			//right swipe
			if(_currentSwipe.x > 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				// Column 5 is the last one, so a right swipe there reselects this tile instead.
				if(point.x < 5){
					SendCheckAll("right");
				}
				else{
					SendCheckAll("none");
				}
			}
			else{
				SendCheckAll("none");
			}
		}
		else if(SystemMgr._systemMgr._playDir == 1 && _playerNum == 1){
			//p1 up - left
			if(_currentSwipe.y > 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				// With _playDir 1 the board is turned for player 1: screen up maps to the left
				// neighbour, down to right, left to down and right to up.
				SendCheckAll("left");
			}
			//down swipe - right
			if(_currentSwipe.y < 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				SendCheckAll("right");
			}
			//left swipe - down
			if(_currentSwipe.x < 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				SendCheckAll("down");
			}
			//right swipe - up
			if(_currentSwipe.x > 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				if(point.y > 0){
					SendCheckAll("up");
				}
				else{
					SendCheckAll("none");
				}
			}
			else{
				SendCheckAll("none");
			}
		}
		else if(SystemMgr._systemMgr._playDir == 1 && _playerNum == 2){
			//right
			if(_currentSwipe.y > 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				// Player 2 uses the opposite turn: up maps to right, down to left, left to up and
				// right to down.
				SendCheckAll("right");
			}
			//left
			if(_currentSwipe.y < 0 && _currentSwipe.x > -0.5f && _currentSwipe.x < 0.5f)
			{
				SendCheckAll("left");
			}
			//up
			if(_currentSwipe.x < 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				SendCheckAll("up");
			}
			//down
			if(_currentSwipe.x > 0 && _currentSwipe.y > -0.5f && _currentSwipe.y < 0.5f)
			{
				if(point.y < 5){
					SendCheckAll("down");
				}
				else{
					SendCheckAll("none");
				}
			}
			else{
				SendCheckAll("none");
			}
		}
	}

	void SendCheckAll(string _dir){
		if(_dir == "up"){
			// Up and down change y, left and right change x, and none targets this tile itself.
			SystemMgr._systemMgr.SelectCheckAll(_playerNum, point.x, point.y - 1);
		}
		
		if(_dir == "down"){
			SystemMgr._systemMgr.SelectCheckAll(_playerNum, point.x, point.y + 1);
		}
		
		if(_dir == "left"){
			SystemMgr._systemMgr.SelectCheckAll(_playerNum, point.x - 1, point.y);
		}
		
		if(_dir == "right"){
			SystemMgr._systemMgr.SelectCheckAll(_playerNum, point.x + 1, point.y);
		}
		
		if(_dir == "none"){
			SystemMgr._systemMgr.SelectCheckAll(_playerNum, point.x, point.y);
		}
	}
	
	#endregion

	#region >>> FX HIT
	
	IEnumerator ItemBlock(){
		// After 0.5 s a hit effect spawns here, and _blockImg shows for 4 s.
		yield return new WaitForSeconds(0.5f);
		
		Instantiate(_fxHit, transform.position, transform.rotation);

		_blockImg.SetActive(true);
		GameObject.Find ("Sound_Hit").GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(4f);
		_blockImg.SetActive(false);
	}
	
	#endregion
}
