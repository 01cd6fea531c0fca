/*
 * Holds the player's chosen control type and behaviour type as static values loaded from
 * PlayerPrefs. Init reads them once, and each Save method updates the static copy and writes the
 * pref. It then persists through GameController.SaveData in scene 0, or calls PlayerPrefs.Save in
 * any other scene.
 */
using System;
using UnityEngine;


static public class ControlSettings
{
    static bool Initialized = false;

    public static int BehaviourType;
    public static ControlTypeE CurrentControlType;

    public static void Init()
    {
        // Repeated calls return here, so values changed after the first Init are not reloaded from
        // PlayerPrefs.
        if (Initialized) return;

        BehaviourType = PlayerPrefs.GetInt("BehaviourType", 0);
        CurrentControlType = (ControlTypeE)PlayerPrefs.GetInt("CurControlType", 0);

        Initialized = true;
    }

    public static void SaveBehaviourType(int _behaviour_type)
    {
        BehaviourType = _behaviour_type;
        PlayerPrefs.SetInt("BehaviourType", _behaviour_type);
        if (Application.loadedLevel == 0) // menu
        {
            GameController GC = GameObject.FindObjectOfType<GameController>();
            GC.SaveData();
        }
        else
            PlayerPrefs.Save();
    }

    public static void SaveType(ControlTypeE _type)
    {
        CurrentControlType = _type;
        PlayerPrefs.SetInt("CurControlType", (int)_type);
        if (Application.loadedLevel == 0) // menu
        {
            GameController GC = GameObject.FindObjectOfType<GameController>();
            GC.SaveData();
        }
        else
            PlayerPrefs.Save();
    }
}
