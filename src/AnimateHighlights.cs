/*
 * Fades the sprite to 0.2 alpha over one second, looping back and forth forever.
 */
using UnityEngine;
using DG.Tweening;

public class AnimateHighlights : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		gameObject.GetComponent<SpriteRenderer>().DOFade(0.2f,1).SetLoops(-1,LoopType.Yoyo);
	}

}
