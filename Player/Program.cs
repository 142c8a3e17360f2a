// The start: plays the engine's part for the game. It builds the game object, sends it Start,
// then runs frames and input from commands read on standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using Priralin;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The one game object that Boot creates; Run and Frame send it every message.
	/// </summary>
	public static GameObject host;

	// Sets up the screen and the game object, and starts the game.
	public static void Boot()
	{
		// A fixed 1024x768 screen and a 30-frames-per-second step, so "wait 30" moves Time.time on
		// by one second.
		Screen.width = 1024;
		Screen.height = 768;
		Time.deltaTime = 1f / 30f;

		host = new GameObject("game");
		host.AddComponent<game>();
		host.AddComponent<DebugUtils>();
		// Start is sent only after both components are added.
		host.SendMessage("Start");
	}

	static void Main()
	{
		Boot();

		string line;
		// Reads until end of input; blank lines and lines starting with # are skipped, and every
		// other line is echoed with "> " before it runs.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			// Empty entries are dropped, so "touch  10 20" still gives the three words touch, 10
			// and 20; the line is non-empty after Trim, so cmd[0] always exists.
			Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}

		// Sent once, after standard input has ended.
		host.SendMessage("OnApplicationQuit");
	}

	static float Number(string s)
	{
		// The invariant culture always reads "0.5" with a dot, whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Run(string[] cmd)
	{
		switch (cmd[0])
		{
			case "wait":
				for (int i = 0; i < int.Parse(cmd[1]); i++)
					Frame();
				break;
			case "tap":
				// Searches the whole interface tree from its top, with inside false.
				UIControl_Button b = FindButton(game.The.ui, cmd[1], false);
				if (b == null)
					Console.WriteLine("no button " + cmd[1]);
				else
					b.Press();
				break;
			case "touch":
				// Commands give y from the top, while mousePosition counts from the bottom: "touch
				// 100 68" gives (100, 700). The button stays down until "release".
				Input.mousePosition = new Vector3(Number(cmd[1]), Screen.height - Number(cmd[2]), 0);
				Input.mouseButtons[0] = true;
				break;
			case "answer":
				// Rejoins the remaining words with single spaces, so "answer Bob  Smith" passes
				// "Bob Smith".
				EtceteraWrapper.AnswerPrompt(string.Join(" ", cmd, 1, cmd.Length - 1));
				break;
			case "cancel":
				EtceteraWrapper.CancelPrompt();
				break;
			case "release":
				Input.mouseButtons[0] = false;
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(cmd[1]), 0, 0);
				break;
			case "pause":
			case "resume":
				// "pause" sends true and "resume" sends false.
				host.SendMessage("OnApplicationPause", cmd[0] == "pause");
				break;
			case "show":
				Console.WriteLine("screen " + game.CurrentScreen.GetType().Name);
				Show(game.The.ui, "  ");
				foreach (string d in GUI.drawn)
					Console.WriteLine("  gui " + d);
				break;
			case "prefs":
				foreach (KeyValuePair<string, object> p in PlayerPrefs.All)
					Console.WriteLine("  " + p.Key + " = " + p.Value);
				break;
			default:
				Console.WriteLine("unknown command " + cmd[0]);
				break;
		}
	}

	public static void Frame()
	{
		// Each frame resets the GUI, then sends Update and OnGUI, and only then advances the
		// clock.
		GUI.NewFrame();
		host.SendMessage("Update");
		host.SendMessage("OnGUI");
		Time.time += Time.deltaTime;
	}

	// The button with that id, or the first button inside the control with that id.
	static UIControl_Button FindButton(UIControl_Container c, string id, bool inside)
	{
		// Depth first: once a control with the id is passed, inside becomes true for its subtree,
		// so the first button below it is returned; a button with the id itself returns at once.
		foreach (UIControl0 child in c.children)
		{
			if (child is UIControl_Button && (inside || child.id == id))
				return (UIControl_Button)child;
			UIControl_Container sub = child as UIControl_Container;
			UIControl_Button found = sub == null ? null : FindButton(sub, id, inside || child.id == id);
			if (found != null)
				return found;
		}
		return null;
	}

	static void Show(UIControl_Container c, string indent)
	{
		foreach (UIControl0 child in c.children)
		{
			if (child is UIControl_Label)
				Console.WriteLine(indent + child.id + ": " + ((UIControl_Label)child).text.Replace("\n", " "));
			else if (child is UIControl_Button)
				Console.WriteLine(indent + "[" + child.id + "]" + ButtonText((UIControl_Button)child));
			else if (child.info.customTexture != null || child.info.spriteId != null)
				Console.WriteLine(indent + "image " + (child.info.customTexture ?? child.info.spriteId) + " at " + child.info.offset);
			else if (child.id.Length > 0)
				Console.WriteLine(indent + "<" + child.id + ">");
			// Buttons are not descended into; their label already shows through ButtonText.
			if (child is UIControl_Container && !(child is UIControl_Button))
				Show((UIControl_Container)child, indent + "  ");
		}
	}

	static string ButtonText(UIControl_Button b)
	{
		UIControl_Label l = b.FindControl<UIControl_Label>(true);
		// An empty string when the button holds no label.
		return l == null ? "" : " " + l.text;
	}
}
