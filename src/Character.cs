/*
 * Holds one pet, whose stats and needs are saved in PlayerPrefs under keys ending in charId, while
 * its sprite, expression and up to three accessories stay in memory. Energy, fed and fun are
 * stored as a value plus the minute it was set, and each getter works the current value out from
 * that minute. UpdateGearStats adds equipped hat and glasses levels to the gear stats; the board
 * is drawn but not counted. StartRendering, then Update each frame, then StopRendering drive the
 * sprite, and Update also passes the frame to accessories and the thought bubble.
 */
using System.Globalization;
using UnityEngine;

//Character: Holds Character Data & Management

public class Character : UISpriteHelper
{
	//Character Consts
	public const int ACC_POINT_HAT = 0;
	public const int ACC_POINT_GLASSES = 1;
	public const int ACC_POINT_BOARD = 2;
	/// <summary>
	/// Only regions below this count take anchors and scales from placement images and add gear
	/// stats.
	/// </summary>
	public const int NUM_READ_ACC = 2;
	public const int NUM_ACC_POINTS = 3;
	/// <summary>
	/// Minutes for a bar to move fully between 0 and 1; the per-minute constants are their
	/// reciprocals, e.g. 1/240 for energy.
	/// </summary>
	public const int MINUTES_FULLBAR_ENERGY = (4 * 60); //4 Hours
	public const int MINUTES_FULLBAR_FED = (20 * 60); //20 Hours
	public const int MINUTES_FULLBAR_FUN = (15 * 60); //15 Hours
	public const float ENERGYBAR_PER_MIN = 1f / (float)MINUTES_FULLBAR_ENERGY;
	public const float FEDBAR_PER_MIN = 1f / (float)MINUTES_FULLBAR_FED;
	public const float FUNBAR_PER_MIN = 1f / (float)MINUTES_FULLBAR_FUN;

	public Character nextCharacter = null;
	
	public ThoughtBubble currentThought = null;
	public Placement placement = null;
	public MenuOption options = null;
	
	public CharacterType type = null;
	public int expression = 0;
	public bool moving = false;
	public bool rendering = false;
	
	public float changeTimer = 0f;
	
	public int gearStrength = 0;
	public int gearIntelligence = 0;
	public int gearAgility = 0;
	public int gearConfidence = 0;
	
	/// <summary>
	/// Gear bonus per region, for hat and glasses only.
	/// </summary>
	public int[] gearAreaStrength; 
	public int[] gearAreaIntelligence; 
	public int[] gearAreaAgility; 
	public int[] gearAreaConfidence; 

	public float characterZ = 0f;

	public float heightPerc;
	public float widPerc;
	
	/// <summary>
	/// Indexed by region constant, so a regionId must be 0 to 2.
	/// </summary>
	public Accessory[] accessories = new Accessory[ACC_POINT_BOARD + 1];
	public Vector2[] accOffsets = new Vector2[ACC_POINT_BOARD + 1];
	public float[] accScales = new float[ACC_POINT_BOARD + 1];
	
	public LevelProgress[] levelProg = new LevelProgress[4];

	public int charId = -1;							//Character ID
	public string name = string.Empty;

	public float movingSpeed = 1f;
	
	public Character(CharacterType tp, int id, string nme)
	{
		charId = id;
		type = tp;
		
		options = tp.options;
		name = nme;
		
		SetSizeFromWidth(0.14f);

		accOffsets[ACC_POINT_HAT] = new Vector2(0.5f, 0.82f);
		accOffsets[ACC_POINT_GLASSES] = new Vector2(0.5f, 0.65f);
		accOffsets[ACC_POINT_BOARD] = new Vector2(0f, 0.45f);

		accScales[ACC_POINT_HAT] = 2f;
		accScales[ACC_POINT_GLASSES] = 2.8f;
		accScales[ACC_POINT_BOARD] = 0.7f;

		placement = new Placement(this);
			
		for(int i = 0; i < 4; i++)
		{
			levelProg[i] = new LevelProgress(this, i);
		}

		gearAreaStrength = new int[NUM_READ_ACC];
		gearAreaIntelligence = new int[NUM_READ_ACC];
		gearAreaAgility = new int[NUM_READ_ACC];
		gearAreaConfidence = new int[NUM_READ_ACC];
	}

