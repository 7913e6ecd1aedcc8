/*
 * Holds a public sprite array set in the Inspector; it has no behaviour.
 */
using UnityEngine;

public class SpritesLink : MonoBehaviour {

	public Sprite[] _sprites;
	
}
