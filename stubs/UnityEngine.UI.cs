// Stand-in for Unity UI (namespace UnityEngine.UI), not Unity UI itself: only the members that src/
// calls. Nothing is drawn; the player prints these values as the screen.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Slider : Component
	{
		float sliderValue;
		public float value { get { return sliderValue; } set { sliderValue = Math.Clamp(value, 0f, 1f); } }
	}
}
