// Small working replacement for HOTween, the tweening library: moves a Vector3 property of a target
// to an end value over a duration with an ease curve, frame by frame in scaled time.
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween {
	public enum EaseType { EaseOutQuad, EaseOutBounce }

	public class TweenParms {
		internal string _property;
		internal Vector3 _endValue;
		internal EaseType _easeType = EaseType.EaseOutQuad;

		public TweenParms Prop(string propertyName, Vector3 endValue) {
			_property = propertyName;
			_endValue = endValue;
			return this;
		}

		public TweenParms Ease(EaseType easeType) {
			_easeType = easeType;
			return this;
		}
	}

	public static class HOTween {
		/// <summary>
		/// Returns nothing, unlike HOTween, whose To returns the Tweener it creates.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms) {
			TweenRunner.Add(target, duration, parms);
		}
	}
}

namespace Holoville.HOTween.Core {
	/// <summary>Advances every tween each frame, on an object kept across scene loads.</summary>
	public class TweenRunner : MonoBehaviour {
		static TweenRunner _runner;
		readonly List<Tween> _tweens = new List<Tween>();

		class Tween {
			public object target;
			public System.Reflection.PropertyInfo property;
			public Vector3 from;
			public TweenParms parms;
			public float duration, elapsed;
		}

		internal static void Add(object target, float duration, TweenParms parms) {
			if (!_runner) {
				GameObject g = new GameObject("HOTween");
				Object.DontDestroyOnLoad(g);
				_runner = g.AddComponent<TweenRunner>();
			}
			// Only properties are looked up, so a field name leaves property null and the next
			// line throws, where HOTween tweens fields as well.
			System.Reflection.PropertyInfo property = target.GetType().GetProperty(parms._property);
			_runner._tweens.Add(new Tween { target = target, property = property, from = (Vector3)property.GetValue(target), parms = parms, duration = duration });
		}

		void Update() {
			foreach (Tween t in _tweens.ToArray()) {
				if (t.target is Object o && !o) {
					_tweens.Remove(t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				bool done = t.elapsed >= t.duration - Engine.FrameTime / 2f;
				float e = done ? 1f : Ease(t.parms._easeType, t.elapsed / t.duration);
				t.property.SetValue(t.target, done ? t.parms._endValue : t.from + (t.parms._endValue - t.from) * e);
				if (done) _tweens.Remove(t);
			}
		}

		static float Ease(EaseType type, float t) {
			if (type == EaseType.EaseOutQuad) return t * (2f - t);
			const float k = 7.5625f, d = 2.75f;
			if (t < 1f / d) return k * t * t;
			if (t < 2f / d) return k * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d) return k * (t -= 2.25f / d) * t + 0.9375f;
			return k * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
