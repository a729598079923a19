using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player's scene on PlayerPrefs of its own (a first launch) and plays it through typed lines.
/// </summary>
public abstract class Game : IDisposable
{
	protected const string Score = "GamePlay_UI/Top_Panel/Score/Score_Text", Bar = "GamePlay_UI/Top_Panel/FruitBar",
		TargetImage = "GamePlay_UI/Top_Panel/TargetBg/Target", Pause = "GamePlay_UI/Top_Panel/Pause";
	protected readonly string Prefs = Path.GetTempFileName();

	protected Game()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
		Player.Start();
	}

	public void Dispose() { File.Delete(Prefs); }

	/// <summary>Runs the lines in the player; returns what they printed.</summary>
	protected static string Play(params string[] lines)
	{
		StringWriter printed = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(printed);
		try { foreach (string line in lines) Player.Run(line); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>The screen's line for this object, or null when it is not on the screen.</summary>
	protected static string Shown(string path)
	{
		return Play("show").Split('\n').FirstOrDefault(l => l == path || l.StartsWith(path + " "));
	}

	/// <summary>The quoted text that the screen shows for this object.</summary>
	protected static string Text(string path) { return Regex.Match(Shown(path), "\"(.*)\"").Groups[1].Value; }

	protected static float BarValue { get { return float.Parse(Regex.Match(Shown(Bar), "value (\\S+)").Groups[1].Value, CultureInfo.InvariantCulture); } }

	protected static int Lives { get { return Play("show").Split('\n').Count(l => l.StartsWith("GamePlay_UI/Bottom_Panel/Lives/")); } }

	protected static string Target { get { return Regex.Match(Shown(TargetImage), "item_\\d").Value; } }

	/// <summary>Play, then OK on the help screen that a first launch shows.</summary>
	protected static void StartRound() { Play("click Menu/Play", "wait 0.4", "click HelpScreen/OK"); }

	protected static GamePlay Round { get { return GameObject.Find("GamePlay").GetComponent<GamePlay>(); } }

	protected static Transform Group(int n) { return GameObject.Find("GamePlay/FruitGroups/Group" + n).transform; }

	protected static IEnumerable<Transform> Fruits { get { return Enumerable.Range(1, 5).SelectMany(n => Group(n).Cast<Transform>()); } }

	/// <summary>The fruit that a tap can hit in the band where taps count, lowest first.</summary>
	protected static List<Transform> Visible { get { return Fruits.Where(f => Math.Abs(f.position.y) < 3.55f && f.GetComponent<BoxCollider2D>()).OrderBy(f => f.position.y).ToList(); } }

	protected static string SpriteOf(Transform fruit) { return fruit.GetComponent<SpriteRenderer>().sprite.name; }

	protected static bool IsTarget(Transform fruit) { return SpriteOf(fruit).StartsWith(Target); }

	/// <summary>A test's set-up: puts a sprite on a fruit.</summary>
	protected static void Paint(Transform fruit, Sprite sprite) { fruit.GetComponent<SpriteRenderer>().sprite = sprite; }

	protected static void Paint(Transform fruit, string fruitSprite) { Paint(fruit, Resources.Load<Sprite>("Fruit/" + fruitSprite)); }

	protected static void PaintAll(string fruitSprite) { foreach (Transform f in Fruits) Paint(f, fruitSprite); }

	/// <summary>Any fruit that is not the target.</summary>
	protected static string Other { get { return "item_" + ((Target[5] - '0') % 6 + 1); } }

	protected static string Tap(Transform fruit)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(fruit.position);
		return Play(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	}

	/// <summary>
	/// Plays on as a careful player: taps each target in the band and lets everything else pass; while
	/// the bar runs out and the target changes it waits for the new target picture. Returns what was printed.
	/// </summary>
	protected static string Keep(double seconds)
	{
		string printed = "";
		bool waited = false;
		for (int frame = 0; frame < seconds * 60; frame++)
		{
			bool changing = GameObject.Find("Canvas/" + TargetImage + "/TargetChange(Clone)");
			if (changing && !waited)
			{
				printed += Play("wait 0.35");
				frame += 20;
			}
			waited = changing;
			Transform target = GameObject.Find("Canvas/" + Bar).GetComponent<Slider>().value > 0.05f ? Visible.FirstOrDefault(IsTarget) : null;
			printed += target != null ? Tap(target) : Play("wait 0.02");
		}
		return printed;
	}
}
