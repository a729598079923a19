/*
 * Plays whole rounds through the player and checks the rules of play: the start after the tap
 * sound and the help screen, falling and refilled groups, scoring and its popup, specials, speed,
 * lives, bombs, the draining bar and the target change, powers, pickups tied to the score, the
 * video ad and silent settings. Most tests set up the board by painting sprites onto fruit in the
 * tap band, tapping them, and reading the outcome from printed sounds and screen lines. Collect
 * scores many points in one tap, so tests can reach score-based events quickly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : Game
{
	/// <summary>
	/// Reads the number after the last comma of a screen line, which is the y of its position; for
	/// example, a line ending "at 126.2,40.5" gives 40.5.
	/// </summary>
	static float Y(string line) { return float.Parse(line.Substring(line.LastIndexOf(',') + 1), CultureInfo.InvariantCulture); }

	/// <summary>
	/// Returns the popup's screen line, or null once it is gone; SingleOrDefault throws if two
	/// popups are shown at once.
	/// </summary>
	static string Popup { get { return Play("show").Split('\n').SingleOrDefault(l => l.Contains("/ScoreAnim(Clone) ")); } }

	// How far the lowest group falls in one frame of play.
	static float Fall()
	{
		// Tries up to 100 frames and returns the first drop that lies between 0 and 1. This skips
		// frames where the group stood still and large jumps of the group; 0 means no such drop
		// was seen.
		for (int i = 0; i < 100; i++)
		{
			float y = Group(1).localPosition.y;
			Play("wait 0.02");
			if (y - Group(1).localPosition.y > 0 && y - Group(1).localPosition.y < 1) return y - Group(1).localPosition.y;
		}
		return 0;
	}

	// Set-up: scores n at once by painting n targets in the band and tapping a collect power; returns the band.
	static List<Transform> Collect(int n)
	{
		// Every fruit first gets a non-target sprite so that only the n painted fruit score. The
		// band must hold more than n fruit; for example, Collect(9) paints band[0] to band[8] as
		// targets and taps the power on band[9], scoring 9.
		PaintAll(Other);
		List<Transform> band = Visible;
		foreach (Transform f in band.Take(n))
			Paint(f, Target);
		Paint(band[n], Round.collectPower);
		Tap(band[n]);
		return band;
	}

	[Fact]
	public void PlayStartsARoundAfterTheTapSoundAndTheFirstOneWaitsForHelp()
	{
		Assert.Contains("sound: TapSound", Play("click Menu/Play"));
		// The round replaces the menu between 0.25 s and 0.35 s after the click.
		Play("wait 0.25");
		Assert.NotNull(Shown("Menu"));
		Play("wait 0.1");
		Assert.Null(Shown("Menu"));
		Assert.Equal("0", Text(Score));
		Assert.Equal(5, Lives);
		Assert.Equal(1, BarValue);
		Assert.Matches("^item_[1-6]$", Target);
		Assert.NotNull(Shown("HelpScreen"));
		// While the help screen is up the groups do not fall; OK lets them start.
		float y = Group(1).position.y;
		Play("wait 1");
		Assert.Equal(y, Group(1).position.y);
		Play("click HelpScreen/OK", "wait 1");
		Assert.True(Group(1).position.y < y);
	}

	[Fact]
	public void FruitScrollsDownSunkGroupsAreRefilledOnTopFruitBlinksAndFitsTheScreen()
	{
		StartRound();
		PaintAll(Other);
		// fit is the screen aspect divided by 0.5633, and the fruit's 0.6 scale is multiplied by
		// it: 0.5625 / 0.5633 ≈ 0.9986.
		float fit = 540f / 960f / 0.5633f;
		Assert.Contains("GamePlay/FruitGroups/Group1/Item1 [" + Other + "] scale 0.6 at 126.2,", Play("show"));
		Assert.Equal(0.6f * fit, Group(1).GetChild(0).localScale.x, 4);
		Play("wait 1");
		Assert.Equal(-15.9f, Group(1).localPosition.y, 3);
		// Gathers three seconds of screens so that blink frames, whose sprite names end in _1, can
		// be found in them.
		string screens = string.Concat(Enumerable.Range(0, 30).Select(i => Play("wait 0.1", "show")));
		Assert.InRange(Group(1).localPosition.y, -1.5f, -1f);
		Assert.Contains(Group(1).Cast<Transform>(), f => !SpriteOf(f).StartsWith(Other));
		Assert.Contains(TargetImage + " [" + Target + "_1]", screens);
		Assert.Contains("[" + Other + "_1] scale 0.6", screens);
		// A fruit that is blinking when its group is refilled keeps what the refill gave it.
		Transform blinking = Group(2).Cast<Transform>().First(f => f.name == "Item2" && !f.GetComponent<AnimateEyes>().enabled);
		Paint(blinking, Round.FruitArray[0]);
		blinking.GetComponent<AnimateEyes>().enabled = true;
		string blink = Round.FruitArray[0].name + "_1";
		for (int i = 0; i < 150 && SpriteOf(blinking) != blink; i++)
			Play("wait 0.02");
		Assert.Equal(blink, SpriteOf(blinking));
		// Moves group 2 down to -18.5 so that it is refilled on the next frame, while the fruit is
		// still blinking.
		Group(2).localPosition = new Vector3(0, -18.5f, 0);
		Play("wait 0.02");
		string refilled = SpriteOf(blinking);
		Play("wait 1.6");
		// After the blink would have ended, the fruit still shows the refilled sprite and not the
		// old one.
		Assert.Equal(refilled, SpriteOf(blinking));
	}

	[Fact]
	public void TappingTheTargetScoresOnceWithARisingFadingPopup()
	{
		StartRound();
		Transform fruit = Visible[3];
		Paint(fruit, Target);
		// A tap on a target plays the splash and scores one point.
		Assert.Contains("sound: SplashSound", Tap(fruit));
		Assert.Equal("1", Text(Score));
		string popup = Popup;
		Assert.Contains("\"+1\"", popup);
		Play("wait 0.3");
		Assert.Contains("alpha", Popup);
		// After 0.3 s the popup has risen more than 30 and is fading.
		Assert.True(Y(Popup) > Y(popup) + 30);
		// A second tap on the same fruit prints nothing and does not score.
		Assert.Equal("", Tap(fruit));
		Assert.Equal("1", Text(Score));
		Play("wait 0.8");
		Assert.Null(Popup);
	}

	[Fact]
	public void AHighlightedSpecialFruitScoresThreeAndItsParticlesGo()
	{
		StartRound();
		string printed = "";
		// Plays carefully for up to 90 s of game time (900 × 0.1 s) until a special is tapped.
		for (int i = 0; i < 900 && !printed.Contains("SpecialSplash"); i++)
			printed += Keep(0.1);
		Assert.Contains("sound: SpecialSplash", printed);
		Assert.Contains("/ScoreAnim(Clone) \"+3\"", Play("show"));
		Transform particles = Fruits.Select(f => f.FindChild("SpecialFruit_Particles(Clone)")).Single(p => p != null);
		Play("wait 1.05");
		// A destroyed Unity object compares as false, so this shows the particles are gone 1.05 s
		// later.
		Assert.False(particles);
	}

	[Fact]
	public void TheSpeedRisesAtTen()
	{
		StartRound();
		// Each frame the groups fall 0.015 at the start and twice that once the score reaches 10.
		Assert.Equal(0.015f, Fall(), 4);
		for (int i = 0; i < 300 && int.Parse(Text(Score)) < 10; i++)
			Keep(0.1);
		Assert.Equal(0.03f, Fall(), 4);
	}

	[Fact]
	public void AWrongTapOrAMissedTargetCostsALifeAndTapsOutsideTheBandDoNothing()
	{
		StartRound();
		PaintAll(Other);
		// A fruit above the band, with y between 3.8 and 4.6, ignores the tap.
		Assert.Equal("", Tap(Fruits.First(f => f.position.y > 3.8f && f.position.y < 4.6f)));
		string printed = Tap(Visible[0]);
		Assert.Contains("sound: ReduceLife", printed);
		Assert.Contains("vibrate", printed);
		Assert.Equal(4, Lives);
		float y = Group(1).position.y;
		// A wrong tap holds the groups still for between 0.45 s and 0.55 s.
		Play("wait 0.45");
		Assert.Equal(y, Group(1).position.y);
		Play("wait 0.1");
		Assert.True(Group(1).position.y < y);
		// A fruit that blinks puts its own picture back, so the missed target is one that does not.
		Paint(Visible.First(f => !f.GetComponent<AnimateEyes>().enabled), Target);
		Assert.Contains("sound: ReduceLife", Play("wait 1.5"));
		Assert.Equal(3, Lives);
	}

	[Fact]
	public void TheLastLifeEndsTheRoundAndOnlyABeatenBestIsSaved()
	{
		StartRound();
		PaintAll(Other);
		// Two targets score 2; the next four wrong taps each wait 0.55 s so the hold after one tap
		// ends before the next.
		List<Transform> band = Visible.Where(f => f.position.y > -1).ToList();
		Paint(band[0], Target);
		Paint(band[1], Target);
		Tap(band[0]);
		Tap(band[1]);
		foreach (Transform f in band.Skip(2).Take(4))
		{
			Tap(f);
			Play("wait 0.55");
		}
		Assert.Equal(1, Lives);
		Tap(band[6]);
		Assert.Equal(0, Lives);
		// The game-over sound comes between 0.45 s and 0.55 s after the last life is lost.
		Assert.DoesNotContain("sound: GameOver", Play("wait 0.45"));
		Assert.Contains("sound: GameOver", Play("wait 0.1"));
		Assert.Equal("2", Text("GameOver/Image/Score/score_Txt"));
		Assert.Equal("2", Text("GameOver/Image/Best/best_Txt"));
		Assert.Contains("HighScore=2", File.ReadAllText(Prefs));
		Play("click GameOver/Image/Replay", "wait 0.1");
		// A second round that ends on 0 leaves the best at 2 and does not rewrite it.
		Paint(Visible[4], "bomb_0");
		Tap(Visible[4]);
		Play("wait 1.6");
		Assert.Equal("0", Text("GameOver/Image/Score/score_Txt"));
		Assert.Equal("2", Text("GameOver/Image/Best/best_Txt"));
		Assert.Contains("HighScore=2", File.ReadAllText(Prefs));
	}

	[Fact]
	public void ABombBlastsAndEndsTheRoundOneAndAHalfSecondsLater()
	{
		StartRound();
		Paint(Visible[4], "bomb_0");
		// The blast is heard at once, and the round ends between 1.45 s and 1.55 s later.
		Assert.Contains("sound: Blast", Tap(Visible[4]));
		Play("wait 1.45");
		Assert.Null(Shown("GameOver"));
		Assert.Contains("sound: GameOver", Play("wait 0.1"));
		Assert.NotNull(Shown("GameOver"));
	}

	[Fact]
	public void TheBarDrainsThenEveryFruitTurnsTargetAndTheTargetChanges()
	{
		StartRound();
		// The bar stays full for the first 2.8 s.
		Keep(2.8);
		Assert.Equal(1, BarValue);
		Keep(1);
		float a = BarValue;
		Keep(4);
		float b = BarValue;
		Keep(4);
		Assert.True(a < 1);
		// The drop over the last 4 s must match the drop over the 4 s before it within 0.015, so
		// the bar drains at an even rate.
		Assert.InRange(b - BarValue, a - b - 0.015f, a - b + 0.015f);
		string old = Target;
		// Keeps playing, for at most 1200 steps, until the bar falls below 0.05.
		for (int i = 0; i < 1200 && BarValue >= 0.05f; i++)
			Keep(0.02);
		Assert.All(Fruits, f => Assert.Equal(old, SpriteOf(f)));
		string score = Text(Score);
		// Once the bar is that low, tapping a fruit that shows the target does not score.
		Tap(Visible[5]);
		Assert.Equal(score, Text(Score));
		string printed = "";
		for (int i = 0; i < 120 && !printed.Contains("ChangeTarget"); i++)
		{
			// A life pickup heads every group, so the group that gets the special holds one.
			foreach (int n in Enumerable.Range(1, 5))
				Paint(Group(n).GetChild(0), Round.lifeSprite);
			printed += Play("wait 0.02");
		}
		Assert.Contains("sound: ChangeTarget", printed);
		// Takes the group between y 0 and 3.6 as the one that changed, or Group1 if none is there;
		// "Group3".Substring(5) gives 3.
		int changed = int.Parse((Enumerable.Range(1, 5).Select(Group).FirstOrDefault(g => g.position.y > 0 && g.position.y < 3.6f) ?? Group(1)).name.Substring(5));
		// Picks the group two places on, wrapping after 5: changed 3 gives 5, changed 4 gives 1,
		// changed 5 gives 2.
		Transform ahead = Group((changed + 1) % 5 + 1);
		Assert.Contains(TargetImage + "/TargetChange(Clone) playing", Play("wait 0.02", "show"));
		Assert.Equal(old, Target);
		Play("wait 0.28");
		Assert.NotEqual(old, Target);
		// New targets near the middle are drawn larger than 0.7 right after the change.
		Assert.All(Visible.Where(f => SpriteOf(f).StartsWith(Target) && System.Math.Abs(f.position.y) < 3), f => Assert.True(f.localScale.x > 0.7f));
		Play("wait 0.8");
		Assert.Null(Shown(TargetImage + "/TargetChange(Clone)"));
		Transform special = Fruits.FirstOrDefault(f => f.childCount > 0 && f.GetChild(0).name == "special_Highlight(Clone)");
		// The highlighted special, if any, is the first new target in that group ahead.
		Assert.Equal(ahead.Cast<Transform>().FirstOrDefault(f => SpriteOf(f).StartsWith(Target)), special);
		Assert.True(special == null || special.GetChild(0).GetComponent<SpriteRenderer>().color.a < 1);
		// The bar has been refilled to between 0.9 and 0.99.
		Assert.InRange(BarValue, 0.9f, 0.99f);
	}

	[Fact]
	public void CollectPowerScoresEveryVisibleTargetAndAColourSwitchTurnsItsNeighboursIntoTargets()
	{
		StartRound();
		PaintAll(Other);
		List<Transform> band = Visible;
		foreach (Transform f in band.Take(3))
			Paint(f, Target);
		Paint(band[4], Round.collectPower);
		// The collect power scores all three visible targets at once.
		Assert.Contains("sound: Power2", Tap(band[4]));
		Assert.Equal("3", Text(Score));
		// Puts the colour switch fifth from the top of the band.
		Transform colorSwitch = band[band.Count - 5];
		Paint(colorSwitch, Round.switchSprite);
		Assert.Contains("sound: Power1", Tap(colorSwitch));
		Assert.Contains("[colorSwitch] alpha 0.5", Play("show"));
		foreach (Transform f in Visible.Where(f => f != colorSwitch && f.position.y > band[4].position.y))
		{
			Vector3 d = f.position - colorSwitch.position;
			// Fruit above band[4] that lie within 1.75 of the switch turn into targets; those
			// farther away keep the other sprite.
			Assert.StartsWith(d.x * d.x + d.y * d.y < 1.75f * 1.75f ? Target : Other, SpriteOf(f));
		}
	}

	[Fact]
	public void ScoresEndingInOneAndTwoBringASwitchAndACollectPowerAndTensArmBombsInGroupsTwoAndFour()
	{
		StartRound();
		// Collect(9) and then three single targets bring the score to 12, with no switch or bomb
		// on the board yet.
		List<Transform> band = Collect(9);
		foreach (Transform f in band.Skip(10).Take(3))
		{
			Paint(f, Target);
			Tap(f);
		}
		Assert.Equal("12", Text(Score));
		Assert.DoesNotContain(Fruits, f => SpriteOf(f) == "colorSwitch" || SpriteOf(f) == "bomb_0");
		HashSet<(Transform, string)> seen = new HashSet<(Transform, string)>();
		// Records every fruit and sprite pair seen over 6 s of careful play.
		for (int i = 0; i < 60; i++)
		{
			Keep(0.1);
			seen.UnionWith(Fruits.Select(f => (f, SpriteOf(f))));
		}
		Assert.Contains(seen, s => s.Item2 == "colorSwitch" && s.Item1.name == "Item1");
		Assert.Contains(seen, s => s.Item2 == "collectPower" && s.Item1.name == "Item2" && s.Item1 != band[9]);
		Assert.Contains(seen, s => s.Item2 == "bomb_0");
		// Bombs turn up only in Group2 and Group4.
		Assert.All(seen.Where(s => s.Item2 == "bomb_0"), s => Assert.Contains(s.Item1.parent.name, new[] { "Group2", "Group4" }));
	}

	[Fact]
	public void AtOneLifeALifeTurnsUpAndTappingItGivesOneBackButNeverAboveFive()
	{
		StartRound();
		// Collect(11) scores 11; tapping a life at full lives prints nothing and leaves five.
		List<Transform> band = Collect(11);
		Paint(band[12], Round.lifeSprite);
		Assert.Equal("", Tap(band[12]));
		Assert.Equal(5, Lives);
		// Four wrong taps, spaced 0.55 s apart, bring the lives down to one.
		foreach (Transform f in band.Skip(13).Take(4))
		{
			Tap(f);
			Play("wait 0.55");
		}
		Assert.Equal(1, Lives);
		Transform life = null;
		// Waits up to 10 s for a life to show in the band.
		for (int i = 0; i < 100 && life == null; i++)
		{
			Keep(0.1);
			life = Visible.FirstOrDefault(f => SpriteOf(f) == "Life");
		}
		Assert.Contains("sound: CollectLife", Tap(life));
		Assert.Equal(2, Lives);
	}

	[Fact]
	public void EveryFifthGameOverShowsAVideoAd()
	{
		// Resets the static retry count so this test's fifth game over is the one that shows the
		// ad.
		Main_Menu.RetryCnt = 0;
		StartRound();
		for (int i = 1; i <= 5; i++)
		{
			Paint(Visible[4], "bomb_0");
			Assert.Equal(i == 5, Tap(Visible[4]).Contains("ad: video"));
			Play("wait 1.6", "click GameOver/Image/Replay", "wait 0.1");
		}
	}

	[Fact]
	public void WithSoundAndVibrationOffNothingIsHeardOrFelt()
	{
		Play("click Menu/Settings/Btn_Panel/Slider/Sound", "click Menu/Settings/Btn_Panel/Slider/Vibrate");
		StartRound();
		// Plays 30 s, then up to 2 s more until the bar is back to at least 0.1.
		string printed = Keep(30);
		for (int i = 0; i < 20 && BarValue < 0.1f; i++)
			printed += Keep(0.1);
		// Takes the band fruit that are not blinking, highest first.
		List<Transform> band = Visible.Where(f => !f.GetComponent<AnimateEyes>().enabled).Reverse().ToList();
		Paint(band[0], Other);
		Paint(band[1], Round.collectPower);
		Paint(band[2], Round.switchSprite);
		Paint(band[5], Round.lifeSprite);
		Paint(band[6], "bomb_0");
		// A wrong tap, a collect power, a switch and a life: each would print a sound, and the
		// life gives back the life the wrong tap took.
		printed += Tap(band[0]) + Play("wait 0.55") + Tap(band[1]) + Tap(band[2]) + Tap(band[5]);
		Assert.Equal(5, Lives);
		printed += Tap(band[6]) + Play("wait 1.6");
		Assert.NotNull(Shown("GameOver"));
		Assert.DoesNotContain("sound:", printed);
		Assert.DoesNotContain("vibrate", printed);
	}
}
