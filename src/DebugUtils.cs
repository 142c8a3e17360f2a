using UnityEngine;
using System.Collections.Generic;
using Priralin;

[ExecuteInEditMode]
public partial class DebugUtils : MonoBehaviour
{
    // A method with this signature should be returned in order to 
    // allow it to be hooked into the debug menu. 
    //
    // buttonText: the text that will appear next to the on screen 
    // button in the debug menu.
    //
    // pressed: true when the button is pressed. use this to know when
    // to apply whatever function the button does.
    public delegate void OnMenuOption(out string buttonText, bool pressed);

    /// <summary>
    /// The list is static, so options stay registered across instances and scene loads until
    /// RemoveAllMenuOptions is called.
    /// </summary>
    static List<MenuOptionState> menuOptions = new List<MenuOptionState>();

    public static void AddMenuOption(OnMenuOption o)
    {
        // Duplicates are detected by button text, not by delegate, so two options showing the same
        // label at registration count as one.
        if (!menuOptions.Contains(new MenuOptionState(o)))
            menuOptions.Add(new MenuOptionState(o));
    }

    public static void RemoveAllMenuOptions()
    {
        menuOptions.Clear();
    }

    void Start()
    {
        useGUILayout = false;
        AddMenuOption(CloseMenuOption);
        AddMenuOption(FPSCounter.DebugMenuOption);
        AddMenuOption(ScreenResWatcher.DebugMenuOption);
        AddMenuOption(Priralin.Profiler.DebugMenuOption);
        AddMenuOption(ResetPlayerPrefsMenuOption);
    }
    void CloseMenuOption(out string buttonText, bool pressed)
    {
        buttonText = "Close Menu";
        if (pressed)
            PlayerPrefs.SetInt("FGCDebug_MenuActivationStage", 0);
    }

    void ResetPlayerPrefsMenuOption(out string buttonText, bool pressed)
    {
        buttonText = "ResetPlyrPrefs";
        if (pressed)
            PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// A tap counts when the button is released; it is tested against the last position seen while
    /// the button was held.
    /// </summary>
    void CheckNextPress(Rect r)
    {
        if (Input.GetMouseButton(0))
            mousePos = Input.mousePosition;

        if (wasButtonDown && !Input.GetMouseButton(0))
        {
            // Stored in PlayerPrefs, so progress through the unlock survives restarts. A tap
            // outside the corner starts the sequence over.
            if (r.Contains(mousePos))
                PlayerPrefs.SetInt("FGCDebug_MenuActivationStage", PlayerPrefs.GetInt("FGCDebug_MenuActivationStage", 0) + 1);
            else
                PlayerPrefs.SetInt("FGCDebug_MenuActivationStage", 0);
        }

        wasButtonDown = Input.GetMouseButton(0);
    }

    void Update()
    {
        // Unlocking takes taps in the top-left, then top-right, then top-left corner. Input uses a
        // bottom-left origin, so the top strip of the screen is the last 50 pixels of y.
        if (PlayerPrefs.GetInt("FGCDebug_MenuActivationStage", 0) == 0)
        {
            CheckNextPress(new Rect(0, Screen.height - 50, 50, 50));
        }
        else if (PlayerPrefs.GetInt("FGCDebug_MenuActivationStage", 0) == 1)
        {
            CheckNextPress(new Rect(Screen.width - 50, Screen.height - 50, 50, 50));
        }
        else if (PlayerPrefs.GetInt("FGCDebug_MenuActivationStage", 0) == 2)
        {
            CheckNextPress(new Rect(0, Screen.height - 50, 50, 50));
        }
    }
    
    public virtual void OnGUI()
    {
        DrawUtilsDebug();
        // Stage 3 shows the menu; Close Menu resets it to 0.
        if (PlayerPrefs.GetInt("FGCDebug_MenuActivationStage", 0) != 3) {
            return;
		}

        Vector2 debugButtonSize = new Vector2(100, 40);
        Vector2 debugButtonPosition = new Vector2(0, 0);

        for (int i = 0; i < menuOptions.Count; i++)
        {
            string s;
            // Each option gets last frame's pressed flag, so a press is handled one frame after
            // the click.
            menuOptions[i].option(out s, menuOptions[i].state);
            menuOptions[i].state = DrawButton(s, ref debugButtonPosition, debugButtonSize);
        }
    }

    void DrawUtilsDebug()
    {
        if(PlayerPrefs.GetInt("Priralin.FPSCounter", 0) == 1)
            FPSCounter.DrawFPS();

        if(PlayerPrefs.GetInt("Priralin.ScreenResWatcher", 0) == 1)
            ScreenResWatcher.GuiUpdate();

        if(Priralin.Profiler.enabled)
            Priralin.Profiler.DrawInfo();
    }
    
    class MenuOptionState
    {
        public OnMenuOption option;
        public bool state; // true if pressed 
        public MenuOptionState(OnMenuOption o)
        {
            option = o;
            state = false;
        }


        /// <summary>
        /// Calls both delegates with pressed false to read their labels. Equals is overridden
        /// without GetHashCode, so hashed collections will not match equal options.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MenuOptionState tmp = obj as MenuOptionState;

            if (tmp == null)
                return false;

            string tmpS, thisS;

            tmp.option(out tmpS, false);
            option(out thisS, false);

            return tmpS == thisS;
        }

    }

    /// <summary>
    /// Draws a button at pos, then moves pos down by one button, to the next column at the
    /// screen's bottom.
    /// </summary>
    bool DrawButton(string text, ref Vector2 pos, Vector2 size)
    {
        bool pressed = GUI.Button(new Rect(pos.x, pos.y, size.x, size.y), text);
        pos.y += size.y;
        if (pos.y + size.y > Screen.height)
        {
            pos.y = 0;
            pos.x += size.x;
        }
        return pressed;
    }

    bool wasButtonDown = false;
    Vector2 mousePos = new Vector2(0, 0);
}
