/*
 * Destroys its own GameObject once _delayTime seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour
{
	public float _delayTime;
    // Use this for initialization
    void Start()
    {

        StartCoroutine(AutoDestroyStart());
    }

    IEnumerator AutoDestroyStart()
    {
        // The wait runs on scaled game time.
        yield return new WaitForSeconds(_delayTime);

        Destroy(this.gameObject);
    }
}
