// Stand-in for Unity Ads (namespace UnityEngine.Advertisements), not the ad service: it records the
// Initialize call, is ready once initialized, and prints the ad that a player would see.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		internal static bool initialized;

		public static bool isSupported { get { return true; } }
		public static void Initialize(string gameId, bool testMode) { initialized = true; }
		public static bool IsReady() { return initialized; }
		public static void Show(string placementId) { Console.WriteLine("ad: " + placementId); }
	}
}
