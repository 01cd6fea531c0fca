/*
 * Manages the graphics level 0, 1 or 2 stored in PlayerPrefs, with 2 as the default. Init captures
 * the screen size once, and SetLevel scales the resolution from that captured size, so Init must
 * run first or the computed size is zero. UpdateDynamicObjects turns off projectors, the car
 * shadow light and lens flares on the lower levels. A pair of flags limits the low-FPS window to
 * the first and fourth race.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


static public class GraphicSettings
{
    static int NativeWidth;
    static int NativeHeight;
    static bool Initialized = false;

    public static void Init()
    {
        if (Initialized) return;

        NativeWidth = Screen.width;
        NativeHeight = Screen.height;

        Initialized = true;
    }

    public static void SaveLevel(int _level)
    {
        PlayerPrefs.SetInt("CurGraphicLevel", _level);

        if (Application.loadedLevel == 0) // menu
        {
            GameController GC = GameObject.FindObjectOfType<GameController>();
            GC.SaveData();
        }
        else
            PlayerPrefs.Save();
    }

    public static void UpdateDynamicObjects()
    {
        int curr_level = GetCurLevel();

        // Level 2 keeps every object as it is. At level 0 all projectors are disabled; at level 1
        // projectors named LightProjector stay on, and other projectors stay on only under a root
        // whose name contains Player.
        if (curr_level == 2)
            return;

        var projectors = GameObject.FindObjectsOfType<Projector>();
        for (int i = 0; i < projectors.Length; i++)
        {
            if (projectors[i].name.Contains("LightProjector"))
            {
                if (curr_level == 0)
                    projectors[i].enabled = false;
            }
            else if (curr_level != 1 || !projectors[i].transform.root.name.Contains("Player"))
                projectors[i].enabled = false;
        }

        var shadow_light_go = GameObject.Find("CarSHLight(Clone)");
        if (shadow_light_go != null)
            shadow_light_go.GetComponent<Light>().enabled = false;

        var lens_flares = GameObject.FindObjectsOfType<LensFlare>();
        for (int i = 0; i < lens_flares.Length; i++)
            lens_flares[i].enabled = false;
    }

    public static void SetLevel(int _level = -1)
    {
        if (_level == -1)
            _level = GetCurLevel();

        // Level 2 gives 1.0, level 1 gives 1.5 and level 0 gives 2.0; with a native width of 1920,
        // level 0 yields 960.
        float scale_coef = 1.0f - (_level - 2) * 0.5f;

        int nextWidth = Mathf.RoundToInt(NativeWidth / scale_coef);
        int nextHeight = Mathf.RoundToInt(NativeHeight / scale_coef);

        Screen.SetResolution(nextWidth, nextHeight, true);
        Debug.Log("Screen.SetResolution " + nextWidth + " " + nextHeight);
    }

    public static int GetCurLevel()
    {
        return PlayerPrefs.GetInt("CurGraphicLevel", 2);
    }

    public static bool AllowShowLowFPSWindowState()
    {
        Debug.Log("AllowShowLowFPSWindowState ");

        // RacesCount 0 matches the first race and 3 the fourth, and each has its own shown flag.
        if (GraphicSettings.GetCurLevel() == 0)
            return false;

        int r_count = PlayerPrefs.GetInt("RacesCount", 0);
        bool showed_in_1_race = PlayerPrefs.GetInt("ShowedLFPSWindowDuring1Race", 0) == 1;
        bool showed_in_4_race = PlayerPrefs.GetInt("ShowedLFPSWindowDuring4Race", 0) == 1;

        if (r_count == 0 && !showed_in_1_race)
            return true;
        if (r_count == 3 && !showed_in_4_race)
            return true;
        
        return false;
    }

    public static void SetShowedLowFPSWindow(bool _forever = false)
    {
        Debug.Log("SetShowedLowFPSWindow");

        int r_count = PlayerPrefs.GetInt("RacesCount", 0);

        // With _forever both flags are set, so AllowShowLowFPSWindowState returns false from then
        // on.
        if (r_count == 0 || _forever)
            PlayerPrefs.SetInt("ShowedLFPSWindowDuring1Race", 1);
        if (r_count == 3 || _forever)
            PlayerPrefs.SetInt("ShowedLFPSWindowDuring4Race", 1);

        PlayerPrefs.Save();
    }
}
