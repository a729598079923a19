/*
 * At Start, multiplies the object's x position once by the screen's width/height ratio divided by
 * 0.5633; y and z stay unchanged.
 */
using UnityEngine;

public class ResolutionPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {

        float resolution = (float)Screen.width/(float)Screen.height ;
        float up_down_Scale = resolution / 0.5633f;
        transform.position = new Vector3(transform.position.x * up_down_Scale, transform.position.y, transform.position.z);


	}
	
}
