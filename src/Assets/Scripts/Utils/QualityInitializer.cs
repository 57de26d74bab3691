/*
 * Applies Unity quality levels from player preferences. Initialize sets the saved level and
 * subscribes to QualityLevelSelected so that later choices switch the level. SetInitialQuality
 * picks defaults by platform and screen width and writes them into the given prefs.
 */
using UnityEngine;

public static class QualityInitializer
{
    public static void Initialize(PlayerPreferences prefs)
    {
        Events.QualityLevelSelected.Subscribe(onQulityLevelSelected);
        setQualityLevel(prefs.QualityLevel);
    }

    static void onQulityLevelSelected(object[] p)
    {
        // The event's first argument must be an int; any other type makes the cast throw.
        var selected = (int)p[0];
        setQualityLevel(selected);
    }

    public static int GetQualityLevel()
    {
        return QualitySettings.GetQualityLevel();
    }

    private static void setQualityLevel(int index)
    {
        QualitySettings.SetQualityLevel(index);
    }

    public static void SetInitialQuality(PlayerPreferences prefs)
    {
        Debug.Log("Set Initial quality");
        if (Application.isMobilePlatform)
        {
            // A mobile screen at most 1280 pixels wide, such as 1080, gets level 0 without clouds.
            // Wider mobile screens and all other platforms get level 4 with clouds.
            if(Screen.width <= 1280)
            {
                prefs.RoadsUpdateEnabled = true;
                prefs.BlockAnimationEnabled = true;
                prefs.CloudsEnabled = false;
                prefs.QualityLevel = 0;
            }
            else
            {
                prefs.RoadsUpdateEnabled = true;
                prefs.BlockAnimationEnabled = true;
                prefs.CloudsEnabled = true;
                prefs.QualityLevel = 4;
            }
        }
        else
        {
            prefs.RoadsUpdateEnabled = true;
            prefs.BlockAnimationEnabled = true;
            prefs.CloudsEnabled = true;
            prefs.QualityLevel = 4;
        }
        setQualityLevel(prefs.QualityLevel);
    }
}
