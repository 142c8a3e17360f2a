/*
 * Keeps a single shared registry of character types, owned characters and accessories, rebuilt
 * from PlayerPrefs. Creation loads the type list from a JSON config and places each type at its
 * characterIndex. RefreshCharacters then reloads accessories and characters from saved keys. Owned
 * characters form a singly linked list through nextCharacter, with head and tail kept for
 * appending. Accessories fill a fixed 100-slot array in order, counted by numAcc.
 */
using System;
using UnityEngine;
using LitJson;

public class Characters
{
	public MenuOption[] menuOptions;

    public static int MAX_TYPES = 30;
    public static int MAX_ACC = 100;
    
    public CharacterType[] types = new CharacterType[MAX_TYPES];
    public int topTypeIdx = -1;

    public Character ownedHead;
    public Character ownedTail;
    public int numberOwned;
    
    public Accessory[] accessories = new Accessory[MAX_ACC];
    public int numAcc = 0;
    
    public static Characters The()
    {
        // instance is assigned before Inititalise runs, so the call to The() inside
        // RefreshCharacters gets this same object rather than building another.
        if(instance == null)
        {
            instance = new Characters();
            instance.Inititalise();
        }
        if(instance == null)
        {
            Debug.LogError("Characters creation failed");
            return null;
        }
        return instance;
    }
    
    private static Characters instance;

    private bool Inititalise()
    {
				String json = Content.LoadText("Config/TypesConfig");
				if(json != null && json.Length > 0)
				{
						menuOptions = JsonMapper.ToObject<MenuOption[]>(json);
				}

        // Options with a negative characterIndex are skipped. topTypeIdx ends as the highest index
        // used, and RefreshCharacters uses it to bound its per-type counters.
        for(int i = 0; i < menuOptions.Length; ++i)
        {
            int curTypeIdx = menuOptions[i].characterIndex;
            
            if(curTypeIdx >= 0)
            {
                types[curTypeIdx] = new CharacterType(curTypeIdx, menuOptions[i]);

                if(curTypeIdx > topTypeIdx)
                {
                    topTypeIdx = curTypeIdx;
                }
            }
        }
        
        RefreshCharacters();
        
        return true;
    }
    
    public int WardrobeContents()
    {
        int num = 0;
        for(int i = 0; i < numAcc; ++i)
        {
            Accessory acc = accessories[i];
            // In the wardrobe means owned by no character and not lost.
            if(acc.CharID < 0 && acc.status != Accessory.STATUS_LOST)
            {
                num++;
            }
        }

        return num;
    }
    
    public Character GetCharacterFromArray(int arrayIdx)
    {
        int idx = 0;
        Character list = ownedHead;
        
        // Walks the list. An index past the end yields null, and zero or a negative index yields
        // the head.
        while(list != null && idx < arrayIdx)
        {
            list = list.nextCharacter;
            idx++;
        }
        
        return list;
    }
    
    public void RemoveAllCharacters()
    {
        Character ch = ownedHead;
        // Clears every link so the old characters no longer chain to one another, then empties
        // head and tail.
        while(ch != null)
        {
            Character next = ch.nextCharacter;
            ch.nextCharacter = null;
            ch = next;
        }
        ownedHead = null;
        ownedTail = null;
    }
    
    public void RemoveAllAccessories()
    {
        for(int i = 0; i < numAcc; i++)
        {
            // Each accessory is detached from its character and its slot is nulled before numAcc
            // is reset.
            accessories[i].StopRendering();
            accessories[i]._theChar = null;
            accessories[i] = null;
        }
        numAcc = 0;
    }
    
    public void AddToOwnedList(Character ch)
    {
        if(ownedTail == null)
        {
            ownedHead = ch;
            ownedTail = ch;
        }
        else
        {
            ownedTail.nextCharacter = ch;
            ownedTail = ch;
        }
    }
    
    public void CopyPrefInt(String pref, int fr, int to)
    {
        // Moves the value from pref+fr to pref+to, for example TypeID_3 to TypeID_1, and deletes
        // the source. Equal indices return early, because otherwise the delete would remove the
        // value just written. A missing source leaves the destination unchanged.
        if(fr == to) return;
        
        if(PlayerPrefs.HasKey(pref + fr))
        {
            int value = PlayerPrefs.GetInt(pref + fr);
            PlayerPrefs.SetInt(pref + to, value);
            PlayerPrefs.DeleteKey(pref + fr);
        }
    }
    
