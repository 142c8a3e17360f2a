// Small working replacement of the maker's UI library: a tree of controls built from JSON
// templates. Layout and drawing belong to the renderer and are not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace Priralin
{
	public class UIInfo
	{
		public string offset = "0%sw,0%sh";
		public string size;
		public float rotation;
		public string customTexture;
		public string spriteId;
		public string color = "255,255,255,255";
		public Vector2 uvMin = new Vector2(0f, 0f);
		public Vector2 uvMax = new Vector2(1f, 1f);

		public UIInfo Copy() { return (UIInfo)MemberwiseClone(); }
	}

	public class UIControl0
	{
		public string id = string.Empty;
		public UIInfo info = new UIInfo();

		public void MakeInfoUnique() { info = info.Copy(); }

		public void SetUVs(Vector2 min, Vector2 max)
		{
			info.uvMin = min;
			info.uvMax = max;
		}

		public void Realign() { }
	}

	public class UIControl_Container : UIControl0
	{
		public List<UIControl0> children = new List<UIControl0>();

		public void Add(UIControl0 c) { children.Add(c); }

		public void Add<T>(T c, bool unused, int index = -1) where T : UIControl0 { children.Add(c); }

		public void Remove(UIControl0 c) { children.Remove(c); }

		public T FindControl<T>(string controlId, bool recursive) where T : UIControl0
		{
			foreach (UIControl0 c in children)
			{
				if (c is T && c.id == controlId)
					return (T)c;
			}
			if (recursive)
			{
				foreach (UIControl0 c in children)
				{
					T found = c is UIControl_Container ? ((UIControl_Container)c).FindControl<T>(controlId, true) : null;
					if (found != null)
						return found;
				}
			}
			return null;
		}

		// The first child of that type.
		public T FindControl<T>(bool recursive) where T : UIControl0
		{
			foreach (UIControl0 c in children)
			{
				if (c is T)
					return (T)c;
				T found = recursive && c is UIControl_Container ? ((UIControl_Container)c).FindControl<T>(true) : null;
				if (found != null)
					return found;
			}
			return null;
		}

		public void DrawCallChanged() { }
	}

	public class UIControl_DrawCall : UIControl_Container
	{
		GameObject gameObject;

		public GameObject GetGameObject()
		{
			if (gameObject == null)
				gameObject = new GameObject(id);
			return gameObject;
		}
	}

	public class UIControl_Grid : UIControl_Container
	{
		public void RemoveAll() { children.Clear(); }
	}

	public class UIControl_Label : UIControl0
	{
		public string text = string.Empty;
	}

	public class UIControl_Sprite : UIControl0 { }

	public class UIControl_Button : UIControl_Container
	{
		int pressFrame = -1;

		// The tap; made by the start and tests.
		public void Press() { pressFrame = UISystem.frame; }

		public bool IsPressedOnce()
		{
			if (pressFrame != UISystem.frame)
				return false;
			pressFrame = -1;
			return true;
		}

		public bool ClickedOnce() { return IsPressedOnce(); }

		public void SetTextInChildLabels(string text)
		{
			foreach (UIControl0 c in children)
			{
				if (c is UIControl_Label)
					((UIControl_Label)c).text = text;
				else if (c is UIControl_Button)
					((UIControl_Button)c).SetTextInChildLabels(text);
			}
		}
	}

	public class UI
	{
		public void Add(UIControl_DrawCall dc) { }
		public void Update() { }
	}

	public static class UISystem
	{
		public static int frame;
		static Dictionary<string, JsonData> templates = new Dictionary<string, JsonData>();

		public static void Initialise() { templates.Clear(); }

		// Reads the templates of Resources/<path>.json.
		public static void RegisterConfig(string path)
		{
			TextAsset asset = Resources.Load(path) as TextAsset;
			if (asset == null)
			{
				Debug.LogError("UI config not found: " + path);
				return;
			}
			JsonData all = JsonMapper.ToObject(asset.text);
			foreach (string name in all.Keys)
				templates[name] = all[name];
		}

		public static T CreateControl<T>(string name) where T : UIControl0
		{
			JsonData t;
			if (!templates.TryGetValue(name, out t))
			{
				Debug.LogError("No UI template " + name);
				return null;
			}
			UIControl0 c = Build(t);
			c.id = name;
			return c as T;
		}

		static UIControl0 Build(JsonData t)
		{
			UIControl0 c;
			switch ((string)t["type"])
			{
				case "Container": c = new UIControl_Container(); break;
				case "DrawCall": c = new UIControl_DrawCall(); break;
				case "Label": c = new UIControl_Label(); break;
				case "Button": c = new UIControl_Button(); break;
				case "Sprite": c = new UIControl_Sprite(); break;
				case "Grid": c = new UIControl_Grid(); break;
				default: throw new InvalidDataException("Unknown UI control type " + t["type"]);
			}
			if (t.ContainsKey("id"))
				c.id = (string)t["id"];
			if (t.ContainsKey("text"))
			{
				if (c is UIControl_Label)
					((UIControl_Label)c).text = (string)t["text"];
				else
					((UIControl_Container)c).Add(new UIControl_Label { text = (string)t["text"] });
			}
			if (t.ContainsKey("children"))
			{
				foreach (JsonData child in t["children"])
					((UIControl_Container)c).Add(Build(child));
			}
			return c;
		}

		// Ends the frame: taps not read during it are dropped.
		public static void Update() { frame++; }
	}
}
