/*
 * Represents one equippable item whose saved fields live in PlayerPrefs under keys ending in
 * listID, while its sprite size and placement come from the owning Character. The first
 * constructor writes a new item's data, and the second rebuilds an item from those keys, rolling a
 * random level and area set the first time either is missing. Assigning theChar stores the owner
 * id and makes the new and previous owners recompute their gear stats. Update starts the sprite
 * when it is first needed, follows the character's anchor, and stops when the character stops
 * rendering.
 */
using System.Globalization;
using UnityEngine;

public class Accessory : UISpriteHelper
{
	//Accesory Status consts
	public const int STATUS_INVALID = -1;
	/// <summary>
	/// STATUS_FINE is also what is read back when no status has been stored yet.
	/// </summary>
	public const int STATUS_FINE = 0;
	public const int STATUS_CHECKLOSE = 1;
	public const int STATUS_LOST = 2;

	//State variables
	public Character _theChar = null;
	/// <summary>
	/// Area flags packed as decimal digits, one digit per area; decode them with GetUpgradeGames.
	/// </summary>
	public int gearAreas = 0;
	public bool rendering = false;
	
	private float heightPerc, widPerc;

	public string name = string.Empty;
	public int regionId = -1;		//| Accesory Categorisation
	public int accId = -1;			//| used for display & points calc

	/// <summary>
	/// When negative the item has no PlayerPrefs slot, so level, status and CharID read as -1 or
	/// invalid and their setters write nothing.
	/// </summary>
	public int listID = -1;			//ID in list of all accesories

	public Accessory(Character ch, int areas, string nm, int rid, int aid, string tint, int lID = -1, int lev = 1)
	{
		gearAreas = areas;
		listID = lID;
		regionId = rid;
		accId = aid;
		// Goes through the property, so CharID is stored and gear stats are recomputed.
		theChar = ch;
		level = lev;

		name = nm;
		
		UpdateSize();
		
		if(listID >= 0)
		{
			PlayerPrefs.SetString("Acc_Tint_" + listID, tint);
			
			PlayerPrefs.SetString("Acc_Name_" + listID, name);
			PlayerPrefs.SetInt("Acc_Owned_" + listID, 1);
			PlayerPrefs.SetInt("Acc_RID_" + listID, regionId);
			PlayerPrefs.SetInt("Acc_AccID_" + listID, accId);
			PlayerPrefs.SetInt("Acc_Level_" + listID, level);
			PlayerPrefs.SetInt("Acc_Areas_" + listID, gearAreas);
		}
		
		color = tint;
	}
	
	public Accessory(int lID)
	{
		listID = lID;

		color = PlayerPrefs.GetString("Acc_Tint_" + listID, "255,255,255,255");
		name = PlayerPrefs.GetString("Acc_Name_" + listID, "Nice");
		regionId = PlayerPrefs.GetInt("Acc_RID_" + listID);
		accId = PlayerPrefs.GetInt("Acc_AccID_" + listID);
		
		// The int overload of Range excludes its upper bound, so this rolls a level from 1 to 8;
		// it is saved so later loads agree.
		if(!PlayerPrefs.HasKey ("Acc_Level_" + listID))
		{
			int rndm = UnityEngine.Random.Range(1, 9);
			PlayerPrefs.SetInt("Acc_Level_" + listID, rndm);
		}
		
		level = PlayerPrefs.GetInt("Acc_Level_" + listID, 1);
		
		if(!PlayerPrefs.HasKey("Acc_Areas_" + listID))
		{
			int numAreas = UnityEngine.Random.Range(1, 5);

			int val = 0;
			bool[] selected = new bool[] {false, false, false, false};
			int picked;
			
			for(picked = 0; picked < numAreas; picked++)
			{
				int idx = UnityEngine.Random.Range(0, 4);
				
				// Re-rolls until an unused slot comes up; this ends because numAreas never exceeds 4.
				while(selected[idx])
				{
					idx = UnityEngine.Random.Range(0, 4);
				}
				
				selected[idx] = true;
			}
			
			// Area 0 goes in the ones place, e.g. areas 0 and 2 pack to 1 + 100 = 101.
			int digit = 1;
			for(int i = 0; i < 4; i++)
			{
				if(selected[i])
				{
					val += digit;
				}

				digit *= 10;
			}
			
			PlayerPrefs.SetInt("Acc_Areas_" + listID, val);
		}
		
		gearAreas = PlayerPrefs.GetInt("Acc_Areas_" + listID, 1);
	}
	
	public int CharID 
	{
		get
		{
			if(listID < 0)
			{
				return -1;
			}
			
			return PlayerPrefs.GetInt("Acc_CharID_" + listID, -1);
		}
		set
		{
			if(listID >= 0)
			{
				PlayerPrefs.SetInt("Acc_CharID_" + listID, value);
			}
		}
	}
	
