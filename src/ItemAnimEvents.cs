/*
 * Plays the attached Animation component's default clip when the object starts.
 */
using UnityEngine;

public class ItemAnimEvents : MonoBehaviour
{
	void Start(){
		transform.GetComponent<Animation>().Play ();
	}
}
