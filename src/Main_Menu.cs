/*
 * Runs the main menu: a repeating pulse on the Play button, a settings panel that slides in and
 * out, and sound, music and vibration toggles saved as 0/1 ints in PlayerPrefs. On enable, any
 * missing setting key is written as 1, then the stored settings are applied to the sprites and to
 * the main camera's AudioSource. Play waits briefly, spawns GamePlay from its prefab and hides the
 * menu; OnDisable then snaps the settings panel closed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Main_Menu : MonoBehaviour {

    private Transform PlayBtn;
    public Sprite sound_On;
    public Sprite sound_Off;
    public Sprite music_On;
    public Sprite music_Off;
    public Sprite vibrate_On;
    public Sprite vibrate_Off;

    private GameObject BtnSlider;


    /// <summary>
    /// True while the panel is at its closed y of -700; OnSetting flips it and OnDisable resets it.
    /// </summary>
    private bool settingClose = true;
    public static int RetryCnt = 0;

    void OnEnable()
    {
        PlayBtn = transform.FindChild("Play");
        StartCoroutine("AnimatePlay");

        BtnSlider = transform.FindChild("Settings/Btn_Panel/Slider").gameObject;

        // The defaults must be written before ManageSoundMusic runs, because a missing key reads
        // as 0 and would show every setting as off.
        if (!PlayerPrefs.HasKey("Sound_Status"))
        {
            PlayerPrefs.SetInt("Sound_Status", 1);            
        }

        if (!PlayerPrefs.HasKey("Music_Status"))
        {
            PlayerPrefs.SetInt("Music_Status", 1);
        }

        if (!PlayerPrefs.HasKey("Vibration_Status"))
        {
            PlayerPrefs.SetInt("Vibration_Status", 1);
        }

        ManageSoundMusic();

    }
    void OnDisable()
    {
        settingClose = true;
        // Snaps the panel to its closed position without a tween, so the menu reopens with the
        // settings hidden, matching settingClose.
        BtnSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -700);
        this.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
	    

	}

    IEnumerator AnimatePlay()
    {
        // With int arguments Random.Range excludes the maximum, so the wait is 2, 3 or 4 seconds.
        float RndmIntrvl = Random.Range(2, 5);
        yield return new WaitForSeconds(RndmIntrvl);
        Sequence mySeq = DOTween.Sequence();
        mySeq.Append(PlayBtn.DOScale(new Vector3(1.2f, 1.2f, 1), 0.5f))
            .Append(PlayBtn.DOScale(new Vector3(1.1f, 1.1f, 1), 0.3f))
            .Append(PlayBtn.DOScale(new Vector3(1.2f, 1.2f, 1), 0.2f))
            .Append(PlayBtn.DOScale(new Vector3(1.0f, 1.0f, 1), 0.5f));

        // The sequence lasts 0.5 + 0.3 + 0.2 + 0.5 = 1.5 s, so this wait lets it finish before the
        // next cycle. One full cycle takes 3.5 to 5.5 s.
        yield return new WaitForSeconds(1.5f);

        // Restarted by string name so that StopCoroutine("AnimatePlay") in OnPlay can end the
        // loop.
        StartCoroutine("AnimatePlay");

    }

    public void OnPlay()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        StartCoroutine("LoadGamePlay");
        // This stops only the coroutine; a scale sequence that is already running plays to its
        // end.
        StopCoroutine("AnimatePlay");
    }

    IEnumerator LoadGamePlay()
    {
        yield return new WaitForSeconds(0.3f);
        // Renamed so other scripts can find it with GameObject.Find("GamePlay") instead of the
        // default clone name.
        GameObject GamePlay = Instantiate(Resources.Load("Prefabs/GamePlay") as GameObject);
        GamePlay.name = "GamePlay";
        this.gameObject.SetActive(false);
    }

    public void OnSetting()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        if (settingClose)
        {
            settingClose = false;
            // settingClose flips as soon as the tween starts, not when it finishes.
            BtnSlider.GetComponent<RectTransform>().DOAnchorPosY(-310, 0.5f, false);
            
        }
        else
        {
            settingClose = true;
            BtnSlider.GetComponent<RectTransform>().DOAnchorPosY(-700, 0.5f, false);
           
        }
    }

    void ManageSoundMusic()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {            
            BtnSlider.transform.FindChild("Sound").GetComponent<Image>().sprite = sound_On;
        }
        else if (PlayerPrefs.GetInt("Sound_Status") == 0)
        {
            BtnSlider.transform.FindChild("Sound").GetComponent<Image>().sprite = sound_Off;
        }

        if(PlayerPrefs.GetInt("Music_Status") == 1)
        {
            BtnSlider.transform.FindChild("Music").GetComponent<Image>().sprite = music_On;            
            // Unlike the pause-screen version, this also starts or stops the music on the main
            // camera's AudioSource to match the stored value.
            Camera.main.GetComponent<AudioSource>().Play();
        }
        else if(PlayerPrefs.GetInt("Music_Status") == 0)
        {
            BtnSlider.transform.FindChild("Music").GetComponent<Image>().sprite = music_Off;
            Camera.main.GetComponent<AudioSource>().Stop();
        }

        if(PlayerPrefs.GetInt("Vibration_Status") == 1)
        {
            BtnSlider.transform.FindChild("Vibrate").GetComponent<Image>().sprite = vibrate_On;
        }
        else if(PlayerPrefs.GetInt("Vibration_Status") == 0)
        {
            BtnSlider.transform.FindChild("Vibrate").GetComponent<Image>().sprite = vibrate_Off;
        }
    }


    public void OnSettingSound()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("Settings/Btn_Panel/Slider/Sound").GetComponent<Image>();
        // The state comes from the sprite name: the text from index 12 must be exactly "0" or "1",
        // or nothing changes. The tap sound is checked first, so turning sound on is silent and
        // turning it off still clicks.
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

    public void OnSettingMusic()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("Settings/Btn_Panel/Slider/Music").GetComponent<Image>();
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

     public void OnSettingVibrate()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        Image tmpImage = transform.FindChild("Settings/Btn_Panel/Slider/Vibrate").GetComponent<Image>();
        // Vibration sprite names carry the digit at index 14 instead of 12.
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

    public void OnSettingInfo()
    {
        if (PlayerPrefs.GetInt("Sound_Status") == 1)
        {
            AudioManager.Instance.PlayClip("TapSound");
        }
        // HelpScreen is reached through the Canvas transform because GameObject.Find skips
        // inactive objects, while Transform.FindChild also returns inactive children.
        GameObject.Find("Canvas").transform.FindChild("HelpScreen").gameObject.SetActive(true);
    }
    
}
