/*
 * Activates _target on OnClick and can optionally restart its tweens from the start.
 */
using UnityEngine;

public class BN_ObjectShow : MonoBehaviour {
	public GameObject _target;
    public bool _resetTween;

	void OnClick () 
    {
		_target.SetActive(true);

        if (_resetTween)
        {
            // Each send logs an error if no component on _target has that method.
            _target.SendMessage("ResetToBeginning");
            _target.SendMessage("Play");
        }


    }
}
