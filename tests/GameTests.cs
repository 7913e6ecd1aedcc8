/*
 * Drives the whole game through the host's text commands and checks what the scripts leave in the
 * scene, in saved settings and in the ad and Google Play objects. The constructor gives each test
 * a fresh engine, and Do then sends clicks, swipes, waits, focus changes and key presses in order,
 * each acting on the scene the commands before it left. Boards are handled through the tiles'
 * cells: Arrange writes tile types into them, Board copies them into a 6 by 6 grid indexed [x, y],
 * and HasLine and HasMove judge that grid. Waits are in game seconds, so the asserted timings
 * follow the scripts' own delays.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the program does, from the lobby with no saved settings, and plays it
/// through the host's commands.
/// </summary>
public class GameTests {
	static AndroidAdMobController Ads { get { return AndroidAdMob.Client; } }

	/// <summary>
	/// Resets the engine before wiping saved settings and booting, because PlayerPrefs is static
	/// and keeps values from the previous test; the fixed seed 7 makes the dealt boards repeat from
	/// run to run.
	/// </summary>
	public GameTests() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Program.Boot();
	}

	static void Do(params string[] lines) {
		foreach (string line in lines) Program.Execute(line);
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// GameObject.Find returns only active objects, so an object that exists but is hidden counts
	/// as not shown.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }
	static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
	static string SpriteOf(string name) { return Find(name).GetComponent<UISprite>().spriteName; }
	static GameSystem Side(int n) { return Find("GameSystem_P" + n).GetComponent<GameSystem>(); }
	/// <summary>
	/// The banner created last, which is the one the current scene shows.
	/// </summary>
	static GoogleMobileAdBanner Banner { get { return Ads.banners.Values.Last(); } }

	static MatchItem[] Tiles(int n) {
		return GameObject.FindGameObjectsWithTag(n == 1 ? "MatchItem_A" : "MatchItem_B").Select(g => g.GetComponent<MatchItem>()).ToArray();
	}

	// State the scripts keep to themselves, for the faults that show only there.
	static T Hidden<T>(Type type, object owner, string name) {
		return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(owner);
	}

	/// <summary>
	/// Single throws unless exactly one tile of that side sits at the point, which also catches two
	/// tiles sharing a cell.
	/// </summary>
	static MatchItem Tile(int n, int x, int y) { return Tiles(n).Single(t => t.point.x == x && t.point.y == y); }

	/// <summary>
	/// 0.4 s lets the lobby hand over to the game scene, and 1.1 s after both ready clicks the
	/// round is in Play.
	/// </summary>
	static void StartRound() {
		Do("click Bn_Start", "wait 0.4", "click Bn_Ready_P1", "click Bn_Ready_P2", "wait 1.1");
	}

	// Lays out a board through the tiles' shared cells: a pattern with no line and no move, then the
	// given cells.
	static void Arrange(int n, params (int x, int y, int type)[] cells) {
		// Types run 1 + (x + 2y) mod 6, so (0,0) is 1, (1,0) is 2 and (0,1) is 3; neighbours along
		// a row always differ, and three cells up a column differ by 0, 2 and 4 mod 6.
		foreach (MatchItem t in Tiles(n)) t.cell.cellType = (Data.TileTypes)(1 + (t.point.x + 2 * t.point.y) % 6);
		foreach ((int x, int y, int type) in cells) Tile(n, x, y).cell.cellType = (Data.TileTypes)type;
	}

	// Row 0 becomes 3 3 3 when the tile at (0,1) is swiped up.
	static readonly (int, int, int)[] LineOfThree = { (1, 0, 3), (2, 0, 3) };

	static int[,] Board(int n) {
		int[,] b = new int[6, 6];
		// A cell whose type is 0 is stored as 0, and HasLine never counts 0 as part of a line.
		foreach (MatchItem t in Tiles(n)) b[t.point.x, t.point.y] = (int)t.cell.cellType;
		return b;
	}

	static bool HasLine(int[,] b) {
		for (int x = 0; x < 6; x++) {
			for (int y = 0; y < 6; y++) {
				int v = b[x, y];
				// Each line is found from its lowest x or y end, so checking only x + 1, x + 2 and
				// y + 1, y + 2 covers every line; x < 4 and y < 4 keep the lookahead inside the
				// grid.
				if (v != 0 && ((x < 4 && b[x + 1, y] == v && b[x + 2, y] == v) || (y < 4 && b[x, y + 1] == v && b[x, y + 2] == v))) return true;
			}
		}
		return false;
	}

	static bool HasMove(int[,] b) {
		for (int x = 0; x < 6; x++) {
			for (int y = 0; y < 6; y++) {
				// Swapping is symmetric, so trying only the right and the y + 1 neighbour covers
				// all 60 adjacent pairs; each swap is tried on a clone so b stays unchanged.
				foreach ((int dx, int dy) in new[] { (1, 0), (0, 1) }) {
					if (x + dx > 5 || y + dy > 5) continue;
					int[,] c = (int[,])b.Clone();
					(c[x, y], c[x + dx, y + dy]) = (c[x + dx, y + dy], c[x, y]);
					if (HasLine(c)) return true;
				}
			}
		}
		return false;
	}

	static void AssertSettled(int n) {
		Assert.False(Side(n).isDoing);
		Assert.Equal(36, Tiles(n).Length);
		Assert.All(Tiles(n), t => {
			Assert.False(t.cell.IsEmpty);
			// Tiles sit 100 units apart, with y going down: tile (2,3) rests at (200, -300).
			Assert.Equal(new Vector3(t.point.x * 100, t.point.y * -100), t.transform.localPosition);
		});
		Assert.False(HasLine(Board(n)));
	}

	[Fact]
	public void LobbyButtonsSetTimeAndDirection() {
		Do("click Bn_Time_3", "click Bn_Dir_1");
		Assert.Equal(240, PlayerPrefs.GetInt("PlayTime"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayDir"));
		Assert.Equal(new[] { "switch_off_bg", "switch_off_bg", "switch_off_bg", "setting_btn_blue_n" }, Enumerable.Range(0, 4).Select(i => SpriteOf("Bn_Time_" + i)));
		Assert.Equal("switch_off_bg", SpriteOf("Bn_Dir_0"));
		Assert.Equal("setting_btn_blue_n", SpriteOf("Bn_Dir_1"));
	}

	[Fact]
	public void StartLoadsThePortraitGameAfterADelay() {
		Do("click Bn_Dir_1", "click Bn_Start", "wait 0.2");
		Assert.True(Shown("LobbyMgr"));
		Do("wait 0.2");
		Assert.False(Shown("LobbyMgr"));
		Assert.Equal(270f, Find("Panel_P1").transform.localEulerAngles.z);
		Assert.Equal(90f, Find("Panel_P2").transform.localEulerAngles.z);
	}

	[Fact]
	public void BothPlayersReadyStartTheRoundAfterASecond() {
		// After the ready clicks the round stays in Ready at 0.9 s and is in Play by 1.1 s.
		Do("click Bn_Start", "wait 0.4", "click Bn_Ready_P1", "click Bn_Ready_P2", "wait 0.9");
		Assert.Equal(SystemMgr.GameStat.Ready, SystemMgr._systemMgr._gameStat);
		Assert.True(Shown("ReadySign_P1"));
		Do("wait 0.2");
		Assert.Equal(SystemMgr.GameStat.Play, SystemMgr._systemMgr._gameStat);
		Assert.Equal(0f, Find("Panel_P1").transform.localEulerAngles.z);
		foreach (int n in new[] { 1, 2 }) {
			Assert.Equal(36, Tiles(n).Select(t => t.point).Distinct().Count());
			Assert.False(HasLine(Board(n)));
			Assert.True(HasMove(Board(n)));
		}
		Assert.False(Shown("Bn_Ready_P1") || Shown("ReadySign_P1") || Shown("ResultUi"));
		Assert.False(Banner.visible);
		Do("wait 1.1");
		Assert.True(Shown("FxStar_P1(Clone)") && Shown("FxStar_P2(Clone)"));
		Do("wait 1");
		Assert.Equal(3, Hidden<System.Collections.ArrayList>(typeof(GameSystem), Side(1), "_currentParticleEffets").Count);
	}

	[Fact]
	public void ALineClearsScoresAndRefillsWithCascades() {
		StartRound();
		// Row 2 becomes 1 1 1 when (1,3) is swiped up; column 0 then falls into 4 4 4.
		Arrange(1, (0, 1, 4), (0, 2, 1), (1, 3, 1), (0, 3, 4), (0, 4, 4));
		Do("swipe 1 1 3 up", "wait 0.1");
		// Three tiles score 30; 0.1 s later the three cleared cells are still empty.
		Assert.Equal(30, Side(1)._gameScore);
		Assert.Equal("30", Text("Score_P1"));
		Assert.Equal(3, Tiles(1).Count(t => t.cell.IsEmpty));
		Assert.True(Shown("Explosion_P1(Clone)"));
		Assert.True(Find("GameSystem_P1").GetComponent<AudioSource>().isPlaying);
		Do("wait 3");
		// At least 60 means the refill's cascade cleared at least one more line after the first
		// 30.
		Assert.True(Side(1)._gameScore >= 60);
		AssertSettled(1);
		Assert.False(Shown("Explosion_P1(Clone)"));
	}

	[Fact]
	public void ASwapWithoutLineSlidesBackAndABoardWithoutMovesIsRebuilt() {
		StartRound();
		// The line kept ready here leaves the board a move, so the failed swap below only slides
		// back instead of rebuilding the board.
		Arrange(1, LineOfThree);
		MatchItem a = Tile(1, 4, 4), b = Tile(1, 5, 4);
		Do("swipe 1 4 4 right", "wait 0.5");
		Assert.Equal(new TilePoint(4, 4), a.point);
		Assert.Equal(new TilePoint(5, 4), b.point);
		Assert.Equal(0, Side(1)._gameScore);
		AssertSettled(1);

		Arrange(1);
		// With no line set up the board has no move, so this swipe makes the board get rebuilt.
		Do("swipe 1 0 0 right", "wait 0.5");
		// The old tile was destroyed in the rebuild, and a destroyed object compares equal to
		// null.
		Assert.True(a == null);
		AssertSettled(1);
		// 72 is 36 tiles on each of the two boards, so the rebuild leaves one handler per tile.
		Assert.Equal(72, Hidden<Delegate>(typeof(SystemMgr), null, "_selectCheck").GetInvocationList().Length);
		Assert.True(HasMove(Board(1)));
	}

	[Fact]
	public void AClearOfFourGivesABombThatBlocksAnEnemyTile() {
		StartRound();
		// Row 0 becomes 3 3 3 3 when (2,1) is swiped up.
		Arrange(1, (0, 0, 3), (1, 0, 3), (2, 0, 2), (3, 0, 3), (2, 1, 3));
		Do("swipe 1 2 1 up", "wait 0.1");
		Assert.Equal(50, Side(1)._gameScore);
		Assert.True(Shown("ActionText_1_P1(Clone)"));
		Assert.Equal("1", Text("BombCount_P1"));
		// 0.54 s after the bomb click exactly one enemy tile is blocked; the block has worn off 4
		// s later.
		Do("click Bn_Bomb_P1", "wait 0.54");
		Assert.Single(Tiles(2), t => t._blockImg.activeSelf);
		Assert.True(Shown("SignHit_P2") && Shown("FxBomb_P1(Clone)") && Find("Sound_Hit").GetComponent<AudioSource>().isPlaying);
		Assert.False(Shown("Bn_Bomb_P1"));
		Do("wait 4");
		Assert.DoesNotContain(Tiles(2), t => t._blockImg.activeSelf);
	}

	[Fact]
	public void TheTimerEndsTheRoundAndTheWinnerSeesWin() {
		StartRound();
		Arrange(1, LineOfThree);
		// The timer label's colour prefix changes between 49 s and 51 s, and "Time Over" shows by
		// 60 s; the 30 points from the line make player 1 the winner.
		Do("swipe 1 0 1 up", "wait 49");
		Assert.StartsWith("[5E5E5EFF]", Text("Time_P1"));
		Do("wait 2");
		Assert.StartsWith("[E52F2FFF]", Text("Time_P1"));
		Assert.True(Find("Time_P1").GetComponent<TweenScale>().enabled);
		Do("wait 9");
		Assert.Equal("Time Over", Text("Time_P2"));
		Assert.True(Shown("TimesUp"));
		Do("wait 2.1");
		Assert.True(Shown("Win_P1") && Shown("Lose_P2") && Shown("LoseMark_P2") && Shown("NewHighScore_P1"));
		Assert.False(Shown("Lose_P1") || Shown("LoseMark_P1") || Shown("Win_P2") || Shown("NewHighScore_P2") || Shown("TimesUp"));
		Assert.Equal("1", Text("WinCount_P1"));
		Assert.Equal("0", Text("WinCount_P2"));
		Assert.Equal(Side(1)._gameScore, PlayerPrefs.GetInt("HighScore"));
		Assert.True(Banner.visible);
		// Player 1's restart brings back only that player's ready button; the other player can
		// still go to the lobby.
		Do("wait 2", "click Bn_Restart_P1");
		Assert.True(Shown("Bn_Ready_P1"));
		Assert.False(Shown("Win_P1"));
		Do("click Bn_Lobby_P2", "wait 0.1");
		Assert.True(Shown("LobbyMgr"));
	}

	[Fact]
	public void ResultsGoToTheWinnerOrBothOnATieAndEverySecondRoundShowsAnInterstitial() {
		int shown = Ads.interstitialsShown;
		StartRound();
		Arrange(2, LineOfThree);
		// Player 2 scores and wins the first round, and no interstitial shows yet.
		Do("swipe 2 0 1 up", "wait 62");
		Assert.True(Shown("Win_P2") && Shown("Lose_P1") && Shown("LoseMark_P1") && Shown("NewHighScore_P2"));
		Assert.False(Shown("NewHighScore_P1") || Shown("LoseMark_P2"));
		int high = Side(2)._gameScore;
		Assert.Equal(high, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(shown, Ads.interstitialsShown);

		// Nobody swipes in the second round, so 0 to 0 gives a draw; 0 beats no high score, and
		// the interstitial shows on this second round.
		Do("wait 2", "click Bn_Restart_P1", "click Bn_Restart_P2", "click Bn_Ready_P1", "click Bn_Ready_P2", "wait 63.5");
		Assert.True(Shown("Draw_P1") && Shown("Draw_P2"));
		Assert.False(Shown("NewHighScore_P1") || Shown("NewHighScore_P2") || Shown("LoseMark_P1"));
		Assert.Equal(high, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(shown + 1, Ads.interstitialsShown);
	}

	[Fact]
	public void AFocusChangeInPlayPausesUntilClosed() {
		// A focus loss before the round is in Play does not pause.
		Do("click Bn_Start", "wait 0.4", "focus false");
		Assert.False(Shown("Panel_Exit"));
		Do("click Bn_Ready_P1", "click Bn_Ready_P2", "wait 1.1", "focus false");
		Assert.True(Shown("Panel_Exit"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Bn_CloseExit", BackKeyMgr._backKeyMgr._connectedBackKey);
		string time = Text("Time_P1");
		// With timeScale 0 the stub's deltaTime is 0, so the time label cannot change during the
		// wait.
		Do("wait 2");
		Assert.Equal(time, Text("Time_P1"));
		Do("click Bn_CloseExit");
		Assert.False(Shown("Panel_Exit"));
		Assert.Equal(1f, Time.timeScale);
		// Going to the lobby from the pause panel sets the time scale back to 1.
		Do("focus true", "click Bn_GoLobby", "wait 0.1");
		Assert.True(Shown("LobbyMgr"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheBackKeyClicksTheConnectedButtonAndQuitsInTheLobby() {
		// In the game scene Escape clicks the pause button, opening the exit panel; pressed again
		// it clicks the close button, and the connected key falls back to Bn_Pause.
		Do("click Bn_Start", "wait 0.4", "key Escape");
		Assert.True(Shown("Panel_Exit"));
		Assert.Equal(0f, Time.timeScale);
		Do("key Escape");
		Assert.False(Shown("Panel_Exit"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Bn_Pause", BackKeyMgr._backKeyMgr._connectedBackKey);
		Do("key Escape", "click Bn_GoLobby", "wait 0.1");
		Assert.False(Engine.quitRequested);
		Do("key Escape");
		Assert.True(Engine.quitRequested);
		// quitRequested is static and Reset is not called here, so it is cleared by hand to check
		// Bn_Quit on its own.
		Engine.quitRequested = false;
		Do("click Bn_Quit");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void OptionsToggleSoundAndOpenTheDeveloperPages() {
		Do("click Bn_Option");
		// "1.0" comes from the stub's Application.version, the assembly version cut to two parts.
		Assert.Equal("Build Versions : 1.0", Text("Label_Version"));
		Assert.False(Shown("Bn_SoundOff"));
		Do("click Bn_SoundOn");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Shown("Bn_SoundOn"));
		Do("click Bn_Mail", "click Bn_MoreGame", "click Bn_Rate", "click Bn_CloseOption");
		// TakeLast(3) gives the URLs in click order; closing the panel opens none.
		Assert.Equal(new[] { "mailto:support@studio.example?subject=%5BTo%20Developer(dm3)%5D..&body=", "market://search?q=pub:Sample Publisher", "market://details?id=com.example.dualmatch" }, Engine.openedUrls.TakeLast(3));
		Assert.False(Shown("Panel_Option"));
		// The setting is kept for the next start.
		Engine.Reset();
		Program.Boot();
		Do("click Bn_Option");
		Assert.True(Shown("Bn_SoundOff"));
		Do("click Bn_SoundOff");
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void GooglePlayGetsTheHighScoreAndAchievements() {
		// The score is saved before connecting, and the connection submits it to the leaderboard.
		PlayerPrefs.SetInt("HighScore", 700);
		Do("click Bn_Ranking");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.Equal(700, GooglePlayManager.Instance.scores["leaderboard_high_score"]);
		Do("click Bn_Achievement");
		Find("GpsMgr").SendMessage("reportAchievement", 3);
		Assert.Contains("achievement_3", GooglePlayManager.Instance.achievements);
		// Once connected, the lobby submits the high score when it starts.
		Engine.Reset();
		PlayerPrefs.SetInt("HighScore", 900);
		Program.Boot();
		Assert.Equal(900, GooglePlayManager.Instance.scores["leaderboard_high_score"]);
	}

	[Fact]
	public void ABannerShowsUnlessAdsAreRemovedAndInAppRequestsAreHandled() {
		Assert.True(Banner.visible);
		Assert.Equal("UpperCenter", Banner.place);
		// Cleared first, so the assertion shows that this request set the resolution.
		Ads.inAppResolution = null;
		Ads.RequestInApp("remove_ads");
		Assert.Equal(GADInAppResolution.RESOLUTION_HANDLED, Ads.inAppResolution);
		Assert.False(PlayerPrefs.HasKey("RemoveAd"));

		int banners = Ads.banners.Count;
		Engine.Reset();
		PlayerPrefs.SetInt("RemoveAd", 1);
		Program.Boot();
		StartRound();
		// With RemoveAd saved, booting and starting a round create no new banner.
		Assert.Equal(banners, Ads.banners.Count);
	}

	[Fact]
	public void AnEmoticonShowsForItsDelay() {
		Do("click Bn_Start", "wait 0.4", "click Bn_Emoticon_P2_3");
		GameObject emoticon = Find("EmoticonImage_P2(Clone)");
		Assert.Equal("emoticon_3", emoticon.GetComponent<UISprite>().spriteName);
		Assert.Same(Find("Emoticon_P2").transform, emoticon.transform.parent);
		// By 1.6 s the emoticon clone has been removed.
		Do("wait 1.6");
		Assert.False(Shown("EmoticonImage_P2(Clone)"));
	}

	[Fact]
	public void TheLobbysAdManagerIsKeptAndButtonsSound() {
		GameObject adMob = Find("AdMobMgr");
		int banners = Ads.banners.Count;
		Do("click Bn_Start", "wait 0.4", "click Bn_Pause");
		// The lobby's ad manager survives the scene change, no second one is made, and no new
		// banner is added.
		Assert.Same(adMob, Find("AdMobMgr"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AdMobMgr>());
		Assert.Equal(banners, Ads.banners.Count);
		Assert.True(Find("Bn_Pause").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void CamerasFitTheScreenAndTheMenuFacesItsTarget() {
		// 1.77 rather than the stub's own 1280 / 720 ≈ 1.778, so the scripts set the aspect
		// themselves.
		Assert.Equal(1.77f, Find("Main Camera").GetComponent<Camera>().aspect);
		Camera bg = Find("BgCamera").GetComponent<Camera>();
		// The corners at x = -1.2 and 1.2, y = 0.6 and -0.6 in a view 1.77 wide and 1 high.
		Assert.Equal(0.5f - 0.6f / 1.77f, bg.rect.x, 4);
		Assert.Equal(0.2f, bg.rect.y, 4);
		Assert.Equal(1.2f / 1.77f, bg.rect.width, 4);
		Assert.Equal(0.6f, bg.orthographicSize, 4);
		Do("click Bn_Start", "wait 0.4", "click Bn_Menu", "wait 0.1");
		Transform item = Find("MenuItem").transform;
		Vector3 facing = item.rotation * new Vector3(0f, 0f, 1f), toTarget = Find("_Target").transform.position - item.position;
		// Forward is the z axis turned by the item's rotation; it must equal the unit direction to
		// the target to four places.
		Assert.Equal(0f, Vector3.Distance(facing, toTarget * (1f / toTarget.magnitude)), 4);
		Do("click MenuItem", "wait 0.4");
		Assert.True(Shown("SystemMgr"));
	}
}
