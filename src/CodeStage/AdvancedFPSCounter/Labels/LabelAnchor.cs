/*
 * Serializable byte-backed enum naming six corner and edge-center label anchor positions.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
	using System;

	[Serializable]
	public enum LabelAnchor : byte
	{
		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight,
		UpperCenter,
		LowerCenter
	}
}
