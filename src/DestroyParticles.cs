/*
 * Destroys its GameObject Delay seconds after the component starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyParticles : MonoBehaviour
{
    public float Delay;

    /// <summary>
    /// Returning IEnumerator makes Unity run Start as a coroutine.
    /// </summary>
    IEnumerator Start()
    {
        
        yield return new WaitForSeconds(Delay);
		Destroy(gameObject);
    }
    void Update()
    {
        
    }
}
