// The player: the stand-in for Unity's player, which loads the scene. It builds the game's scene and
// prefabs in code (no scene files exist; the art is blank placeholder sprites that have only a name),
// wires the buttons to their handlers, runs the frames at 60 a second, takes what a player does as
// typed lines and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three static fields are filled by Start and read by Run's commands, so Start must run before
/// any Run; calling Start again replaces them along with the engine's whole scene.
/// </summary>
public static class Player
{
	/// <summary>
	/// The root of the UI tree: Click looks up button paths under it, and Show lists its active
	/// descendants.
	/// </summary>
	static Transform Canvas;
	/// <summary>
	/// Maps a button path under Canvas to its handler; Click needs the key here and also an active
	/// object at the same path.
	/// </summary>
	static Dictionary<string, Action> Buttons;
	/// <summary>
	/// Holds one Sprite per name, so the sprite registered as Fruit/item_1 and the one in
	/// GamePlay's FruitArray[0] are the same object.
	/// </summary>
	static Dictionary<string, Sprite> Sprites;

	public static void Main()
	{
		Start();
		string line;
		// Reading stops at end of input, and each line is one command.
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	/// <summary>
	/// Builds the scene and the prefabs afresh; saved PlayerPrefs are read again.
	/// </summary>
	public static void Start()
	{
		// Engine.Reset also empties Resources, so every asset has to be registered after this
		// call.
		Engine.Reset();
		// A new cache after the reset means no sprite from an earlier scene is reused.
		Sprites = new Dictionary<string, Sprite>();
		for (int i = 1; i <= 6; i++)
		{
			// Each fruit is registered twice, as item_i and item_i_1, so Resources.Load finds
			// either one under Fruit/.
			Engine.Register("Fruit/item_" + i, Art("item_" + i));
			Engine.Register("Fruit/item_" + i + "_1", Art("item_" + i + "_1"));
		}
		Engine.Register("Fruit/bomb_0", Art("bomb_0"));

		// Root objects start inactive, so adding scripts below them calls no Awake or OnEnable
		// yet; they wake only when activated at the end of Start.
		GameObject camera = Root("Main Camera");
		// With the camera at x 0, y 0, the world origin lands at the screen centre, pixel 270,480.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();

		GameObject audio = Root("AudioManager");
		AudioManager manager = audio.AddComponent<AudioManager>();
		// Every public AudioClip field gets a clip named after the field, so PlayOneShot prints
		// that field's name as the sound.
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(manager, new AudioClip { name = f.Name });
		audio.AddComponent<AudioSource>();

		// The Canvas gets a RectTransform, and Node gives each child its parent's transform type,
		// so every UI node below is a RectTransform whose anchoredPosition Describe can print.
		GameObject canvas = Root("Canvas", typeof(RectTransform));
		Canvas = canvas.transform;
		Main_Menu menu = Node(Canvas, "Menu").AddComponent<Main_Menu>();
		// The toggle sprites are in place before any script on the Canvas wakes.
		SetToggles(menu);
		Node(Canvas, "Menu/Play");
		// This node starts at anchored y -700, which Show prints as at 0,-700.
		Node(Canvas, "Menu/Settings/Btn_Panel/Slider").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -700);
		foreach (string name in new[] { "Sound", "Music", "Vibrate", "Info" })
			Node(Canvas, "Menu/Settings/Btn_Panel/Slider/" + name).AddComponent<Image>();

		// Hidden leaves GamePlay_UI inactive, so its script stays asleep even after the Canvas is
		// activated, until something shows it.
		GamePlay_UI ui = Hidden(Canvas, "GamePlay_UI").AddComponent<GamePlay_UI>();
		SetToggles(ui);
		// Paths from here are relative to GamePlay_UI, while the Buttons keys carry the
		// GamePlay_UI/ prefix.
		Node(ui.transform, "Top_Panel/Pause");
		Node(ui.transform, "Top_Panel/FruitBar").AddComponent<Slider>();
		Node(ui.transform, "Top_Panel/Score/Score_Text").AddComponent<Text>();
		Node(ui.transform, "Top_Panel/TargetBg/Target").AddComponent<Image>();
		Node(ui.transform, "Top_Panel/TargetBg/Target/CollectParticle");
		for (int i = 1; i <= 5; i++)
			Node(ui.transform, "Bottom_Panel/Lives/Life" + i);
		Transform pause = Hidden(ui.transform, "PauseScreen").transform;
		pause.gameObject.AddComponent<PauseScreen>();
		foreach (string name in new[] { "Resume", "Restart", "Menu" })
			Node(pause, "Image/" + name);
		foreach (string name in new[] { "Sound_Btn", "Music_Btn", "Vibrate_Btn" })
			Node(pause, "Image/sound_Bg/" + name).AddComponent<Image>();

		GameObject help = Hidden(Canvas, "HelpScreen");
		helpScreen helpUI = help.AddComponent<helpScreen>();
		Node(help.transform, "OK");

		GameObject over = Hidden(Canvas, "GameOver");
		GameOver_UI overUI = over.AddComponent<GameOver_UI>();
		Node(over.transform, "Image/Score/score_Txt").AddComponent<Text>();
		Node(over.transform, "Image/Best/best_Txt").AddComponent<Text>();
		Node(over.transform, "Image/Replay");
		Node(over.transform, "Image/Menu");

		// The gameplay round exists only as a prefab, so none of it is in the live scene until a
		// script instantiates it.
		BuildGamePlay();
		// Prefab registers the object as an asset, so it is never live and its scripts get no
		// calls; only copies made by Instantiate run.
		GameObject score = Prefab("Prefabs/ScoreAnim");
		score.AddComponent<TextMesh>().text = "+1";
		Node(score.transform, "Text").AddComponent<TextMesh>().text = "+1";
		score.AddComponent<ScoreAnim>();
		Prefab("Prefabs/Effects/SpecialFruit_Particles").AddComponent<DestroyParticles>().Delay = 1;
		GameObject change = Prefab("Prefabs/Effects/TargetChange");
		change.AddComponent<Animation>();
		change.AddComponent<ItemAnimEvents>();
		change.AddComponent<DestroyParticles>().Delay = 1;
		GameObject highlight = Prefab("Prefabs/Effects/special_Highlight");
		highlight.AddComponent<SpriteRenderer>().sprite = Art("special_Highlight");
		highlight.AddComponent<AnimateHighlights>();

		// The keys must match the node paths built above letter for letter; a clicked path missing
		// here is reported as no button.
		Buttons = new Dictionary<string, Action>
		{
			{ "Menu/Play", menu.OnPlay },
			{ "Menu/Settings", menu.OnSetting },
			{ "Menu/Settings/Btn_Panel/Slider/Sound", menu.OnSettingSound },
			{ "Menu/Settings/Btn_Panel/Slider/Music", menu.OnSettingMusic },
			{ "Menu/Settings/Btn_Panel/Slider/Vibrate", menu.OnSettingVibrate },
			{ "Menu/Settings/Btn_Panel/Slider/Info", menu.OnSettingInfo },
			{ "HelpScreen/OK", helpUI.OnOK },
			{ "GamePlay_UI/Top_Panel/Pause", ui.OnPause },
			{ "GamePlay_UI/PauseScreen/Image/Resume", ui.OnResume },
			{ "GamePlay_UI/PauseScreen/Image/Restart", ui.OnRestart },
			{ "GamePlay_UI/PauseScreen/Image/Menu", ui.OnMenu },
			{ "GamePlay_UI/PauseScreen/Image/sound_Bg/Sound_Btn", ui.OnPauseSound },
			{ "GamePlay_UI/PauseScreen/Image/sound_Bg/Music_Btn", ui.OnPauseMusic },
			{ "GamePlay_UI/PauseScreen/Image/sound_Bg/Vibrate_Btn", ui.OnPauseVibrate },
			{ "GameOver/Image/Replay", overUI.OnRePlay },
			{ "GameOver/Image/Menu", overUI.OnMenu },
		};

		// Activation order matters: the camera and AudioManager are live before any Canvas script
		// wakes, so a Canvas script's Awake or OnEnable already finds them through Camera.main or
		// FindObjectOfType.
		camera.SetActive(true);
		audio.SetActive(true);
		canvas.SetActive(true);
	}

