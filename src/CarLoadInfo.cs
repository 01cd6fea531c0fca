/*
 * Serializable saved state of a player's car: model name, swap count, per-slot upgrade levels,
 * visual tuning and body color.
 */
using UnityEngine;

[System.Serializable]
public class CarLoadInfo
{
    public string Name;
    public int SwapCount;
    public int[] UpgradesLevels;
    public CarVisTunData VisTunData;
    public Color BodyColor;

    public CarLoadInfo(string _name, int _swap_count, int[] _upg_levels, Color _color, CarVisTunData _vist_tun_data)
    {
        Name = _name;
        SwapCount = _swap_count;
        UpgradesLevels = _upg_levels;
        VisTunData = _vist_tun_data;
        BodyColor = _color;
    }
}