	public int status 
	{
		get
		{
			if(listID < 0)
			{
				return STATUS_INVALID;
			}
			
			return PlayerPrefs.GetInt("Acc_Status_" + listID, STATUS_FINE);
		}
		set
		{
			if(listID >= 0)
			{
				PlayerPrefs.SetInt("Acc_Status_" + listID, value);
			}
		}
	}
	
	public int level 
	{
		get
		{
			if(listID < 0)
			{
				return -1;
			}
			
			return PlayerPrefs.GetInt("Acc_Level_" + listID, 0);
		}
		set
		{
			if(listID >= 0)
			{
				PlayerPrefs.SetInt("Acc_Level_" + listID, value);
			}
		}
	}
	
	public Character theChar
	{
		get
		{
			return _theChar;
		}
		set 
		{
			Character oldChar = _theChar;
			_theChar = value;

			if(_theChar != null)
			{
				CharID = _theChar.charId;
				_theChar.UpdateGearStats();
			}
			else
			{
				CharID = -1;
			}

			if(oldChar != null)
			{
				oldChar.UpdateGearStats();
			}
		}
	}

	/// <summary>
	/// E.g. a character widPerc of 0.14 and a total scale of 2 give widPerc 0.28 and width "28%sw".
	/// Height reuses the width string, so the sprite is square. Invariant culture keeps the decimal
	/// point a dot on any locale.
	/// </summary>
	public void UpdateSize()
	{
		if(regionId < 0 || theChar == null)
		{
			return;
		}
		
		widPerc = theChar.widPerc * theChar.GetAccesoryScale(regionId);
		heightPerc = widPerc * Screen.width / Screen.height;
		
		width = "" + (100f * widPerc).ToString(CultureInfo.InvariantCulture) + "%sw";
		height = width;
	}

	public void AddToCharacter(Character ch)
	{
		theChar = ch;
		UpdateSize();
	}

	/// <summary>
	/// Reads the thousands, hundreds, tens and ones digits into indexes 0 to 3, and any nonzero
	/// digit sets its flag. E.g. 101 gives {false, true, false, true}, and zero or a negative input
	/// sets none.
	/// </summary>
	public static bool[] GetUpgradeGames(int upgAreas)
	{
		bool[] areas = new bool[] {false, false, false, false};

		int perNum = upgAreas / 1000;
		
		if(perNum > 0)
		{
			areas[0] = true;
		}
		
		upgAreas -= perNum * 1000;
		perNum = upgAreas / 100;
		
		if(perNum > 0)
		{
			areas[1] = true;
		}
		
		upgAreas -= perNum * 100;
		perNum = upgAreas / 10;
		
		if(perNum > 0)
		{
			areas[2] = true;
		}
		
		upgAreas -= perNum * 10;
		
		if(upgAreas > 0)
		{
			areas[3] = true;
		}
		
		return areas;
	}

	public void StopRendering()
	{
		RemoveSprite();
		rendering = false;
	}

	/// <summary>
	/// Bounds are strict, so a point exactly on an edge misses.
	/// </summary>
	public bool PointHits(Vector2 pnt)
	{
		if(pnt.x > position.x && pnt.x < position.x + widPerc && pnt.y > position.y && pnt.y < position.y + heightPerc)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public string GetPath()
	{
		// Any region other than board or glasses, including the hat, loads from the hats folder.
		string path = "Graphics/Pet Accessories/Hats/Hats_" + accId;
		
		if(regionId == Character.ACC_POINT_BOARD)
		{
			path = "Graphics/Pet Accessories/Board/Board_" + accId;
		}
		else if(regionId == Character.ACC_POINT_GLASSES)
		{
			path = "Graphics/Pet Accessories/Glasses/Glasses_" + accId;
		}

		return path;
	}

	public void StartRendering()
	{
		UpdateSize();
		
		string path = GetPath();
		
		// Needs an owner, because the depth is taken from theChar.
		AddSpriteCustom(path, theChar.characterZ - 0.1f);
		
		rendering = true;
	}

	public void RenderUpdate(float elapsed)
	{
		if(!rendering)
		{
			StartRendering();
		}
		
		Vector3 info = theChar.GetAccesoryPosRot(regionId);
		position = new Vector2(info.x, info.y);
		rotation = info.z;
		zOffset = theChar.characterZ - 0.1f;
		
		UpdateSprite(elapsed);
	}

	/// <summary>
	/// Does nothing while unowned, and stops this sprite once the owner stops rendering.
	/// </summary>
	public void Update(float elapsed)
	{
		if(theChar == null)
		{
			return;
		}
		
		if(theChar.rendering)
		{
			RenderUpdate(elapsed);
		}
		else if(rendering)
		{
			StopRendering();
		}
	}
}
