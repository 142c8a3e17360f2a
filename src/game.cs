/*
 * Acts as the game's global hub as a Unity MonoBehaviour. The constructor stores the instance in a
 * static field. Start then wipes stale PlayerPrefs, builds and initialises every screen object,
 * activates the loading screen, and sets up middleware, remote config, currency defaults,
 * purchases and the UI root. Each frame, Update hands the delta time to whichever screen
 * ActivateScreen last made current, then ticks the UI system, sound manager, middleware and a
 * purchase counter. Persistent state such as currencies, characters, sound toggles and cheats
 * lives in PlayerPrefs keys behind static helpers, many of which also read tuning values from
 * RemoteConfig.data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Priralin;

using System.Xml.Serialization;

public class game : MonoBehaviour {
/// <summary>
/// Runs when Unity creates the component and points the static The at this instance, so InitUI and
/// other code can reach its instance fields through the class; a second instance would replace the
/// reference.
/// </summary>
public game()
		{
		game.The = this;
		currentScreen = null;

		}

    public const int NUM__PARTICLE_LAYERS = 2;
    /// <summary>
    /// Caps every star count below and sets the length of the array CreateNewStars returns.
    /// </summary>
    public const int MAX_STARS = 3;

    /// <summary>
    /// Screen identifiers passed to CreateNewStars; only SCREEN_JUMP and SCREEN_SIMON change which
    /// filled-star sprite it picks.
    /// </summary>
    public const int SCREEN_SING = 0;
    public const int SCREEN_JUMP = 1;
    public const int SCREEN_SIMON = 2;
    public const int SCREEN_CLIMB = 3;

    static ParticleManager2D particleManager;

    // non static
    public UI uiRoot;
    public UIControl_DrawCall ui;

    public static game The;

    /////////////////////////////

 


    public static bool DEV_SETUP = false;
    public static bool FORCE_TRIAL = false;
    public static bool CANT_DIE = false; // make it so that it's difficult to die, and easy to get picked if you are stupid
    public static bool SLOW_DIE = false;
    
    public static bool TEST_HIGHSCORETABLE = false;



    public static bool ENABLE_CHEAT = false; // allow pressing buttons

    public static bool EXCEPTION_HANDLER_OFF = false; // disable catching of errors (let game crash at last error)

    public static bool SCROLL_TEST = false; // for testing (turns music game into a fixed scroll speed and no game over and different music)

    public static bool QUICKSKATE = false; // Quickly cycle between ice skating stages
    public static bool QUICKPOGO = false;  // Quickly cycle between pogo sitck climb stages
    public static bool QUICKSIMON = false; // Quickly cycle between simon stages
    public static bool QUICKSING = false;  // Quickly cycle between music stages
    public static bool QUICKSHOP = false;  // Quickly, get to the shop - skipping tutorials etc.

    public static float MUSIC_VOLUME = 0.8f;

    public static float JUMP_MUSIC_VOLUME = 0.3f;
    public static float JUMP_SFX_VOLUME = 0.15f;   

    public static bool NO_PLAYER_PREF_TEXT = true;

    /// <summary>
    /// Start compares the stored value with a strict less-than, so raising this wipes every key,
    /// including currencies and owned characters, while lowering it wipes nothing.
    /// </summary>
    public static int PREFS_VERSION = 3; // change this every time you need to wipe the prefs

    static LoadingScreen loadingScreen = null;
    public static SingScreen mainScreen = null;
    static GameScreen currentScreen = null;
    public static JumpScreen jumpScreen = null;
    public static ClimbScreen climbScreen = null;
    public static SimonScreen simonScreen = null;
    public static HomeScreen homeScreen = null;
    public static GamesRoomScreen gamesScreen = null;
    public static MallScreen mallScreen = null;

    /// <summary>
    /// Both generators use the same fixed seed, so each run produces the same sequence, and the two
    /// stay identical if they are called the same number of times.
    /// </summary>
    public static System.Random GeneralRandom = new System.Random(1984);
    public static System.Random CheckRandom = new System.Random(1984);

    /// <summary>
    /// -1 means no background has been started yet; PlayNextBackground uses it to play index 0 with
    /// a different second argument on its first call.
    /// </summary>
    static int nextBackground = -1;
    /// <summary>
    /// Remembers the index last started by PlayNextBackground so PlaySameBackground can restart it.
    /// </summary>
    static int sameBackground = 0;

    public static int jumpGraphics = 0; // 0:generic  1:block head  2:Cat

    /// <summary>
    /// The stored value defaults to 1, and only an exact 0 counts as off; any other stored number
    /// reads as on.
    /// </summary>
    public static bool SOUND_OFF
    {
        get
        {
            return PlayerPrefs.GetInt("Enable_SoundFx", 1) == 0;
        }
    }
 
    public static bool MUSIC_OFF
    {
        get
        {
            return PlayerPrefs.GetInt("Enable_Music", 1) == 0;
        }
    }

    public static SingScreen MainScreen
    {
        get { return mainScreen; }
    }

    // Ads  /////////

    public static bool showReturnAd
    {
        get{ 
            // Remote flags switch return ads off per platform; every platform other than iPhone
            // falls under the returnAdsGoogle flag.
            if(Application.platform == RuntimePlatform.IPhonePlayer && RemoteConfig.data.returnAdsApple == 0){
                return false;
            }
            if(Application.platform != RuntimePlatform.IPhonePlayer && RemoteConfig.data.returnAdsGoogle == 0){
                return false;
            }

            return _showReturnAd;}
        set{_showReturnAd = value;}
    }
    public static bool _showReturnAd = false;
    /// <summary>
    /// Counter for showHomeAd; Start overwrites this initial 10 with a per-platform offset from
    /// remote config.
    /// </summary>
    public static int _showHomeAd = 10;

    public static bool showHomeAd
    {
        // Reading this property has a side effect: each read bumps the counter, and the read that
        // reaches 3 returns true and resets it to 0. Starting from 0, reads give false, false,
        // true; starting from 10, the first read is already true.
        get{
            int RETURN_AD_INTERVAL = 3;
            _showHomeAd++;
            if(_showHomeAd >= RETURN_AD_INTERVAL)
            {
                _showHomeAd = 0;
                return true;
            }

            return false;
        }
    }

    // End of Ads  /////////

    public static GameScreen CurrentScreen
    {
        get
        {
            return currentScreen;
        }
    }

    public static ParticleManager2D ParticleManager
    {
        get { return particleManager; }
    }

    // Characters ////////////////////////////
    public static int NumCharacters
    {
        // Count of characters created so far; CreateNewCharacter uses it as the next id, so ids
        // run 0, 1, 2 without gaps.
        get {  return PlayerPrefs.GetInt("New_Owned_Num", 0); }
        set { PlayerPrefs.SetInt("New_Owned_Num", value); }
    }
    // End of Characters ////////////////////////////

    // Coins ////
    public static int Charm
    {
        // Until the key exists, the starting value comes from remote config; Start writes the key
        // once so later reads stop depending on it.
        get { return PlayerPrefs.GetInt("Total_Charm", RemoteConfig.data.startCharm); }
        set { PlayerPrefs.SetInt("Total_Charm", value); Debug.Log("Charm Now: " + value); }
    }

    public static int Love
    {
        get { return PlayerPrefs.GetInt("Total_Love", RemoteConfig.data.startLove); }
        set { PlayerPrefs.SetInt("Total_Love", value); Debug.Log("Love Now: " + value); }
    }

    // end of coins /////////
    
	void InitialiseABTests()
	{
		// Assigns the group once and keeps it in PlayerPrefs; Start calls this after the version
		// wipe, so a wipe produces a fresh random group.
		if(!PlayerPrefs.HasKey("ABUser"))
		{
			if(UnityEngine.Random.value > 0.5f)
			{
				PlayerPrefs.SetString("ABUser", "_A");				
			}
			else
			{
				PlayerPrefs.SetString("ABUser", "_B");								
			}
			
		}
	}

    /// <summary>
    /// The Love total is rounded down to whole tens, and each ten is worth 10 * marbleExchange
    /// Charm. Example: Charm 5, Love 25, marbleExchange 2 gives 5 + 2*10*2 = 45. Having exactly the
    /// needed amount is enough.
    /// </summary>
    public static bool CanTrade(int needed)
    {
        int carm = Charm;
        int love = Love;
        // Integer division drops the remainder, so Love 29 counts as 2 tens, the same as 20.
        love = love / 10;
        carm += love * 10 * RemoteConfig.data.marbleExchange;

        if(carm >= needed)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Indices 0, 1, 4 and 5 are the music tracks that PlayNextBackground cycles through; any other
    /// playing index starts the next track in that rotation.
    /// </summary>
    public static void CheckPlayingMusic(float vol)
    {
        int playing = SoundManager.The().playingBackIdx;
        if(playing == 0 || playing == 1 || playing == 4 || playing == 5)
        {
            return; // still playing
        }

        PlayNextBackground(vol);
    }

    public static void PlaySameBackground(float vol)
    {
        SoundManager.The().PlayBackground(sameBackground, 0.5f, vol, true);
    }

    /// <summary>
    /// Steps through 0, 1, 4, 5 and back to 0, skipping the crowd sounds at 2 and 3 and the tracks
    /// at 6 and 7. Trace from -1: plays 0 and moves to 1, plays 1 and moves 2 to 4, plays 4 and
    /// moves to 5, plays 5 and wraps 6 to 0.
    /// </summary>
    public static void PlayNextBackground(float vol)
    {
        // play next background!
        if(nextBackground < 0)
        {
            nextBackground = 0;
            SoundManager.The().PlayBackground(nextBackground, 0.0f, vol, true);
        }else
        {
            SoundManager.The().PlayBackground(nextBackground, 0.5f, vol, true);            
        }
        sameBackground = nextBackground;

        nextBackground++;
        if(nextBackground == 2)
            nextBackground = 4;

        if(nextBackground > 5)
            nextBackground = 0;
    }

    /// <summary>
    /// Strictly less than, so a wardrobe holding exactly its capacity rejects further characters.
    /// </summary>
    public static bool CanSendToWardrobe()
    {
        int max = Wardrobe.capacity;
        int stored = Characters.The().WardrobeContents();
    
        return stored < max;
    }


    /// <summary>
    /// Ticks count 100-nanosecond steps from the start of the DateTime range in local time, so the
    /// value moves when the device clock or time zone changes; the whole-minute count still fits in
    /// an int.
    /// </summary>
    public static int GetMinutesFromTick()
    {
        long ticks = System.DateTime.Now.Ticks;
       
        double minutes = new System.TimeSpan(ticks).TotalMinutes;

        return (int)minutes;
    }

    public static int GetDaysFromTick()
    {
        long ticks = System.DateTime.Now.Ticks;

        double days = new System.TimeSpan(ticks).TotalDays;

        return (int)days;
    }

    /// <summary>
    /// Owned types are found by key presence and their levels are summed, with a missing level
    /// counted as 1. Two owned types at levels 3 and 4 give 2 * 7 = 14. Total_Characters is raised
    /// to match the owned count but never lowered.
    /// </summary>
    public int GetZooRating()
    {
        int rating = 0;

        int numChars = 0;
        int totalLev = 0;
        for(int i = 0; i < Characters.MAX_TYPES; i++)
        {
            if(PlayerPrefs.HasKey("Character_Owned" + i))
            {
                numChars++;
                totalLev += PlayerPrefs.GetInt("CharacterLevel_" + i, 1);
            }
        }

        // if we have more characters now, then update!
        int totChar = PlayerPrefs.GetInt("Total_Characters", 0);
        while(totChar < numChars)
        {
            totChar++;
            PlayerPrefs.SetInt("Total_Characters", totChar);
        }

        rating = numChars * totalLev;

        return rating;
    }

    void Start()
    {
        // On Android only landscape autorotation stays enabled, so the device can flip between the
        // two landscape sides but never turn to portrait.
        if(Application.platform == RuntimePlatform.Android)
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
        }

        int pv = PlayerPrefs.GetInt("Prefs_Version", 0);
        
        if(pv < PREFS_VERSION)
        {
            // Removes every key, including the version key, so the version must be written again
            // straight after or the wipe would repeat on each launch.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("Prefs_Version", PREFS_VERSION);
        }

		
		InitialiseABTests();

        Application.targetFrameRate = 60;
        useGUILayout = false;

        UISystem.Initialise();

        SoundManager soundMan = SoundManager.The();

        // Eight slots; PlayNextBackground and CheckPlayingMusic rely on the music tracks sitting
        // at indices 0, 1, 4 and 5.
        soundMan.BackgroundNames = new string[8];
        soundMan.BackgroundNames[0] = "Music/Intro";
        soundMan.BackgroundNames[1] = "Music/ToughToCrack";
        soundMan.BackgroundNames[2] = "Sounds/Crowd0";
        soundMan.BackgroundNames[3] = "Sounds/Crowd1";
        soundMan.BackgroundNames[4] = "Music/JumpBackground1";
        soundMan.BackgroundNames[5] = "Music/TowardsTheLight";
        soundMan.BackgroundNames[6] = "Music/SuperWin";
        soundMan.BackgroundNames[7] = "Music/Whoopsie";

        particleManager = new ParticleManager2D(NUM__PARTICLE_LAYERS);

        // Every screen is created and given Init before any is activated, because ActivateScreen
        // calls OnActivate and the Go/Start helpers expect the static fields to be filled.
        mainScreen = new SingScreen();
        mainScreen.Init();


        jumpScreen = new JumpScreen();
        jumpScreen.Init();
        
        climbScreen = new ClimbScreen();
        climbScreen.Init();

        simonScreen = new SimonScreen();
        simonScreen.Init();

        loadingScreen = new LoadingScreen();
        loadingScreen.Init();

        homeScreen = new HomeScreen();
        homeScreen.Init();

        gamesScreen = new GamesRoomScreen();
        gamesScreen.Init();

        mallScreen = new MallScreen();
        mallScreen.Init();

        // The loading screen becomes current before middleware and remote config are set up, so it
        // is the first screen to run Update.
        ActivateScreen(loadingScreen);

        firstUpdate = true;

        

        ConfigFileContents configData = ConfigFileParser.ParseTextResource("Config/MWConfig", null);
        Middleware.Init(configData, AppStore.GooglePlayStore);

        RemoteConfig.Init();

        // Copies the coin total from the older Total_Coins key into Total_Charm on the first run
        // that lacks the new key, falling back to the remote starting amount.
        if(!PlayerPrefs.HasKey("Total_Charm"))
        {
            int oldCoins = PlayerPrefs.GetInt("Total_Coins", RemoteConfig.data.startCharm);
            PlayerPrefs.SetInt("Total_Charm", oldCoins);
        }
        if(!PlayerPrefs.HasKey("Total_Love"))
        {
            PlayerPrefs.SetInt("Total_Love", RemoteConfig.data.startLove);
        }

        // Runs after RemoteConfig.Init because the item descriptions come from GetCoinsForIAP,
        // which reads the remote multiplier.
        InitialiseIAPS();
        InitUI();

        Screen.sleepTimeout = -1; //NeverSleep = -1 SleepTimeout = -2

        // Seeds the home-ad counter per platform so the first ad appears after a remotely chosen
        // number of showHomeAd reads.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _showHomeAd = RemoteConfig.data.homeAdsOffsetApple;
        }else{
            _showHomeAd = RemoteConfig.data.homeAdsOffsetGoogle;
        }        
    }
    /// <summary>
    /// Rotation is in degrees around the z axis and relative to the parent transform; controls
    /// without a GameObject are skipped.
    /// </summary>
    public static void RotateDrawcall(UIControl_DrawCall draw, float rotation)
    {
        if (draw.GetGameObject() == null)
            return;

        Quaternion rot = Quaternion.Euler(new Vector3(0.0F, 0.0F, rotation));
        draw.GetGameObject().transform.localRotation = rot;
    }
   /// <summary>
   /// All configs are registered before CreateControl is called; the shared root draw call is then
   /// handed to UISpriteHelper through The, which is this instance.
   /// </summary>
   void InitUI()
    {
        //Load Configs
        UISystem.RegisterConfig("NewUI/UIBase");
        UISystem.RegisterConfig("NewUI/UIRewards");
        UISystem.RegisterConfig("NewUI/UIPopup");
        UISystem.RegisterConfig("NewUI/UIHome");
        UISystem.RegisterConfig("NewUI/UIStores");
        UISystem.RegisterConfig("NewUI/UIMiniGames");

        uiRoot = new UI();

        //Draw Calls
        ui = UISystem.CreateControl<UIControl_DrawCall>("rootDrawCall");
        uiRoot.Add(ui);

        UISpriteHelper.uiRoot = The.ui;
    }

    /// <summary>
    /// Debug menu handlers share one pattern: each call fills in the button label, and only a call
    /// with pressed set changes the stored value first.
    /// </summary>
    void DebugMenuNextBell( out string buttonText, bool pressed)
    {   

        int bellIndex = PlayerPrefs.GetInt("BellNumber", 0);
        if(pressed)
        {
            bellIndex++;
            PlayerPrefs.SetInt("BellNumber", bellIndex);
        }
        buttonText = "+Bell #" + bellIndex;
    }
     void DebugMenuPrevBell( out string buttonText, bool pressed)
    {   
        int bellIndex = PlayerPrefs.GetInt("BellNumber", 0);
        if(pressed)
        {
            bellIndex--;
            PlayerPrefs.SetInt("BellNumber", bellIndex);
        }
        buttonText = "-Bell #" + bellIndex;
    }
    /// <summary>
    /// Flips the stored 0/1 flag that every CalcStarCount method reads to make one unit worth a
    /// star.
    /// </summary>
    void DebugMenuEasyStars( out string buttonText, bool pressed)
    {   

        bool stars = (PlayerPrefs.GetInt("Cheat_EasyStars", 0) == 1);
        if(pressed)
        {
            stars = !stars;
            PlayerPrefs.SetInt("Cheat_EasyStars", (!stars?0:1));
        }
        buttonText = "Easy Stars " + (!stars?"OFF":"ON");
       
    }
    /// <summary>
    /// Adds 50 to the Total_Love key, not to Charm, whatever the label says.
    /// </summary>
    void DebugMenuGetCoins( out string buttonText, bool pressed)
    {
        int num = PlayerPrefs.GetInt("Total_Love", 0);
        if(pressed)
        {
            num += 50;
            PlayerPrefs.SetInt("Total_Love", num);    
        }
        buttonText = "Get Coins";
    }
    void DebugMenuSoundOnOff(out string buttonText, bool pressed)
    {
       
        int snd = PlayerPrefs.GetInt("Enable_SoundFx", 1);
        if(pressed)
        {
            // (x + 1) % 2 flips 1 to 0 and 0 to 1; the label reads SOUND_OFF after the write, so
            // it already shows the new state.
            snd = (snd + 1) % 2;
            PlayerPrefs.SetInt("Enable_SoundFx", snd);    
        }
        buttonText = "Sound Effects " + (!SOUND_OFF?"ON":"OFF");
    }
    void DebugMenuMusicOnOff(out string buttonText, bool pressed)
    {        
        int mus = PlayerPrefs.GetInt("Enable_Music", 1);
        if(pressed)
        {
            mus = (mus + 1) % 2;
            PlayerPrefs.SetInt("Enable_Music", mus); 
        }

        buttonText = "Music " + (!MUSIC_OFF?"ON":"OFF");
    }
    void DebugMenuABUser(out string buttonText, bool pressed)
    {       
        string abUser = PlayerPrefs.GetString("ABUser");
        
        if(pressed)
        {
			// Any value other than "_A", including an empty one, becomes "_A".
			if(abUser == "_A")
			{
				abUser = "_B";
			}else{
				abUser = "_A";
			}
			PlayerPrefs.SetString("ABUser", abUser); 
        }
        buttonText = "ABuser " + abUser;
    }
    /// <summary>
    /// Only the first touch is used, and y is flipped so the origin is at the top left; with no
    /// touches the mouse position is used instead.
    /// </summary>
    public static Vector2 GetMouseOrTouchPosition()
    {
        Vector2 mousePos;
        foreach(Touch t in Input.touches)
        {
            mousePos = t.position;
            mousePos.y = Screen.height - mousePos.y;
            return mousePos;
        }

        mousePos = Input.mousePosition;
        mousePos.y = Screen.height - mousePos.y;
        return mousePos;

    }

    public static float ScreenWidOverH()
    {
        return (float)Screen.width / (float)Screen.height;
    }

    public static float ScreenHOverWid()
    {
        return (float)Screen.height / (float)Screen.width;
    }

    /// <summary>
    /// Standard counter-clockwise rotation with the angle in radians, unlike RotateDrawcall, which
    /// takes degrees. Rotating (1, 0) by pi/2 gives about (0, 1).
    /// </summary>
    public static Vector2 RotateVector(Vector2 off, float rotation)
    {
        float cos = Mathf.Cos(rotation);
        float sin = Mathf.Sin(rotation);

        Vector2 rotated = new Vector2(off.x * cos - off.y * sin, off.x * sin + off.y * cos);
        return rotated;
    }

    /// <summary>
    /// Type and name are stored under the next sequential id before the count is bumped, so
    /// Characters.RefreshCharacters already sees the new entry.
    /// </summary>
    public static void CreateNewCharacter(int typeId, string name)
    {
        int newId = NumCharacters;


        PlayerPrefs.SetInt("TypeID_" + newId, typeId);
        PlayerPrefs.SetString("CharacterName_" + newId, name);

        NumCharacters = newId + 1;
        
        Characters.The().RefreshCharacters();
    }

    public static int petNameIdx = 0;
    /// <summary>
    /// Only one pending prompt is tracked, because the index is kept in a static field; both
    /// handlers unsubscribe themselves when either prompt event fires.
    /// </summary>
    public void AddPetCallback (int idx)
    {
        petNameIdx = idx;
        EtceteraWrapper.promptFinishedWithTextEvent += PetNamed;
        EtceteraWrapper.promptCancelledEvent+= PetNameCancel;

    }
    /// <summary>
    /// Only the first character changes: "bob" becomes "Bob", and null or empty gives an empty
    /// string.
    /// </summary>
    public static string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }
    public string Truncate(string val, int maxLength)
    {
        // Cuts to the first maxLength characters: "abcdefghijkl" with 10 gives "abcdefghij".
        return val.Length <= maxLength ? val : val.Substring(0, maxLength);
    }

    /// <summary>
    /// Unsubscribes first so a later prompt cannot reach this handler again, then stores the name
    /// capitalised and cut to 10 characters before fading out the current screen.
    /// </summary>
    public void PetNamed (string str)
    {
        EtceteraWrapper.promptFinishedWithTextEvent -= PetNamed;
        EtceteraWrapper.promptCancelledEvent-= PetNameCancel;

        int idx = petNameIdx;
        

        string s = UppercaseFirst(str);

        string toUse = Truncate(s, 10);
        
        
        PlayerPrefs.SetString("CharacterName_" + idx, toUse);

        CurrentScreen.FadeOut(0.5f, 0);
    }
    
    public void PetNameCancel ()
    {   
        EtceteraWrapper.promptFinishedWithTextEvent -= PetNamed;
        EtceteraWrapper.promptCancelledEvent-= PetNameCancel;

        CurrentScreen.FadeOut(0.5f, 0);
    }

    public static string GetColorString(Color col)
    {
        string str = string.Empty;

        // Each channel is scaled to 0..255 by truncation and capped above only: (1, 0.5, 0, 1)
        // gives "255,127,0,255".
        int cr = (int)(col.r*255.0f);

        if(cr > 255)
            cr = 255;

        str += cr;

        int cg = (int)(col.g*255.0f);

        if(cg > 255)
            cg = 255;

        str += ",";
        str += cg;

        int cb = (int)(col.b*255.0f);

        if(cb > 255)
            cb = 255;

        str += ",";
        str += cb;

        int ca = (int)(col.a*255.0f);

        if(ca > 255)
            ca = 255;

        str += ",";
        str += ca;

        return str;
    }

    /// <summary>
    /// Runs from red at 0 through yellow at 0.5 to green at 1. For 0.75, g = 0.25 / 0.5 = 0.5,
    /// which gives Color(0.5, 1, 0) and "127,255,0,255" with the default alpha of 1.
    /// </summary>
    public static string GetGradientColour(float grad)
    {

        Color outcol = Color.green;
        // 0...1!
        if(grad > 0.5f)
        {
            float g = (1.0f - grad) / 0.5f;
            
            outcol = new Color(g, 1, 0);
        }else{
            float r = grad / 0.5f;
            
            outcol = new Color(1, r, 0);
            

        }

        return GetColorString(outcol);
    }

    /// <summary>
    /// True while any touch exists or the left or right mouse button is held, not only on the frame
    /// it is pressed.
    /// </summary>
    public static bool GetMouseOrTouchDown()
    {
        return (Input.touchCount > 0 || Input.GetMouseButton(0) ||  Input.GetMouseButton(1));
    }

    /// <summary>
    /// A null screen is rejected and leaves the current screen running. Otherwise the old screen is
    /// deactivated before the new one is activated; passing the current screen deactivates and then
    /// reactivates it.
    /// </summary>
    static bool ActivateScreen(GameScreen screen)
    {
        if (screen == null)
        {
            Debug.LogError("Invalid screen!");
            return false;
        }

        if (currentScreen != null)
        {
            currentScreen.OnDeactivate();
        }

        currentScreen = screen;
        screen.OnActivate();
        return true;
    }


    /// <summary>
    /// Level 1 or lower returns the base, and each extra level multiplies and truncates in turn.
    /// With base 100 and increase 1.5, level 3 gives 150 and then 225.
    /// </summary>
    public static int CalcXPTargetFromLevel(int level)
    {
        int baseXP = RemoteConfig.data.levelXPBase;

        for (int i = 0; i < level-1; i++)
        {
            baseXP = (int)(baseXP * RemoteConfig.data.levelXPIncrease);
        }

        return baseXP;
    }

    /// <summary>
    /// The screen is activated before NewGame so the new game starts on the current screen; bAgain
    /// and rarity are set first because NewGame runs after them.
    /// </summary>
    public static void StartMusicGame(Character cha)
    {
        ActivateScreen(MainScreen);
        MainScreen.bAgain = false;
        MainScreen.rarity = cha.options.rarity;
        MainScreen.NewGame(cha);
    }

    public static void StartJumpGame(Character cha)
    {
        ActivateScreen(jumpScreen);
        jumpScreen.bAgain = false;
        jumpScreen.rarity = cha.options.rarity;
        jumpScreen.NewGame(cha);      
    }

    public static void StartClimbGame(Character cha)
    {
        ActivateScreen(climbScreen);
        climbScreen.bAgain = false;
        climbScreen.rarity = cha.options.rarity;
        climbScreen.NewGame(cha);      
    }
	
    public static void StartSimonGame(Character cha)
    {
        ActivateScreen(simonScreen);
        simonScreen.bAgain = false;
        simonScreen.rarity = cha.options.rarity;
        simonScreen.NewGame(cha);      
    }

    /// <summary>
    /// Maps note codes to pitch offsets in twelfths between -1 and 2/3, with code 4 at 0. Codes
    /// above 100 sit between the plain codes, for example 102 gives -5/12 between 1 at -1/2 and 2
    /// at -1/3. Any unlisted code also returns 0, which looks the same as code 4.
    /// </summary>
    public static float ConvertNoteToPitch(int note)
    {
        float pitch = 0;

        switch (note)
        {
            case -101: //B minor
                pitch = -5.0f/6.0f;
                break;
            case -3:
                pitch = -1.0f;
			break;
            case -2:
                pitch = -0.91666666666666666666666666666667f;
			break;
            case -1: // A
                pitch = -0.75f;
			break;
            case 0:
                pitch = -0.58333333333333333333333333333333f;
			break;
            case 1: // A#
                pitch = -0.5f;
			break;
            case 102: // C minor
                pitch = -5.0f/12.0f;
			break;
            case 2: // B
                pitch = -1.0f/3.0f;
			break;
            case 103: // So C#
                pitch = -1.0f/4.0f;
			break;
            case 3: // C0
                pitch = -1.0f/6.0f;
			break;
            case 104: // C#
                pitch = -1.0f/12.0f;
			break;
            case 4: // D
                pitch = 0.0f;
			break;
            case 5:
                pitch = 1.0f/12.0f;
			break;
            case 106: // D major
                pitch = 1.0f/6.0f;
			break;
            case 6:
                pitch = 0.25f;
			break;
            case 107:// So D#
                pitch = 1.0f/3.0f;
			break;
            case 7:
                pitch = 5.0f/12.0f;
			break;
            case 8:
                pitch = 0.5f;
			break;
            case 109: // E minor
                pitch = 7.0f/12.0f;
			break;
            case 9:
                pitch = 2.0f/3.0f;
			break;
        }

        return pitch;
    }

    /// <summary>
    /// One star per 60 seconds, capped at MAX_STARS: 150 seconds gives 2. The easy-stars cheat
    /// makes each second worth a star.
    /// </summary>
    public static int CalcStarCountTime(float time, int character)
    {
        float secondsPerStar = 60;
        if(PlayerPrefs.GetInt("Cheat_EasyStars", 0) == 1)
        {
            secondsPerStar = 1;
        }

        int stars = (int)(time/secondsPerStar);
        stars = Mathf.Min(MAX_STARS, stars);

        return stars;

    }

	public static float HeightPerStar(int character)
	{
		float heightPerStar = 35;
		return heightPerStar;
	}
	
    public static float SimonPerStar(int character)
    {
        float simonPerStar = 4;
        return simonPerStar;
    }

	public static float DistPerStar(int character)
	{
		float distPerStar = 60;
		return distPerStar;
	}

    /// <summary>
    /// Any current screen other than the jump screen, including menus, falls through to the climb
    /// screen's offset.
    /// </summary>
    public static float PosOffset()
    {
        if(currentScreen == jumpScreen)
        {
            return jumpScreen.PosOffset();
        }

        return climbScreen.PosOffset();
    }

    public static float PosYOffset()
    {
        if(currentScreen == jumpScreen)
        {
            return 0;
        }

        return climbScreen.PosYOffset();
    }
    /// <summary>
    /// Four points per star by default, so a score of 9 gives 2 stars and 12 or more gives the cap
    /// of 3.
    /// </summary>
    public static int CalcStarCountSimon(float score, int character)
    {
        float scorePerStar = SimonPerStar(character);
        if(PlayerPrefs.GetInt("Cheat_EasyStars", 0) == 1)
        {
            scorePerStar = 1;
        }
        
        int stars = (int)(score/scorePerStar);
        stars = Mathf.Min(MAX_STARS, stars);
        
        return stars;
        
    }
	
	/// <summary>
	/// 35 units per star, so a height of 80 gives 2 stars.
	/// </summary>
	public static int CalcStarCountHeight(float height, int character)
	{
		float heightPerStar = HeightPerStar(character);
		if(PlayerPrefs.GetInt("Cheat_EasyStars", 0) == 1)
		{
			heightPerStar = 1;
		}

		int stars = (int)(height/heightPerStar);
        stars = Mathf.Min(MAX_STARS, stars);

		return stars;
		
	}	
	
	public static int CalcStarCountDist(float dist, int character)
	{
		float distPerStar = DistPerStar(character);
		if(PlayerPrefs.GetInt("Cheat_EasyStars", 0) == 1)
		{
			distPerStar = 1;
		}
		
		int stars = (int)(dist/distPerStar);
        stars = Mathf.Min(MAX_STARS, stars);
        
		return stars;
		
	}		

    /// <summary>
    /// FadeIn is started on the home screen before it becomes current.
    /// </summary>
    public static void GoToHome(bool fade = true)
    {
        if (fade)
		{
			homeScreen.FadeIn(0.8f, -1);	
		}
        ActivateScreen(homeScreen);
    }
	
    public static void GoToGamesRoom(int forceChar = -2, bool fade = true)
    {
		// The default of -2 leaves any earlier forceChar in place; -1 and above overwrite it.
		if (forceChar > -2)
		{
			gamesScreen.forceChar = forceChar;
		}
        if (fade)
		{
			gamesScreen.FadeIn(0.8f, -1);	
		}
        ActivateScreen(gamesScreen);
    }

    public static void GoToMall(int forceChar = -2, bool fade = true)
    {
		if (forceChar > -2)
		{
			mallScreen.forceChar = forceChar;
		}
        if (fade)
		{
			mallScreen.FadeIn(0.8f, -1);	
		}
        ActivateScreen(mallScreen);
    }

    /// <summary>
    /// The fretboard starts at 40% of the screen width and fills the remaining 60%. On a 1000-pixel
    /// screen: start 400, width 600, offset 18, inner start 418, inner width 600 - 23.4 = 576.6.
    /// </summary>
    public static float GetFretboardStartX()
    {
        // aspect ratio
        float width = Screen.width*0.4f;
        return width;
    }

    public static float GetFretboardStartY()
    {
        return 0;
    }

    public static float GetFretboardWidth()
    {
        // aspect ratio
        float width = Screen.width - GetFretboardStartX();
        return width;
    }

    public static float GetFretboardOffset()
    {
        // aspect ratio
        float width = GetFretboardWidth();
        return width*0.03f;
    }

    public static float GetFretboardInnerStartX()
    {
        // aspect ratio
        float width = GetFretboardStartX();
        width += GetFretboardOffset();
        return width;
    }

    public static float GetFretboardInnerWidth()
    {
        // aspect ratio
        float width = GetFretboardWidth();
        width -= GetFretboardOffset()*1.3f;
        return width;
    }


    public static void StatsChanged()
    {
        if(currentScreen != null)
            currentScreen.StatsChanged();
    }

    public static float GetFretboardHeight()
    {
        float height = Screen.height;    
        return height;
    }

    /// <summary>
    /// Crops the texture through UVs so it fills the screen without stretching. A 1000x500 image on
    /// an 800x800 screen takes the first branch: outW = 500, off = 0.25, u from 0.25 to 0.75. A
    /// 500x1000 image on 1000x500 takes the second: outH = 250, off = 0.375, v from 0.375 to 0.625.
    /// </summary>
    public static void SetNoStretchUVs (UIControl0 control, float inWid, float inHeight, float screenW, float screenH)
    {
        float inAspect = inHeight/inWid;

        float outAspect = screenH/screenW;



        if(outAspect > inAspect) // we can't just set the gameObject w and h to adjust to the shape, we need to use properties of initial image and change uvs instead
        {
           // we're too short, add to the top
            float outW = inHeight / outAspect; // width of rectangle in inputs

            float off = 0.5f * ((inWid - outW)/inWid);

            control.SetUVs(new UnityEngine.Vector2(off, 0), new Vector2(1-off, 1));
        }else{
            // we're too narrow, add to the left/right
            float outH = inWid * outAspect; // height of rectangle in inputs

            float off = 0.5f * ((inHeight - outH)/inHeight);

            control.SetUVs(new UnityEngine.Vector2(0, off), new Vector2(1, 1-off));
        }
        
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        // Only Android opens a composer; on every other platform the call does nothing.
        if(Application.platform == RuntimePlatform.Android)
        {
            EtceteraAndroid.showEmailComposer(toAddress, subject, text, isHTML);
        }
    }

    public static string AddLineBreaks(string s)
    {
        // for showing in UI
        return s.Replace(";", "\n");
    }

    // NOTIFICATIONS stuff

    public static void ReScheduleNotifications()
    {
        

        // All pending notifications are cancelled first so repeated calls do not pile up
        // duplicates.
        LocalNotifications.CancelAll();

        // for each character!
       Character ch =  Characters.The().ownedHead;
       int hr = -1;
       int chn = 0;

        // Walks the owned-character linked list, and chn pushes each later character's schedule
        // one more day out.
        while (ch != null)
	    {
            // For the first character the seven hunger notifications fall on days 1, 6, 16, 36,
            // 76, 156 and 316, since the gap doubles from 5. The first uses the Hungry text and
            // the rest use Starving.
            int dys = 1 + chn;
            int incDays = 5;

            // each dates the character wanted (hungry or not)
            for (int i = 0; i < 7; i++)
            {
                DateTime TargetTime = DateTime.Now.AddDays(dys);
                // hr is shared across both loops and all characters and drops by one each time, so
                // each notification is pulled one hour earlier than the last: the first by 1 hour,
                // the eighth by 8.
                TargetTime = TargetTime.AddHours(hr--);
                

                dys += incDays; 
                incDays *= 2;

                string str = "I'm Hungry,";

                if(i > 0)
                    str = "I'm Starving,";

                str = str + " lets go eat! Love " + ch.name;
                LocalNotifications.Schedule(TargetTime, str, "Date City 2",string.Empty);
            }

            // each boredom
            dys = 2 + chn;
            incDays = 6;
            for (int i = 0; i < 7; i++)
            {
                DateTime TargetTime = DateTime.Now.AddDays(dys);
                TargetTime = TargetTime.AddHours(hr--);


                dys += incDays; 
                incDays *= 2;
                
                string str = "I'm Bored,";
                
                if(i > 0)
                    str = "I\'m Really Bored,";

                str = str + " Lets Go Out! Love " + ch.name;
                LocalNotifications.Schedule(TargetTime, str, "Date City 2", string.Empty);
            }


            // A tired character gets one extra notification 4 hours ahead, with no hour offset
            // applied.
            if(ch.energy < 0.5f)
            {
                    DateTime TargetTime = DateTime.Now.AddHours(4);
                    string str = string.Empty + ch.name + " has had a rest and is ready to date again!";

                    LocalNotifications.Schedule(TargetTime, str, "Date City 2", string.Empty);
            }

           chn++;
           ch = ch.nextCharacter;
	    }

    }

    /// <summary>
    /// The score is in hundredths of a second: 12345 gives s = 123 and ds = 45, so "  123.45
    /// seconds ". The leading spaces shrink as the seconds gain digits: five for one digit, four
    /// for two, two for three and none above that.
    /// </summary>
    public static string ScoreToString(int score)
    {
        string str = string.Empty;

        float sec = score * 0.01f;

        int s = (int)sec;
        int ds = score - (s*100);
        if(s < 0)
            s = 0;

        string dss = ds.ToString("00");

        if (s > 999)
        {
            str = str + s + "." + dss + " seconds "; 
            
        } else if (s > 99)
        {
            str = str + "  " + s + "." + dss + " seconds ";    
        } else if (s > 9)
        {
            str = str + "    " + s + "." + dss + " seconds ";    
        } else
        {
            str = str + "     " + s + "." + dss + " seconds ";    
        }

        return str;
    }

    void OnGUI()
    {
        

        if (currentScreen != null)
        {
            currentScreen.OnGUI();
        }
    }

    /// <summary>
    /// With DEV_SETUP set the screen is not told, but middleware is still resumed or paused on
    /// every focus change.
    /// </summary>
    void OnApplicationFocus(bool gained)
    {
        

        if (!game.DEV_SETUP && currentScreen != null)
        {
            currentScreen.OnApplicationFocus(gained);
        }

        if( gained)
        {
            Middleware.OnResume();
        }else{
            Middleware.OnPause();
        }
    }

	void OnApplicationPause(bool pause)
	{
		

	    if (!game.DEV_SETUP && currentScreen != null)
        {
            currentScreen.OnApplicationPause(pause);
        }
	}

    /// <summary>
    /// Set by Start so the first Update registers the debug menu options only once.
    /// </summary>
    public bool firstUpdate;

	/// <summary>
	/// The current screen updates before the UI system, sound, middleware and purchase check;
	/// uiRoot.Update runs last, after the outer profiler section has closed.
	/// </summary>
	void Update()
	{
        if(firstUpdate)
        {
            DebugUtils.AddMenuOption(DebugMenuGetCoins); 
            DebugUtils.AddMenuOption(DebugMenuSoundOnOff);       
            DebugUtils.AddMenuOption(DebugMenuMusicOnOff);

            firstUpdate = false;
        }
        
        Priralin.Profiler.StartFrame();
        Priralin.Profiler.StartSection("Update()");
      

        float delta = Time.deltaTime;
        if (currentScreen != null)
        {
            currentScreen.Update(delta);
        }

        Priralin.Profiler.StartSection("Update/UISystem");
        UISystem.Update();
        Priralin.Profiler.EndSection();


        Priralin.Profiler.StartSection("Update/SoundManager");
        SoundManager soundMan = SoundManager.The();
        soundMan.UpdateSoundManager(Time.deltaTime);
        Priralin.Profiler.EndSection();


        Middleware.Update(this);

        Priralin.Profiler.StartSection("PurchasedEvent");
        UpdateSendPurchasedEvent();
        Priralin.Profiler.EndSection();

        Priralin.Profiler.EndSection();

        uiRoot.Update();

    }

    void OnApplicationQuit()
    {
        Middleware.Shutdown();
    }

    void CheckScreenRes()
    {
        // Fires OnScreenResChanged once per size change by caching the last seen width and height
        // in the fields below.
        if (_scx != Screen.width || _scy != Screen.height)
        {
            _scx = Screen.width;
            _scy = Screen.height;
            if (currentScreen != null)
            {
                currentScreen.OnScreenResChanged();  
            }
        }
    }

    int _scx = Screen.width;
    int _scy = Screen.height;

    public static int GetCoinsForIAP(int iapIdx)
    {
        int coins = 0;
    
        // Packs hold 5, 20 and 50 times the remote multiplier, so a multiplier of 2 gives 10, 40
        // and 100; any other index gives 0.
        switch(iapIdx)
        {
            case 0:
            coins = 5 * RemoteConfig.data.iapLoveMult;
            break;
            case 1:
            coins = 20 * RemoteConfig.data.iapLoveMult;
            break;
            case 2:
            coins = 50 * RemoteConfig.data.iapLoveMult;
            break;
        }

        return coins;
    }
    void InitialiseIAPS()
    {
        // Descriptions are computed once here, so they show the multiplier as it stood at startup.
        List<InAppPurchaseItemData> items = new List<InAppPurchaseItemData>();

        string desc = "" + GetCoinsForIAP(0) + " Coins";
        items.Add(new InAppPurchaseItemData("com.priralin.dc2.iap0", "Purse", desc, "0.99", "USD"));

        desc = "" + GetCoinsForIAP(1) + " Coins";
        items.Add(new InAppPurchaseItemData("com.priralin.dc2.iap1", "Big Bag", desc, "2.99", "USD"));

        desc = "" + GetCoinsForIAP(2)  + " Coins";
        items.Add(new InAppPurchaseItemData("com.priralin.dc2.iap2", "Huge Chest", desc, "5.99", "USD"));
        
        InAppPurchaseManager.Get().InitWithItems(items.ToArray());
    }

    public static UISpriteHelper[] CreateNewStars(int person, int level, int screen)
    {
        UISpriteHelper[] stars = new UISpriteHelper[MAX_STARS];

        // must be 5, 10, 15 levels before possible
        int starN = level / 5;
        if(starN > MAX_STARS)
            starN = MAX_STARS;

        for(int i = 0; i < MAX_STARS; i++)
        {
            stars[i] = new UISpriteHelper();
        
            if(i+1 <= starN)
            {
                // Jump and Simon screens share the jump star sprite; every other screen id uses
                // the sing star.
                if(screen == SCREEN_JUMP || screen == SCREEN_SIMON)
                {
                    stars[i].AddSprite("star_jump", "main", -70f);
                }else
                {
                    stars[i].AddSprite("star_sing", "main", -70f);
                }
            }else
            {
                stars[i].AddSprite("star_empty", "main", -70f);
            }
        }

        return stars;
    }

    static void UpdateSendPurchasedEvent()
    {
        // Runs every frame and writes the stored count only when the manager's total differs; with
        // no manager, nothing happens.
        int prev = PlayerPrefs.GetInt("IAPSOwned", 0);

        InAppPurchaseManager man = InAppPurchaseManager.Get();
        if (man != null)
        {
            int num = man.GetTotalNumberOfPurchasedItems();
            if (prev != num)
            {
                PlayerPrefs.SetInt("IAPSOwned", num);
            }
        }
    }


}
