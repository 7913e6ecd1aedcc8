/*
 * Runs one player's 6 by 6 match-three board. A Cell grid holds the tile types, and one MatchItem
 * per cell shows its type and carries its grid point. A second tap reaches OnClickAction, which
 * swaps two neighbours; after the 0.1 s swap tween, FindMatch either clears the runs through
 * CheckMatch3 or the swap is undone. Each clear leads to FillEmpty and DoEmptyDown, which drop and
 * refill tiles, and CheckMatch3TileOnly repeats this until no run is left. ReadyGameTurn then
 * reopens input and rebuilds the board if FindHint finds no swap that could match. Large clears
 * also add score and bombs, which AttackBomb spends on the _enemy board through HitItem.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one grid square's tile type. MatchItems share these objects with the cells array, so
/// writing cellType through a tile changes the grid too.
/// </summary>
public class Cell {
	public Data.TileTypes cellType;
	public bool IsEmpty { get { return this.cellType == Data.TileTypes.Empty; } }
	
	public void SetRandomTile(int total){
		// Random.Range with ints excludes its upper bound, so total 6 gives 0 to 5 and, after the
		// +1, Red through Gold, never Empty.
		this.cellType = (Data.TileTypes)(Random.Range (0, total) + 1);
	}
}

public class GameSystem : MonoBehaviour {
	
	#region >>> Available in Editor
	
	/// <summary>
	/// Indexed [x, y] with y growing downward on screen; DoSwapTile keeps cells[p.x, p.y] equal to
	/// the Cell of the tile whose point is p.
	/// </summary>
	private Cell[,] cells = new Cell[Data.tileWidth, Data.tileHeight];
	
	public Sprite[] sprites;
	public const int cellScale = 100;
	public const int cellWidth = 100;
	public const int cellHeight = 100;
	
	public GameObject grid;
	public GameObject puzzle;
	public GameObject panel;
	
	public GameObject matchItemPrefab;
	public GameObject explosionPrefab;
	
	public Transform effectArea;
	public GameObject _particleEffect;
	
	public SpriteRenderer choice;
	
	private ArrayList _currentParticleEffets = new ArrayList();
	
	private List<MatchItem> tiles;
	public MatchItem curTile;
	
	public EaseType easeType = EaseType.EaseOutBounce;
	/// <summary>
	/// Set from a player swap until ReadyGameTurn; OnClickAction ignores taps while it is true.
	/// </summary>
	public bool isDoing;

	private bool _onStarFx;
	
	#endregion
	
	#region >>> Setup System
	
	private SpritesLink _spritesLink;
	
	//=========================================
	// Available in Editor
	//=========================================
	public void InitTileGrid(){
		
		for(int x = 0; x < Data.tileWidth; x++){
			for(int y = 0; y < Data.tileHeight; y++){
				//Create a dummy data with randomized tile type
				cells[x, y] = new Cell();
				cells[x, y].SetRandomTile(6); //6ea
			}
		}
	}
	
	//=========================================
	// Available in Editor
	//=========================================
	public void DisplayTileGrid(){
		// Builds one MatchItem per cell, 36 in all; FindTile and the refill steps search this
		// list, and each tile keeps its Cell object for the whole round.
		tiles = new List<MatchItem>();
		
		for(int x = 0; x < Data.tileWidth; x++){
			for(int y = 0; y < Data.tileHeight; y++){
				//Get the tile type for the grid
				int type = (int)cells[x, y].cellType;
				// Tile types start at 1 because 0 is Empty, so the sprite index is type - 1.
				Sprite sprite = sprites[type - 1]; //the sprite of the selected tile type
				
				//Create a graphic tile and put it in the grid's area
				GameObject newTile = (GameObject)Instantiate(matchItemPrefab);
				newTile.transform.parent = grid.transform;
				newTile.SetActive(true);
				
				//Set the tile's sprite, scale, and position
				SpriteRenderer renderer = newTile.GetComponent<SpriteRenderer>();
				renderer.sprite = sprite;
				newTile.transform.localScale = Vector3.one * cellScale;
				// Rows are laid out downward: point (2, 3) lands at (200, -300) in grid space.
				newTile.transform.localPosition = new Vector3(x * cellWidth, y * -cellWidth, 0);
				newTile.transform.localEulerAngles = Vector3.zero;
				
				//Set the tile's point
				MatchItem match = newTile.GetComponent<MatchItem>();
				match.target = gameObject;
				// Cell is a class, so the tile and the grid share this one object.
				match.cell = cells[x, y];
				match.point = new TilePoint(x, y);
				tiles.Add(match);
			}
		}
	}
	
	/// <summary>
	/// Fills the grid with new Cells whose type defaults to Empty; InitTileGrid then replaces them
	/// with random ones.
	/// </summary>
	public void CreateTileGrid(){
		
		for(int x = 0; x < Data.tileWidth; x++){
			for(int y = 0; y < Data.tileHeight; y++){
				cells[x, y] = new Cell();
			}
		}
	}

	#endregion
	
	
	//-------------------------------------
	// Find Cell matched with more than 3
	Dictionary<TilePoint, Data.TileTypes> FindMatch(Cell[,] cells){
		// Keyed by TilePoint, whose struct equality compares x and y, so a cell in both a column
		// run and a row run is stored once.
		Dictionary<TilePoint, Data.TileTypes> stack = new Dictionary<TilePoint, Data.TileTypes>();

		for(int x = 0; x < Data.tileWidth; x++){
			for(int y = 0; y < Data.tileHeight; y++){
				
				//cell current 0,0 | x,y
				Cell cell = cells[x, y];
				if(cell.IsEmpty) continue;
				
				//at least 3 in a row
				int count = 0;
				// Column pass: looks at most two cells below, so count reaches 2 exactly when
				// three equal types are stacked; longer runs are covered because the next start
				// row matches too.
				int end = Mathf.Min(Data.tileWidth - 1, y + 2); //FIND DOWN
				int i = y + 1;

				for(; i <= end; i++){
					if(cells[x, i].IsEmpty) break;
					if(cell.cellType != cells[x, i].cellType) break;
					count++;
				}
				
				if(count >= 2){
					//Add to the stack containing tiles to remove later
					i = Mathf.Min(Data.tileWidth - 1, i - 1);
					for(int j = y; j <= i; j++){
						if(!stack.ContainsKey(new TilePoint(x,j))){
							stack.Add(new TilePoint(x,j), cells[x,j].cellType);
						}
					}
				}
			}
		}
		
		for(int y = 0; y < Data.tileHeight; y++){
			for(int x = 0; x < Data.tileWidth; x++){
				
				//cell current 0,0 | x,y
				Cell cell = cells[x, y];
				if(cell.IsEmpty) continue;
				
				//at least 3 in a row
				int count = 0;
				// Row pass: looks up to three cells right. Example: Green at x 0 to 3 gives end 3
				// and count 3, so all four cells are added from one start.
				int end = Mathf.Min(Data.tileHeight - 1, x + 3); //FIND RIGHT
				int i = x + 1;

				for(; i <= end; i++){
					if(cells[i, y].IsEmpty) break;
					if(cell.cellType != cells[i, y].cellType) break;
					count++;
				}
				
				if(count >= 2){
					//Add to the stack containing tiles to remove later
					i = Mathf.Min(Data.tileHeight - 1, i - 1);
					for(int j = x; j <= i; j++){
						if(!stack.ContainsKey(new TilePoint(j,y))){
							stack.Add(new TilePoint(j,y), cells[j,y].cellType);
						}
					}
				}
			}
		}
		
		return stack;
	}
	
	//-------------------------------------
	// Find tiles that can be swapped into a match
	Dictionary<TilePoint, Data.TileTypes> FindHint(){
		//Preparation
		Dictionary<TilePoint, Data.TileTypes> stack = new Dictionary<TilePoint, Data.TileTypes>();
		// Scratch grid that shadows the field, so trial swaps never touch the live board.
		Cell[,] cells = new Cell[Data.tileWidth, Data.tileHeight];
		
		//RIGHT
		for(int x = 0; x < Data.tileWidth - 1; x++){
			for(int y = 0; y < Data.tileHeight; y++){
				
				// Array.Copy on two 2D arrays of the same shape copies all 36 references in order,
				// restoring the scratch grid before each trial; only slots are swapped, never a
				// Cell's type.
				System.Array.Copy(this.cells, cells, Data.tileWidth * Data.tileHeight);
				
				//Swap each other
				Cell temp = cells[x, y];
				cells[x, y] = cells[x + 1, y];
				cells[x + 1, y] = temp;
				
				Dictionary<TilePoint, Data.TileTypes> matches = FindMatch(cells);
					
				// Both cells of a swap that would match are recorded, each with the type it would
				// hold after the swap.
				if(matches.Count > 0){
						
					TilePoint point = new TilePoint(x, y); //first swaped cell
					if(!stack.ContainsKey(point)){
						stack.Add(point, cells[x, y].cellType);
					}
					
					point = new TilePoint(x + 1, y); //second swaped cell
					if(!stack.ContainsKey(point)){
						stack.Add(point, cells[x + 1, y].cellType);
					}
				}
			}
		}
		
		//DOWN
		for(int x = 0; x < Data.tileWidth; x++){
			for(int y = 0; y < Data.tileHeight - 1; y++){
				
				System.Array.Copy(this.cells, cells, Data.tileWidth * Data.tileHeight);
				
				//Swap each other
				Cell temp = cells[x, y];
				cells[x, y] = cells[x, y + 1];
				cells[x, y + 1] = temp;
				
				Dictionary<TilePoint, Data.TileTypes> matches = FindMatch(cells);
					
				if(matches.Count > 0){
						
					TilePoint point = new TilePoint(x, y); //first swaped cell
					if(!stack.ContainsKey(point)){
						stack.Add(point, cells[x, y].cellType);
					}
					
					point = new TilePoint(x, y + 1); //second swaped cell
					if(!stack.ContainsKey(point)){
						stack.Add(point, cells[x, y + 1].cellType);
					}
				}
			}
		}
		
		return stack;
	}
	
	//-------------------------------------
	// Fill Empty space
	void DoEmptyDown(){
		
		// BOTTOM4 UP
		for(int x = 0; x < Data.tileWidth; x++){
			// First pass, with row 0 at the top: each empty cell is bubbled up to row 0 by
			// swapping it with the tile above. Example: an empty at (x, 3) swaps through rows 2, 1
			// and 0, and the three tiles above it move down one row.
			for(int y = 0; y < Data.tileHeight; y++){
				Cell cell = cells[x, y];
				if(!cell.IsEmpty) continue;
				
				for(int i = y; i > 0; i--){
					DoSwapTile(FindTile(new TilePoint(x, i)), FindTile(new TilePoint(x, i - 1)));
				}
			}
		}
		
		// TOP4 DOWN
		for(int w = 0; w < Data.tileWidth; w++){
			
			int h = Data.tileHeight - 1;
			// Scanning from the bottom, the first empty found is the lowest of the empties now
			// gathered at the top; h ends at -1 if the column has none.
			for(; h >= 0; h--){
				Cell cell = cells[w, h];
				if(cell.IsEmpty) break;
			}
			
			if(h < 0) continue;
			
			int hh = h;
			for(h = 0; h <= hh; h++){
				MatchItem tile = FindTile(new TilePoint(w, h));
				// New tiles are parked above the grid in row order: with hh 1, row 0 starts at y
				// 200 and row 1 at y 100, so they fall in together.
				tile.transform.localPosition = new Vector3(w * cellWidth, (h - (hh + 1)) * -cellWidth, 0f);
				// Data.tileWidth is 6, the same number of types InitTileGrid draws from.
				tile.cell.SetRandomTile(Data.tileWidth);
								
				Sprite sprite = sprites[(int)tile.cell.cellType - 1]; //the sprite of the selected tile type
					
				//Set the tile's sprite
				SpriteRenderer renderer = tile.GetComponent<SpriteRenderer>();
				renderer.sprite = sprite;
				// CheckMatch3 hid the renderer when this tile was cleared.
				renderer.enabled = true;
			}
		}
		
		//Apply movement motion
		foreach(MatchItem tile in this.tiles){
			Vector3 to = new Vector3(tile.point.x * cellWidth, tile.point.y * -cellWidth);
			float ratio = Vector3.Distance(tile.transform.localPosition, to) * 0.01f;
			ratio = 1f;
			
			// Every tile, moved or not, tweens to the spot of its point for 0.5 s.
			TweenParms parms = new TweenParms();
			parms.Prop("localPosition", to);
			parms.Ease(easeType);
			HOTween.To(tile.transform, 0.5f * ratio, parms);
		}
		
		// The wait equals the tween length, so the cascade check runs after the tiles have landed.
		StartCoroutine(CheckMatch3TileOnly(0.5f));
	}
	
	//=========================================
	// Find Tile with Point
	//=========================================
	MatchItem FindTile(TilePoint point){
		// Linear search over the tile list; returns null when no tile has the point.
		foreach(MatchItem item in this.tiles){
			if(item.point.Equals(point)){
				return item;
			}
		}
		
		return null;
	}
	
	//=========================================
	// Find Tile with position
	//=========================================
	MatchItem FindTileWithPosition(Vector2 pos){
		// Returns the tile nearest to a position in grid space, or null when the tile list is
		// empty.
		Vector3 localPos = new Vector3(pos.x, pos.y, 0f) - grid.transform.localPosition;
		
		MatchItem goal = null;
		
		foreach(MatchItem item in this.tiles){
			if(goal == null){
				goal = item;
				continue;
			}
			
			float olddist = Vector3.Distance(goal.transform.localPosition, localPos);
			float newdist = Vector3.Distance(item.transform.localPosition, localPos);
			
			if(olddist > newdist){
				goal = item;
			}
		}
		
		return goal;
	}
	
	//-------------------------------------
	// Swap Tile with Motion
	void DoSwapMotion(Transform a, Transform b){
		
		// Both start positions are read before either tween starts, so the two tiles trade places
		// in 0.1 s.
		Vector3 from = a.localPosition;
		Vector3 to = b.localPosition;
		
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", to);
		parms.Ease(EaseType.EaseOutQuad);
		HOTween.To(a, 0.1f, parms);
		
		parms = new TweenParms();
		parms.Prop("localPosition", from);
		parms.Ease(EaseType.EaseOutQuad);
		HOTween.To(b, 0.1f, parms);
	}
	
	//-------------------------------------
	// Move Tiles to empty cells
	void DoSwapTile(MatchItem first, MatchItem second){
		
		// Changes the model only: the two Cell references trade slots and the tiles trade points,
		// so each tile's Cell stays at its point. The motion is done by DoSwapMotion.
		TilePoint p1 = first.point;
		TilePoint p2 = second.point;
		
		Cell temp = cells[p1.x, p1.y];
		cells[p1.x, p1.y] = cells[p2.x, p2.y];
		cells[p2.x, p2.y] = temp;
		
		first.point = p2;
		second.point = p1;
	}
	
	IEnumerator FillEmpty(float delayTime){
		yield return new WaitForSeconds(delayTime);
		DoEmptyDown();
	}
	
	// 3개 이상 연속이면 아이템 삭제
	void CheckMatch3(Dictionary<TilePoint, Data.TileTypes> stack){
		// Each matched point is first mapped to its tile, so the loop below works on MatchItems.
		List<MatchItem> disable = new List<MatchItem>();
		
		foreach(KeyValuePair<TilePoint, Data.TileTypes> pair in stack){
			disable.Add(FindTile(pair.Key));
		}
		
		int cnt = 0;
		foreach(MatchItem item in disable){
			
			//Sound_Match.
			_audioSource.Play();
			
			// Emptied here so DoEmptyDown finds the gap.
			item.cell.cellType = Data.TileTypes.Empty;
			
			//Ball Image Disable
			item.GetComponent<SpriteRenderer>().enabled = false;
			
			//Explosion Effect
			GameObject explode = (GameObject)Instantiate(explosionPrefab);
			explode.transform.parent = effectArea;
			explode.transform.localPosition = new Vector3(
			                                   item.point.x * cellWidth,
			                                   item.point.y * -cellWidth,
			                                   -5f);
			explode.transform.localScale = Vector3.one;
			explode.SetActive(true);
			
			//Score Calculate 
			_gameScore += 10;
			GameScoreUpdate();
			
			cnt++;
		}
		
		// cnt counts every tile cleared in this pass, across separate runs. Example: one run of 5
		// scores 50 plus a bonus of 20, adds a bomb and shows _actionText[1]; two separate runs of
		// 3 make 6 and count as shotCount 3.
		if(cnt > 3){
			int shotCount = cnt - 3;
			_gameScore += (shotCount * 10);
			GameScoreUpdate();
			
			BombCharge(shotCount);
			ActionTextShow(shotCount);
		}

		// The refill starts 0.1 s later, and its own check can call back here, which gives
		// cascades.
		StartCoroutine(FillEmpty(0.1f));
	}
	
	// Debug Log
	void DebugFindHint(){
		
		Dictionary<TilePoint, Data.TileTypes> stack = FindHint(); //Hint...
		
		string str = string.Empty;
		foreach(KeyValuePair<TilePoint, Data.TileTypes> pair in stack){
			str += pair.Key + ", ";
		}

		Debug.Log("FindHint: " + str);
		
		// No swap can make a match, so the board is rebuilt.
		if(str == string.Empty){
			MatchItemReset();
		}
		
	}

	void MatchItemReset(){

		// Destroys this player's tagged tiles and starts a new board; if neither flag is set,
		// nothing happens.
		if(_playerA){
			GameObject[] findTag = GameObject.FindGameObjectsWithTag("MatchItem_A");
			foreach(GameObject tags in findTag){
				Destroy(tags);
			}
			GamePlayStart();

			Debug.Log("Player_A Reset");
		}
		
		else if(_playerB){

			GameObject[] findTag = GameObject.FindGameObjectsWithTag("MatchItem_B");
			foreach(GameObject tags in findTag){
				Destroy(tags);
			}
			GamePlayStart();
			
			Debug.Log("Player_B Reset");
		}
	}


	//=========================================
	// Ready Turn
	//=========================================
	void ReadyGameTurn(){
		// Reopens input, then checks for a board with no possible move.
		isDoing = false;
		DebugFindHint();
	}
	
	//-------------------------------------
	// Check matches after refill
	IEnumerator CheckMatch3TileOnly(float delayTime){
		yield return new WaitForSeconds(delayTime);
		
		Dictionary<TilePoint, Data.TileTypes> stack = FindMatch(cells); // match check
		
		if(stack.Count > 0)
		{
			CheckMatch3(stack);
		}
		else{
			ReadyGameTurn();
		}
	}
	
	//-------------------------------------
	// 스왑
	IEnumerator CheckMatch3Tile(float delayTime, MatchItem a, MatchItem b){
		// The wait lets the 0.1 s swap tween finish first.
		yield return new WaitForSeconds(delayTime);
		
		Dictionary<TilePoint, Data.TileTypes> stack = FindMatch(cells); // match check
		
		if(stack.Count > 0)
		{
			CheckMatch3(stack);
		}
		else{
			// No run formed, so the model and the tiles are swapped back.
			DoSwapTile(a, b);
			DoSwapMotion(a.transform, b.transform);
			
			ReadyGameTurn();
		}
	}
	
	
	//-------------------------------------
	// Tap Action
	public void OnClickAction(MatchItem tile){
		if(isDoing) return;
		if(tile == null) return;
		
		// First tap: selects the tile and moves the choice marker onto it.
		if(curTile == null){
			curTile = tile;
			
			choice.transform.localPosition = curTile.transform.localPosition;
			choice.enabled = true;
		}
		else{
			
			//1칸 이상 건드렸으면 다시 선택하도록 리셋
			if(Mathf.Abs(curTile.point.x - tile.point.x) + 
			   Mathf.Abs(curTile.point.y - tile.point.y) != 1)
			{
				// The Manhattan distance must be 1. Example: with (2, 3) selected, tapping (3, 3)
				// swaps; tapping (3, 4), or the same tile again, clears the selection.
				curTile = null;
				choice.enabled = false;
				
				return;
			}
			
			// Locks input until the match path or the swap-back path reaches ReadyGameTurn.
			isDoing = true;
			
			DoSwapTile(curTile, tile);
			DoSwapMotion(curTile.transform, tile.transform);

			// The coroutine keeps its own references, so curTile can be cleared right after.
			StartCoroutine(CheckMatch3Tile(0.1f, curTile, tile));
			
			curTile = null;
			choice.enabled = false;
		}
	}
	
	//----
	void GotoMenu(){
		Application.LoadLevel("Menu");
	}
	
	
	//----- Bomb-----
	
	private int _bombCount;
	public UILabel _lanelBombCount;
	
	//bomb attack!!
	void AttackBomb(){
		// Spends one bomb to block one random tile on _enemy's board.
		if(_bombCount > 0){
			_bombCount--;
			
			_enemy.HitItem(1);
			
			BombTextUpdate();
			FxAttack();
		}
	}
	
	public GameObject _fxBomb;
	void FxAttack(){
		GameObject _obj = (GameObject)Instantiate(_fxBomb);
		// The copy sits under the same parent as the template, at the template's position.
		_obj.transform.parent = _fxBomb.transform.parent.transform;
		_obj.transform.localPosition = _fxBomb.transform.localPosition;
		_obj.transform.localScale = Vector3.one;
		_obj.SetActive(true);
	}
	
	public UILabel _scoreText;
	public int _gameScore;
	
	//-----
	
	void BombCharge(int _count){
		// Adds exactly one bomb per call.
		_bombCount++;
		BombTextUpdate();
	}
	
	
	//-----
	GameObject _bombIcon;
	/// <summary>
	/// _bombIcon is the label's parent, taken in Start, so this needs Start to have run.
	/// </summary>
	void BombTextUpdate(){
		if(_bombCount > 0){
			_bombIcon.SetActive (true);
			_lanelBombCount.text = _bombCount.ToString();
		}

		else{
			_bombIcon.SetActive (false);
		}
	}
	
	public GameObject[] _actionText;
	void ActionTextShow(int _value){
		GameObject newText = null;
		
		// shotCount 1 to 3 picks texts 0 to 2, and 4 or more picks text 3; every copy goes under
		// the first text's parent.
		if(_value == 1) newText = (GameObject)Instantiate(_actionText[0]);
		if(_value == 2) newText = (GameObject)Instantiate(_actionText[1]);
		if(_value == 3) newText = (GameObject)Instantiate(_actionText[2]);
		if(_value >= 4) newText = (GameObject)Instantiate(_actionText[3]);
		
		newText.transform.parent = _actionText[0].transform.parent;
		newText.transform.localPosition = Vector3.zero;
		newText.transform.localScale = Vector3.one;
		newText.transform.localEulerAngles = Vector3.zero;
		
		newText.SetActive (true);
	}
	
	//-----
	
	public bool _playerA;
	public bool _playerB;
	
	public GameSystem _enemy;
	
	public GameObject _signHit;
	
	//block Item
	public void HitItem(int _count){
		string _itemTag = string.Empty;
		
		// If both flags are set, player B's tag wins.
		if(_playerA) _itemTag = "MatchItem_A";
		if(_playerB) _itemTag = "MatchItem_B";
		
		GameObject[] _hitItem = GameObject.FindGameObjectsWithTag(_itemTag);
		for(int i = 0 ; i < _count ; i++){
			// Each hit picks a random tile and may pick the same one more than once.
			_hitItem[Random.Range(0, _hitItem.Length)].SendMessage("ItemBlock");
		}
		
		StartCoroutine(FxHit());
	}
	
	IEnumerator FxHit(){
		// Flashes _signHit for 0.1 s after the same 0.5 s delay that MatchItem.ItemBlock waits
		// before showing its block.
		yield return new WaitForSeconds(0.5f);
		_signHit.SetActive (true);
		
		yield return new WaitForSeconds(0.1f);
		_signHit.SetActive (false);
	}
	
	void Start(){
		// Sprites and _audioSource must be ready before any board is built or cleared.
		SpritesSetting();
		_gameScore = 0;
		_scoreText.text = string.Empty;
		
		_audioSource = GetComponent<AudioSource>();
		
		_bombIcon = _lanelBombCount.transform.parent.gameObject;
		BombTextUpdate();
	}
	
	#region >>> Button
	
	public void GameReady(){
		SystemMgr._systemMgr.StartReady();
		// Index 3 stays shown until GamePlayStart hides it; index 4 is shown again by
		// GameResultReset.
		_resultObj[3].SetActive(true);
		_resultObj[4].SetActive(false);
	}
	
	void GamePlayReady(){
		_gameScore = 0;
		MatchItemReset();
	}
	
	void GamePlayStart(){
		GameScoreUpdate();
		
		_resultObj[3].SetActive(false);
		
		isDoing = false;
		choice.enabled = false;

		CreateTileGrid();

		//Preparation
		for(;;){
			// Whole boards are drawn until one has no ready-made match. If ReadyGameTurn then
			// finds no possible swap, MatchItemReset comes back here, so play starts only on a
			// board that has a move.
			InitTileGrid();
			
			Dictionary<TilePoint, Data.TileTypes> stack = FindMatch(cells); // match check
			if(stack.Count < 1) break;
		}
		DisplayTileGrid();
		
		ReadyGameTurn();
		StartFxStar();
		
	}

	void GameScoreUpdate(){
		_scoreText.text = _gameScore.ToString();
	}
	
	public UILabel _resultScore;
	public GameObject[] _resultObj; //0 : win ,1 : lose, 2: draw...
	public void GameResult(int _value){
		
		if(_value == 1){
			// Result 1 also shows index 6.
			_resultObj[6].SetActive(true);
		}
		
		_scoreText.text = string.Empty;
		_bombIcon.SetActive (false);
		
		// _value indexes _resultObj directly.
		_resultObj[_value].SetActive(true);
		_resultObj[_value].SendMessage("ResetToBeginning");
		_resultObj[_value].SendMessage("Play");
		
		_resultScore.text = _gameScore.ToString();
		
		StartCoroutine(ShowRestartGroup());
		
	}
	
	IEnumerator ShowRestartGroup(){
		yield return new WaitForSeconds(1f);
		// Index 7 shows after one second and index 5 after two.
		_resultObj[7].SetActive(true);
		
		yield return new WaitForSeconds(1f);
		_resultObj[5].SetActive(true);
	}
	
	void ShowNewHighScore(){
		_resultObj[8].SetActive(true);
	}
	
	void GameResultReset(){
		// Hides every result object, then shows index 4 again and sets score and bombs back to
		// zero.
		for(int i = 0 ; i < _resultObj.Length ; i++){
			_resultObj[i].SetActive(false);
		}
		
		_resultObj[4].SetActive(true);
		_resultScore.text = string.Empty;
		
		_gameScore = 0;
		//score reset
		
		_bombCount = 0;
		BombTextUpdate();
		//bomb count reset
	}
	
	#endregion
	
	void SpritesSetting(){
		// Six sprites, one per tile type, indexed by type - 1.
		sprites = new Sprite[6];
		
		_spritesLink = GameObject.Find("SpritesLink_0").GetComponent<SpritesLink>();
		for(int i = 0 ; i < 6 ; i++){
			sprites[i] = _spritesLink._sprites[i];
		}
	}

	#region >>> Fx Star
	
	void StartFxStar(){
		if(!_onStarFx){
			_onStarFx = true;
			// The first tick comes after 1 s, then one every 0.21 s; the flag keeps later calls
			// from adding more repeats.
			InvokeRepeating("DoShapeEffect", 1f, 0.21f);
		}
	}
	void DoShapeEffect(){
		// The effects from the previous tick are destroyed and the list is emptied for this tick's.
		foreach(GameObject _obj in _currentParticleEffets){
			Destroy(_obj);
		}
		_currentParticleEffets.Clear();
		
		// Three effects per tick, each on a random tile of this player.
		for(int i = 0 ; i <= 2 ; i++){
			string _itemTag = string.Empty;
			
			if(_playerA) _itemTag = "MatchItem_A";
			if(_playerB) _itemTag = "MatchItem_B";
			
			GameObject[] matchItems = GameObject.FindGameObjectsWithTag(_itemTag);
			GameObject pickedItem = matchItems[Random.Range(0, matchItems.Length)];
			
			Vector3 point = pickedItem.transform.position;
			_currentParticleEffets.Add(Instantiate(_particleEffect
					, point, _particleEffect.transform.rotation));
		}
		
	}
	
	#endregion
	
	private AudioSource _audioSource;
}
