/*
 * Plays rounds to the pause and game-over screens and checks what their buttons do. Pausing
 * freezes both the bar and the falling groups. Resume counts down 3, 2, 1, GO and then carries on
 * from where play stopped. Restart, and replay on the game-over screen, start a fresh round, while
 * Menu leaves the round. The pause screen's toggles mirror the menu settings and save any change.
 * Losing focus and then regaining it opens the pause screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTests : Game
{
	const string PauseScreen = "GamePlay_UI/PauseScreen", Buttons = PauseScreen + "/Image/sound_Bg/";

	[Fact]
	public void PauseStopsPlayAndResumeCountsDownThenGoesOnWhereItStopped()
	{
		StartRound();
		Keep(3.2);
		Assert.Contains("sound: TapSound", Play("click " + Pause));
		Assert.NotNull(Shown(PauseScreen));
		// Watches the highest group, because its y shows whether any fruit fell while the game was
		// paused.
		Transform top = Enumerable.Range(1, 5).Select(Group).OrderBy(g => g.position.y).Last();
		float bar = BarValue, y = top.position.y;
		// A second click on Pause while paused makes no tap sound, and two seconds of waiting
		// change nothing.
		Assert.DoesNotContain("sound:", Play("wait 2", "click " + Pause));
		Assert.Equal(bar, BarValue);
		Assert.Equal(y, top.position.y);
		Play("click " + PauseScreen + "/Image/Resume");
		Assert.Null(Shown(PauseScreen));
		// Samples the countdown text 27 times, 0.1 s apart, and joins the samples into one string
		// so the order 3, 2, 1, GO can be matched.
		string count = string.Concat(Enumerable.Range(0, 27).Select(i => Play("wait 0.1", "show").Split('\n').FirstOrDefault(l => l.StartsWith("GamePlay/321Text "))));
		Assert.Matches("\"3\".*\"2\".*\"1\".*\"GO\"", count);
		// The countdown itself keeps the groups and the bar where they stopped.
		Assert.Equal(y, top.position.y);
		Assert.Equal(bar, BarValue);
		Keep(1);
		Assert.True(top.position.y < y);
		// One second of play drains between 0.04 and 0.08 of the bar.
		Assert.InRange(BarValue, bar - 0.08f, bar - 0.04f);
	}

	[Fact]
	public void RestartStartsAFreshRoundAndMenuLeavesIt()
	{
		StartRound();
		// Scores one point and loses one life, so the restart has both a score and a life to
		// reset.
		Paint(Visible[0], Target);
		Paint(Visible[1], Other);
		Tap(Visible[0]);
		Tap(Visible[1]);
		Keep(3.2);
		Play("click " + Pause, "click " + PauseScreen + "/Image/Restart", "wait 0.1");
		Assert.Equal("0", Text(Score));
		Assert.Equal(5, Lives);
		Assert.Null(Shown(PauseScreen));
		Assert.Equal(1, BarValue);
		// With every fruit painted as a bomb, no fruit is a target to miss, so the wait only
		// drains the bar.
		PaintAll("bomb_0");
		Play("wait 3.2");
		Assert.True(BarValue < 1);
		Play("click " + Pause, "click " + PauseScreen + "/Image/Menu", "wait 0.1");
		Assert.NotNull(Shown("Menu/Play"));
		Assert.Null(Shown("GamePlay_UI"));
		Assert.Null(GameObject.Find("GamePlay"));
	}

	[Fact]
	public void PauseTogglesShowTheMenuSettingsAndFlipThem()
	{
		// Vibration is turned off on the menu first, so the pause screen's buttons can be seen to
		// match the menu's settings.
		Play("click Menu/Settings/Btn_Panel/Slider/Vibrate");
		StartRound();
		Keep(3.2);
		Play("click " + Pause);
		string screen = Play("show");
		Assert.Contains(Buttons + "Sound_Btn [Sound_Button1]", screen);
		Assert.Contains(Buttons + "Vibrate_Btn [Vibrate_Button0]", screen);
		// Flips all three: sound and music go off and vibration comes back on.
		Play("click " + Buttons + "Sound_Btn", "click " + Buttons + "Music_Btn", "click " + Buttons + "Vibrate_Btn");
		screen = Play("show");
		Assert.Contains(Buttons + "Sound_Btn [Sound_Button0]", screen);
		Assert.Contains(Buttons + "Music_Btn [Music_Button0]", screen);
		Assert.Contains(Buttons + "Vibrate_Btn [Vibrate_Button1]", screen);
		Assert.DoesNotContain("music playing", screen);
		// HelpShown=1 is now saved as well, after the first round's help screen was passed with
		// OK.
		Assert.Equal(new[] { "HelpShown=1", "Music_Status=0", "Sound_Status=0", "Vibration_Status=1" }, System.IO.File.ReadAllLines(Prefs).OrderBy(l => l));
		Play("click " + Buttons + "Music_Btn");
		Assert.Contains("music playing", Play("show"));
	}

	[Fact]
	public void LeavingTheAppAndComingBackShowsThePauseScreen()
	{
		StartRound();
		Keep(3.2);
		// Losing focus on its own opens nothing; the pause screen and its tap sound come only when
		// focus returns.
		Play("focus 0");
		Assert.Null(Shown(PauseScreen));
		Assert.Contains("sound: TapSound", Play("focus 1"));
		Assert.NotNull(Shown(PauseScreen));
	}

	[Fact]
	public void TheGameOverScreenReplaysOrGoesBackToTheMenu()
	{
		StartRound();
		// Tapping a bomb ends the round; the 1.6 s wait covers the delay before the game-over
		// screen appears.
		Paint(Visible[4], "bomb_0");
		Tap(Visible[4]);
		Play("wait 1.6", "click GameOver/Image/Replay", "wait 0.1");
		Assert.Null(Shown("GameOver"));
		Assert.Equal("0", Text(Score));
		Assert.Equal(5, Lives);
		Assert.Equal(1, BarValue);
		Paint(Visible[4], "bomb_0");
		Tap(Visible[4]);
		Play("wait 1.6", "click GameOver/Image/Menu", "wait 0.1");
		Assert.Null(Shown("GameOver"));
		Assert.NotNull(Shown("Menu/Play"));
		Assert.Null(Shown("GamePlay_UI"));
		Assert.Null(GameObject.Find("GamePlay"));
	}
}
