/*
 * Tracks one character's progress in one minigame. The highest completed level is stored per
 * character and game index, and each level gets a repeatable random stream and a difficulty
 * reduced by gear.
 */
using System;
using LitJson;
using UnityEngine;

public class LevelProgress
{
    public Character theChar;
    public int gameIdx;
    public int charId;
    
    private System.Random rand;
    public int currentLevel;
    public float gearMOD = 0;// boost from gear
    
    public LevelProgress(Character ch, int id)
    {
        theChar = ch;
        charId = theChar.charId;
        gameIdx = id;
    }
    
    public int LevelComplete
    {
        get
        {
            // Keyed as LevelProg_<charId>_<gameIdx> and read from theChar on each access; 0 means
            // nothing has been completed.
            return PlayerPrefs.GetInt("LevelProg_"+theChar.charId+"_"+gameIdx, 0);
        }
        set
        {
            PlayerPrefs.SetInt("LevelProg_"+theChar.charId+"_"+gameIdx, value);
        }
    }
    
    // done this in case later we need to intersperse random integers between levels
    private int GetSeed(int lev)
    {
        return lev;
    }

    public float GetDifficulty()
    {
        // For example, levelEffect 0.1 at level 5 gives 0.5; with gearEffect 0.2 and a stat of 2,
        // gearMOD is 0.2, so the difficulty is 0.3. A gear bonus larger than the level's value
        // clamps to 0.
        float dif = (float)RemoteConfig.data.levelEffect * currentLevel - gearMOD;
        if(dif < 0) dif = 0;
        return dif;
    }
    
    public void StartLevel(int lev)
    {
        currentLevel = lev;
        // Seeding with the level number makes each level produce the same random sequence every
        // time it is played.
        rand = new System.Random(GetSeed(currentLevel));

        // gearMOD counts the relevant stat above 1: strength, intelligence, agility or confidence
        // for game indices 0 to 3. Any other index leaves it at 0.
        gearMOD = 0;
        // boost from gear!

        switch(gameIdx)
        {
            case 0:
            {
                gearMOD = (float)RemoteConfig.data.gearEffect * (theChar.finalStrength - 1);
                break;
            }
            case 1:
            {
                gearMOD = (float)RemoteConfig.data.gearEffect * (theChar.finalIntelligence - 1);
                break;
            }
            case 2:
            {
                gearMOD = (float)RemoteConfig.data.gearEffect * (theChar.finalAgility - 1);
                break;
            }
            case 3:
            {
                gearMOD = (float)RemoteConfig.data.gearEffect * (theChar.finalConfidence - 1);                
                break;
            }
        }
    }
    
    public float NextFloat()
    {
        float f = 0;
        
        // Before StartLevel the generator is null, so each Next method returns 0.
        if(rand != null)
        {
            f = (float)rand.NextDouble();
        }
        
        return f;
    }
    
    public float NextFloat(float min, float max)
    {
        float f = 0;
        
        if(rand != null)
        {
            f = min + (max - min)*(float)rand.NextDouble();
        }
        
        return f;
    }
    
    public int NextInt(int min, int max)
    {
        int i = 0;
        
        if(rand != null)
        {
            // max is exclusive here.
            i = rand.Next(min, max);
        }
        
        return i;
    }
    
    public void StartLastLevel()
    {
        // Starts the level after the highest one completed.
        StartLevel(LevelComplete + 1);
    }
    
    public bool LevelCompleted()
    {
        // Only a new best is stored, and true is returned in that case.
        if(LevelComplete < currentLevel)
        {
            LevelComplete = currentLevel;
            return true;
        }
        return false;
    }
}
