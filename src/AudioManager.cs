/*
 * Plays one-shot sound effects, chosen by a string key, through the AudioSource on the same
 * object. Awake stores this component in the static Instance so other scripts can call
 * AudioManager.Instance.PlayClip; if several exist, the last Awake to run wins.
 */
using UnityEngine;
using DG.Tweening;

public class AudioManager : MonoBehaviour {

    //PUBLIC
    public AudioClip TapSound;
	public AudioClip SplashSound;
	public AudioClip ChangeTarget;
	public AudioClip Blast;
	public AudioClip CollectLife;
	public AudioClip ReduceLife;
	public AudioClip GameOver;
	public AudioClip SpecialSplash;
	public AudioClip Power1;
	public AudioClip Power2;
	
	/// <summary>
	/// Set only in Awake, so it stays null for any caller that runs before this object wakes.
	/// </summary>
	public static AudioManager Instance;

    //PRIVATE
    AudioSource audio;

    //-------------------------------------------------------------------
    void Awake() {
        Instance = this;
    }

    //-------------------------------------------------------------------
    void OnEnable() {
    }

    //-------------------------------------------------------------------
    // Use this for initialization
    void Start () {
	}

    //---------------------------------------------------------------------
    public void PlayClip(string clipName) {    

		// Keys must match exactly, including case, and "Splash" maps to SplashSound. An unknown
		// key or null falls through every branch and plays nothing.
		if(clipName=="TapSound")
		{
			// PlayOneShot lets several clips overlap on the one AudioSource instead of cutting
			// each other off.
			GetComponent<AudioSource>().PlayOneShot(TapSound);
		}else if(clipName=="Splash") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(SplashSound);
		}else if(clipName=="ChangeTarget") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(ChangeTarget);
		}else if(clipName=="ReduceLife") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(ReduceLife);
		}else if(clipName=="CollectLife") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(CollectLife);
		}else if(clipName=="Blast") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(Blast);
		}else if(clipName=="GameOver") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(GameOver);
		}else if(clipName=="SpecialSplash") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(SpecialSplash);
		}else if(clipName=="Power1") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(Power1);
		}else if(clipName=="Power2") 
		{ 
			GetComponent<AudioSource>().PlayOneShot(Power2);
		}

	}

    //---------------------------------------------------------------------
    // Update is called once per frame
    void Update () {
      
    }
}
