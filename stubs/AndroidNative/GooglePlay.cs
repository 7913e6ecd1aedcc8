// Plain stand-in for the Android plug-in's Google Play games services: no one is signed in. connect()
// connects at once; the manager keeps the best score of each leaderboard and the unlocked achievements.
using System;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection {
	public static event Action ActionPlayerConnected = delegate { };
	public static event Action ActionPlayerDisconnected = delegate { };
	public static GPConnectionState state { get; private set; }
	public static bool IsDestroyed { get { return false; } }
	public static GooglePlayConnection Instance { get; } = new GooglePlayConnection();

	public void connect() {
		if (state == GPConnectionState.STATE_CONNECTED) return;
		state = GPConnectionState.STATE_CONNECTED;
		Debug.Log("Google Play connected");
		ActionPlayerConnected();
	}
}

public class GooglePlayManager {
	public static GooglePlayManager Instance { get; } = new GooglePlayManager();
	public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	public readonly List<string> achievements = new List<string>();

	public void SubmitScore(string leaderboardId, long score) {
		if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
	}

	public void ShowLeaderBoard(string leaderboardId) {
		scores.TryGetValue(leaderboardId, out long best);
		Debug.Log("Leaderboard " + leaderboardId + ": best " + best);
	}

	public void ShowAchievementsUI() { Debug.Log("Achievements: " + string.Join(", ", achievements)); }

	public void UnlockAchievement(string achievementId) {
		if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
	}
}