	/// <summary>
	/// Fills the GamePlay prefab with its sprites, 5 groups of 5 rows by 3 columns of fruit (75 in
	/// all), and a hidden countdown text.
	/// </summary>
	static void BuildGamePlay()
	{
		GameObject gamePlay = Prefab("Prefabs/GamePlay");
		GamePlay game = gamePlay.AddComponent<GamePlay>();
		// FruitArray[0] to [5] hold item_1 to item_6.
		for (int i = 0; i < 6; i++)
			game.FruitArray[i] = Art("item_" + (i + 1));
		game.lifeSprite = Art("Life");
		game.bombSprite = Art("bomb_0");
		game.switchSprite = Art("colorSwitch");
		game.collectPower = Art("collectPower");
		game.speedUpSprite = Art("SpeedUp");
		game.speedDownSprite = Art("SpeedDown");
		game.emptySprite = Art("empty");
		Transform groups = Node(gamePlay.transform, "FruitGroups").transform;
		groups.localPosition = new Vector3(0, 13, 0);
		for (int g = 0; g < 5; g++)
		{
			Transform group = Node(groups, "Group" + (g + 1)).transform;
			// Groups sit 3.5 apart, from local y -15 to -1; with FruitGroups at 13, that puts them
			// at y -2, 1.5, 5, 8.5 and 12 relative to the GamePlay root.
			group.localPosition = new Vector3(0, -15 + 3.5f * g, 0);
			for (int row = 0; row < 5; row++)
			{
				for (int col = 0; col < 3; col++)
				{
					// Each row reuses the names Item1 to Item3, so a group has five children of
					// each name, and FindChild returns the top row's, since it was added first.
					GameObject fruit = new GameObject("Item" + (col + 1));
					fruit.transform.parent = group;
					// Columns sit at x -1.5, 0 and 1.5, and rows run from y 1.4 down to -1.4 in
					// steps of 0.7.
					fruit.transform.localPosition = new Vector3(-1.5f + 1.5f * col, 1.4f - 0.7f * row, 0);
					// The 0.6 scale is also the hit box for Physics2D's point test: 0.6 world
					// units, or 57.6 pixels at 96 pixels a unit.
					fruit.transform.localScale = new Vector3(0.6f, 0.6f, 1);
					fruit.AddComponent<SpriteRenderer>();
					fruit.AddComponent<BoxCollider2D>();
					fruit.AddComponent<Animator>().enabled = false;
					fruit.AddComponent<AnimateEyes>();
					fruit.AddComponent<ResolutionPosition>();
					fruit.AddComponent<ResolutionScale>();
				}
			}
		}
		GameObject countdown = Node(gamePlay.transform, "321Text");
		countdown.AddComponent<TextMesh>();
		countdown.SetActive(false);
	}

