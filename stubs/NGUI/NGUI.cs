// Stand-in for NGUI, the user interface library: the label, sprite and scale tween that the scripts use.
// Nothing is drawn; the host prints what they hold.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

/// <summary>
/// While enabled, scales its transform from `from` to `to` over `duration`, in real time as NGUI's
/// tweens do, so it also runs while the game is paused.
/// </summary>
public class TweenScale : MonoBehaviour {
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.one;
	public float duration = 0.3f;
	float _elapsed;

	public void ResetToBeginning() {
		_elapsed = 0f;
		transform.localScale = from;
	}

	public void Play() {
		enabled = true;
	}

	void Update() {
		_elapsed = System.Math.Min(_elapsed + Engine.FrameTime, duration);
		transform.localScale = from + (to - from) * (_elapsed / duration);
	}
}
