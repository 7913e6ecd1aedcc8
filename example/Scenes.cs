/*
 * Builds each scene's objects in code for Engine, which looks up a builder by scene name and runs
 * it when that scene loads. Builders compose the small helpers here: Obj makes a named object, Add
 * attaches a component and sets its fields through a callback, and Label, Sprite and Button build
 * on those two. Engine runs a builder with loading flagged and awakens the root objects only after
 * it returns, so Awake in the scene's scripts already sees the wiring done here. Inside a builder,
 * order still matters wherever a callback reads an object made earlier, as SystemMgr's does with
 * both sides.
 */
using UnityEngine;

/// <summary>
/// The scenes the scripts expect, built the way Unity would load them: the objects, names, tags and
/// field wiring that the scripts look up. Art is blank; sprites are names only.
/// </summary>
public static class Scenes {
	public static void Register() {
		Engine.Register("Lobby", Lobby);
		Engine.Register("Game_Land", Game);
		Engine.Register("Game_Port", Game);
		Engine.Register("Menu", MenuScene);
	}

	static GameObject Obj(string name, GameObject parent = null, bool active = true) {
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		// With active false the object and its children fail Engine's activeInHierarchy check, so
		// they get no Awake at load and run nothing until shown.
		g.SetActive(active);
		return g;
	}