	/// <summary>
	/// Looks up or makes a sprite that has only a name; the same name always returns the same
	/// instance.
	/// </summary>
	static Sprite Art(string name)
	{
		if (!Sprites.ContainsKey(name))
			Sprites[name] = new Sprite { name = name };
		return Sprites[name];
	}

	// The menu and the pause screen show Sound_Button1 for on and Sound_Button0 for off, and so on.
	static void SetToggles(MonoBehaviour screen)
	{
		// Fills sound_On, sound_Off and so on by reflection; a screen without one of these public
		// fields makes GetField return null and the call throw.
		foreach (string name in new[] { "Sound", "Music", "Vibrate" })
		{
			screen.GetType().GetField(name.ToLower() + "_On").SetValue(screen, Art(name + "_Button1"));
			screen.GetType().GetField(name.ToLower() + "_Off").SetValue(screen, Art(name + "_Button0"));
		}
	}

	/// <summary>
	/// The optional type picks the kind of transform, such as RectTransform for the Canvas.
	/// </summary>
	static GameObject Root(string name, params Type[] transformType)
	{
		GameObject root = new GameObject(name, transformType);
		root.SetActive(false);
		return root;
	}

	static GameObject Prefab(string path)
	{
		// The prefab is named after the last path segment: Prefabs/Effects/TargetChange gives
		// TargetChange, and Instantiate adds (Clone) to copies.
		GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Engine.Register(path, prefab);
		return prefab;
	}

	// Finds or makes the objects along the path; each takes its parent's kind of transform.
	static GameObject Node(Transform parent, string path)
	{
		// Existing nodes are reused, so Top_Panel/Score/Score_Text after Top_Panel/Pause adds only
		// Score and Score_Text.
		foreach (string name in path.Split('/'))
		{
			Transform child = parent.FindChild(name);
			if (child == null)
			{
				// The child's transform has the parent's type, so RectTransforms spread down from
				// the Canvas.
				child = new GameObject(name, parent.GetType()).transform;
				child.parent = parent;
			}
			parent = child;
		}
		return parent.gameObject;
	}

