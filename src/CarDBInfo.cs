/*
 * Catalogue entry for one car model. The constructor derives the performance values from the start
 * level, and every entry is given the HotHatch class.
 */
using UnityEngine;

public class CarDBInfo
{
    public string Name;
    public CarClassEnum Class;
    public CarSoundType SoundType;
    public DLCEnum DLCInfo;
    public int StartLevel;
    public float VisPower;
    public float MaxSpeed;
    public float Steering;
    public float Acceleration;
    public SecFloat Price;
    public SuspensionLimits SuspLimits;
    public DefWheelData WheelData;
    public CarDBInfo(
        string _name,
        int _level,
        float _vis_power,
        float _price,
        DefWheelData _wheel_data,
        SuspensionLimits _susp_limits,
        CarSoundType _sound_type,
        DLCEnum _dlc_info)
    {
        Name = _name;
        StartLevel = _level;
        Class = CarClassEnum.HotHatch;
        SoundType = _sound_type;
        DLCInfo = _dlc_info;
        VisPower = _vis_power;
        SuspLimits = _susp_limits;
        WheelData = _wheel_data;
        // Level 3 gives MaxSpeed 300, Steering 60 and Acceleration 120.
        MaxSpeed = (float)_level * 100f;
        Steering = MaxSpeed * 0.2f;
        Acceleration = MaxSpeed * 0.4f;
        Price = new SecFloat(0, 5);
        // The price is stored in a SecFloat built first and then combined with _price through that
        // type's &= operator.
        Price &= _price;
    }
}
