using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part that Unity plays on a device: loads the first scene, runs frames and feeds the
/// player's touches and keys, one command a line from standard input, until the input ends or the
/// game quits.
/// </summary>
public static class Program {
	public static void Main() {
		PlayerPrefs.UseFile(Path.Combine(AppContext.BaseDirectory, "prefs.txt"));
		Boot();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Execute(line);
	}

	public static void Boot() {
		Scenes.Register();
		Engine.Load("Lobby");
		Engine.Step();
	}

	public static void Execute(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + line);
		switch (w[0]) {
			case "click": Click(w[1]); break;
			case "swipe": Swipe(int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), w[4]); break;
			case "key": Engine.Key(Enum.Parse<KeyCode>(w[1])); break;
			case "focus": Engine.Focus(bool.Parse(w[1])); break;
			case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	// A touch on a button: NGUI's OnClick, OnMouseDown for collider scripts, and the button's sound.
	static void Click(string name) {
		GameObject g = GameObject.Find(name);
		if (g == null) {
			Console.WriteLine(name + " is not on screen");
			return;
		}
		g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		g.SendMessage("PlaySound", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
	}

	// Pointer down on player n's tile at x,y, then up again moved that way on screen.
	static void Swipe(int n, int x, int y, string direction) {
		MatchItem tile = Tiles(n).LastOrDefault(t => t.point.x == x && t.point.y == y);
		if (tile == null) {
			Console.WriteLine("no tile at " + x + "," + y);
			return;
		}
		Vector2 moved = direction switch {
			"up" => new Vector2(0f, 100f),
			"down" => new Vector2(0f, -100f),
			"left" => new Vector2(-100f, 0f),
			"right" => new Vector2(100f, 0f),
			_ => new Vector2(0f, 0f),
		};
		tile.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData { position = new Vector2(0f, 0f) });
		Engine.Step();
		tile.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData { position = moved });
		Engine.Step();
	}

	static IEnumerable<MatchItem> Tiles(int n) {
		return GameObject.FindGameObjectsWithTag(n == 1 ? "MatchItem_A" : "MatchItem_B").Select(g => g.GetComponent<MatchItem>());
	}

	// What the screen shows: labels, sprites, both boards (* marks a blocked tile) and the time scale.
	static string Show() {
		StringBuilder s = new StringBuilder();
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>()) s.AppendLine(l.name + ": " + l.text);
		foreach (UISprite p in UnityEngine.Object.FindObjectsOfType<UISprite>()) s.AppendLine(p.name + " [" + p.spriteName + "]");
		for (int n = 1; n <= 2; n++) {
			MatchItem[,] board = new MatchItem[Data.tileWidth, Data.tileHeight];
			foreach (MatchItem t in Tiles(n)) board[t.point.x, t.point.y] = t;
			if (board[0, 0] == null) continue;
			s.AppendLine("Board P" + n + ":");
			for (int y = 0; y < Data.tileHeight; y++) {
				for (int x = 0; x < Data.tileWidth; x++) {
					MatchItem t = board[x, y];
					s.Append(t.cell.IsEmpty ? '.' : "ABCDEF"[(int)t.cell.cellType - 1]).Append(t._blockImg.activeSelf ? '*' : ' ');
				}
				s.AppendLine();
			}
		}
		s.AppendLine("Time scale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
		return s.ToString();
	}
}
