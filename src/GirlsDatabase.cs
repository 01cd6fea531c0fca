/*
 * Holds a fixed list of girls, each with a required level, a bonus type and a percent value;
 * GameController uses the list position as the girl ID, so index 2 is ksyuha.
 */
using UnityEngine;
using System.Collections.Generic;

public class GirlInfo
{
	public string ID_Name;
	public int NeedLevel;
	public float BonusValue;

	public GirlBonusType BonusType;

	public GirlInfo(string _id, int _level, GirlBonusType _bonus_type, float _bonus_value) 
	{
		ID_Name = _id;
		NeedLevel = _level;
		BonusType = _bonus_type;
		BonusValue = _bonus_value;
	}
}

public class GirlsDatabase : MonoBehaviour
{
	[HideInInspector]
	public List<GirlInfo> Girls;

	/// <summary>
	/// Rebuilds the list on each call; reordering the entries changes which girl a saved ID points
	/// to.
	/// </summary>
	public void Init() {
		Girls = new List<GirlInfo>(new GirlInfo[] 
		{ 
			new GirlInfo("liya", 6, GirlBonusType.Beauty, 0.0f),
			new GirlInfo("carolina", 2, GirlBonusType.NitroPercent, 5.0f),
			new GirlInfo("ksyuha", 1, GirlBonusType.PrizeCostPercent, 10.0f),
			new GirlInfo("ruslana", 3, GirlBonusType.PrizeRPParcent, 10.0f),
			new GirlInfo("sabina", 5, GirlBonusType.MakeRivalsWeakPercent, 2.0f),
			new GirlInfo("taya", 4, GirlBonusType.PowerPercent, 3.0f),
		});
	}
}
