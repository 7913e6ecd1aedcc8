using UnityEngine;

/// Sends given message to target object when user clicked me.
public class ClickMessage : MonoBehaviour {
    /// Target object will receive the given message.
    public GameObject target;
    /// Message will be sent to target.
    public string message = "OnClick";

    /// <summary>
    /// Fires only for objects with a collider, via Unity's mouse events.
    /// </summary>
    public void OnMouseDown() {
        if (target) {
            // DontRequireReceiver means a target with no matching method is silently ignored.
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
