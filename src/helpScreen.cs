/*
 * OnOK closes the help overlay: it plays the tap sound when sound is on, clears GamePlay_UI's
 * pause flag and hides this object.
 */
using UnityEngine;
using System.Collections;

public class helpScreen : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnOK()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        // GamePlay_UI is reached through the Canvas transform so that it is found even while
        // inactive.
        GameObject.Find("Canvas").transform.FindChild("GamePlay_UI").GetComponent<GamePlay_UI>().isPause = false;
        this.gameObject.SetActive(false);
    }
}
