/*
 * Builds the six races offered for a car class and turns a chosen one into the before-race data
 * the race scene reads. Init must run first to fill the shared per-class settings.
 * GenerateRaceTable then stores its list in RacesInfo, and FillBeforeRaceInfo indexes that list,
 * so a table must exist before it is called. Rival strength, money and RP come from the car level,
 * win and loss streaks, the active girl bonus and the shop RP multiplier, and the very first race
 * uses fixed values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RaceDatabase : MonoBehaviour
{
	private GameController GameControl;

	/// <summary>
	/// Shared by all instances and rebuilt on each Init; the lookups in this class throw for a
	/// class that was not added.
	/// </summary>
	public static Dictionary<CarClassEnum, ClassRaceInfo> ClassInfo;
	/// <summary>
	/// GenerateRaceTable gives each of its six races a different ID from this array, so it needs at
	/// least six entries.
	/// </summary>
	public static TrackInfo[] Tracks = new TrackInfo[]
	{
		new TrackInfo(0,3.62f),
		new TrackInfo(1,3.12f),
		new TrackInfo(2,3.06f),
		new TrackInfo(4,3.06f),
		new TrackInfo(5,3.06f),
		new TrackInfo(6,3.06f),
	};

	private List<RaceGenInfo> RacesInfo;


	public void Init(GameController _game_c)
	{
		GameControl = _game_c;

		ClassInfo = new Dictionary<CarClassEnum, ClassRaceInfo>();
		ClassInfo.Add(CarClassEnum.HotHatch, new ClassRaceInfo(500, 400, 650, 1000, 2.5f, 170, 1, 0.3f, 0.4f, 0.8f));
		ClassInfo.Add(CarClassEnum.Sportcars, new ClassRaceInfo(1000, 500, 800, 1000, 1.8f, 70, 0.75f, 0.1f, 0.5f, 0.65f));
		ClassInfo.Add(CarClassEnum.Musclecars, new ClassRaceInfo(3000, 600, 850, 1500, 0.5f, 70, 1, 0.4f, 0.6f, 0.7f));
		ClassInfo.Add(CarClassEnum.Supercars, new ClassRaceInfo(5000, 600, 1000, 1000, 0.5f, 70, 1, 0.8f, 0.5f, 0.7f));
	}

	public List<RaceGenInfo> GenerateRaceTable(CarClassEnum _class)
	{
		RacesInfo = new List<RaceGenInfo>();

		List<float[]> prizes = new List<float[]>()
		{
			new float[]{1e4f, 14e3f, 17e3f, 20e3f, 22e3f},
			new float[]{20e3f, 25e3f, 31e3f, 39e3f, 45e3f},
			new float[]{52e3f, 70e3f, 85e3f, 109e3f, 134e3f},
			new float[]{75e3f, 87e3f, 100e3f, 120e3f, 148e3f},
		};

		List<int[]> user_states_all = GameControl.Data.RaceStates;

		bool first_race = GameControl.Data.RacesCount == 0;
		// Before any race has been played, the table is built as if the car were level 6.
		int cur_lvl = first_race ? 6 : GameControl.CarsLoader.GetCurrentCarLevel();

		ClassRaceInfo c_inf = ClassInfo[_class];

		int lose_in_row = GameControl.Data.LoseCountInARow;
		int win_in_row = GameControl.Data.WinCountInARow;
		float torque_correction = 1;
		// A car below the user's RP level on three or more wins gets stronger rivals: 3 wins gives
		// 1.1, 5 gives 1.3, and the factor is capped at 1.4.
		if(cur_lvl < MiddleSceneData.CalculateUserLevel(GameControl.Data.CurrentRP) && win_in_row >= 3)
		{
			torque_correction = 0.1f + (win_in_row-3)*0.1f;
			if(torque_correction > 0.4f)
			{
				torque_correction = 0.4f;
			}
			torque_correction = 1+torque_correction;
		}
		// A loss streak of two or more overrides any boost: 2 losses gives 0.9, 4 gives 0.8, with
		// a floor of 0.6.
		if(lose_in_row >= 2)
		{
			torque_correction = 0.1f + (lose_in_row-2)*0.05f;
			if(torque_correction > 0.4f)
			{
				torque_correction = 0.4f;
			}
			torque_correction = 1-torque_correction;
		}
		Debug.Log("!!! lc in row = " + lose_in_row + " wc in row = " + win_in_row);
		Debug.Log("!!! TORQUE CORRECTION = " + torque_correction);

		float GirlVal = GameControl.GetCurrentGirlBonusValue();
		GirlBonusType girl_bonus_type = GameControl.GetCurrentGirlBonus();
		List<int> used_tracks = new List<int>();

		// Three stages of two races each; count = stage*2 + j indexes the saved race states 0 to
		// 5.
		for(int stage=0;stage<3;stage++)
		{
			for(int j=0;j<2;j++)
			{
				int count = stage*2+j;
				int class_n = (int)_class;
				float boost = 500f;
				// At level 6, stage 0 gives 560, stage 1 gives 637 and stage 2 gives 684, before
				// the streak correction and the girl bonus.
				float torque = cur_lvl * 100 + (stage == 0 ? -40 : -10) + stage*47;
				torque *= torque_correction;
				Debug.Log("!!! CARS TORQUE = " + torque);
				int id = -1;
				// Redraws until an unused ID comes up, so every race in the table gets a distinct
				// track.
				do
				{
					id = Tracks[UnityEngine.Random.RandomRange(0,Tracks.Length)].ID;
				}
				while(used_tracks.Contains(id));
				used_tracks.Add(id);
				int laps = 1;
				if(j > 1 && j < 5)
				{
					laps = 1;
				}
				else if(j == 5)
				{
					laps = 1;
				}

				if(j == stage+1 || count%4 == 0)
				{
					if(count > 5)
					{
						laps++;
					}
				}
				if(laps>3)
				{
					laps = 3;
				}

				// The integer Random range excludes its upper bound, so this draw gives 1 or 2
				// laps. A 2 is redrawn, so two laps come up one time in four.
				laps = UnityEngine.Random.RandomRange(1,3);
				if(laps == 2)
				{
					laps = UnityEngine.Random.RandomRange(1, 3);
				}

				// Track 6 instead gets 2 or 3 laps, with 3 again only one time in four.
				if(id == 6)
				{
					laps = UnityEngine.Random.RandomRange(2, 4);
					if(laps == 3)
					{
						laps = UnityEngine.Random.RandomRange(2, 4);
					}
				}
				int rivals = UnityEngine.Random.RandomRange(2,4);
				RaceDiffE diff = (RaceDiffE)(stage);
				bool is_won = false;
				bool is_success = false;

				// Saved state 1 marks the race as won. States 2 and 3 on Easy or Medium mark it as
				// a success, and zero or below leaves both false.
				if(user_states_all[class_n][count] > 0)
				{
					int state = user_states_all[class_n][count];
					if(state == 1)
					{
						is_won = true;
					}
					else if((diff == RaceDiffE.Easy && state < 4) || (diff == RaceDiffE.Medium && state < 4))
					{
						is_success = true;
					}
				}

				// The index is capped at 11, so levels above 12 share the level-12 reward; the
				// stages then scale it by 0.7, 1 and 1.3.
				float rew = BalanceDB.RaceRewardsByCarLevel[Mathf.Min(cur_lvl-1, 11)];
				rew *= (stage == 1 ? 1 : stage == 0 ? 0.7f : 1.3f); 
				float prize_money = rew;
				float[] rps = new float[]{700, 900, 1100};
				float prize_rp = rps[stage];

				// Only one bonus type is active, and its value acts as a fraction: 0.2 adds 20% to
				// prize money or RP, or takes 20% off rival torque.
				if(girl_bonus_type == GirlBonusType.PrizeCostPercent)
				{
					prize_money *= 1+GirlVal;
				}
				if(girl_bonus_type == GirlBonusType.PrizeRPParcent)
				{
					prize_rp *= 1+GirlVal;
				}
				if(girl_bonus_type == GirlBonusType.MakeRivalsWeakPercent)
				{
					torque *= 1-GirlVal;
				}
				if(ShopInfo.RP_Multiply > 1)
				{
					prize_rp *= ShopInfo.RP_Multiply;
				}

				RaceGenInfo data = new RaceGenInfo();
				data.TrackID = id;
				data.LapCount = laps;
				data.RivalsCount = rivals;

				data.CarBoost = boost;
				data.CarRivalTorque = torque;
				data.CarWeight = 1000f;
				data.NitroDurationBonus = (girl_bonus_type == GirlBonusType.NitroPercent) ? GirlVal : 0;
				data.AIWanderDistance = c_inf.AIWanderDistance;
				data.AICautionAmount = c_inf.AIWanderValue;
				data.AISteerHelper = c_inf.AISteerHelper;
				data.UserSteerHelper = c_inf.UserSteerHelper;

				data.StageN = stage;
				data.RaceN = j;
				data.Type = diff;
				data.Class = _class;
				data.Winner = is_won;
				data.Success = is_success;
				// Prizes for places one to three: money halves and then quarters, and RP divides
				// by 3 and 5, so 900 RP gives 900, 300 and 180.
				data.PrizeMoney = new float[]{prize_money, prize_money/2, prize_money/4};
				data.PrizeRP = new float[]{prize_rp, prize_rp/3, prize_rp/5};

				RacesInfo.Add(data);
			}
		}

		return RacesInfo;
	}

	/// <summary>
	/// Copies race _id from the last generated table into a new BeforeRaceInfo, publishes it
	/// through MiddleSceneData and starts loading the race.
	/// </summary>
	public void FillBeforeRaceInfo(int _id)
	{
		Debug.Log(_id);

		bool first_race = GameControl.Data.RacesCount == 0;

		BeforeRaceInfo _data = new BeforeRaceInfo();
		RaceGenInfo rdata = RacesInfo[_id];

		// The first race ever always runs on track 6.
		if(first_race)
		{
			rdata.TrackID = 6;
		}

		_data.RaceIndex = _id;
		_data.RaceClass = rdata.Class;
		_data.PrizeCost = rdata.PrizeMoney;
		_data.PrizeRPs = rdata.PrizeRP;

		// On the first race the car name and color depend on the interface language, and torque is
		// fixed at 650 instead of the current car's values.
		_data.UserCar = first_race ? (Localiz.Lang == Language.Russian ? "Vesta" : "Legend") : GameControl.CarsLoader.GetCurrentCarName();
		_data.UserCarColor = first_race ? (Localiz.Lang == Language.Russian ? new Color32(178,255,0,255) : new Color32(0,26,122,255)) : GameControl.CarsLoader.GetCurrentCarColor();
		_data.UserCarTorque = first_race ? 650 : GameControl.CarsLoader.GetCurrentCarTorque(true);
		_data.CarDBInfo = GameControl.CarsDB.CarsData.Find((CarDBInfo _c)=> { return _c.Name == _data.UserCar; });

		CarVisTunData uvtdata;
		if(!first_race)
		{
			uvtdata = GameControl.CarsLoader.GetVisTunData();
		}
		else
		{
			uvtdata = GameControl.CarsLoader.GetEmptyVisTunData();
			uvtdata.BodyColor = Color.yellow;
			uvtdata.BodyKitID = 0;
			uvtdata.SuspDistance = 0;
		}
			
		_data.PlayerVisTunData = uvtdata;

		_data.LapCount = rdata.LapCount;
		_data.OpponentsCount = rdata.RivalsCount;
		_data.ReverseMode = rdata.TrackReverse;

		// Each opponent car gets default tuning with the suspension limits and wheels from its
		// database entry; a name listed twice makes Dictionary.Add throw.
		_data.OpponentsCars = GameControl.CarsDB.GetCarsByLevel(!first_race ? GameControl.CarsLoader.GetCurrentCarLevel() : 6);
		_data.OpponentsVisTunData = new Dictionary<string, CarVisTunData>();
		for(int i=0;i<_data.OpponentsCars.Length;i++)
		{
			string _op_car = _data.OpponentsCars[i];
			CarDBInfo cdbinf = GameControl.CarsDB.CarsData.Find((CarDBInfo _c) => { return _c.Name == _op_car; });
			CarVisTunData new_cvtd = new CarVisTunData();
			new_cvtd.BodyColor = Color.white;
			new_cvtd.BodyKitID = -1;
			new_cvtd.NeonType = NeonTypeE.None;
			new_cvtd.NeonColor = Color.red;
			new_cvtd.SpoilerID = -1;
			new_cvtd.SuspDistance = 0.5f;
			new_cvtd.SuspLimits = cdbinf.SuspLimits;
			new_cvtd.WheelData = cdbinf.WheelData;
			_data.OpponentsVisTunData.Add(_op_car, new_cvtd);
		}

		_data.FullData = rdata;
		_data.ClassInfo = ClassInfo[rdata.Class];
		_data.UserRP = GameControl.Data.CurrentRP;
		_data.CurrentGirlID = GameControl.Data.CurrentGirlID != -1 ? GameControl.GirlsDB.Girls[GameControl.Data.CurrentGirlID].ID_Name : string.Empty;

		_data.CarLevel = !first_race ? GameControl.CarsLoader.GetCurrentCarLevel() : 6;
		_data.NitroLevel = !first_race ? GameControl.CarsLoader.GetCurrentCarUpgradeLevels()[(int)UpgradeTypeE.Nitro] : 2;

		if(!first_race)
		{
			DLCEnum dlc = GameControl.CarsLoader.GetCurrentCarDBInfo().DLCInfo;
			// The DLC arrays are indexed by the DLC value minus one, with None excluded, and the
			// story fields stay at their defaults unless that DLC was bought.
			if(dlc != DLCEnum.None && ShopInfo.BuyedDLC[(int)dlc-1] > 0)
			{
				int dlc_count = GameControl.Data.DLCRacesCount[(int)dlc-1];
				_data.DLCStory = dlc;
				_data.DLCRaceCount = dlc_count;
			}
		}

		MiddleSceneData.BeforeRaceData = _data;
		MiddleSceneData.AfterRaceData = null;

		if(!first_race)
		{
			ExternalController.Instance.AdControl.VisibleGarageBanner(false);
		}

		GameControl.LoadRace();
	}
}
