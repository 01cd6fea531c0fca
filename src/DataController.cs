/*
 * Holds the player's save state and moves it to and from PlayerPrefs. Init stores the controller
 * and the digit/symbol tables, then calls Load. Load creates the two SecFloat values first. It
 * then either resets everything through LoadNewGame or rebuilds each field from stored keys. When
 * a key group is absent, it falls back to the InitializeUpdate12 or InitializeUpdate121 defaults.
 * Save writes the same fields back under the same keys. Money and RP pass through DirectConversion
 * on the way out and through ContraryConversion on the way in. SecFloat keeps a float multiplied
 * by a fixed factor and only exposes it divided back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataController : MonoBehaviour {
	GameController GameControl;

	public bool StartWindowClosed;
	public bool NewGirlAvailable;

	public bool GirlSaleNotifcationHasShown;

	/// <summary>
	/// Read these as float through SecFloat's implicit conversion. Set them with &amp;=, which
	/// keeps their scale factor.
	/// </summary>
	public SecFloat CurrentMoney;
	public SecFloat CurrentRP;
	public int RacesToRateWindow;
	public int RacesToDisableAdOffer;
	public int RacesCount;
	public int CurrentGirlID;
	public int LoseCountInARow;
	public int WinCountInARow;
	public int[] BuyedDLC;
	public int[] DLCRacesCount;
	
	public bool BuyedStarterPackRus;
	public bool BuyedStarterPackEng;
	
	public bool BuyedAmateurPack;
	public bool BuyedProfiPack;
	
	public bool BuyedFullTuningDLC;
	
	public bool WasCheckAfterUpdateFor121;

	public int CurrentUniqueOfferID;
	public float CurrentUniquerOfferDate;

	public bool FirstLootboxIsOpened;
	public bool PlayerHasBoughtTickets;
	public int RewardedVideoCountTillNextTicket;
	public int CurrentTicketsCount;

	public int MaxPurchaseID;

	public List<CarLoadInfo> BuyedCars;
	/// <summary>
	/// Four int arrays of 30 each, built by LoadNewGame and Load and flattened by Save.
	/// </summary>
	public List<int[]> RaceStates;

	public List<string> OpenedGirls;
	public List<string> OpenedStoryScenes;
	
	public string CurrentCar;
	
	/// <summary>
	/// Digits and Symbols are parallel tables: the char at index j in one pairs with index j in the
	/// other. Their length and order must stay fixed, or saved money and RP no longer read back.
	/// </summary>
	char[] Digits;
	char[] Symbols;

	public void Init(GameController _game_c)
	{
		GameControl = _game_c;
		
		Digits = new char[] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
		Symbols = new char[] {'!', '@', '#', '$', ')', '(', '*', '&', '^', '%'};
		
		// Load reads CarsDB through GameControl and needs both tables, so all three are set before
		// this call.
		Load();
	}

	/// <summary>
	/// CurrentMoney and CurrentRP must already exist, as Load creates them. The &amp;= below reads
	/// the Length of the existing SecFloat.
	/// </summary>
	public void LoadNewGame()
	{
		Debug.Log("LoadNewGame");
		StartWindowClosed = false;
		NewGirlAvailable = false;
		
		// &= replaces the value but keeps the scale factor, so money becomes 11, held internally
		// as 11 × 12 = 132.
		CurrentMoney &= 11;
		CurrentRP &= 1;
		InitializeUpdate12();
		InitializeUpdate121();
		
		CurrentGirlID = -1;
		RacesToRateWindow = 3;
		RacesCount = 0;

		GirlSaleNotifcationHasShown = false;

		MaxPurchaseID = -1;

		BuyedCars = new List<CarLoadInfo>();
		// Same shape that Load rebuilds and Save flattens into 120 slash-separated numbers.
		RaceStates = new List<int[]> {
			new int[30], new int[30], new int[30], new int[30]
		}; 
		
		OpenedGirls = new List<string>();

		OpenedStoryScenes = new List<string>();

		CurrentCar = string.Empty;
	}

	/// <summary>
	/// Defaults for the ticket and DLC group. They are used by a new game and by Load when the
	/// ticket key has never been saved.
	/// </summary>
	public void InitializeUpdate12()
	{
		// SimpleDecodeCount subtracts 13, so this stores 1 - 13 = -12, and the default below is 75
		// - 13 = 62.
		CurrentTicketsCount = SimpleDecodeCount(1);
		PlayerHasBoughtTickets = false;
		FirstLootboxIsOpened = false;
		RewardedVideoCountTillNextTicket = SimpleDecodeCount(75);
		BuyedDLC = new int[] {
						-177, 
						-555, 
						-982
					};
		DLCRacesCount = new int[3];
	}

	public void InitializeUpdate121()
	{
		BuyedStarterPackEng = false;
		BuyedStarterPackRus = false;
		BuyedAmateurPack = false;
		BuyedProfiPack = false;
		RacesToDisableAdOffer = 4;
		WasCheckAfterUpdateFor121 = false;
		
		CurrentUniqueOfferID = -1;
		CurrentUniquerOfferDate = 0;
	}

	/// <summary>
	/// Inverse of SimpleEncodeCount, which adds the same 13 back, so Encode(Decode(x)) equals x.
	/// </summary>
	public int SimpleDecodeCount(int _t)
	{
		return _t - 13;
	}

	public int SimpleEncodeCount(int _t)
	{
		return _t + 13;
	}

	public void Load()
	{
		// Created before the new-game check because LoadNewGame and the final &= lines reuse their
		// Length: 12 for money, 9 for RP.
		CurrentMoney = new SecFloat(0, 12);
		CurrentRP = new SecFloat(0, 9);

		// A new game starts only when no race count above zero was saved and no after-race data is
		// pending.
		if(PlayerPrefs.GetInt("RacesCount", 0) < 1 && MiddleSceneData.AfterRaceData == null)
		{
			LoadNewGame();
			return;
		}

		// GetInt returns 0 when the key is absent. The value is kept as text because the same
		// string feeds the hash and int.Parse below.
		string _girl = PlayerPrefs.GetInt("CurrentGirlID").ToString();
		string _money = PlayerPrefs.GetString("PlayerMoney");
		string _rp = PlayerPrefs.GetString("PlayerRP");
		
		string _buyedcars = PlayerPrefs.GetString("BuyedCars");
		string _racestates = PlayerPrefs.GetString("RaceStates");
		string _curcar = PlayerPrefs.GetString("CurrentCar");

		string _buyedcars2 = PlayerPrefs.GetString("BuyedCars");
		string[] _racestates2 = PlayerPrefs.GetString("RaceStates").Split('/');

		
		string _hash = PlayerPrefs.GetString("DataHash");
		
		// Concatenation order is girl, RP, money, cars, race states, car, the same order Save uses
		// for DataHash.
		string _hash_control = HelpFunctions.HashMD5(_girl + _rp + _money + _buyedcars + _racestates + _curcar);

		// Stored money and RP are in symbol form, so ContraryConversion turns them back into
		// digits before parsing.
		float _moneyF = System.Convert.ToSingle(ContraryConversion(_money));
		float _rpF = System.Convert.ToSingle(ContraryConversion(_rp));

		// An empty stored string gives an empty list instead of being passed to the JSON reader.
		List<CarLoadInfo> _buyedcarsL = _buyedcars2 != string.Empty ? new List<CarLoadInfo>(JsonHelper.getJsonArray<CarLoadInfo>(_buyedcars2)) : new List<CarLoadInfo>();

		// Save always writes 1 to this key, so this pass runs only for data saved without it. Each
		// car gets default visual tuning, with suspension and wheel data copied from the CarsDB
		// entry that has the same name.
		if(PlayerPrefs.GetInt("___AfterUpdateWithVTD", 0) == 0)
		{
			for (int _k = 0; _k < _buyedcarsL.Count; _k++) 
			{
				CarLoadInfo _v = _buyedcarsL[_k];

				CarDBInfo _dbInfo = GameControl.CarsDB.CarsData.Find(_c => _c.Name == _v.Name);

				CarVisTunData _data = new CarVisTunData();
				_data.BodyColor = _v.BodyColor;
				_data.BodyKitID = -1;
				_data.NeonType = NeonTypeE.None;
				_data.NeonColor = Color.red;
				_data.SpoilerID = -1;
				_data.SuspDistance = 0.5f;
				_data.SuspLimits = _dbInfo.SuspLimits;
				_data.WheelData = _dbInfo.WheelData;

				_v.VisTunData = _data;
			}
		}

		List<int[]> _racestatesL = new List<int[]> {
			new int[30], new int[30], new int[30], new int[30]
		}; 

		// Flat index k goes to list k / 30 at slot k % 30, so index 65 lands in list 2, slot 5.
		// Fewer than 120 values leave the remaining slots at 0.
		for (int _k = 0; _k < _racestates2.Length; _k++) 
		{
			int _s2 = System.Convert.ToInt32(_racestates2[_k]);

			if(_k >= 90)
			{
				_racestatesL[3][_k - 90] = _s2;
			}
			else if(_k >= 60)
			{
				_racestatesL[2][_k - 60] = _s2;
			}
			else if(_k >= 30)
			{
				_racestatesL[1][_k - 30] = _s2;
			}
			else
			{
				_racestatesL[0][_k] = _s2;
			}
		}

		CurrentGirlID = int.Parse(_girl);

		 
		StartWindowClosed = PlayerPrefs.GetInt("StartWindowClosed", 0) == 1;
		NewGirlAvailable = PlayerPrefs.GetInt("NewGirlAvailable", 0) == 1;
		
		RacesToRateWindow = PlayerPrefs.GetInt("RacesToRateWindow", 3);
		RacesToDisableAdOffer = PlayerPrefs.GetInt("RacesToDisableAdOffer", 4);
		LoseCountInARow = PlayerPrefs.GetInt("LoseCountInARow", 0);
		WinCountInARow = PlayerPrefs.GetInt("WinCountInARow", 0);
		RacesCount = PlayerPrefs.GetInt("RacesCount", 0);

		// Defaults to -1, the same value LoadNewGame sets.
		MaxPurchaseID = PlayerPrefs.GetInt("SSD93EKSADLS0SDLSLDKALSD", -1);

		GirlSaleNotifcationHasShown = PlayerPrefs.GetInt("GirlSaleNotifcationHasShown", 0) == 1;

		// Splitting an empty string yields one empty entry, so these lists hold at least one item
		// after Load.
		OpenedGirls = new List<string>(PlayerPrefs.GetString("OpenedGirls").Split(','));
		OpenedStoryScenes = new List<string>(PlayerPrefs.GetString("OpenedStoryScenes").Split(','));

		// The presence of the ticket key decides the whole group. Without it, every ticket and DLC
		// field takes the InitializeUpdate12 defaults.
		if(PlayerPrefs.HasKey("IJFKDFNMSDNFSDMFNDSF93I9229"))
		{
			CurrentTicketsCount = PlayerPrefs.GetInt("IJFKDFNMSDNFSDMFNDSF93I9229");
			FirstLootboxIsOpened = PlayerPrefs.GetInt("SDPOPDOPSDLSDKSLDKLSKDLSDKLS") == 1;
			PlayerHasBoughtTickets = PlayerPrefs.GetInt("LDLOSPDOPSODPSOPSPDOSP") == 1;
			RewardedVideoCountTillNextTicket = PlayerPrefs.GetInt("OSDIFOPDSPOFSDFPOSDOSAD");
			
			// Always three entries. A missing or non-numeric part of the ';'-joined text becomes
			// 0, so "5;x" gives 5, 0, 0.
			BuyedDLC = new int[3];
			string[] _l = PlayerPrefs.GetString("SMNSDMJFNSDFJSDFNSDNFMSDFN").Split(';');

			for (int _i = 0; _i < BuyedDLC.Length; _i++) 
			{
				int _v = 0;

				if(_i < _l.Length)
				{	
					int _t;
					if(int.TryParse(_l[_i], out _t))
					{
						_v = int.Parse(_l[_i]);
					}
				}
				
				BuyedDLC[_i] = _v;
			}

			// Same rule as BuyedDLC: three entries, with a missing or unparsable part becoming 0.
			string[] _l2 = PlayerPrefs.GetString("DLCRacesCount").Split(';');
			DLCRacesCount = new int[3];
			for (int _i = 0; _i < DLCRacesCount.Length; _i++) 
			{
				int _v = 0;

				if(_i < _l2.Length)
				{	
					int _t;
					if(int.TryParse(_l2[_i], out _t))
					{
						_v = int.Parse(_l2[_i]);
					}
				}
				
				DLCRacesCount[_i] = _v;
			}
		}
		else
		{
			InitializeUpdate12();
		}

		BuyedFullTuningDLC = PlayerPrefs.GetInt("KFLKDFKDLFLDKFLDKFLKL", 0) == 1;

		// The English starter pack key decides whether the pack group is read or reset through
		// InitializeUpdate121.
		if(PlayerPrefs.HasKey("DFKDJFKDJFKDFKDFJKDFJADA"))
		{
			BuyedStarterPackEng = PlayerPrefs.GetInt("DFKDJFKDJFKDFKDFJKDFJADA", 0) == 1;
			BuyedStarterPackRus = PlayerPrefs.GetInt("DOFSDOFLSDKFSDKLFSKL", 0) == 1;
			BuyedAmateurPack = PlayerPrefs.GetInt("SCVNVJDFNVHIDJDFSJFKSDJLK", 0) == 1;
			BuyedProfiPack = PlayerPrefs.GetInt("IORFIFEIFJFIOFJEIJIEOIE", 0) == 1;
			WasCheckAfterUpdateFor121 = PlayerPrefs.GetInt("WasCheckAfterUpdateFor121", 0) == 1;
			
			CurrentUniqueOfferID = PlayerPrefs.GetInt("CurrentUniqueOfferID", -1);
			CurrentUniquerOfferDate = PlayerPrefs.GetFloat("CurrentUniquerOfferDate", 0);
		}
		else
		{
			InitializeUpdate121();
		}
		
		// Assigned last from the parsed floats. &= keeps the factors of 9 and 12 set at the top.
		CurrentRP &= _rpF;
		CurrentMoney &= _moneyF;

		BuyedCars = _buyedcarsL;
		RaceStates = _racestatesL;
		CurrentCar = _curcar;
	}

	/// <summary>
	/// Writes the fields Load reads under the same keys and formats. Money and RP are stored in
	/// symbol form, cars as JSON, race states slash-joined and DLC arrays ';'-joined.
	/// </summary>
	public void Save()
	{
		// SecFloat.ToString returns the divided value, so the real number is converted, not the
		// scaled one.
		string _rpTemp = DirectConversion(CurrentRP.ToString());
		string _moneyTemp = DirectConversion(CurrentMoney.ToString());
		string _buyedcarsTemp = JsonHelper.arrayToJson<CarLoadInfo>(BuyedCars.ToArray());

		string _racestatesTemp = string.Empty;
		for (int _k = 0; _k < RaceStates.Count; _k++) 
		{
			int[] _vl = RaceStates[_k];

			for (int _kk = 0; _kk < _vl.Length; _kk++) 
			{
				// Every value is followed by '/' except the last of the last list, so 4 × 30
				// values give 119 separators, matching Split('/') in Load.
				_racestatesTemp += _vl[_kk].ToString() + (_k == RaceStates.Count - 1 && _kk == _vl.Length - 1 ? string.Empty : "/");
			}
		}

		string _curcarTemp = CurrentCar;

		PlayerPrefs.SetInt("StartWindowClosed", StartWindowClosed ? 1 : 0);
		PlayerPrefs.SetInt("NewGirlAvailable", NewGirlAvailable ? 1 : 0);

		PlayerPrefs.SetString("PlayerRP", _rpTemp);
		PlayerPrefs.SetString("PlayerMoney", _moneyTemp);
		PlayerPrefs.SetString("BuyedCars", _buyedcarsTemp);
		PlayerPrefs.SetString("RaceStates", _racestatesTemp);
		PlayerPrefs.SetString("CurrentCar", _curcarTemp);
		
		PlayerPrefs.SetInt("CurrentGirlID", CurrentGirlID);
		
		PlayerPrefs.SetInt("SSD93EKSADLS0SDLSLDKALSD", MaxPurchaseID);

		PlayerPrefs.SetInt("GirlSaleNotifcationHasShown", GirlSaleNotifcationHasShown ? 1 : 0);

		PlayerPrefs.SetString("OpenedGirls", KGFUtility.JoinToString(OpenedGirls, ","));
		PlayerPrefs.SetString("OpenedStoryScenes", KGFUtility.JoinToString(OpenedStoryScenes, ","));

		PlayerPrefs.SetInt("RacesToRateWindow", RacesToRateWindow);
		PlayerPrefs.SetInt("RacesToDisableAdOffer", RacesToDisableAdOffer);
		PlayerPrefs.SetInt("RacesCount", RacesCount);
		
		// Uses the same field order as the hash built in Load.
		PlayerPrefs.SetString("DataHash", HelpFunctions.HashMD5(CurrentGirlID.ToString() + _rpTemp + _moneyTemp + _buyedcarsTemp + _racestatesTemp + _curcarTemp));	
		
		PlayerPrefs.SetInt("SDPOPDOPSDLSDKSLDKLSKDLSDKLS", FirstLootboxIsOpened ? 1 : 0);
		PlayerPrefs.SetInt("LDLOSPDOPSODPSOPSPDOSP", PlayerHasBoughtTickets ? 1 : 0);
		PlayerPrefs.SetInt("OSDIFOPDSPOFSDFPOSDOSAD", RewardedVideoCountTillNextTicket);
		PlayerPrefs.SetInt("IJFKDFNMSDNFSDMFNDSF93I9229", CurrentTicketsCount);

		string[] _tl = new string[BuyedDLC.Length];
		for (int _i = 0; _i < BuyedDLC.Length; _i++) 
		{
			_tl[_i] = BuyedDLC[_i].ToString();
		}

		PlayerPrefs.SetString("SMNSDMJFNSDFJSDFNSDNFMSDFN", KGFUtility.JoinToString(_tl, ";"));

		string[] _tl2 = new string[DLCRacesCount.Length];
		for (int _i = 0; _i < DLCRacesCount.Length; _i++) 
		{
			_tl2[_i] = DLCRacesCount[_i].ToString();
		}
		PlayerPrefs.SetString("DLCRacesCount", KGFUtility.JoinToString(_tl2, ";"));

		PlayerPrefs.SetInt("DFKDJFKDJFKDFKDFJKDFJADA", BuyedStarterPackEng ? 1 : 0);
		PlayerPrefs.SetInt("DOFSDOFLSDKFSDKLFSKL", BuyedStarterPackRus ? 1 : 0);
		PlayerPrefs.SetInt("SCVNVJDFNVHIDJDFSJFKSDJLK", BuyedAmateurPack ? 1 : 0);
		PlayerPrefs.SetInt("IORFIFEIFJFIOFJEIJIEOIE", BuyedProfiPack ? 1 : 0);
		PlayerPrefs.SetInt("KFLKDFKDLFLDKFLDKFLKL", BuyedFullTuningDLC ? 1 : 0);
		PlayerPrefs.SetInt("WasCheckAfterUpdateFor121", WasCheckAfterUpdateFor121 ? 1 : 0);

		// Marks the data as carrying visual tuning, so later Loads skip the default-tuning pass.
		PlayerPrefs.SetInt("___AfterUpdateWithVTD", 1);

		PlayerPrefs.SetInt("CurrentUniqueOfferID", CurrentUniqueOfferID);
		PlayerPrefs.SetFloat("CurrentUniquerOfferDate", CurrentUniquerOfferDate);
	}

	/// <summary>
	/// Replaces each digit with the symbol at the same index. Other characters such as '.' or '-'
	/// pass through unchanged, so "12.5" becomes "@#.(".
	/// </summary>
	public string DirectConversion(string _str)
	{
		char[] _chArr = _str.ToCharArray();

		string _outStr = string.Empty;

		for (int _i = 0; _i < _chArr.Length; _i++) 
		{
			char _ch = _chArr[_i];

			for (int _j = 0; _j < Digits.Length; _j++) 
			{
				if(Digits[_j] == _ch)
				{
					_ch = Symbols[_j]; //меняем символ циффры на другой из кодовой таблицы
					break;
				}
			}

			_outStr += _ch;
		}

		return _outStr;
	}

	/// <summary>
	/// Inverse of DirectConversion: "@#.(" becomes "12.5" again. Plain digits already present stay
	/// as they are.
	/// </summary>
	public string ContraryConversion(string _str)
	{
		char[] _chArr = _str.ToCharArray();

		string _outStr = string.Empty;
		
		for (int _i = 0; _i < _chArr.Length; _i++) 
		{
			char _ch = _chArr[_i];

			for (int _j = 0; _j < Symbols.Length; _j++) 
			{
				if(Symbols[_j] == _ch)
				{
					_ch = Digits[_j];
					break;
				}
			}

			_outStr += _ch;
		}

		return _outStr;
	}
}

/// <summary>
/// Keeps the value multiplied by Length and divides on every read, so with Length 12 the number 11
/// is held as 132. Each operator returns a new instance and leaves the operand unchanged.
/// </summary>
public class SecFloat
{
	float Value;
	int Length;

	public SecFloat(float _value, int _length)
	{
		Length = _length;

		Value = _value * Length;
	}

	/// <summary>
	/// ++ and -- go through + and - with 1, producing a new object with the same Length.
	/// </summary>
	public static SecFloat operator++(SecFloat _sfloat)
	{
		return (_sfloat + 1);
	}

	public static SecFloat operator--(SecFloat _sfloat)
	{
		return (_sfloat - 1);
	}

	public static SecFloat operator +(SecFloat _sfloat, float _val)
	{
		return new SecFloat(_sfloat.Value / _sfloat.Length + _val, _sfloat.Length);
	}

	public static SecFloat operator -(SecFloat _sfloat, float _val)
	{ 
		return new SecFloat(_sfloat.Value / _sfloat.Length - _val, _sfloat.Length);
	}

	/// <summary>
	/// Ignores the current value and keeps only Length, which is why callers use &amp;= as an
	/// assignment.
	/// </summary>
	public static SecFloat operator &(SecFloat _sfloat, float _val)
	{
		return new SecFloat(_val, _sfloat.Length);
	}

	public static implicit operator float(SecFloat _sfloat)
	{
		return _sfloat.Value / _sfloat.Length;
	}

	public override string ToString()
	{
		return (Value / Length).ToString();
	}

	public string ToString(string _format)
	{
		return (Value / Length).ToString(_format);
	}
}
