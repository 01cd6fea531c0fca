/*
 * Holds one car's player state: its database record, level, swap count, upgrade levels, color,
 * visual tuning and ownership flag, with one constructor for unowned cars and one for bought cars.
 */
using UnityEngine;

public class CarGameInfo {
	public CarDBInfo DB_Info;
	
	public int Level;	
	public int SwapCount;
	
	public int[] UpgradesLevels;
	
	public Color BodyColor;
	
	public bool Buyed;
	public CarVisTunData VisTunData;
	
	/// <summary>
	/// Leaves Level at 0 and UpgradesLevels and VisTunData null, so callers must not read them
	/// before ownership.
	/// </summary>
	public CarGameInfo (CarDBInfo _db_info) {
		DB_Info = _db_info;
		
		Buyed = false;
	}
	
	public CarGameInfo (CarDBInfo _db_info, Color _body_color, int _swap_count, int[] _upg_levels, CarVisTunData _vtd) {
		DB_Info = _db_info;
		BodyColor = _body_color;
		
		
		SwapCount = _swap_count;
		// For example, StartLevel 3 with 2 swaps gives Level 5.
		Level = DB_Info.StartLevel + SwapCount;
		
		UpgradesLevels = _upg_levels;
		
		VisTunData = _vtd;
		
		Buyed = true;
	}
}
