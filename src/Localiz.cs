/*
 * Loads the localized text tables for one language, picked once from the device's system language,
 * into static dictionaries and lists, and builds game strings from them: money, race prizes and
 * distances, girl names and bonuses, and story lines. Init must run before any other member,
 * because every lookup reads the collections it fills; repeat calls do nothing. Lookups index the
 * dictionaries directly, so a missing key throws KeyNotFoundException instead of returning a
 * default. DebugEnglishVariant is a separate check that compares the Russian and English tables
 * row by row.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Localiz
{
	/// <summary>
	/// Language whose tables were loaded. It is set once by Init and is also the folder name in the
	/// resource path.
	/// </summary>
	public static Language				Lang;
	public static Dictionary<string, string> Dict;
	/// <summary>
	/// Comma-split text rows, read by index (for example RaceResults[0] and [1]).
	/// </summary>
	public static Dictionary<string, string[]> Structs;
	/// <summary>
	/// Girl rows whose ID has none of the phrase markers, keyed by full ID such as
	/// "Girl_&lt;id&gt;_Name" or "Girl_&lt;BonusType&gt;_Bonus".
	/// </summary>
	public static Dictionary<string, string> GirlsNames;
	public static Dictionary<string, string> StoryData;
	public static List<string>					GirlsMeetPhrases;
	public static List<string>					GirlsWinPhrases;
	public static List<string>					GirlsLosePhrases;

	static GameController						GameControl;
	static bool									Initialized = false;

	/// <summary>
	/// The flag is set before anything is loaded, so if a table fails to load, a later call will
	/// not retry.
	/// </summary>
	public static void 		Init(GameController _game_c)
	{
		if(Initialized)
			return;
		Initialized = true;
		Lang = Language.English;
		// Russian, Ukrainian and Belarusian systems get Russian text; every other system language
		// gets English.
		if(Application.systemLanguage == SystemLanguage.Russian ||
			Application.systemLanguage == SystemLanguage.Ukrainian ||
			Application.systemLanguage == SystemLanguage.Belarusian)
			Lang = Language.Russian;
		// Tables load from Resources at "LocalizTables/<Lang>/<table type name>", for example
		// "LocalizTables/English/LTableDict".
		string						LangStr = Lang.ToString();
		// инитим словари
		Dict = new Dictionary<string, string>();
		Structs = new Dictionary<string, string[]>();
		GirlsNames = new Dictionary<string, string>();
		StoryData = new Dictionary<string, string>();
		GirlsMeetPhrases = new List<string>();
		GirlsWinPhrases = new List<string>();
		GirlsLosePhrases = new List<string>();
		// тянем инфу из таблиц
		LTableDict					DictTable = (LTableDict)Resources.Load("LocalizTables/" + LangStr + "/"
													+ typeof(LTableDict).Name, typeof(LTableDict));
		LTableStructs				StructTable = (LTableStructs)Resources.Load("LocalizTables/" + LangStr + "/"
													+ typeof(LTableStructs).Name, typeof(LTableStructs));
		LTableGirls					GirlsTable = (LTableGirls)Resources.Load("LocalizTables/" + LangStr + "/"
													+ typeof(LTableGirls).Name, typeof(LTableGirls));
		LTableStory					StoryTable = (LTableStory)Resources.Load("LocalizTables/" + LangStr + "/"
													+ typeof(LTableStory).Name, typeof(LTableStory));
		LTableDictData[] 			DictData = DictTable.dataArray;
		LTableStructsData[]			StructsData = StructTable.dataArray;
		LTableGirlsData[] 			GirlsData = GirlsTable.dataArray;
		LTableStoryData[] 			StoryRows = StoryTable.dataArray;
		// заполняем локальные словари
		for(int i = 0; i < DictData.Length; i++)
		{
			string					s = DictData[i].Text;
			// Dictionary.Add throws on a repeated ID, so every table must have unique IDs.
			Dict.Add(DictData[i].ID, s);
		}

		for(int i = 0; i < StructsData.Length; i++)
		{
			// A struct row "A,B,C" becomes ["A","B","C"]; spaces around commas are kept.
			string[]				aInfo = StructsData[i].Text.Split(',');
			Structs.Add(StructsData[i].ID, aInfo);
		}

		for(int i = 0; i < StoryRows.Length; i++)
		{
			Localiz.StoryData.Add(StoryRows[i].ID, StoryRows[i].Text);
		}

		for(int i = 0; i < GirlsData.Length; i++)
		{
			string					id = GirlsData[i].ID;
			string					t = GirlsData[i].Text;
			// The checks run in this order, so an ID containing both "MEET" and "WIN" counts only
			// as a meet phrase. The match is case-sensitive.
			if(id.Contains("MEET"))
			{
				GirlsMeetPhrases.Add(t);
			}
			else if(id.Contains("WIN"))
			{
				GirlsWinPhrases.Add(t);
			}
			else if(id.Contains("LOSE"))
			{
				GirlsLosePhrases.Add(t);
			}
			else
			{
				GirlsNames.Add(id, t);
			}
		}
		// это у нас советы для tutorial
		List<string>				advices = new List<string>();
		// Keys Advice1 through Advice8 must all exist in Dict, or Init throws. They are stored as
		// one struct so callers can index them like any other struct.
		for(int i = 0; i < 8; i++)
		{
			advices.Add(Dict["Advice" + (i + 1).ToString()]);
		}
		Structs.Add("Advices", advices.ToArray());
	}

	/// <summary>
	/// Element 0 of each list is the Russian table and element 1 the English one. Rows are matched
	/// by position, so the English table needs at least as many rows as the Russian one. Each loop
	/// logs only the first mismatch and then stops.
	/// </summary>
	static void					DebugEnglishVariant()
	{
		List<LTableDictData[]>			DictDatas = new List<LTableDictData[]>();
		DictDatas.Add(((LTableDict)Resources.Load("LocalizTables/Russian/LTableDict", typeof(LTableDict))).dataArray);
		DictDatas.Add(((LTableDict)Resources.Load("LocalizTables/English/LTableDict", typeof(LTableDict))).dataArray);

		List<LTableStructsData[]>		StructDatas = new List<LTableStructsData[]>();
		StructDatas.Add(((LTableStructs)Resources.Load("LocalizTables/Russian/LTableStructs", typeof(LTableStructs))).dataArray);
		StructDatas.Add(((LTableStructs)Resources.Load("LocalizTables/English/LTableStructs", typeof(LTableStructs))).dataArray);

		List<LTableGirlsData[]>			GirlsData = new List<LTableGirlsData[]>();
		GirlsData.Add(((LTableGirls)Resources.Load("LocalizTables/Russian/LTableGirls", typeof(LTableGirls))).dataArray);
		GirlsData.Add(((LTableGirls)Resources.Load("LocalizTables/English/LTableGirls", typeof(LTableGirls))).dataArray);

		List<LTableStoryData[]>			StoryData = new List<LTableStoryData[]>();
		StoryData.Add(((LTableStory)Resources.Load("LocalizTables/Russian/LTableStory", typeof(LTableStory))).dataArray);
		StoryData.Add(((LTableStory)Resources.Load("LocalizTables/English/LTableStory", typeof(LTableStory))).dataArray);

		// dict table loop check
		for(int i = 0; i < DictDatas[0].Length; i++)
		{
			if(DictDatas[0][i].ID != DictDatas[1][i].ID
				|| string.IsNullOrEmpty(DictDatas[1][i].Text))
				{ Debug.LogError("Error check localize dict " + DictDatas[0][i].ID); break; }
		}
		// struct table loop check
		for(int i = 0; i < StructDatas[0].Length; i++)
		{
			// Struct rows must split into the same number of comma-separated parts in both
			// languages, because callers read them by index.
			if(StructDatas[0][i].ID != StructDatas[1][i].ID
				|| StructDatas[0][i].Text.Split(',').Length != StructDatas[1][i].Text.Split(',').Length)
				{ Debug.LogError("Error check localize struct " + StructDatas[0][i].ID); break; }
		}
		// girls table loop check
		for(int i = 0; i < GirlsData[0].Length; i++)
		{
			if(GirlsData[0][i].ID != GirlsData[1][i].ID
				|| string.IsNullOrEmpty(GirlsData[1][i].Text))
				{ Debug.LogError("Error check localize girls " + GirlsData[0][i].ID); break; }
		}
		// story table loop check
		for(int i = 0; i < StoryData[0].Length; i++)
		{
			if(StoryData[0][i].ID != StoryData[1][i].ID
				|| string.IsNullOrEmpty(StoryData[1][i].Text))
				{ Debug.LogError("Error check localize story " + StoryData[0][i].ID); break; }
		}
	}

	public static string		GetRandomGirlPhrase(GirlPhraseTypeE _type)
	{
		List<string>			phrases;
		// Any type other than Meet or Win falls through to the lose phrases.
		if(_type == GirlPhraseTypeE.Meet)
			phrases = GirlsMeetPhrases;
		else if(_type == GirlPhraseTypeE.Win)
			phrases = GirlsWinPhrases;
		else
			phrases = GirlsLosePhrases;
		// The integer overload excludes the upper bound, so the index stays in range. An empty
		// list still throws on access.
		int randomValue = Random.RandomRange(0, phrases.Count);
		return phrases[randomValue];
	}

	public static string Native(string _txt)
	{
		return _txt;
	}

	public static string		GetLocalizeRacePrizeCosts(float[] _prize_money, float[] _prize_rp, int _rivals_count)
	{
		// Shows up to three places, limited by rivals plus the player. With 1 rival, count is 2,
		// giving "m1 / m2" on one line and "rp1 / rp2" on the next.
		var str_prize_money = string.Empty;
		var str_prize_rp = string.Empty;
		var count = Mathf.Min(3, _rivals_count + 1);
		for (int i = 0; i < count; ++i)
		{
			var separator = (i+1 == count) ? string.Empty : " / ";
			// Money multiplies by 1000, so dividing first cancels out and the raw value is shown.
			// TrimStart with an empty array strips leading whitespace.
			str_prize_money += Localiz.Money(_prize_money[i]/1000f).TrimStart(new char[]{}) + separator;
			str_prize_rp += Localiz.RP(_prize_rp[i]).TrimStart(new char[]{}) + separator;
		}
		return str_prize_money + "\n" + str_prize_rp;
	}

	public static string		GetLocalizeRaceDistance(int _lap_count, float _dist)
	{
		// The total is laps times lap length: 2 laps of 1.25 give 2.5, shown as " (2.5<postfix>)".
		// Under "##.##" a total of 0 prints no digits.
		_dist = _lap_count * _dist;
		return string.Format(" ({0:##.##}{1})", _dist, Dict["RaceDistancePostfix"]);
	}

	public static string 		GetLocalizeRaceResultLabel(bool _win, bool _success)
	{
		string					postfix_str = string.Empty;
		// A win takes entry 0 and a non-winning success takes entry 1; otherwise the label is
		// empty.
		if(_win)
			postfix_str = Structs["RaceResults"][0];
		else if(_success)
			postfix_str = Structs["RaceResults"][1];
		return postfix_str;
	}

	public static string		GetStoryCharacterName(string _ch_name, bool _by_phone)
	{
		string						char_id = "CH_" + _ch_name;
		string						res = StoryData[char_id];
		// говорит по телефону
		if(_by_phone)
		{
			string					by_phone_format = StoryData["CH_ByPhone"];
			// CH_ByPhone is a format string whose {0} receives the character name.
			res = string.Format(by_phone_format, res);
		}
		return res;
	}

	public static string GetStoryPhrase(string _id)
	{
		return StoryData[_id];
	}

	public static string GetGirlName(string _id)
	{
		string						name_id = "Girl_" + _id + "_Name";
		return GirlsNames[name_id].ToUpper();
	}

	public static string		GetGirlBonus(GirlInfo _info)
	{
		GirlBonusType 			type = _info.BonusType;
		// The bonus template is looked up by enum name. Every type except Beauty gets BonusValue
		// put into its {0} placeholder.
		string					localiz_src = GirlsNames["Girl_" + type.ToString() + "_Bonus"];
		if(type != GirlBonusType.Beauty)
			localiz_src = string.Format(localiz_src, _info.BonusValue);
		return localiz_src.ToUpper();
	}

	public static string		Money(float _price)
	{
		// Prices are kept in thousands: 1.5 fills the PlayerMoneyLabel template with 1500.
		return string.Format(Localiz.Dict["PlayerMoneyLabel"], _price * 1000);
	}

	public static string		MoneyK(float _price, bool without_sign = false)
	{
		// 2.5 gives the PriceSign text followed by "2.5K", or just "2.5K" when without_sign is
		// true.
		return (without_sign ? string.Empty : Localiz.Dict["PriceSign"]) + _price.ToString("0.0K");
	}

	public static string		RP(float _rp)
	{
		float					f = _rp / 1000f;
		// Scales to thousands with one decimal; R and K are literal characters, so 2500 becomes
		// "R2.5K".
		return f.ToString("R0.0K");
	}

	public static string		UserLevel(int _level)
	{
		// Level 7 becomes "7L".
		return string.Format("{0}L", _level);
	}
}
