/*
 * Shows the game over screen: OnEnable finds GameOver_UI as a child of Canvas, and Start activates
 * it after a 0.1 second wait.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour
{
    GameObject GameOver_UI;

    //------------------------------------------------------------------
    void OnEnable() {
        GameOver_UI = GameObject.Find("Canvas").transform.FindChild("GameOver_UI").gameObject;
    }

    //------------------------------------------------------------------
    IEnumerator Start() {
        yield return new WaitForSeconds(0.1f);
        GameOver_UI.SetActive(true);
    }
}
