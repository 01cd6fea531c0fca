/*
 * Carries race setup and race results between scenes in static fields, and turns RP into levels.
 * Levels come from twenty cumulative RP thresholds that are rebuilt on every call.
 * IsNewLevelAchieved compares the level before and after the added RP.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeforeRaceInfo
{
	public int CarLevel;
	public int NitroLevel;

	public int RaceIndex;
	public CarClassEnum RaceClass;
	public DLCEnum DLCStory;
	public int DLCRaceCount;
	public CarDBInfo CarDBInfo;
	public RaceGenInfo FullData;
	public string CurrentGirlID;
	public bool FinalRace;

	public float UserRP;
	public float UserCarTorque;
	public CarVisTunData PlayerVisTunData;
	public string UserCar;
	public Color UserCarColor;

	public string[] OpponentsCars;
	public Dictionary<string, CarVisTunData> OpponentsVisTunData;

	public float[] PrizeCost;
	public float[] PrizeRPs;

	public int LapCount;
	public int OpponentsCount;
	public bool ReverseMode;
	public ClassRaceInfo ClassInfo;
}

public class AfterRaceInfo
{
	public int FinishN;		//0 1 2 3

	public int RaceIndex;
	public int ClassIndex;
	public bool FinalRace;

	public SecFloat AdditionRP;
	public int NewLevel;
}

public static class MiddleSceneData
{
	public static int NextScene;
	public static Sprite LoadBackground;
	public static string Advice;
	public static BeforeRaceInfo BeforeRaceData;
	public static AfterRaceInfo AfterRaceData;

	public static int[] RPForLevels()
	{
		int[] arr = new int[20];
		for(int i=0;i<arr.Length;i++)
		{
			int cur_step = i+1;
			int prev_level_rp = i == 0 ? 0 : arr[i - 1];
			// Each step adds (n(n+1)/2 + 2) * 1000: step 1 gives 3000, step 2 adds 5000 for 8000,
			// and step 3 adds 8000 for 16000.
			arr[i] = prev_level_rp + (cur_step*(cur_step+1)/2+2)*1000;
		}
		return arr;
	}

	public static int CalculateUserLevel(float _rp)
	{
		int[] rp_for_level = RPForLevels();
		// Example: 10000 RP falls between 8000 and 16000 at i = 1, giving level 3; anything below
		// 3000 returns level 1.
		int lvl = rp_for_level.Length;
		if(rp_for_level[0] > _rp)
		{
			return 1;
		}
		// RP at or above the last threshold matches no range and keeps the top level, 20.
		for(int i=0;i<rp_for_level.Length-1;i++)
		{
			if(rp_for_level[i] <= _rp && rp_for_level[i+1] > _rp)
			{
				lvl = i+2;
				break;
			}
		}
		return lvl;
	}

	public static int IsNewLevelAchieved(float _cur_rp, float _add_rp)
	{
		int cur_lvl = CalculateUserLevel(_cur_rp);
		int new_lvl = CalculateUserLevel(_cur_rp+_add_rp);
		// Returns -1 when the level is unchanged, otherwise the new level, which is lower if
		// _add_rp is negative enough.
		if(cur_lvl == new_lvl)
		{
			return -1;
		}
		else
		{
			return new_lvl;
		}
	}
}