	static GameObject Hidden(Transform parent, string path)
	{
		// Only the last node on the path is made inactive; nodes created on the way to it stay
		// active.
		GameObject g = Node(parent, path);
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// One typed line: click &lt;path under Canvas&gt;, tap &lt;x&gt; &lt;y&gt;, wait &lt;seconds&gt;, focus 0|1, show.
	/// </summary>
	public static void Run(string line)
	{
		// Words are split on single spaces; a blank line gives one empty word, which the empty
		// case ignores.
		string[] words = line.Trim().Split(' ');
		switch (words[0])
		{
			case "click":
				Click(words[1]);
				break;
			case "tap":
				// Coordinates are screen pixels, so tap 270 480 is the world origin. Frame clears
				// the press at its end, so GetMouseButtonDown is true for this one frame's Update
				// only.
				Engine.Press(new Vector3(Number(words[1]), Number(words[2]), 0));
				Engine.Frame();
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, while
				// wait 0.008 rounds 0.48 to none.
				for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0; i--)
					Engine.Frame();
				break;
			case "focus":
				// Any word other than 1 means focus is lost.
				Engine.Focus(words[1] == "1");
				break;
			case "show":
				Show();
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	/// <summary>
	/// The invariant culture makes 0.5 parse the same in any locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	static void Click(string path)
	{
		Transform button = Canvas.FindChild(path);
		// A click needs the node, its whole chain of parents active, and a handler registered
		// under the same path.
		if (button == null || !button.gameObject.activeInHierarchy || !Buttons.ContainsKey(path))
		{
			Console.WriteLine("no button to click: " + path);
			return;
		}
		// A handler's exception goes to standard error, so the input loop keeps reading.
		try { Buttons[path](); }
		catch (Exception e) { Console.Error.WriteLine(e); }
	}

	static void Show()
	{
		ShowUI(Canvas, "");
		// Music counts as playing when the main camera's AudioSource is playing.
		if (Camera.main.GetComponent<AudioSource>().isPlaying)
			Console.WriteLine("music playing");
		// Find returns only a live object named exactly GamePlay; the registered prefab is an
		// asset and is never found.
		GameObject round = GameObject.Find("GamePlay");
		if (round != null)
			ShowWorld(round.transform, round.name);
	}

	static void ShowUI(Transform parent, string path)
	{
		foreach (Transform t in parent)
		{
			// An inactive node hides its whole subtree, because recursion stops there.
			if (!t.gameObject.activeSelf) continue;
			// Each line is the slash path under Canvas plus the description, such as
			// GamePlay_UI/Top_Panel/FruitBar value 0.5.
			Console.WriteLine(path + t.name + Describe(t));
			ShowUI(t, path + t.name + "/");
		}
	}

	// Each sprite or text in the camera's view, with its screen position in pixels (origin bottom left).
	static void ShowWorld(Transform t, string path)
	{
		if (!t.gameObject.activeSelf) return;
		// At 96 pixels a world unit (960 pixels over an orthographic height of 10), a sprite at
		// world 1.5,-2 prints at 414,288.
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		string what = Describe(t);
		// Nodes with nothing to describe print no line, but their children are still visited;
		// points exactly on the screen edge count as in view.
		if (what != "" && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
			Console.WriteLine(path + what + " at " + F(p.x) + "," + F(p.y));
		foreach (Transform child in t)
			ShowWorld(child, path + "/" + child.name);
	}

	static string Describe(Transform t)
	{
		string s = "";
		Text text = t.GetComponent<Text>();
		if (text != null) s += " \"" + text.text + "\"";
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null) s += " \"" + mesh.text + "\"" + Alpha(mesh.color);
		Image image = t.GetComponent<Image>();
		if (image != null && image.sprite != null) s += " [" + image.sprite.name + "]";
		SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.sprite != null) s += " [" + sprite.sprite.name + "]" + Alpha(sprite.color);
		Slider slider = t.GetComponent<Slider>();
		if (slider != null) s += " value " + F(slider.value);
		RectTransform rect = t as RectTransform;
		// The anchored position is printed only when it is not 0,0.
		if (rect != null && (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0))
			s += " at " + F(rect.anchoredPosition.x) + "," + F(rect.anchoredPosition.y);
		// Only the x scale is compared and printed.
		if (t.localScale.x != 1) s += " scale " + F(t.localScale.x);
		Animation animation = t.GetComponent<Animation>();
		if (animation != null && animation.isPlaying) s += " playing";
		return s;
	}

	/// <summary>
	/// Alpha is printed only below full opacity.
	/// </summary>
	static string Alpha(Color c) { return c.a < 1 ? " alpha " + F(c.a) : ""; }

	/// <summary>
	/// Prints up to two decimals without trailing zeros: 1.5 gives 1.5, 0.333 gives 0.33, and 288
	/// gives 288.
	/// </summary>
	static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
}
