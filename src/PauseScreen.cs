using UnityEngine;
using DG.Tweening;

/// <summary>
/// Holds only empty lifecycle methods.
/// </summary>
public class PauseScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
    }
}
