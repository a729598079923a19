/*
 * Moves the object up one unit while fading its own TextMesh and its first child's TextMesh to
 * transparent, then destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ScoreAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.DOBlendableMoveBy(new Vector3(0,1,0),0.5f);
        StartCoroutine("FadeText");
	}

    IEnumerator FadeText()
    {
        float alpha = 1;
        Color ShadowColor = transform.GetComponent<TextMesh>().color;
        Color TextColor = transform.GetChild(0).GetComponent<TextMesh>().color;
        // Ten steps of 0.05 s each lower alpha by 0.1, from 1 to about 0 after 0.5 s. The colours
        // were captured once, so only alpha changes.
        for(int i = 0 ; i < 10; i++)
        {
            yield return new WaitForSeconds(0.05f);
            alpha -= 0.1f;
            transform.GetComponent<TextMesh>().color = new Color(ShadowColor.r, ShadowColor.g, ShadowColor.b, alpha);
            transform.GetChild(0).GetComponent<TextMesh>().color = new Color(TextColor.r, TextColor.g, TextColor.b, alpha);

        }
        yield return new WaitForSeconds(0.5f);

        Destroy(this.gameObject);
    }
}
