using System;
using UnityEngine;

/// <summary>
/// A car's visual tuning. Saved inside CarLoadInfo through JsonHelper, so every field is public.
/// </summary>
[Serializable]
public class CarVisTunData
{
	public Color BodyColor;
	// -1 is the factory body.
	public int BodyKitID;
	public NeonTypeE NeonType;
	public Color NeonColor;
	// -1 is no spoiler.
	public int SpoilerID;
	public float SpoilerLength;
	public float SpoilerHeight;
	// 0..1 between SuspLimits.MinDistance and MaxDistance.
	public float SuspDistance;
	public SuspensionLimits SuspLimits;
	public DefWheelData WheelData;

	/// <summary>
	/// Deep copy: tuning previews write into WheelData, and that must not reach the source.
	/// </summary>
	public CarVisTunData Copy()
	{
		CarVisTunData _copy = (CarVisTunData)MemberwiseClone();
		_copy.SuspLimits = new SuspensionLimits(SuspLimits.MinDistance, SuspLimits.MaxDistance);
		_copy.WheelData = new DefWheelData(WheelData.WheelRadius, WheelData.TyreType, WheelData.DiskID);
		return _copy;
	}
}

[Serializable]
public class SuspensionLimits
{
	public float MinDistance;
	public float MaxDistance;

	public SuspensionLimits() {}

	public SuspensionLimits(float _min, float _max)
	{
		MinDistance = _min;
		MaxDistance = _max;
	}
}

[Serializable]
public class DefWheelData
{
	// Smallest rim size offered, e.g. 13 gives R13..R15.
	public int WheelRadius;
	public int TyreType;
	public int DiskID;

	public DefWheelData() {}

	public DefWheelData(int _wheel_radius, int _tyre_type, int _disk_id)
	{
		WheelRadius = _wheel_radius;
		TyreType = _tyre_type;
		DiskID = _disk_id;
	}
}
