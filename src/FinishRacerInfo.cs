/*
 * Pairs a racer's ID with a finish time held as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishRacerInfo
{
	public int ID;
	public string Time;
}
