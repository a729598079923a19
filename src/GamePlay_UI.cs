/*
 * Runs the in-game pause overlay and its sound, music and vibration toggles. OnPause pauses the
 * fruit bar tween and stops the GamePlay object's timer coroutines. OnResume restarts one of those
 * coroutines, OnRestart rebuilds GamePlay from its prefab, and OnMenu destroys it and shows the
 * menu. The settings are kept as 0/1 ints in PlayerPrefs and shown by button sprites. isPause is
 * shared state: OnPause and app pause set it, while restart, menu, focus regain and helpScreen
 * clear it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GamePlay_UI : MonoBehaviour {

    public bool isPause;
    public static GamePlay_UI Instance;

    public Sprite sound_On;
    public Sprite sound_Off;
    public Sprite music_On;
    public Sprite music_Off;
    public Sprite vibrate_On;
    public Sprite vibrate_Off;

    /// <summary>
    /// Lazy lookup: the first read searches the scene with FindObjectOfType and caches the result,
    /// so later reads skip the search while the cached object still exists.
    /// </summary>
    public static GamePlay_UI Ins
    {
        get
        {
            if (Instance == null)
            {
                Instance = FindObjectOfType<GamePlay_UI>();
            }
            return Instance;
        }
    }

    /// <summary>
    /// Runs on every activation, so the pause buttons pick up settings changed in the main menu
    /// since the last time.
    /// </summary>
    void OnEnable()
    {

        ManageSoundMusic();
    }

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// A stored 1 shows the on sprite and a 0 shows the off sprite; any other value leaves the
    /// sprite as it was. A missing key reads as 0. Unlike the menu version, this only changes
    /// sprites and never starts or stops music.
    /// </summary>
    void ManageSoundMusic()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {            
            transform.FindChild("PauseScreen/Image/sound_Bg/Sound_Btn").GetComponent<Image>().sprite = sound_On;            
        }
        else if (PlayerPrefs.GetInt("Sound_Status") == 0)
        {
            transform.FindChild("PauseScreen/Image/sound_Bg/Sound_Btn").GetComponent<Image>().sprite = sound_Off;
        }

        if (PlayerPrefs.GetInt("Music_Status") == 1)
        {
            transform.FindChild("PauseScreen/Image/sound_Bg/Music_Btn").GetComponent<Image>().sprite = music_On; 
        }
        else if (PlayerPrefs.GetInt("Music_Status") == 0)
        {
            transform.FindChild("PauseScreen/Image/sound_Bg/Music_Btn").GetComponent<Image>().sprite = music_Off;
        }

        if (PlayerPrefs.GetInt("Vibration_Status") == 1)
        {
            transform.FindChild("PauseScreen/Image/sound_Bg/Vibrate_Btn").GetComponent<Image>().sprite = vibrate_On;            
        }
        else if (PlayerPrefs.GetInt("Vibration_Status") == 0)
        {
            transform.FindChild("PauseScreen/Image/sound_Bg/Vibrate_Btn").GetComponent<Image>().sprite = vibrate_Off;            
        }
    }



    public void OnPause()
    {
        // The guard means a second pause, or a pause before the bar has started, does nothing.
        if (!isPause && GameObject.Find("GamePlay").GetComponent<GamePlay>().isBarStarted)
        {

            if (PlayerPrefs.GetInt("Sound_Status") == 1)
            {
                AudioManager.Instance.PlayClip("TapSound");
            }
            isPause = true;
            transform.FindChild("PauseScreen").gameObject.SetActive(true);
            // DOPause halts the slider's tweens in place instead of killing them, so they can
            // later continue from where they stopped.
            transform.FindChild("Top_Panel/FruitBar").GetComponent<Slider>().DOPause();
            // StopCoroutine with a string only ends coroutines that GamePlay started with that
            // same string name.
            GameObject.Find("GamePlay").GetComponent<GamePlay>().StopCoroutine("ResumeGamePlay");
            GameObject.Find("GamePlay").GetComponent<GamePlay>().StopCoroutine("BarTimer");
        }
    }

    public void OnResume()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        transform.FindChild("PauseScreen").gameObject.SetActive(false);
        // Restarted by name so that a later OnPause can stop it again. isPause is not cleared
        // here.
        GameObject.Find("GamePlay").GetComponent<GamePlay>().StartCoroutine("ResumeGamePlay");
    }

    public void OnRestart()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        isPause = false;
        // Destroy takes effect at the end of the frame, so until then both the old and the new
        // object are named GamePlay.
        Destroy(GameObject.Find("GamePlay"));        
        GameObject GamePlay = Instantiate(Resources.Load("Prefabs/GamePlay") as GameObject);
        // Instantiate adds a (Clone) suffix to the name; renaming keeps
        // GameObject.Find("GamePlay") lookups working.
        GamePlay.name = "GamePlay";
        transform.FindChild("PauseScreen").gameObject.SetActive(false);
    }

    public void OnMenu()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        isPause = false;
        GameObject.Find("Canvas").transform.FindChild("Menu").gameObject.SetActive(true);
        transform.FindChild("PauseScreen").gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        Destroy(GameObject.Find("GamePlay"));         
    }





	public void OnPauseSound()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("PauseScreen/Image/sound_Bg/Sound_Btn").GetComponent<Image>();
        // The toggle reads its current state from the sprite name, not from PlayerPrefs: the text
        // from index 12 must be exactly "0" or "1", and any other name changes nothing. The tap
        // sound is checked before the flip, so turning sound on is silent and turning it off still
        // clicks.
        if (tmpImage.sprite.name.Substring(12) == "0")
        {
            tmpImage.sprite = sound_On;
            PlayerPrefs.SetInt("Sound_Status", 1);
        }
        else if (tmpImage.sprite.name.Substring(12) == "1")
        {
            tmpImage.sprite = sound_Off;
            PlayerPrefs.SetInt("Sound_Status", 0);
        }
    }
	public void OnPauseMusic()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("PauseScreen/Image/sound_Bg/Music_Btn").GetComponent<Image>();
        if (tmpImage.sprite.name.Substring(12) == "0")
        {
            tmpImage.sprite = music_On;
            Camera.main.GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("Music_Status", 1);
        }
        else if (tmpImage.sprite.name.Substring(12) == "1")
        {
            tmpImage.sprite = music_Off;
            Camera.main.GetComponent<AudioSource>().Stop();
            PlayerPrefs.SetInt("Music_Status", 0);
        }
    }
	public void OnPauseVibrate()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("PauseScreen/Image/sound_Bg/Vibrate_Btn").GetComponent<Image>();
        if (tmpImage.sprite.name.Substring(14) == "0")
        {
            tmpImage.sprite = vibrate_On;
            PlayerPrefs.SetInt("Vibration_Status", 1);
        }
        else if (tmpImage.sprite.name.Substring(14) == "1")
        {
            tmpImage.sprite = vibrate_Off;
            PlayerPrefs.SetInt("Vibration_Status", 0);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            isPause = true;
    }
    void OnApplicationFocus(bool hasFocus)
    {
      

        // When focus returns with lives left, isPause is cleared first so that the guard in
        // OnPause lets the pause screen open, even if OnApplicationPause already set the flag.
        if (hasFocus && GameObject.Find("GamePlay").GetComponent<GamePlay>().totalLives > 0)
        {            
            isPause = false;
            OnPause();
        }
    }
}
