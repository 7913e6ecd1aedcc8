/*
 * Plays this object's AudioSource when PlaySound is called; the source is cached at Start.
 */
using UnityEngine;

public class BnSoundPlay : MonoBehaviour {

	AudioSource _audioSource;

	// Use this for initialization
	void Start () {
		_audioSource = this.GetComponent<AudioSource>();
	}

	public void PlaySound()
    {
		_audioSource.Play();
	}
}
