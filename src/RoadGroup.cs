/*
 * Road group labels, with None as zero followed by thirteen named avenue and street groups.
 */
using UnityEngine;


public enum RoadGroup
{
	None,
	FirstAvenue,
	Part1OfSecondAvenue,
	PartS2OfSecondAvenue,
	MiddleAvenue,
	AngleAvenue,
	MainTightStreet,
	FirstTightStreet,
	SecondTightStreet,
	ThirdTightStreet,
	FourthTightStreet,
	FifthTightStreet,
	SmallLapAvenue,
	SmallLapTightStreet
}
