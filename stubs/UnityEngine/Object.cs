// Stand-in for the Unity engine: objects, game objects, components and transforms.
// It draws nothing; Engine.cs runs the scripts the way Unity's player loop does.
using System;
using System.Collections;

namespace UnityEngine {
	public class Object {
		internal bool _destroyed;
		public virtual string name { get; set; }

		internal virtual bool Alive { get { return !_destroyed; } }

		// A destroyed object equals null, as in Unity.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.Alive; }
		public static bool operator ==(Object a, Object b) {
			if (!a || !b) return !a && !b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a live GameObject is scheduled for destruction in this stub; a component passed in
		/// is left in place, unlike Unity, which removes that component from its game object.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) {
			if (obj is GameObject g && g) Engine.Doom(g, t);
		}
		public static GameObject Instantiate(GameObject original) { return Engine.Clone(original); }
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Clone(original);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return copy;
		}
		/// <summary>
		/// The cast accepts only a GameObject in this stub, so a component throws, unlike Unity,
		/// which keeps that component's game object across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target)._keep = true; }
		public static T[] FindObjectsOfType<T>() where T : Component {
			return Engine._objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _keep;
		internal float _destroyAt = float.MaxValue;
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { _gameObject = this };
			_components.Add(transform);
			Engine._objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { _gameObject = this };
			_components.Add(c);
			if (activeInHierarchy) Engine.Awaken(this);
			return c;
		}

		public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			foreach (Transform child in transform._children) {
				if (found != null) break;
				if (child.gameObject.activeInHierarchy) found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, new object[0], true); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, new[] { value }, true); }
		public void SendMessage(string methodName, SendMessageOptions options) {
			Engine.Send(this, methodName, new object[0], options == SendMessageOptions.RequireReceiver);
		}

		public static GameObject Find(string name) {
			return Engine._objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine._objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		internal override bool Alive { get { return !_destroyed && _gameObject.Alive; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken, _started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			StartCoroutine(Repeat(methodName, time, repeatRate));
		}

		IEnumerator Repeat(string methodName, float time, float repeatRate) {
			yield return new WaitForSeconds(time);
			while (true) {
				Engine.Call(this, methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}

	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// Reparenting keeps the local values.
		public Transform parent {
			get { return _parent; }
			// Unlike Unity, where setting parent keeps the world position, the world position and
			// rotation here change with the new parent.
			set {
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
			}
		}

		Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 position { get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); } }

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		// Turns the forward (z) axis toward the target, with the world's up kept up.
		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			float deg = 180f / MathF.PI;
			rotation = Quaternion.Euler(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * deg, MathF.Atan2(d.x, d.z) * deg, 0f);
		}
	}
}
