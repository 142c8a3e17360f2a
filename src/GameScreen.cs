using System;
using UnityEngine;

/// <summary>
/// Base of every screen: activation hooks, the fade in and out, and the end of a date that the
/// four minigames share.
/// </summary>
public class GameScreen : Messenger
{
    public string rootName = string.Empty;

    public float fadeTimer = -1f;
    public int fadeOption = -1;
    public bool fadingOut = false;

    // The pet to take back to the games room once the date's result has slid out, and the result.
    public int dateOverChar = -1;
    public SlideText dateOverText;

    public virtual void Init()
    {
    }

    public virtual void OnActivate()
    {
    }

    public virtual void OnDeactivate()
    {
    }

    /// <summary>
    /// Runs the fade; true when a fade out has finished this frame and handed on to another
    /// screen, so the caller does nothing more this frame.
    /// </summary>
    public virtual bool Update(float elapsed)
    {
        if (dateOverText != null)
        {
            dateOverText.Update(elapsed);
            return dateOverText == null;
        }

        if (fadeTimer < 0)
        {
            return false;
        }

        fadeTimer -= elapsed;
        if (fadeTimer >= 0 || !fadingOut)
        {
            return false;
        }

        fadingOut = false;
        OnFadedOut(fadeOption);
        return true;
    }

    public virtual void OnGUI()
    {
    }

    public virtual void OnApplicationFocus(bool gained)
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            game.ReScheduleNotifications();
        }
    }

    public virtual void OnScreenResChanged()
    {
    }

    public virtual void StatsChanged()
    {
    }

    public void FadeIn(float time, int option)
    {
        fadeTimer = time;
        fadeOption = option;
        fadingOut = false;
    }

    /// <summary>
    /// After time seconds, OnFadedOut(option).
    /// </summary>
    public void FadeOut(float time, int option)
    {
        fadeTimer = time;
        fadeOption = option;
        fadingOut = true;
    }

    /// <summary>
    /// False when the screen itself has to act on the option.
    /// </summary>
    public virtual bool OnFadedOut(int option)
    {
        return false;
    }

    public override void SlideFinished()
    {
        dateOverText = null;
        game.GoToGamesRoom(dateOverChar);
    }

    public virtual void RemoveControls()
    {
    }

    public virtual void Cleanup()
    {
    }

    public virtual void ForceMove(Vector2 pos)
    {
    }

    public virtual void RemoveCharPopup()
    {
    }

    public virtual void AddMoneyStorePopup(int area, bool fromStore)
    {
    }

    /// <summary>
    /// Ends a date in minigame gameIdx with the stars earned: jingle, level progress, fun and the
    /// played day, XP and love level, a present when there are stars; the result slides over the
    /// screen, then the pet goes back to the games room.
    /// </summary>
    public void DateOver(Character cha, int gameIdx, int stars)
    {
        string text = stars + " stars";
        SoundManager.The().PlayBackground(stars > 0 ? 6 : 7, 0, game.MUSIC_VOLUME, false);

        if (stars > 0 && cha.levelProg[gameIdx].LevelCompleted())
        {
            text += "\nLevel " + cha.levelProg[gameIdx].LevelComplete + " completed";
        }

        cha.fun = 1;
        PlayerPrefs.SetInt("PlayedDay_" + ((int)DateTime.Now.DayOfWeek) + "_" + cha.charId, game.GetDaysFromTick());

        cha.xp += stars;
        int target = game.CalcXPTargetFromLevel(cha.level);
        while (cha.xp >= target)
        {
            cha.xp -= target;
            cha.level++;
            target = game.CalcXPTargetFromLevel(cha.level);
            text += "\n" + cha.name + " reached Love Level " + cha.level;
        }
        Debug.Log("XP " + cha.xp + "/" + target);

        if (stars > 0)
        {
            int present = cha.GetPresentContent();
            if (present == 11000)
            {
                Accessory acc = cha.CreateFoundAccessory();
                text += "\nPresent: " + (acc == null ? "nothing" : acc.name);
            }
            else if (present > 0)
            {
                game.Charm += present;
                text += "\nPresent: " + present + " Charm";
            }
            else
            {
                game.Love += -present;
                text += "\nPresent: " + (-present) + " Love";
            }
        }

        Debug.Log("Date over: " + text.Replace("\n", ", "));
        dateOverChar = cha.charId;
        dateOverText = new SlideText(this, text);
    }
}
