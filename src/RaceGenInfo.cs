/*
 * Plain data holders for race setup. They cover a track's ID and lap length, per-class car and AI
 * tuning values, and one race's settings, results and prizes. None of them contain logic beyond
 * constructors copying arguments.
 */
using UnityEngine;

public class TrackInfo
{
    public int ID;
    public float LapDistance;

    public TrackInfo(int _id, float _lap_dist) {
        ID = _id;
        LapDistance = _lap_dist;
    }
}

public class ClassRaceInfo
{
    public float Boost;
    public float MinTorque;
    public float MaxTorque;
    public float Weight;

    public float AIWanderDistance;
    public float AIWanderValue;
    public float AISteerHelper;
    public float UserSteerHelper;

    public float EngineBasePitch;
    public float EngineRangePitch;

    /// <summary>
    /// Arguments are copied in the order of the field list, with _ai_rate stored in AIWanderValue,
    /// so callers must pass values in exactly this order.
    /// </summary>
    public ClassRaceInfo(float _boost, float _min_torque, float _max_torque, float _weight, float _ai_distance, float _ai_rate, float _ai_steer_helper, float _user_steer_helper, float _e_base_pitch, float _e_range_pitch) {
        Boost = _boost;
        MinTorque = _min_torque;
        MaxTorque = _max_torque;
        Weight = _weight;
        AIWanderDistance = _ai_distance;
        AIWanderValue = _ai_rate;
        AISteerHelper = _ai_steer_helper;
        UserSteerHelper = _user_steer_helper;

        EngineBasePitch = _e_base_pitch;
        EngineRangePitch = _e_range_pitch;
    }
}


public class RaceGenInfo
{
    public int TrackID;
    public bool TrackReverse;
    public int LapCount;
    public int RivalsCount;

    public bool Winner;
    public bool Success;

    public int StageN;
    public int RaceN;

    /// <summary>
    /// Prize arrays carry no length of their own here, so whoever fills them decides how many
    /// places are paid.
    /// </summary>
    public float[] PrizeMoney;
    public float[] PrizeRP;

    public float NitroDurationBonus;

    public float CarBoost;
    public float CarRivalTorque;
    public float CarWeight;

    public float AIWanderDistance;
    public float AICautionAmount;
    public float AISteerHelper;
    public float UserSteerHelper;

    public RaceDiffE Type;
    public CarClassEnum Class;
}
