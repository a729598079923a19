/*
 * Runs a falling-fruit tapping game: five groups of fruit sprites slide down every frame, wrap
 * back to the top with freshly chosen sprites, and the player taps fruit that match the current
 * target. Update moves the groups, takes a life for each target fruit that falls past the bottom
 * untapped, and turns each tap into score, a power-up effect, a lost life or game over. A slider
 * tweened by DOTween drains over 15 to 20 seconds; near empty, Update starts ResetFruits, and at
 * zero it calls ChangeTargetNew, which picks a new target and restarts BarTimer. Tap handling only
 * raises flags such as isBombGenerated, addLife and isSwitchGenerated, and SetRandomFruits uses
 * each flag once, the next time a group is re-skinned. Pause state is the isPause field of the
 * GamePlay_UI component, which several coroutines set and clear.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GamePlay : MonoBehaviour {
	/// <summary>
	/// speed is the live fall multiplier; currentSpeed is the base speed it returns to after a
	/// SpeedUp or SpeedDown tap, so score milestones raise both together; idleTime scales each
	/// frame's tween duration.
	/// </summary>
	float speed = 0.3f, currentSpeed = 0.3f, idleTime = 0.02f;
	private bool  groupChanged;
	/// <summary>
	/// Name of the group that last received a life sprite. Empty means no life is waiting in a
	/// group, which lets Update and SetRandomFruits queue another life.
	/// </summary>
	private string lifeAddedGrp = string.Empty;
	private int score = 0;
	private GameObject FruitGroup;
	/// <summary>
	/// Also the number of life icons OnEnable switches on, so Bottom_Panel/Lives needs at least
	/// this many children.
	/// </summary>
	public int totalLives = 5;
	public bool isGameOver=false;
	private GameObject GamePlayUI;
	private Sprite targetImg;
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so row 1 children use entries 0-1,
	/// row 2 uses 2-3 and row 3 uses 4-5.
	/// </summary>
	public Sprite[] FruitArray = new Sprite[10];
	public Sprite lifeSprite = new Sprite ();
	public Sprite bombSprite = new Sprite ();
	public Sprite switchSprite = new Sprite ();
	public Sprite speedUpSprite= new Sprite ();
	public Sprite speedDownSprite= new Sprite ();
	public Sprite emptySprite = new Sprite ();
	public Sprite collectPower = new Sprite ();
	/// <summary>
	/// Start fills this in child order and Update walks all five slots, so FruitGroups must have
	/// exactly five children.
	/// </summary>
	GameObject[] subGrps = new GameObject[5];
	/// <summary>
	/// Flags raised by tap handling or timers and cleared by SetRandomFruits once it places the
	/// matching sprite.
	/// </summary>
	private bool addLife=false, isBombGenerated=false,  isSwitchGenerated=false, isSpeedUpGenerated=false, isSpeedDownGenerated=false;
	string speedDownGroup = string.Empty, speedUpGroup= string.Empty;
	/// <summary>
	/// isSpecialadded makes generateSpecial mark at most one fruit for each target change.
	/// </summary>
	private bool isSpecialadded=false, specialSplashed=false, isCollectPowerGenerated = false;
	int bombsGenerated = 0,totalSpeedDowns=0, totalSpeedUps=0;
	Animator Anim;
	GameObject AnimObj;
	/// <summary>
	/// Always 1 to 6; used to build sprite names such as "item_" + targetId and its blink variant
	/// with "_1".
	/// </summary>
	int targetId=3;
	float  timeToChangeFruit=10;
	/// <summary>
	/// targetChangedObj is the group BarTimer picked when the target last changed;
	/// targetChangedFrom stays true until that group wraps.
	/// </summary>
	bool targetChangedFrom = false;
	Transform targetChangedObj;
	/// <summary>
	/// TimerFromStart makes only the first BarTimer run wait 3 seconds and skip the special fruit;
	/// istouchAvailable freezes movement and taps during a fruit reset.
	/// </summary>
	bool TimerFromStart = false, istouchAvailable=true;
	Slider FruitBar;
	bool lifeMinus = false;
	public bool helpFlag=true;
	/// <summary>
	/// ChangeTargetCalled and resetFruits keep Update from starting ChangeTargetNew or ResetFruits
	/// again while one is already in progress.
	/// </summary>
	bool ChangeTargetCalled = false, resetFruits = false;
	public bool isBarStarted =  false;
	private int speedController =0;
	string gameId = "YOUR_UNITY_ADS_GAME_ID"; 
	public int GameRetryCnt=0;

	/// <summary>
	/// Runs before Start, and Start relies on GamePlayUI being found here. Resets the life icons,
	/// bar and score text for a new game.
	/// </summary>
	void OnEnable()
	{
		
		GamePlayUI = GameObject.Find("Canvas").transform.FindChild ("GamePlay_UI").gameObject;
		GamePlayUI.SetActive (true);
		FruitBar = GamePlayUI.transform.FindChild ("Top_Panel/FruitBar").GetComponent<Slider>();
		for (int i = 0; i < totalLives; i++) {
			GamePlayUI.transform.FindChild ("Bottom_Panel/Lives").GetChild (i).gameObject.SetActive (true);
		}
		FruitBar.value = 0f;
		GamePlayUI.transform.FindChild ("Top_Panel/Score/Score_Text").GetComponent<Text> ().text = score.ToString ();
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause=false;
		// The help screen is shown, and the game paused, only while the HelpShown key is missing,
		// and the key is written at once, so it appears on the first run only.
		if (!PlayerPrefs.HasKey ("HelpShown")) {
			GamePlayUI.GetComponent<GamePlay_UI> ().isPause = true;
			GameObject.Find ("Canvas").transform.FindChild ("HelpScreen").gameObject.SetActive (true);
			PlayerPrefs.SetInt ("HelpShown", 1);
		}
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start () {
		// Ads are initialised once here so GameOver can later check Advertisement.IsReady and show
		// a video.
		if(Advertisement.isSupported) {
			Advertisement.Initialize (gameId, false);
		}
		int i=0;
		// Random.Range(1, 7) yields an integer from 1 to 6.
		targetId = Random.Range (1, 7);
		targetImg = Resources.Load<Sprite> ("Fruit/item_" + targetId);
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target").GetComponent<Image> ().sprite = targetImg;
		setParticlePos ();
		StartCoroutine ("TargetEyeBlink");
		FruitGroup = transform.FindChild ("FruitGroups").gameObject;
		foreach (Transform t in FruitGroup.transform) {
			subGrps [i] = t.gameObject;
			SetRandomFruits (subGrps [i]);
			i++;
		}
		// The flag is set before BarTimer starts, so the first bar run takes its 3-second warm-up
		// branch.
		TimerFromStart = true;
		StartCoroutine ("BarTimer");
	}
		

	/// <summary>
	/// Re-skins one group when it is first set up, when it wraps and during a reset. Each child
	/// gets its eye animation switched off, or switched on at up to two random positions, then a
	/// sprite chosen by its row, a fresh collider, no leftover child objects and full opacity.
	/// </summary>
	void SetRandomFruits(GameObject Group)
	{
		// When the group that held the last life wraps while only one life remains, another life
		// is requested for this pass.
		if (Group.name == lifeAddedGrp && totalLives == 1) {
			addLife = true;
			lifeAddedGrp = string.Empty;
		}
			
		int i = 0;
		// Values run from 1 to 15 and children are counted from 1, so up to two children get
		// animated eyes. Both picks can be equal, and positions past the group's size match
		// nothing.
		int randomEye1 = Random.Range (1, 16);
		int randomEye2 = Random.Range (1, 16);
		foreach (Transform t in Group.transform)
		{
			i++;
			t.GetComponent<AnimateEyes>().StopCoroutine ("eyeAnimation");
			t.GetComponent<AnimateEyes>().enabled = false;
			if(i==randomEye1 || i==randomEye2)
			{
				t.GetComponent<AnimateEyes> ().enabled = true;
			}
			// The row comes from the child's name from index 4 onward. Names that don't give "1",
			// "2" or "3" keep their sprite and collider, but are still reset below.
			if (t.name.Substring (4) == "1") {
				int random1 = UnityEngine.Random.Range (0, 2);
				// Priority in row 1 is switch, then bomb (only in Group2 or Group4 and while fewer
				// than 5 bombs have been placed this round), then reset mode, then a random fruit.
				if (isSwitchGenerated) {
					isSwitchGenerated = false;
					t.GetComponent<SpriteRenderer> ().sprite = switchSprite;
				} else if(isBombGenerated && bombsGenerated<5 && (Group.name == "Group2" || Group.name == "Group4")) {
					isBombGenerated = false;
					t.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Fruit/bomb_0");
					bombsGenerated++;
				}else if(resetFruits){
					// In reset mode only children above world y 0 get a new fruit; lower ones keep
					// the target sprite that ResetFruits gave them.
					if (t.position.y > 0) {
						t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random1];
					}
				}else {	
					t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random1]; // Assigning random sprite to group
				}
				// Replacing the collider sizes it to the new sprite and makes the fruit tappable
				// again after an earlier tap destroyed its collider.
				Destroy (t.GetComponent<BoxCollider2D> ());
				t.gameObject.AddComponent<BoxCollider2D> ();
			} else if (t.name.Substring (4) == "2") {
				int random2 = UnityEngine.Random.Range (2, 4);
				if (isBombGenerated && bombsGenerated<5 && (Group.name == "Group2" || Group.name == "Group4")) {
					isBombGenerated = false;
					t.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Fruit/bomb_0");
					bombsGenerated++;
				} else if (isCollectPowerGenerated) {		
					isCollectPowerGenerated = false;
					t.GetComponent<SpriteRenderer> ().sprite = collectPower;
				}else if(resetFruits){
					if (t.position.y > 0) {
						t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random2];
					}
				} else {
					t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random2]; // Assigning random sprite to group
				}
				Destroy (t.GetComponent<BoxCollider2D> ());
				t.gameObject.AddComponent<BoxCollider2D> ();
			} else if (t.name.Substring (4) == "3") {
				int random3 = UnityEngine.Random.Range (4, 6);
				// A life is placed only while fewer than 3 lives remain, and its group name is
				// kept so the life can be requested again when that group wraps.
				if (addLife && totalLives<3) {
					addLife = false;
					t.GetComponent<SpriteRenderer> ().sprite = lifeSprite;
					lifeAddedGrp = Group.name;
				} else if (isBombGenerated && bombsGenerated<5 && (Group.name == "Group2" || Group.name == "Group4")) {
					isBombGenerated = false;
					t.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Fruit/bomb_0");
					bombsGenerated++;
				}
				else if(resetFruits){
					if (t.position.y > 0) {
						t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random3];
					}
				}	else {
					t.GetComponent<SpriteRenderer> ().sprite = FruitArray [random3]; 
				}
				Destroy (t.GetComponent<BoxCollider2D> ());
				t.gameObject.AddComponent<BoxCollider2D> ();
			}
			// Child objects are special highlights, particles and score popups; removing them
			// keeps a reused fruit from still counting as special.
			if (t.childCount > 0) {
				foreach (Transform t1 in t) {
					Destroy (t1.gameObject);
				}
			}
			// Restores full opacity to power-ups that were dimmed to 0.5 alpha when tapped.
			t.GetComponent <SpriteRenderer>().color = new Color(1f,1f,1f,1f);
		}

	}

	/// <summary>
	/// Turning the particle object off and on again restarts its effect from the beginning.
	/// </summary>
	void RemoveCollectedImage()
	{
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target/CollectParticle").gameObject.SetActive (false);
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target/CollectParticle").gameObject.SetActive (true);
	}




	void Update () {
			// Once the bar reaches 0.05 or less, ResetFruits runs once and movement and taps
			// freeze. resetFruits stays true until ChangeTargetNew clears it.
			if (!resetFruits && FruitBar.value <= 0.05f) {
				resetFruits = true;
				StartCoroutine ("ResetFruits");
				istouchAvailable = false;
			}
			// BarTimer runs up to its first wait inside ChangeTargetNew and sets the bar back to
			// 1, which is what keeps this branch from firing on the next frame.
			if(FruitBar.value == 0 && !ChangeTargetCalled)
			{
				ChangeTargetCalled = true;
				istouchAvailable = true;
				ChangeTargetNew ();
			}
				
			// Groups move and taps count only while touch is allowed, the UI isn't paused and the
			// game isn't over.
			if (istouchAvailable && !GamePlayUI.GetComponent<GamePlay_UI> ().isPause && !isGameOver) {
				for (int i = 0; i < subGrps.Length; i++) {
					// Each frame adds a small relative tween down by 0.05 × speed; at the start
					// speed of 0.3 that is 0.015 units per frame.
					subGrps [i].transform.DOBlendableMoveBy (new Vector3 (0, -0.05f * speed, 0), idleTime * Time.deltaTime);
					// In groups below y -1, each target fruit below y -3.9 that still has a
					// collider was never tapped. It costs one life, and its collider is removed so
					// it is counted only once.
					if (subGrps [i].transform.position.y < -1f) {
						foreach (Transform t in subGrps[i].transform) {
							lifeMinus = false;
							if (!lifeMinus && t.GetComponent<SpriteRenderer> ().sprite.name.Contains ("item_" + targetId)) {
								if (t.position.y < -3.9f && t.GetComponent<BoxCollider2D> ()) {
									Destroy (t.GetComponent<BoxCollider2D> ());
									lifeMinus = true;
									totalLives--;
									// The icon index equals the new life count, so going from 5 to
									// 4 lives hides child 4 and the others stay lit.
									if (totalLives >= 0) {
										GamePlayUI.transform.FindChild ("Bottom_Panel/Lives").GetChild (totalLives).gameObject.SetActive (false);
										StartCoroutine (LifeDecrease ());
										if (totalLives == 0) {
											GamePlayUI.transform.FindChild ("Bottom_Panel/Lives").GetChild (totalLives).gameObject.SetActive (false);
											StartCoroutine (GameOver (0.5f));
										}
									}
								}
							}
						}
					}
					// Groups at local y -18.5 or lower get new sprites and move up by 17.5. When
					// the group that held the special fruit wraps, targetChangedFrom is cleared.
					if (subGrps [i].transform.localPosition.y <= -18.5f) {		// Resetting the position of group apart from  changing the fruits
						if (targetChangedFrom && targetChangedObj) {
							if (subGrps [i].name == targetChangedObj.name) {
								targetChangedFrom = false;
							}
						}
						SetRandomFruits (subGrps [i]);
						subGrps [i].transform.localPosition += new Vector3 (0, 17.5f, 0);
					}
				}
				if (Input.GetMouseButtonDown (0)) {
					// A raycast with zero direction acts as a hit test at the tap point; taps
					// outside world y -3.6 to 3.6 are ignored.
					Vector2 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					RaycastHit2D hit = Physics2D.Raycast (pos, Vector2.zero, 10);
					if (hit.collider != null && pos.y <= 3.6f && pos.y >= -3.6) {
						// The blink variant "_1" is accepted too, so a target fruit still counts
						// while its eyes are closed.
						if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "item_" + targetId || hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "item_" + targetId + "_1") {
							// A child on a target fruit is the special highlight added by
							// generateSpecial; it is swapped for a particle and the tap is worth
							// 3.
							if (hit.transform.childCount > 0) {
								GameObject SpecialParticle = Instantiate (Resources.Load ("Prefabs/Effects/SpecialFruit_Particles") as GameObject);
								SpecialParticle.transform.parent = hit.collider.transform;
								SpecialParticle.transform.localPosition = Vector3.zero;
								Destroy (hit.transform.GetChild (0).gameObject); // Destroying the special item to avoid repeating faults
								specialSplashed = true;
							}
							GameObject ScorePopup = Instantiate (Resources.Load ("Prefabs/ScoreAnim") as GameObject);
							ScorePopup.transform.parent = hit.transform;

							if (specialSplashed) {
								ScorePopup.GetComponent<TextMesh> ().text = "+3";
								ScorePopup.transform.GetChild (0).GetComponent<TextMesh> ().text = "+3";
							}
							ScorePopup.transform.localPosition = new Vector3 (0, 0, -1f);

							if (specialSplashed) {
								if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
									AudioManager.Instance.PlayClip ("SpecialSplash");
								}
							} else {
								if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
									AudioManager.Instance.PlayClip ("Splash");
								}
							}
							Anim = hit.collider.GetComponent<Animator> ();
							Anim.enabled = true;
							hit.collider.GetComponent<AnimateEyes> ().StopCoroutine ("eyeAnimation");
							Destroy (hit.collider.GetComponent<BoxCollider2D> ());
							// The animator's color value differs from the target id for targets 4,
							// 5 and 6, which map to 6, 4 and 5. Other ids pass through unchanged,
							// so target 2 gives color 2.
							if (targetId == 4) {
								Anim.SetInteger ("color", 6);
							} else if (targetId == 5) {
								Anim.SetInteger ("color", 4);
							} else if (targetId == 6) {
								Anim.SetInteger ("color", 5);
							} else {
								Anim.SetInteger ("color", targetId);
							}
							Anim.SetBool ("package", false);
							if (specialSplashed) {
								specialSplashed = false;
								score += 3;
								// A +3 gain can jump past an exact milestone, so each milestone
								// here accepts a band of three scores. For example, 8 + 3 = 11
								// falls in the 10-12 band and speed rises by 0.3.
								if (speed < 3 && score >= 10 && score <= 12) {
									speed += 0.3f;
									currentSpeed = speed;
								} else if (speed < 3 && score >= 150 && score <= 152) {
									speed += 0.3f;
									currentSpeed = speed;
								} else if (speed < 3 && score >= 400 && score <= 402) {
									speed += 0.4f;
									currentSpeed = speed;
								} else if (speed < 3 && score >= 800 && score <= 802) {
									speed += 0.5f;
									currentSpeed = speed;
								}
							} else {
								score++;
							}
							GamePlayUI.transform.FindChild ("Top_Panel/Score/Score_Text").GetComponent<Text> ().text = score.ToString ();

							RemoveCollectedImage ();
							// Score ending in 0 starts a bomb round, ending in 1 (after 10) queues
							// a switch and ending in 2 queues a collect power, so 20, 21 and 22
							// trigger each one. A +3 tap can skip these values.
							if (score % 10 == 0) {
								StartCoroutine ("GenerateBomb");
							} if (score > 10 && score % 10 == 1) {
								generateSwitch ();
							} if (speed < 3) {
								if (score == 10) {
									speed += 0.3f;
									currentSpeed = speed;
								} else if (score == 150) {
									speed += 0.3f;
									currentSpeed = speed;
								} else if (score == 400) {
									speed += 0.4f;
									currentSpeed = speed;
								} else if (score == 800) {
									speed += 0.5f;
									currentSpeed = speed;
								}
							}
							// With one life left and a score above 10, a life is queued unless one
							// is already waiting in a group.
							if (totalLives == 1 && score > 10 && lifeAddedGrp == string.Empty) {
								addLife = true;
							}
							if (score % 10 == 2) {
								generateCollectPower ();
							}
							// StopAnim ends the splash animation after 0.75 seconds.
							StartCoroutine ("StopAnim", hit.transform.gameObject); // Stopping the splash animation
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "Life") {
							if (totalLives < 5) {
								if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
									AudioManager.Instance.PlayClip ("CollectLife");
								}
								totalLives++; 
								hit.collider.transform.DOPunchScale (new Vector3 (0.2f, 0.2f, 0f), 0.1f, 10, 1.0f); // Scaling the image to make it vibrant
								GamePlayUI.transform.FindChild ("Bottom_Panel/Lives").GetChild (totalLives - 1).gameObject.SetActive (true);
								Destroy (hit.collider.GetComponent<BoxCollider2D> ());
							}
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "colorSwitch") {
							if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
								AudioManager.Instance.PlayClip ("Power1");
							}
							hit.collider.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0.5f);
							Destroy (hit.collider.GetComponent<BoxCollider2D> ());
							foreach (Transform t in FruitGroup.transform) {
								foreach (Transform t1 in t) {
									if(t1.transform.position.y> -3.6f && t1.transform.position.y<3.6f && IsInRange(t1, hit.transform) && t1.GetComponent<SpriteRenderer>().sprite.name.Contains("item"))
									{
										if(t1.GetComponent<AnimateEyes>().enabled == true)
										{
											t1.GetComponent<AnimateEyes>().StopCoroutine("eyeAnimation");
											t1.GetComponent<AnimateEyes>().enabled = false;
										}
											t1.GetComponent<SpriteRenderer> ().sprite = targetImg;
										if(t1.GetComponent<BoxCollider2D>() == false)
										t1.gameObject.AddComponent<BoxCollider2D> ();
										
										t1.DOScale (0f, 0.3f).From();
									}
								}
							}
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "collectPower") {
							if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
								AudioManager.Instance.PlayClip ("Power2");
							}
							hit.collider.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0.5f);
							Destroy (hit.collider.GetComponent<BoxCollider2D> ());
							foreach (Transform t in FruitGroup.transform) {
								foreach (Transform t1 in t) {
									if(t1.position.y> -3.6f && t1.position.y<3.6f && t1.GetComponent<SpriteRenderer>().sprite.name.Contains("item_"+targetId)){
										Destroy (t1.GetComponent<BoxCollider2D> ());
										Anim = t1.GetComponent<Animator> ();
										Anim.enabled = true;
										if (targetId == 4) {
											Anim.SetInteger ("color", 6);
										} else if (targetId == 5) {
											Anim.SetInteger ("color", 4);
										} else if (targetId == 6) {
											Anim.SetInteger ("color", 5);
										} else {
											Anim.SetInteger ("color", targetId);
										}
										Anim.SetBool ("package", false);
										if (t1.childCount > 0) {
											Destroy (t1.GetChild (0).gameObject); // Destroying the special item to avoid repeating faults
											score += 3;
											if (speed < 3 && score >= 10 && score <= 12) {
												speed += 0.3f;
												currentSpeed = speed;
											} else if (speed < 3 && score >= 150 && score <= 152) {
												speed += 0.3f;
												currentSpeed = speed;
											} else if (speed < 3 && score >= 400 && score <= 402) {
												speed += 0.4f;
												currentSpeed = speed;
											} else if (speed < 3 && score >= 800 && score <= 802) {
												speed += 0.5f;
												currentSpeed = speed;
											}
										} else {
											score++;
											if (speed < 3) {
												if (score == 10) {
													speed += 0.3f;
													currentSpeed = speed;
												} else if (score == 150) {
													speed += 0.3f;
													currentSpeed = speed;
												} else if (score == 400) {
													speed += 0.4f;
													currentSpeed = speed;
												} else if (score == 800) {
													speed += 0.5f;
													currentSpeed = speed;
												}
											}
										}
										t1.GetComponent<AnimateEyes> ().StopCoroutine ("eyeAnimation");
										StartCoroutine ("StopAnim", t1.gameObject); // Stopping the splash animation
										GamePlayUI.transform.FindChild ("Top_Panel/Score/Score_Text").GetComponent<Text> ().text = score.ToString ();
									}
								}
							}
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "SpeedUp") {
							speedUp (5f, 2f);
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name == "SpeedDown") {
							StopCoroutine ("ResetSpeed");
							speed = currentSpeed;
						} else if (hit.collider.transform.GetComponent<SpriteRenderer> ().sprite.name.Contains ("bomb")) {
							if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
								AudioManager.Instance.PlayClip ("Blast");
							}
							totalLives = 0;
							isGameOver = true;
							Anim = hit.collider.GetComponent<Animator> ();
							Anim.enabled = true;
							Anim.SetInteger ("color", 7);
							Anim.SetBool ("package", false);
							StartCoroutine (GameOver (1.5f));
						} else {
							totalLives--;
							if (totalLives >= 0) {
								GamePlayUI.transform.FindChild ("Bottom_Panel/Lives").GetChild (totalLives).gameObject.SetActive (false);
								StartCoroutine (LifeDecrease ());
							}
							hit.collider.transform.DOPunchRotation (new Vector3 (0f, 0f, 15f), 0.5f, 10, 1.0f); // Rotation the image to make it vibrant
							if (totalLives == 1 && score > 10 && lifeAddedGrp == string.Empty) {
								addLife = true;
							}

							Destroy (hit.collider.GetComponent<BoxCollider2D> ());
							if (totalLives == 0) {
								StartCoroutine (GameOver (0.5f));
							}
						}	

					}
				}
			}
	}

	/// <summary>
	/// Destroys every GamePlayUI child named targetCollected and restarts the collect particle once
	/// for each one found.
	/// </summary>
	void OnCompleteCollected(){
		foreach (Transform t in GamePlayUI .transform) {
			if (t.name == "targetCollected") {
				GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target/CollectParticle").gameObject.SetActive (false);
				GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target/CollectParticle").gameObject.SetActive (true);
				Destroy (t.gameObject);
			}
		}
	}
		
	/// <summary>
	/// Started by name with a single GameObject argument so the splash plays for 0.75 seconds
	/// before being stopped and disabled.
	/// </summary>
	IEnumerator StopAnim(GameObject g1)
	{
		yield return new WaitForSeconds (0.75f);
		g1.GetComponent<Animator> ().SetTrigger ("stop");
		g1.GetComponent<Animator> ().enabled = false;
	}

	/// <summary>
	/// Main_Menu.RetryCnt counts game overs across games. On the fifth, a video ad is shown if one
	/// is ready and the count resets; otherwise it is held at 4, so the next game over tries again.
	/// </summary>
	IEnumerator GameOver(float delay)
	{
		Main_Menu.RetryCnt++;
		if (Main_Menu.RetryCnt == 5) {
			if (Advertisement.IsReady ()) {
				Main_Menu.RetryCnt = 0;
				Advertisement.Show ("video");
			} else {
				Main_Menu.RetryCnt = 4;
			}
		}
		// Stopping the bar coroutine and killing its tween keeps the bar from emptying, which
		// would otherwise start a reset or a target change behind the game-over panel.
		StopCoroutine ("BarTimer");
		FruitBar.DOKill ();
		
		yield return new WaitForSeconds (delay);
		if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
			AudioManager.Instance.PlayClip ("GameOver");
		}
		if (score > PlayerPrefs.GetInt ("HighScore")) {
			GameOver_UI.bestScore = score;
			PlayerPrefs.SetInt ("HighScore", score);
		}
		isGameOver = true;
		GameObject.Find ("Canvas").transform.FindChild ("GameOver").gameObject.SetActive (true);
		GameObject.Find ("Canvas").transform.FindChild ("GameOver/Image/Score/score_Txt").GetComponent<Text> ().text = score.ToString ();
		GameObject.Find ("Canvas").transform.FindChild ("GameOver/Image/Best/best_Txt").GetComponent<Text> ().text = PlayerPrefs.GetInt ("HighScore").ToString ();
	}


	/// <summary>
	/// Straight-line distance under 1.75 units: offsets of 1 and 1 give about 1.41 and count, while
	/// 1.5 and 1 give about 1.80 and don't.
	/// </summary>
	bool IsInRange(Transform t1,Transform t2)
	{
		float distance = Mathf.Sqrt ((t1.position.x - t2.position.x) * (t1.position.x - t2.position.x) + (t1.position.y - t2.position.y) * (t1.position.y - t2.position.y));
		if (distance < 1.75) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The half-second pause freezes falling and taps while the camera shakes.
	/// </summary>
	IEnumerator LifeDecrease()
	{
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause = true;
		Camera.main.DOShakeRotation (0.5f, 1, 70, 90f);
		if (PlayerPrefs.GetInt ("Vibration_Status") == 1) {
			Handheld.Vibrate ();
		}
		if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
			AudioManager.Instance.PlayClip ("ReduceLife");
		}
		yield return new WaitForSeconds (0.5f);
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause = false;
	}

	/// <summary>
	/// ChangeTargetNew starts this before it picks the new id, and it runs up to its first wait
	/// immediately. The sprite load after the 0.3-second wait therefore uses the new target.
	/// </summary>
	IEnumerator ChangeTarget(){
		StopCoroutine ("TargetEyeBlink");
		GameObject Particle1 = Instantiate (Resources.Load ("Prefabs/Effects/TargetChange") as GameObject);
		Particle1.transform.parent = GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target");
		Particle1.transform.localPosition = new Vector3(0f, 0f, -2f);
		StartCoroutine (HighlightAllTargets ());
		yield return new WaitForSeconds (0.3f);
		targetImg = Resources.Load<Sprite> ("Fruit/item_" + targetId);
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target").GetComponent<Image> ().sprite = targetImg;
		setParticlePos ();
		StartCoroutine ("TargetEyeBlink");
	}

	/// <summary>
	/// Started by name so GameOver can stop it. Random.Range(15, 21) with int bounds gives a whole
	/// number of seconds from 15 to 20.
	/// </summary>
	public IEnumerator BarTimer()
	{
		timeToChangeFruit = Random.Range (15, 21);
		FruitBar.value = 1f;
		// The first run only waits 3 seconds. Later runs pick the group nearest the top and mark
		// one target fruit as special, two groups further on.
		if (TimerFromStart) {
			TimerFromStart = false;
			targetChangedFrom = false;
			yield return new WaitForSeconds(3f);
		} else {
			targetChangedObj = setTargetChangedObj ();
			targetChangedFrom = true;
			isSpecialadded = false;
			generateSpecial (targetChangedObj);
		}
		isBarStarted = true;
		FruitBar.DOValue(0f,timeToChangeFruit).SetEase(Ease.Linear);
		yield return new WaitForSeconds (0f);
	}

	/// <summary>
	/// The loop repeats until the new id differs from the old one, so the target always changes.
	/// </summary>
	void ChangeTargetNew()
	{
		if (PlayerPrefs.GetInt ("Sound_Status") == 1) {
			AudioManager.Instance.PlayClip ("ChangeTarget");
		}
		StartCoroutine ("ChangeTarget");
		int prevID = targetId;
		while (targetId == prevID) {
			targetId = Random.Range (1, 7);
		}
		StartCoroutine ("BarTimer");
		ChangeTargetCalled = false;
		resetFruits = false;
	}

	/// <summary>
	/// Returns the first group, in child order, whose y lies between 0 and 3.6, or the first child
	/// if none does.
	/// </summary>
	Transform setTargetChangedObj()
	{
		Transform temp = FruitGroup.transform.GetChild(0) ; 
		foreach (Transform g in FruitGroup.transform) {
			if (g.position.y > 0 && g.position.y < 3.6f) {
				temp = g; // Taking the object closest to active target
				break;
			}
		}
		return temp;
	}

	/// <summary>
	/// The zero wait moves the scan to a later frame, after ChangeTargetNew has set the new id.
	/// Substring(5, 1) reads the character after "item_", so only single-digit ids can match.
	/// </summary>
	IEnumerator HighlightAllTargets()
	{
		yield return new WaitForSeconds (0f);
		foreach(Transform g in FruitGroup.transform)
		{
			foreach (Transform g1  in g) {
				if (g1.transform.position.y > -3.6f && g1.transform.position.y < 3.6f && g1.GetComponent<SpriteRenderer> ().sprite.name.Contains ("item") && g1.GetComponent<SpriteRenderer> ().sprite.name.Substring (5, 1) == targetId.ToString ()) {		// g is group , g1 is fruit
					g1.DOScale (1.05f, 0.25f).SetLoops (2, LoopType.Yoyo);
				}
			}
		}
	}

	/// <summary>
	/// Shows the closed-eye sprite for a random time, then restores targetImg and starts itself
	/// again. ChangeTarget stops it by name.
	/// </summary>
	public IEnumerator TargetEyeBlink()
	{
		yield return new WaitForSeconds (Random.Range (0.5f, 2f));
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Fruit/item_" + targetId + "_1");
		yield return new WaitForSeconds (Random.Range (1.1f, 2.5f));
		GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target").GetComponent<Image> ().sprite = targetImg;
		StartCoroutine ("TargetEyeBlink");
	}

	/// <summary>
	/// Moves the collect particle back to the centre of the target image.
	/// </summary>
	void setParticlePos(){
		GameObject particle = GamePlayUI.transform.FindChild ("Top_Panel/TargetBg/Target/CollectParticle").gameObject;
		particle.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0f, 0f);
	}

	/// <summary>
	/// Plays a 3-2-1-GO countdown of about 2.8 seconds, then leaves the text reset to "3" and
	/// hidden for next time, resumes the bar tween and unpauses.
	/// </summary>
	public IEnumerator ResumeGamePlay()
	{
		GameObject Go = transform.FindChild ("321Text").gameObject;
		Go.GetComponent<TextMesh> ().color = new Color (149f/255f, 44f/255f, 0f/255f);
		Go.GetComponent<TextMesh> ().text = "3";
		Go.transform.localScale = Vector3.zero;
		Go.SetActive (true);
		Go.transform.DOScale (Vector3.one, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Go.transform.DOScale (Vector3.zero, 0.2f);
		yield return new WaitForSeconds (0.2f);
		Go.GetComponent<TextMesh> ().text = "2";
		Go.transform.DOScale(Vector3.one, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Go.transform.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds (0.2f);
		Go.GetComponent<TextMesh> ().text = "1";
		Go.transform.DOScale(Vector3.one, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Go.transform.DOScale(Vector3.zero, 0.2f);
		yield return new WaitForSeconds (0.2f);
		Go.GetComponent<TextMesh> ().color = Color.green;
		Go.GetComponent<TextMesh> ().text = "GO";
		Go.transform.DOScale(Vector3.one, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Go.transform.localScale = new Vector3(0.1f, 0.1f, 0f);
		Go.GetComponent<TextMesh> ().color = new Color (149f/255f, 44f/255f, 0f/255f);
		Go.GetComponent<TextMesh> ().text = "3";
		Go.SetActive (false);
		yield return new WaitForSeconds (0.2f);
		FruitBar.DOPlay ();
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause=false;
	}

	/// <summary>
	/// Raises the bar by 0.1, or 0.3 for a special, in ten steps over 0.1 seconds and then stops
	/// the hit fruit's animation. A bar above 0.95 after the last step wraps to 0.
	/// </summary>
	IEnumerator FillBar(GameObject hitObj)
	{
		float DurationForTransition = 0.1f, ValueToChange = 0.1f;
		float val =0;
		if (specialSplashed) {
			ValueToChange = 0.3f;
			specialSplashed = false;
			// val holds the overflow from a special gain. At 0.8, val is 1.1; the slider caps at
			// 1, wraps to 0 and is then set to 0.1.
			if (FruitBar.value > 0.7f) {
				val = FruitBar.value + 0.3f;
			}
		}
		for (int i = 1; i <= 10; i++) {
			yield return new WaitForSeconds (DurationForTransition / 10);
			FruitBar.value += ValueToChange / 10f;
			if (i == 10 && FruitBar.value > 0.95f) {
				FruitBar.value = 0f;
			}
		}
		if (val > 1) {
			FruitBar.value = val - 1f;
		}
		yield return new WaitForSeconds (0.3f);
		hitObj.GetComponent<Animator> ().SetTrigger ("stop");
		hitObj.GetComponent<Animator> ().enabled = false;
	}

	/// <summary>
	/// Keeps a bomb queued by re-arming the flag every 2 seconds. Once five bombs have been placed,
	/// the count and flag reset and every running copy stops.
	/// </summary>
	IEnumerator GenerateBomb()
	{
		isBombGenerated = true;
		yield return new WaitForSeconds (2f);
		StartCoroutine ("GenerateBomb");
		if(bombsGenerated==5)
		{
			StopCoroutine("GenerateBomb");
			bombsGenerated = 0;
			isBombGenerated = false;
		}
	}

	void generateSwitch()
	{
		isSwitchGenerated = true;
	}

	/// <summary>
	/// Sets a temporary speed and starts ResetSpeed by name, so a SpeedDown tap can cancel it.
	/// </summary>
	void speedUp(float time, float movingSpeed)
	{
		speed = movingSpeed;
		StartCoroutine ("ResetSpeed", time);
	}

	IEnumerator ResetSpeed(float delay)
	{
		yield return new WaitForSeconds(delay);
		speed = currentSpeed;
	}



	/// <summary>
	/// Places the special highlight on the first target fruit found in the group two positions
	/// after grp.
	/// </summary>
	void generateSpecial(Transform grp)
	{
		// The group number is read from the name from index 5 onward and is advanced by 2 with
		// wrap-around: Group4 gives 6, then 1, and Group5 gives 2. Group3 gives 5, which is kept.
		int currentGroupIndex = int.Parse(grp.name.Substring (5));
		int limiter = currentGroupIndex + 2;
		if(limiter>5)
		{
			limiter = limiter%5;
		}
		foreach (Transform t in transform.FindChild ("FruitGroups/Group"+(limiter))) {
			if (!isSpecialadded && t.GetComponent<SpriteRenderer> ().sprite.name.Contains ("item")) {
				if (t.GetComponent<SpriteRenderer> ().sprite.name.Substring (5, 1) == targetId.ToString ()) {
					isSpecialadded = true;
					GameObject specialFruit_highlight = Instantiate (Resources.Load ("Prefabs/Effects/special_Highlight") as GameObject);
					specialFruit_highlight.transform.parent = t;
					specialFruit_highlight.transform.localPosition = Vector3.zero;
					break;
				}
			}
		}
	}

	void generateCollectPower(){
		isCollectPowerGenerated = true;
	}

	/// <summary>
	/// Pauses, shows the target fruit in every slot for 0.3 seconds, then re-skins the groups above
	/// y 0 and unpauses after another 0.2 seconds.
	/// </summary>
	IEnumerator ResetFruits()
	{
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause = true;
		int cnt =1;
		foreach (Transform g in transform.FindChild ("FruitGroups")) {
			foreach (Transform g1 in g) {
				g1.GetComponent<AnimateEyes>().StopCoroutine ("eyeAnimation");
				g1.GetComponent<SpriteRenderer> ().sprite = targetImg;
				g1.GetComponent<SpriteRenderer> ().color = new Color(1f,1f,1f,1f);
			}
		}
		yield return new WaitForSeconds(0.3f);
		// resetFruits is still true here, so SetRandomFruits changes only children above y 0 and
		// leaves lower ones as the target.
		foreach (Transform g in transform.FindChild ("FruitGroups")) {
			if (g.position.y > 0) {
				SetRandomFruits (g.gameObject);
			}
		}
		yield return new WaitForSeconds (0.2f);
		GamePlayUI.GetComponent<GamePlay_UI> ().isPause = false;
	}
}