	public int level
	{
		get
		{
			// A character with nothing saved reads level 1, 0 XP and 1 for each base stat.
			return PlayerPrefs.GetInt("CharacterLevel_" + charId, 1);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterLevel_" + charId, value);
		}
	}

	public int xp
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterXP_" + charId, 0);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterXP_" + charId, value);
		}
	}

	public int agility
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterAgility_" + charId, 1);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterAgility_" + charId, value);
		}
	}

	public int finalAgility
	{
		get
		{
			// The gear part is only current after UpdateGearStats has run.
			return agility + gearAgility;
		}
	}


	public int strength
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterStrength_" + charId, 1);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterStrength_" + charId, value);
		}
	}

	public int finalStrength
	{
		get
		{
			return strength + gearStrength;
		}
	}

	public int intelligence
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterIntelligence_" + charId, 1);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterIntelligence_" + charId, value);
		}
	}

	public int finalIntelligence
	{
		get
		{
			return intelligence + gearIntelligence;
		}
	}

	public int confidence
	{
		get
		{
			return PlayerPrefs.GetInt("CharacterConfidence_" + charId, 1);
		}
		set
		{
			PlayerPrefs.SetInt("CharacterConfidence_" + charId, value);
		}
	}

	public int finalConfidence
	{
		get
		{
			return confidence + gearConfidence;
		}
	}
	
	public int givenAccessories
	{
		get
		{
			// These keys are shared by every character; GetPresentContent reads them to change its
			// odds.
			return PlayerPrefs.GetInt("GivenAcc_Global", 0);
		}
		set
		{
			PlayerPrefs.SetInt("GivenAcc_Global", value);
		}
	}
	
	public int givenLove
	{
		get
		{
			return PlayerPrefs.GetInt("GivenLove_Global", 0);
		}
		set
		{
			PlayerPrefs.SetInt("GivenLove_Global", value);
		}
	}

	/// <summary>
	/// Rises at ENERGYBAR_PER_MIN from the stored value and is clamped to 0..1, e.g. 0.5 stored 60
	/// minutes ago reads 0.5 + 60/240 = 0.75. The first read saves the current minute, so a new
	/// character starts at the default of 1.
	/// </summary>
	public float energy
	{
		get
		{
			float currentEnergy = PlayerPrefs.GetFloat("Last_EnergyValue_" + charId, 1f);
			
			if(!PlayerPrefs.HasKey("Last_EnergySet_" + charId))
			{
				PlayerPrefs.SetInt("Last_EnergySet_" + charId, game.GetMinutesFromTick());	
			}
			
			int lastSetMins = PlayerPrefs.GetInt("Last_EnergySet_" + charId, game.GetMinutesFromTick());
			
			int currMins = game.GetMinutesFromTick();
			
			float minsPassed = (float)(currMins - lastSetMins);
			float energyChange = minsPassed * ENERGYBAR_PER_MIN;

			float result = currentEnergy + energyChange;
			
			if(result > 1f)
			{
				result = 1f;
			}
			
			if(result < 0f)
			{
				result = 0f;	
			}

			return result;
		}
		// Stores the value with the current minute, so later reads count time from now. The value
		// is clamped only when read.
		set
		{
			PlayerPrefs.SetFloat("Last_EnergyValue_" + charId, value);
			PlayerPrefs.SetInt("Last_EnergySet_" + charId, game.GetMinutesFromTick());
			
			//Invoke global save value change.
			game.StatsChanged();
		}		
	}

	public float fed
	{
		get
		{
			// Fed falls over time and defaults to 0, e.g. 1 stored 600 minutes ago reads 1 -
			// 600/1200 = 0.5.
			float currentFed = PlayerPrefs.GetFloat("Last_FedValue_" + charId, 0f);
			
			if(!PlayerPrefs.HasKey("Last_FedSet_" + charId))
			{
				PlayerPrefs.SetInt("Last_FedSet_" + charId, game.GetMinutesFromTick());	
			}
			
			int lastSetMins = PlayerPrefs.GetInt("Last_FedSet_" + charId, game.GetMinutesFromTick());
			
			int currMins = game.GetMinutesFromTick();
			
			float minsPassed = (float)(currMins - lastSetMins);
			float fedChange = minsPassed * FEDBAR_PER_MIN;

			float result = currentFed - fedChange;
			
			if(result > 1f)
			{
				result = 1f;
			}
			
			if(result < 0f)
			{
				result = 0f;	
			}

			return result;
		}
		set
		{
			PlayerPrefs.SetFloat("Last_FedValue_" + charId, value);
			PlayerPrefs.SetInt("Last_FedSet_" + charId, game.GetMinutesFromTick());

			//Invoke global save value change.
			game.StatsChanged();
		}		
	}

	public float fun
	{
		get
		{
			float currentFun = PlayerPrefs.GetFloat("Last_FunValue_" + charId, 0f);
			
			if(!PlayerPrefs.HasKey("Last_FunSet_" + charId))
			{
				PlayerPrefs.SetInt("Last_FunSet_" + charId, game.GetMinutesFromTick());	
			}
			
			int lastSetMins = PlayerPrefs.GetInt("Last_FunSet_" + charId, game.GetMinutesFromTick());
			
			int currMins = game.GetMinutesFromTick();
			
			float minsPassed = (float)(currMins - lastSetMins);
			float funChange = minsPassed * FUNBAR_PER_MIN;

			float result = currentFun - funChange;
			
			if(result > 1f)
			{
				result = 1f;
			}
			
			if(result < 0f)
			{
				result = 0f;	
			}

			return result;
		}
		set
		{
			// Of the three needs, only fun clamps before storing.
			float funVal = value;
			
			if(funVal > 1f)
			{
				funVal = 1f;
			}
			
			if(funVal < 0f)
			{
				funVal = 0f;	
			}
			
			PlayerPrefs.SetFloat("Last_FunValue_" + charId, funVal);
			PlayerPrefs.SetInt("Last_FunSet_" + charId, game.GetMinutesFromTick());
			
			//Invoke global save value change.
			game.StatsChanged();
		}		
	}
	
	/// <summary>
	/// Food writes today's day count into the slot for the current weekday, which GetWellFed and
	/// GetWellBeing read; any other item type refills energy.
	/// </summary>
	public void EatFood(StoreItemInfo config)
	{
		if(config.type == "Food")
		{
			PlayerPrefs.SetInt("FedDay_" + ((int)System.DateTime.Now.DayOfWeek) + "_" + charId, game.GetDaysFromTick());
			fed = 1;
		}
		else
		{
			energy = 1;
		}
	}

	public void SetSizeFromHeight(float perc)
	{
		heightPerc = perc;
		// Width fraction comes from the height through the game's aspect helper. Height reuses the
		// "%sh" width string, so the sprite is square.
		widPerc = heightPerc * game.ScreenHOverWid();
		
		width = "" + (100f * heightPerc).ToString(CultureInfo.InvariantCulture) + "%sh";
		height = width;
	}

	public void SetSizeFromWidth(float perc)
	{
		// Converts to a height fraction, and SetSizeFromHeight then works widPerc out again from
		// it.
		float fHeight = perc * game.ScreenWidOverH();
		SetSizeFromHeight(fHeight);
	}

	public bool PointHits(Vector2 pnt)
	{
		// The hit box spans only 75% of the sprite width from position.x.
		if(pnt.x > position.x && pnt.x < position.x + widPerc * 0.75f && pnt.y > position.y && pnt.y < position.y + heightPerc)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Whatever is already in the region stops drawing and loses its owner before the new item is
	/// attached and resized. Each owner change recomputes gear stats through the Accessory.theChar
	/// setter.
	/// </summary>
	public void AddListAccessory(Accessory acc)
	{
		int region = acc.regionId;
		
		//Already an item
		if(accessories[region] != null)
		{
			accessories[region].StopRendering();
			accessories[region].theChar = null;
			accessories[region] = null;
		}
		
		accessories[region] = acc;
		acc.AddToCharacter(this);
	}

	/// <summary>
	/// Counts weekday slots fed within the last 6 days, e.g. slots fed 2 and 9 days ago count 1 and
	/// 0. Unwritten slots default to today, so a character with no data reads 1; GetWellLoved
	/// applies the same rule to PlayedDay.
	/// </summary>
	public float GetWellFed()
	{
		int curDay = game.GetDaysFromTick();
		int fedAll = 0;
		
		for(int i = 0; i < 7; i++)
		{
			int lastFed = PlayerPrefs.GetInt("FedDay_" + i + "_" + charId, curDay);
			if(Mathf.Abs(lastFed - curDay) < 7)
			{
				fedAll++;	
			}
		}
		
		return (float)fedAll/7f;
	}
	
	public float GetWellLoved()
	{
		int curDay = game.GetDaysFromTick();
		int lovedAll = 0;
		
		for(int i = 0; i < 7; i++)
		{
			int lastLove = PlayerPrefs.GetInt("PlayedDay_" + i + "_" + charId, curDay);
			if(Mathf.Abs(lastLove - curDay) < 7)
			{
				lovedAll++;	
			}
		}
		
		return (float)lovedAll/7f;
	}
	
	public float GetWellBeing()
	{
		int curDay = game.GetDaysFromTick();
		int wellAll = 0;
		
		for(int i = 0; i < 7; i++)
		{
			// Missing play slots default to -1 here, so they count only while the day count is
			// below 6.
			int lastLove = PlayerPrefs.GetInt("PlayedDay_" + i + "_" + charId, -1);
			if(!PlayerPrefs.HasKey("FedDay_" + i + "_" + charId))
			{
				// Seeds missing slots with days 6 to 0 days back, all within the window, so they
				// count as fed.
				PlayerPrefs.SetInt("FedDay_" + i + "_" + charId, curDay - 6 + i);
			}
			
			int lastFed = PlayerPrefs.GetInt("FedDay_" + i + "_" + charId, curDay);
			
			if(Mathf.Abs(lastLove - curDay) < 7)
			{
				wellAll++;	
			}

			if(Mathf.Abs(lastFed - curDay) < 7)
			{
				wellAll++;	
			}
		}
		
		// Fourteen checks, one play and one fed per weekday, e.g. seeded fed slots and no play
		// after day 6 give 7/14 = 0.5.
		return (float)wellAll/14f;
	}

	public Accessory CreateFoundAccessory()
	{
		string acc_config = Content.LoadText("Config/StoreConfig");
		
		StoreItemInfo[] allItems = null;
		
		if(acc_config != null && acc_config.Length > 0)
		{
			allItems = LitJson.JsonMapper.ToObject<StoreItemInfo[]>(acc_config);
		}
		else
		{
			return null;
		}

		StoreItemInfo chosenItem = null;
		bool confirm = false;
		
		// Keeps drawing until it picks a hat or glasses item costing 1 to 189.
		while(!confirm)
		{
			int choice = Random.Range(0, allItems.Length);
			chosenItem = allItems[choice];
			
			if(chosenItem.type == "Hats" || chosenItem.type == "Glasses")
			{
				if(chosenItem.cost > 0 && chosenItem.cost < 190)
				{
					confirm = true;
				}
			}
		}
		
		int regions = ACC_POINT_GLASSES;

		if(chosenItem.type == "Hats")
		{
			regions = ACC_POINT_HAT;
		}
		
		chosenItem.tintChoice = UnityEngine.Random.Range(0, chosenItem.tints.Length);
		// Level is drawn from 1 to this character's level; the upper bound of int Range is
		// exclusive.
		Accessory acc = Characters.The().PurchaseAccessory(chosenItem.name, chosenItem.areas, regions,  chosenItem.id, UnityEngine.Random.Range(1, this.level + 1), chosenItem.tints[chosenItem.tintChoice], null);
		
		givenAccessories++;
		
		return acc;
	}

	/// <summary>
	/// A draw below low returns 11000, a draw below high returns a charm amount, and anything else
	/// returns a negated pig amount. Later givenLove checks override earlier ones. Above
	/// maxChancePigs, high becomes 1, so only a draw of exactly 1 reaches the pig band. If high is
	/// not above low, no charm can be drawn.
	/// </summary>
	public int GetPresentContent()
	{
		float chance = UnityEngine.Random.value;
		
		float low = (float)RemoteConfig.data.accChance;
		if(givenAccessories > 2)
		{
			low = (float)RemoteConfig.data.accChanceMore2;
		}
		
		float high = (float)RemoteConfig.data.pigChance;
		int givingLove = givenLove;
		
		if(givingLove > 3)
		{
			high = (float)RemoteConfig.data.pigChanceMore3;
		}
		
		if(givingLove > 5)
		{
			high = (float)RemoteConfig.data.pigChanceMore5;
		}
		
		if(givingLove > RemoteConfig.data.maxChancePigs)
		{
			high = 1f;
		}

		
		if(chance < low)
		{
			return 11000;
		}
		else if(chance < high)
		{
			int rndCharm = UnityEngine.Random.Range(RemoteConfig.data.minPresentCharm, RemoteConfig.data.maxPresentCharm + 1);
			return rndCharm;
		}
		else
		{
			int rndPigs = UnityEngine.Random.Range(RemoteConfig.data.minPresentPigs, RemoteConfig.data.maxPresentPigs + 1);
			// Pigs given raise the shared counter, which picks the thresholds above on later
			// calls.
			givenLove += rndPigs;
			return -rndPigs;
		}
	}

	/// <summary>
	/// Rebuilds the bonuses from zero, so each flagged area adds the item's level to the total and
	/// to its region entry. E.g. a level-3 hat with areas 1100 adds 3 strength and 3 intelligence.
	/// </summary>
	public void UpdateGearStats()
	{
		gearStrength = 0;
		gearIntelligence = 0;
		gearAgility = 0;
		gearConfidence = 0;
		
		for(int i = 0; i < NUM_READ_ACC; i++)
		{
			gearAreaStrength[i] = 0;
			gearAreaIntelligence[i] = 0;
			gearAreaAgility[i] = 0;
			gearAreaConfidence[i] = 0;
			
			if(accessories[i] != null)
			{
				bool[] areas = Accessory.GetUpgradeGames(accessories[i].gearAreas);
				
				if(areas[0])
				{
					gearStrength += accessories[i].level;
					gearAreaStrength[i] += accessories[i].level;
				}
				if(areas[1])
				{
					gearIntelligence += accessories[i].level;
					gearAreaIntelligence[i] += accessories[i].level;
				}
				if(areas[2])
				{
					gearAgility += accessories[i].level;
					gearAreaAgility[i] += accessories[i].level;
				}
				if(areas[3])
				{
					gearConfidence += accessories[i].level;
					gearAreaConfidence[i] += accessories[i].level;
				}
			}
		}
	}

	/// <summary>
	/// listID -1 means nothing about this accessory is written to PlayerPrefs.
	/// </summary>
	public void AddCreateAccessory(int region, int idx, int areas = 0, string tint = "255,255,255,255")
	{
		if(accessories[region] != null)
		{
			accessories[region].StopRendering();
			accessories[region].theChar = null;
			accessories[region] = null;
		}

		accessories[region] = new Accessory(this, areas, string.Empty, region, idx, tint, -1, 1);
	}

	public float GetAccesoryScale(int region)
	{
		if(region < NUM_READ_ACC)
		{
			// Uses the first placement image's scale whatever the current expression.
			return accScales[region] * placement.images[0].scale[region];
		}

		return accScales[region];
	}

	//Gets accessory pos + rot in 0-1 orthographic graphics space
	public Vector3 GetAccesoryPosRot(int region)
	{
		// The stored anchor for the current expression is rotated by the character's rotation. The
		// accessory's negated offset is then rotated by the combined rotation, scaled, and added,
		// so that offset point lands on the anchor. The sum is then scaled to screen fractions.
		if(region < NUM_READ_ACC)
		{
			Vector3 info = placement.images[expression].posRot[region];
			Vector2 v = new Vector2(info.x, info.y);
			Vector2 rotV = game.RotateVector(v, rotation);
			
			float finalRot = rotation + info.z;
			
			//Rotate the acc offset and add on the pos
			
			Vector2 accOffset = new Vector2(-accOffsets[region].x, -accOffsets[region].y);
			Vector2 finalRotOff = game.RotateVector(accOffset, finalRot);
	
			finalRotOff *= GetAccesoryScale(region);
	
			rotV += finalRotOff;
			
			rotV.x = rotV.x * widPerc;
			rotV.y = rotV.y * heightPerc;
			
			return new Vector3(position.x + rotV.x, position.y + rotV.y, finalRot);
		}
		else
		{
			// E.g. the board at rotation 0 sits 0.45 * heightPerc from position.y.
			Vector2 accOffset = accOffsets[region];
			Vector2 rotOffset = game.RotateVector(accOffset, rotation);
			
			return new Vector3(position.x + widPerc * rotOffset.x, position.y + heightPerc * rotOffset.y, rotation);
		}

	}


	public void StartRendering(bool mov = false, float speed = 1f)
	{
		string path = "Graphics/Characters/" + options.iconPath + "/Character_Smile";

		this.AddSpriteCustom(path, characterZ);
		rendering = true;
		
		moving = mov;
		movingSpeed = speed;
		
		// Expression 0 matches the smile sprite and selects the first placement image.
		expression = 0;
		
		for(int i = 0; i < NUM_ACC_POINTS; i++)
		{
			if(accessories[i] != null)
			{
				accessories[i].StartRendering();
			}
		}
	}

	public void RenderUpdate(float elapsed)
	{
		int nextExpr = expression;
		
		if(moving)
		{
			// Expires after 0.1 to 0.3 times movingSpeed in elapsed units, e.g. 0.2 to 0.6 at
			// speed 2, then picks expression 0 to 3.
			changeTimer -= elapsed;
			if(changeTimer < 0f)
			{
				nextExpr = UnityEngine.Random.Range (0, 4);
				changeTimer = UnityEngine.Random.Range(0.1f * movingSpeed, 0.3f * movingSpeed);
			}
		}
		else
		{
			nextExpr = 0;
		}

		// Reloads the sprite only when the expression changes. The expression also indexes
		// placement images for the anchors, so four images are needed.
		if(nextExpr != expression)
		{
			RemoveSprite();
			
			string path = "Graphics/Characters/" + options.iconPath;
			
			if(nextExpr == 0)
			{
				path += "/Character_Smile";
			}
			else
			{
				path += "/Character_Expression" + nextExpr;
			}

			AddSpriteCustom(path, characterZ);
			
			expression = nextExpr;
		}		

		zOffset = characterZ;
		UpdateSprite(elapsed);
	}

	public void StopRendering()
	{
		RemoveSprite();

		for(int i = 0; i < NUM_ACC_POINTS; i++)
		{
			if(accessories[i] != null)
			{
				accessories[i].StopRendering();
			}
		}
		
		ResetSprite();
		
		if(currentThought != null)
		{
			currentThought.StopRendering();
			currentThought = null;
		}
		
		rendering = false;
	}
	
	public void RemoveThought()
	{
		if(currentThought != null)
		{
			currentThought.StopRendering();
			currentThought = null;
		}
	}

	public void Update(float elapsed)
	{
		if(rendering)
		{
			RenderUpdate(elapsed);
		}
		
		// Accessories update even while this character is not rendering, so each can stop its own
		// sprite.
		for(int i = 0; i < NUM_ACC_POINTS; i++)
		{
			if(accessories[i] != null)
			{
				accessories[i].Update(elapsed);
			}
		}
		
		if(currentThought != null)
		{
			currentThought.Update(elapsed);
		}
	}
}
