/*
 * At Start, multiplies local x scale once by the width/height ratio divided by 0.5633; for
 * example, a 0.75 ratio gives about 1.33.
 */
using UnityEngine;

public class ResolutionScale : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        float resolution = (float)Screen.width / (float)Screen.height;
        float up_down_Scale = resolution / 0.5633f;
        transform.localScale = new Vector3(transform.localScale.x * up_down_Scale, transform.localScale.y, transform.localScale.z); 
    }

}