	static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new() {
		T c = g.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	static UILabel Label(string name, GameObject parent, string text, bool active = true) {
		return Add<UILabel>(Obj(name, parent, active), l => l.text = text);
	}

	static GameObject Sprite(string name, GameObject parent, string sprite, bool active = true) {
		GameObject g = Obj(name, parent, active);
		Add<UISprite>(g, s => s.spriteName = sprite);
		return g;
	}

	// A button that sounds when clicked and, given a message, sends it to the target.
	static GameObject Button(string name, GameObject parent, GameObject target = null, string message = null, bool active = true) {
		// The sprite is named after the button, so show prints for example "Bn_Start [Bn_Start]".
		GameObject g = Sprite(name, parent, name, active);
		Add<AudioSource>(g);
		Add<BnSoundPlay>(g);
		// Without a message the button only gets its sound parts; callers add behaviours such as
		// BN_ObjectHide themselves.
		if (message != null) Add<BN_SendMessage>(g, b => { b._sendMessageTarget = target; b._message = message; });
		return g;
	}

	static GameObject IntButton(string name, GameObject parent, GameObject target, string message, int value) {
		// Built with no message, so BN_SendMessage_Int is its only sender and no second
		// BN_SendMessage sends the same message without the value.
		GameObject g = Button(name, parent);
		Add<BN_SendMessage_Int>(g, b => { b._sendMessageTarget = target; b._message = message; b._value = value; });
		return g;
	}

	static void AdMob() {
		GameObject g = Obj("AdMobMgr");
		Add<AdMobMgr>(g);
		// Both Lobby and Game call this, so each of their loads builds a new AdMobMgr.
		Add<DontDestroyObj>(g);
	}

	static GameObject MainCamera() {
		GameObject g = Obj("Main Camera");
		g.tag = "MainCamera";
		Add<Camera>(g);
		return g;
	}

	static void Lobby() {
		Add<Camera_Resolution>(MainCamera());
		GameObject topLeft = Obj("Bg_TopLeft"), bottomRight = Obj("Bg_BottomRight");
		// The corners span 2.4 by 1.2 units around the origin, a 2:1 area, for the viewport below.
		topLeft.transform.localPosition = new Vector3(-1.2f, 0.6f);
		bottomRight.transform.localPosition = new Vector3(1.2f, -0.6f);
		GameObject bg = Obj("BgCamera");
		Add<Camera>(bg);
		Add<UIViewport>(bg, v => { v.topLeft = topLeft.transform; v.bottomRight = bottomRight.transform; });
		AdMob();

		GameObject gps = Obj("GpsMgr");
		Add<GpsMgr>(gps, m => {
			m._lbHighestLevelName = "leaderboard_high_score";
			// GpsMgr must already hold the array; its slots get achievement_0, achievement_1 and
			// so on up to its length.
			for (int i = 0; i < m.ACHIEVEMENT_NAME.Length; i++) m.ACHIEVEMENT_NAME[i] = "achievement_" + i;
		});
		Button("Bn_Ranking", gps, gps, "ShowRankingLeaderboard");
		Button("Bn_Achievement", gps, gps, "showAchievementsUI");

		GameObject lobby = Obj("LobbyMgr");
		Add<LobbyMgr>(lobby, m => {
			// Bn_Time_0 to Bn_Time_3 send SetTime and Bn_Dir_0 and Bn_Dir_1 send SetDir to
			// LobbyMgr with their index, and their sprites fill the arrays in that order.
			m._bnTime = Enumerable.Range(0, 4).Select(i => IntButton("Bn_Time_" + i, lobby, lobby, "SetTime", i).GetComponent<UISprite>()).ToArray();
			m._bnDir = Enumerable.Range(0, 2).Select(i => IntButton("Bn_Dir_" + i, lobby, lobby, "SetDir", i).GetComponent<UISprite>()).ToArray();
			foreach (UISprite s in m._bnTime.Concat(m._bnDir)) s.spriteName = "switch_off_bg";
			// Every switch starts off except index 0 of each row.
			m._bnTime[0].spriteName = m._bnDir[0].spriteName = "setting_btn_blue_n";
		});
		Add<ApplicationQuit>(lobby);
		Button("Bn_Start", lobby, lobby, "StartGame");
		Button("Bn_Quit", lobby, lobby, "GameQuit");

		GameObject option = Obj("OptionMgr");
		// Inactive, so the sound buttons, version label and the other option buttons under it stay
		// unawakened until Bn_Option shows the panel.
		GameObject panel = Obj("Panel_Option", option, false);
		Add<TweenScale>(panel);
		Add<OptionMgr>(option, m => {
			m._bnSoundOnOff = new[] { Button("Bn_SoundOn", panel, option, "ChangeSound"), Button("Bn_SoundOff", panel, option, "ChangeSound") };
			m._labelBuildVersions = Label("Label_Version", panel, "");
		});
		Button("Bn_Mail", panel, option, "CreditsMailto");
		Button("Bn_MoreGame", panel, option, "GoMoreGame");
		Button("Bn_Rate", panel, option, "RateIt");
		Add<BN_ObjectHide>(Button("Bn_CloseOption", panel), b => b._target = panel);
		Add<BN_ObjectShow>(Button("Bn_Option", option), b => { b._target = panel; b._resetTween = true; });
	}

	// Game_Land and Game_Port: SystemMgr turns the two panels for portrait.
	static void Game() {
		MainCamera();
		AdMob();
		// Sprites tile_A to tile_F sit at indexes 0 to 5 in the "ABCDEF" order that show also
		// uses, printing cellType 3 as C.
		Add<SpritesLink>(Obj("SpritesLink_0"), s => s._sprites = "ABCDEF".Select(c => new Sprite { name = "tile_" + c }).ToArray());
		Add<AudioSource>(Obj("Sound_Hit"));
		Add<AudioSource>(Obj("Sound_GameOver"));
		Add<BackKeyMgr>(Obj("BackKeyMgr"), b => b._connectedBackKey = "Bn_Pause");

		GameObject system = Obj("SystemMgr");
		GameObject exit = Obj("Panel_Exit", null, false);
		GameObject close = Button("Bn_CloseExit", exit, system, "GameAgainPlay");
		Add<BN_ObjectHide>(close, b => b._target = exit);
		// Each of the pair names the other: Bn_CloseExit names Bn_Pause, Bn_Pause names
		// Bn_CloseExit, and BackKeyMgr starts at Bn_Pause.
		Add<BackKeyConnect>(close, b => b._backKeyName = "Bn_Pause");
		Button("Bn_GoLobby", exit, system, "GoLobby");
		GameObject pause = Button("Bn_Pause", null, system, "GamePause");
		Add<BN_ObjectShow>(pause, b => b._target = exit);
		Add<BackKeyConnect>(pause, b => b._backKeyName = "Bn_CloseExit");

		GameSystem p1 = Side(1, system), p2 = Side(2, system);
		// Both sides must exist before they can point at each other as enemies.
		p1._enemy = p2;
		p2._enemy = p1;
		Button("Bn_Menu", null, p1.gameObject, "GotoMenu");
		GameObject timesUp = Obj("TimesUp", null, false);
		Add<UILabel>(timesUp, l => l.text = "Time's Up");
		Add<TweenScale>(timesUp);
		Add<SystemMgr>(system, s => {
			s._gameSystemP1 = p1;
			s._gameSystemP2 = p2;
			// Each GameSystem object sits under its side's panel, so its parent is Panel_P1 or
			// Panel_P2.
			s._panelP1 = p1.transform.parent.gameObject;
			s._penelP2 = p2.transform.parent.gameObject;
			s._timeTextP1 = TimeLabel(s._panelP1, "Time_P1");
			s._timeTextP2 = TimeLabel(s._penelP2, "Time_P2");
			s._winInfoP1 = Label("WinCount_P1", s._panelP1, "0");
			s._winInfoP2 = Label("WinCount_P2", s._penelP2, "0");
			s._resultUi = Sprite("ResultUi", null, "result_bg");
			s._timesup = timesUp;
			s._panelExit = exit;
		});
	}

	static UILabel TimeLabel(GameObject panel, string name) {
		UILabel label = Label(name, panel, "");
		// The tween is disabled so Engine skips its Update until it is played; then it grows from
		// 1 to 1.2 over the default 0.3 s, 15 frames of 0.02 s.
		Add<TweenScale>(label.gameObject, t => { t.from = Vector3.one; t.to = Vector3.one * 1.2f; t.enabled = false; });
		return label;
	}

	// One player's half: board, templates, bomb, action texts, result objects and emoticons.
	static GameSystem Side(int n, GameObject system) {
		string p = "_P" + n;
		GameObject panel = Obj("Panel" + p);
		// Templates are inactive, so the tile, effect and explosion prototypes under them are
		// never awakened themselves.
		GameObject templates = Obj("Templates" + p, panel, false);
		GameObject owner = Obj("GameSystem" + p, panel);
		Add<AudioSource>(owner);
		GameSystem gs = Add<GameSystem>(owner);
		gs._playerA = n == 1;
		gs._playerB = n == 2;
		gs.grid = Obj("Grid" + p, panel);
		gs.effectArea = Obj("EffectArea" + p, panel).transform;
		gs.choice = Add<SpriteRenderer>(Obj("Choice" + p, panel));

		GameObject tile = Obj("MatchItem" + p, templates, false);
		// Program.Tiles finds each player's tiles by this tag.
		tile.tag = n == 1 ? "MatchItem_A" : "MatchItem_B";
		Add<SpriteRenderer>(tile);
		// Show prints * after a tile whose Block child is active.
		GameObject block = Obj("Block", tile, false);
		Add<SpriteRenderer>(block);
		GameObject fxHit = Obj("FxHit" + p, templates);
		Add<DelayDestroy>(fxHit, d => d.delayTime = 0.5f);
		// FxHit lies outside the tile's tree, so Engine.Clone leaves each copied tile's _fxHit on
		// this template rather than a copy.
		Add<MatchItem>(tile, m => { m._playerNum = n; m._blockImg = block; m._fxHit = fxHit; });
		gs.matchItemPrefab = tile;
		gs.explosionPrefab = Obj("Explosion" + p, templates);
		Add<AutoDestroy>(gs.explosionPrefab, a => a._delayTime = 0.3f);
		gs._particleEffect = Obj("FxStar" + p, templates);

		gs._scoreText = Label("Score" + p, panel, "");
		GameObject bomb = Button("Bn_Bomb" + p, panel, owner, "AttackBomb");
		gs._lanelBombCount = Label("BombCount" + p, bomb, "");
		gs._fxBomb = Sprite("FxBomb" + p, panel, "fx_bomb", false);
		Add<DelayDestroy>(gs._fxBomb, d => d.delayTime = 1f);
		// Names run ActionText_1 to ActionText_4 with the side suffix, all hidden at first.
		gs._actionText = new[] { "Good", "Great", "Excellent", "Fantastic" }.Select((text, i) => {
			UILabel label = Label("ActionText_" + (i + 1) + p, panel, text, false);
			Add<DelayDestroy>(label.gameObject, d => d.delayTime = 1f);
			return label.gameObject;
		}).ToArray();
		gs._signHit = Sprite("SignHit" + p, panel, "sign_hit", false);
		gs._resultScore = Label("ResultScore" + p, panel, "");
		// Order is positional: 0 Win, 1 Lose, 2 Draw, 3 ReadySign, 4 Bn_Ready, 5 Bn_Restart, 6
		// LoseMark, 7 Bn_Lobby, 8 NewHighScore; only Bn_Ready starts visible.
		gs._resultObj = new[] {
			Label("Win" + p, panel, "Win", false).gameObject,
			Label("Lose" + p, panel, "Lose", false).gameObject,
			Label("Draw" + p, panel, "Draw", false).gameObject,
			Label("ReadySign" + p, panel, "Ready", false).gameObject,
			Button("Bn_Ready" + p, panel, owner, "GameReady"),
			Button("Bn_Restart" + p, panel, owner, "GameResultReset", false),
			Sprite("LoseMark" + p, panel, "lose_mark", false),
			Button("Bn_Lobby" + p, panel, system, "GoLobby", false),
			Label("NewHighScore" + p, panel, "New High Score", false).gameObject,
		};
		// Only Win, Lose and Draw get a scale tween.
		for (int i = 0; i < 3; i++) Add<TweenScale>(gs._resultObj[i]);

		GameObject emoticons = Obj("Emoticon" + p, panel);
		GameObject emoticon = Sprite("EmoticonImage" + p, emoticons, "", false);
		Add<DelayDestroy>(emoticon, d => d.delayTime = 1.5f);
		Add<EmoticonSend>(emoticons, e => e._emoticon = emoticon);
		// Three buttons send SendEmoticon with 1, 2 or 3 to the Emoticon object that holds
		// EmoticonSend.
		for (int i = 1; i <= 3; i++) IntButton("Bn_Emoticon" + p + "_" + i, emoticons, emoticons, "SendEmoticon", i);
		return gs;
	}

	// The menu item turns to face _Target and starts a game when clicked.
	static void MenuScene() {
		Obj("_Target").transform.localPosition = new Vector3(0f, 0f, 10f);
		GameObject lobby = Obj("LobbyMgr");
		Add<LobbyMgr>(lobby);
		Add<ApplicationQuit>(lobby);
		GameObject item = Obj("MenuItem");
		item.transform.localPosition = new Vector3(2f, 1f, 0f);
		Add<Menu>(item);
		// Clicking the item sends StartGame to this scene's LobbyMgr.
		Add<ClickMessage>(item, c => { c.target = lobby; c.message = "StartGame"; });
	}
}
