// Stand-in for the racing kit's Statistics (an outside Asset Store package, extended in-house): a car's
// rank, progress and race time (kept by RaceManager and RankManager) and its finish.
using UnityEngine;

public class Statistics : MonoBehaviour
{
	public int rank;
	/// <summary>Percent of the whole race (all laps) done.</summary>
	public float raceCompetition;
	/// <summary>Seconds of race time, counted until the car finishes.</summary>
	public float totalLapTimeCounter;
	public bool finishedRace;

	/// <summary>The scripts call RaceWrapController.SetFinishRank themselves right after the player's finish.</summary>
	public void CompleteRace(bool _player)
	{
		finishedRace = true;
		RaceWrapController wrap = RaceManager.instance.WrapC;
		if (!_player) wrap.IncreaseAiFinishRank();
		else if (wrap.CheckSaveBestTime(totalLapTimeCounter)) wrap.UIWrap.VisibleBestTimerText(true);
	}
}