    public void CopyPrefFloat(String pref, int fr, int to)
    {
        if(fr == to) return;
        
        if(PlayerPrefs.HasKey(pref + fr))
        {
            float value = PlayerPrefs.GetFloat(pref + fr);
            PlayerPrefs.SetFloat(pref + to, value);
            PlayerPrefs.DeleteKey(pref + fr);
        }
    }
    
    public Accessory PurchaseAccessory(String name, int areas, int region, int idx, int level, String tint = "255,255,255,255", Character ch = null)
    {    
        Accessory a = null;
        // Returns null when all 100 slots are used; otherwise the new accessory goes in slot
        // numAcc.
        if(numAcc < MAX_ACC)
        {
            // putInHouse comes from game.CanSendToWardrobe but is forced true when the character's
            // slot for that region is empty.
            bool putInHouse = game.CanSendToWardrobe();
            if(ch != null && ch.accessories[region] == null)
            {
                putInHouse = true;
            }
            accessories[numAcc] = new Accessory(ch, areas, name, region, idx, tint, numAcc, level);
            Accessory newAcc = accessories[numAcc];

            a = accessories[numAcc];
            if(ch != null)
            {
                // When the region is already occupied, newAcc switches to the accessory already
                // there, read before AddListAccessory. So with no wardrobe room, the displaced
                // item gets STATUS_CHECKLOSE rather than the new one. With no character, the new
                // one gets it.
                if(ch.accessories[region] != null)
                {
                    newAcc = ch.accessories[region];
                }
                
                ch.AddListAccessory(accessories[numAcc]);
            }

            if(!putInHouse)
            {
                // STATUS_CHECKLOSE keeps the item off the wardrobe count.
                newAcc.status = Accessory.STATUS_CHECKLOSE;  // on girlfriend... so don't go to wardrobe
            }

            numAcc++;
        }
        return a;
    }

    public bool RefreshCharacters()
    {
        RemoveAllCharacters();
        RemoveAllAccessories();
        
        bool end = false;
        // Saved accessories are read from index 0 upward. Reading stops at the first index whose
        // Acc_Owned_ flag is not positive, or at 100.
        while(!end && numAcc < MAX_ACC)
        {
            if(PlayerPrefs.GetInt("Acc_Owned_" + numAcc, 0) > 0)
            {
                accessories[numAcc] = new Accessory(numAcc);
                numAcc++;
            }
            else
            {
                end = true;
            }
        }

        // Per-type counts are zeroed for every type up to topTypeIdx and rebuilt below.
        int maxT = The().topTypeIdx + 1;
        for(int i = 0; i < maxT; ++i)
        {
            PlayerPrefs.SetInt("NumTypeOwned_"+i, 0);
        }

        numberOwned = 0;
        int numCharacters = game.NumCharacters;
        for(int i = 0; i < numCharacters; ++i)
        {
            // Slots with no saved type (−1) are skipped. For example, TypeID_0 = 2, TypeID_1
            // missing and TypeID_2 = 2 give two characters and NumTypeOwned_2 = 2.
            int typeIdx = PlayerPrefs.GetInt("TypeID_" + i, -1);
            String charName = PlayerPrefs.GetString("CharacterName_"+i, "John Doe");

            if(typeIdx >= 0)
            {
                Character ch = new Character(types[typeIdx], i, charName);
                AddToOwnedList(ch);
                numberOwned++;
                
                int numType = PlayerPrefs.GetInt("NumTypeOwned_"+typeIdx);
                numType++;
                PlayerPrefs.SetInt("NumTypeOwned_"+typeIdx, numType);
                
                // Each character collects every loaded accessory whose CharID equals its charId.
                for(int j = 0; j < numAcc; ++j)
                {
                    if(accessories[j].CharID == ch.charId)
                    {
                        ch.AddListAccessory(accessories[j]);
                    }
                }
            }
        }
        
        return true;
    }
}
