/*
 * Checks the start menu as a first launch sees it, driving the player with typed lines: the three
 * settings buttons and their saved values, the music, the pulsing Play button, the settings panel
 * that slides open and shut, and the help screen. Each test begins on the new, empty preferences
 * file that the base class creates, so each one is a first launch. The toggle test later restarts
 * the player on that same file to show that a second launch reads back what the first one saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
	const string Slider = "Menu/Settings/Btn_Panel/Slider";

	[Fact]
	public void FirstStartShowsTheMenuWithAllSettingsOnAndSavedMusicAndAPulsingPlay()
	{
		string screen = Play("show");
		Assert.Contains(Slider + "/Sound [Sound_Button1]", screen);
		Assert.Contains(Slider + "/Music [Music_Button1]", screen);
		Assert.Contains(Slider + "/Vibrate [Vibrate_Button1]", screen);
		Assert.Contains("music playing", screen);
		Assert.Equal(new[] { "Music_Status=1", "Sound_Status=1", "Vibration_Status=1" }, File.ReadAllLines(Prefs).OrderBy(l => l));
		// Takes a hundred samples 0.1 s apart and marks each one where Play is drawn at a scale of
		// one point something.
		bool[] pulsing = Enumerable.Range(0, 100).Select(i => Play("wait 0.1", "show").Contains("Menu/Play scale 1.")).ToArray();
		// The first 19 samples (1.9 s) show no pulse.
		Assert.DoesNotContain(true, pulsing.Take(19));
		// Counts rising edges, where a sample is on and the sample before it is off; over the
		// remaining 8 s there must be two or three pulses.
		Assert.InRange(Enumerable.Range(1, 99).Count(i => pulsing[i] && !pulsing[i - 1]), 2, 3);
	}

	[Fact]
	public void SettingsSlidesTheButtonsOpenAndShutAndTheyAreShutWhenTheMenuComesBack()
	{
		// The panel sits at -310 when open and -700 when shut; each click takes 0.6 s to slide.
		Play("click Menu/Settings", "wait 0.6");
		Assert.Equal(Slider + " at 0,-310", Shown(Slider));
		Play("click Menu/Settings", "wait 0.6");
		Assert.Equal(Slider + " at 0,-700", Shown(Slider));
		// The third click leaves the panel open, so returning from a round shows that the menu
		// shuts it again.
		Play("click Menu/Settings", "wait 0.6");
		StartRound();
		Keep(3.2);
		Play("click " + Pause, "click GamePlay_UI/PauseScreen/Image/Menu");
		Assert.Equal(Slider + " at 0,-700", Shown(Slider));
	}

	[Fact]
	public void TogglesFlipTheirButtonAndSettingAndTheNextStartKeepsThem()
	{
		// Turning sound off still plays the tap of that click.
		Assert.Contains("sound: TapSound", Play("click " + Slider + "/Sound"));
		Assert.Equal(Slider + "/Sound [Sound_Button0]", Shown(Slider + "/Sound"));
		// Sound is now off, so the Music and Vibrate clicks make no tap sound.
		Assert.DoesNotContain("sound:", Play("click " + Slider + "/Music", "click " + Slider + "/Vibrate"));
		string screen = Play("show");
		Assert.Contains(Slider + "/Music [Music_Button0]", screen);
		Assert.Contains(Slider + "/Vibrate [Vibrate_Button0]", screen);
		Assert.DoesNotContain("music playing", screen);

		// Restarts the player on the same preferences file, so every button must come back from
		// the saved values.
		Player.Start();
		screen = Play("show");
		Assert.Contains(Slider + "/Sound [Sound_Button0]", screen);
		Assert.Contains(Slider + "/Music [Music_Button0]", screen);
		Assert.Contains(Slider + "/Vibrate [Vibrate_Button0]", screen);
		Assert.DoesNotContain("music playing", screen);
		Play("click " + Slider + "/Music", "click " + Slider + "/Sound");
		Assert.Contains("music playing", Play("show"));
		// Sound was switched back on at the line above, so this click is heard again.
		Assert.Contains("sound: TapSound", Play("click " + Slider + "/Vibrate"));
		Assert.Equal(Slider + "/Vibrate [Vibrate_Button1]", Shown(Slider + "/Vibrate"));
	}

	[Fact]
	public void InfoOpensHelpAndOkClosesItAndClearsThePause()
	{
		// isPause is set by hand so the test can show that OK on the help screen clears it.
		GamePlay_UI ui = GameObject.Find("Canvas").transform.FindChild("GamePlay_UI").GetComponent<GamePlay_UI>();
		ui.isPause = true;
		Play("click " + Slider + "/Info");
		Assert.NotNull(Shown("HelpScreen/OK"));
		Play("click HelpScreen/OK");
		Assert.Null(Shown("HelpScreen"));
		Assert.False(ui.isPause);
	}
}
