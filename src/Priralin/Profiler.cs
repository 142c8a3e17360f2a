/*
 * Measures named sections of each frame with Stopwatch timestamps while enabled, adding repeated
 * names into one total, and draws the totals as debug labels. StartFrame clears the totals and any
 * sections left open, so it must come first each frame; each EndSection closes the latest
 * StartSection, so a nested section's time also counts toward its parent.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// Times the named sections of each frame while enabled; sections may nest.
	/// </summary>
	public class Profiler
	{
		public static bool enabled = false;

		// Milliseconds per section in the current frame, in the order they ended.
		public static Dictionary<string, double> sections = new Dictionary<string, double>();

		static Stack<KeyValuePair<string, long>> open = new Stack<KeyValuePair<string, long>>();

		public static void StartFrame()
		{
			sections.Clear();
			open.Clear();
		}

		public static void StartSection(string name)
		{
			if (enabled)
				open.Push(new KeyValuePair<string, long>(name, Stopwatch.GetTimestamp()));
		}

		public static void EndSection()
		{
			if (!enabled || open.Count == 0)
				return;

			KeyValuePair<string, long> s = open.Pop();
			// Ticks to milliseconds: 30,000 ticks at a frequency of 10,000,000 per second give 3
			// ms.
			double ms = (Stopwatch.GetTimestamp() - s.Value) * 1000.0 / Stopwatch.Frequency;
			double sum;
			sections.TryGetValue(s.Key, out sum);
			sections[s.Key] = sum + ms;
		}

		public static void DrawInfo()
		{
			float y = 40;
			foreach (KeyValuePair<string, double> s in sections)
			{
				DebugGUI.Label(new Rect(10, y, 300, 20), s.Key + " " + s.Value.ToString("0.00") + "ms");
				y += 20;
			}
		}

		public static void DebugMenuOption(out string buttonText, bool pressed)
		{
			if (pressed)
				enabled = !enabled;

			buttonText = enabled ? "Profiler ON" : "Profiler OFF";
		}
	}
}
