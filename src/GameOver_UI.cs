/*
 * Handles the game over screen's buttons. OnEnable makes sure a HighScore entry exists in
 * PlayerPrefs, starting it at 0. Both buttons play the tap sound when Sound_Status is 1, destroy
 * the current GamePlay object and hide GamePlay_UI. Replay then instantiates a fresh GamePlay
 * prefab, menu shows the Menu panel, and each finally deactivates this screen.
 */
using UnityEngine;
using System.Collections;

public class GameOver_UI : MonoBehaviour
{
    public static int bestScore = 0;

    //-------------------------------------------------------------
    void OnEnable() {
        if (!PlayerPrefs.HasKey("HighScore")) {
            PlayerPrefs.SetInt("HighScore", 0);
        }
    }

    //-------------------------------------------------------------
    // Use this for initialization
    void Start()
    {

    }

    //-------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {

    }

    //-------------------------------------------------------------
    public void OnRePlay()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1) {
            AudioManager.Instance.PlayClip("TapSound");
        }

		Destroy (GameObject.Find("GamePlay"));
		GameObject.Find("Canvas/GamePlay_UI").SetActive(false);
		// The clone is renamed because Instantiate appends "(Clone)", and
		// GameObject.Find("GamePlay") in both handlers looks it up by this exact name.
		GameObject GamePlay = Instantiate(Resources.Load("Prefabs/GamePlay") as GameObject);
		GamePlay.name="GamePlay";
		gameObject.SetActive(false);
    }

    //--------------------------------------------------------
    public void OnMenu()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1) {
            AudioManager.Instance.PlayClip("TapSound");
        }

		Destroy (GameObject.Find("GamePlay"));
		GameObject.Find("Canvas/GamePlay_UI").SetActive(false);
		GameObject.Find ("Canvas").transform.FindChild("Menu").gameObject.SetActive(true);
		gameObject.SetActive(false);
    }

    //-----------------------------------------------------
    IEnumerator GamePlayRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject GamePlay = Instantiate(Resources.Load("Prefabs/GamePlay") as GameObject);
        GamePlay.name="GamePlay";
        gameObject.SetActive(false);
    }

    //-----------------------------------------------------
    IEnumerator MenuRoutine()
    {
        // Delayed version of the menu switch: like GamePlayRoutine, it waits 0.1 seconds before
        // showing the next screen and hiding this one.
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("Canvas").transform.FindChild("Menu").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
