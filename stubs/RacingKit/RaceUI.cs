// Stand-in for the racing kit's RaceUI (an outside Asset Store package, extended in-house): drives the
// race HUD through UIWrapController (laps, place, speed, times, wrong way), shows the result window
// when the player finishes, and leaves the race (Exit to the garage, Restart) through the loading scene.
using UnityEngine;

public class RaceUI : MonoBehaviour
{
	public static RaceUI instance;

	UIWrapController UIWrap;
	Statistics player;
	Car_Controller playerCar;
	bool? hudShown;
	bool resultShown, resultForced;
	int lap;
	float lapStart, lastLapTime, lastCompetition;

	void Awake() { instance = this; }

	void Start()
	{
		UIWrap = FindObjectOfType<UIWrapController>();
		GameObject car = GameObject.Find("Player");
		// Without race data the scene has no cars and there is nothing to show.
		if (car == null) return;
		player = car.GetComponent<Statistics>();
		playerCar = car.GetComponent<Car_Controller>();
	}

	/// <summary>The result window stays as it is now: the kit no longer opens or replaces it.</summary>
	public void SetForcedRaceResultWindowCloseState() { resultForced = true; }

	public void Exit() { Leave(0); }
	public void Restart() { Leave(2); }

	void Leave(int _scene)
	{
		FindObjectOfType<UIWrapController>().OpenFullLoadingWindow();
		MiddleSceneData.NextScene = _scene;
		Application.LoadLevel(1);
	}

	void Update()
	{
		if (player == null) return;
		// The HUD is hidden while a story pauses the race (RaceManager off) and after the finish.
		bool hud = RaceManager.instance.enabled && !player.finishedRace;
		if (hud != hudShown) { UIWrap.VisibleMainPanel(hud); hudShown = hud; }
		if (player.finishedRace && !resultShown && !resultForced) { UIWrap.VisibleRaceResultPanel(true); resultShown = true; }
		if (!hud) return;

		int laps = RaceManager.instance.totalLaps;
		float time = player.totalLapTimeCounter, competition = player.raceCompetition;
		int current = Mathf.Min(laps, Mathf.FloorToInt(competition * laps / 100f) + 1);
		if (current != lap)
		{
			if (lap > 0) lastLapTime = time - lapStart;
			lap = current;
			lapStart = time;
		}
		UIWrap.SetLapAndPositionLabels(lap + "/" + laps, player.rank + "/" + RankManager.instance.totalRacers);
		UIWrap.SetSpeedLabels((int)playerCar.CurrentSpeedKMH);
		UIWrap.SetLapTimesLabels(TimeText(time - lapStart), TimeText(lastLapTime), TimeText(time));
		UIWrap.VisibleWrongWayText(competition < lastCompetition);
		lastCompetition = competition;
	}

	static string TimeText(float _s)
	{
		return string.Format("{0:00}:{1:00}:{2:000}", (int)_s / 60, (int)_s % 60, (int)(_s * 1000) % 1000);
	}
}
