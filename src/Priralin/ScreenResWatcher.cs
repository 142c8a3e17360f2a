using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// Shows the screen resolution while its debug option is on.
	/// </summary>
	public class ScreenResWatcher
	{
		public static void GuiUpdate()
		{
			DebugGUI.Label(new Rect(10, 25, 200, 30), "Screen " + Screen.width + "x" + Screen.height);
		}

		public static void DebugMenuOption(out string buttonText, bool pressed)
		{
			int i = PlayerPrefs.GetInt("Priralin.ScreenResWatcher", 0);

			if (pressed)
			{
				i = i != 0 ? 0 : 1;
				PlayerPrefs.SetInt("Priralin.ScreenResWatcher", i);
			}

			buttonText = i == 1 ? "Screen Res ON" : "Screen Res OFF";
		}
	}
}
