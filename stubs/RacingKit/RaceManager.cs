// Stand-in for the racing kit's RaceManager (an outside Asset Store package, extended in-house):
// spawns the player and the rivals for RaceWrapController, runs the start countdown, and keeps each
// car's race time and progress along the path loop. No physics: cars only move if something moves them.
using System.Collections.Generic;
using UnityEngine;

public class RaceManager : MonoBehaviour
{
	public static RaceManager instance;

	public Transform pathContainer;
	public Transform spawnpointContainer;
	public int totalLaps = 1;
	public int totalRacers = 1;
	public GameObject playerCar;
	public List<GameObject> opponentCars = new List<GameObject>();
	public float raceDistance;
	public bool raceStarted;
	public bool ShowFPSWindowOpened;
	public RaceWrapController WrapC;

	float countdown = 3f;
	readonly List<Statistics> racers = new List<Statistics>();
	int[] laps;
	float[] lastDist;

	void Awake() { instance = this; }

	public void WrapInit(RaceWrapController _wrap)
	{
		WrapC = _wrap;
		raceDistance = 0;
		for (int i = 0; i < pathContainer.childCount; i++)
			raceDistance += Vector3.Distance(Node(i), Node(i + 1));

		RankManager ranks = RankManager.instance = FindObjectOfType<RankManager>();
		ranks.racerRanks = new List<RankManager.Ranker>();
		ranks.totalRacers = totalRacers;
		// Rival ids index the rivals' names and photos; the models are taken in turn from a random start.
		int[] ids = WrapC.GenerateRivalPhtoIDs(totalRacers - 1, Localiz.Structs["RivalsNames"].Length);
		int first = Random.RandomRange(0, opponentCars.Count);
		GameObject[] cars = new GameObject[totalRacers];
		laps = new int[totalRacers];
		lastDist = new float[totalRacers];
		for (int i = 0; i < totalRacers; i++)
		{
			GameObject car = Instantiate(i == 0 ? playerCar : opponentCars[(first + i - 1) % opponentCars.Count]);
			car.name = i == 0 ? "Player" : "Rival" + ids[i - 1];
			car.tag = i == 0 ? "Player" : "Opponent";
			if (spawnpointContainer != null)
			{
				car.transform.position = spawnpointContainer.GetChild(i).position;
				car.transform.rotation = spawnpointContainer.GetChild(i).rotation;
			}
			Statistics st = car.GetComponent<Statistics>();
			st.rank = i + 1;
			racers.Add(st);
			// A car on the grid behind the start line is still on the lap before the first one.
			lastDist[i] = PathDistance(car.transform.position);
			laps[i] = lastDist[i] > raceDistance / 2 ? -1 : 0;
			ranks.racerRanks.Add(new RankManager.Ranker { racer = car });
			cars[i] = car;
		}
		WrapC.AfterRaceBuildHandler(cars);
	}

	/// <summary>A story pauses the race: this component stops (no countdown, no timers) and the HUD hides.</summary>
	public void SetStorySceneActive(bool _active) { enabled = !_active; }

	void Update()
	{
		if (!raceStarted)
		{
			countdown -= Time.deltaTime;
			if (countdown > 0) return;
			raceStarted = true;
			foreach (Statistics st in racers) st.GetComponent<Car_Controller>().controllable = true;
		}
		for (int i = 0; i < racers.Count; i++)
		{
			Statistics st = racers[i];
			float d = PathDistance(st.transform.position);
			if (d < raceDistance / 4 && lastDist[i] > raceDistance * 3 / 4)
			{
				laps[i]++;
				// A new lap of the player brings back the nitro pickups taken on the last one.
				if (i == 0) WrapC.ReactivateHidedTriggers();
			}
			else if (d > raceDistance * 3 / 4 && lastDist[i] < raceDistance / 4) laps[i]--;
			lastDist[i] = d;
			st.raceCompetition = Mathf.Clamp((laps[i] * raceDistance + d) / (raceDistance * totalLaps) * 100f, 0, 100);
			if (!st.finishedRace) st.totalLapTimeCounter += Time.deltaTime;
		}
	}

	Vector3 Node(int _i) { return pathContainer.GetChild(_i % pathContainer.childCount).position; }

	// Metres from the first node along the loop to the point of the path nearest to _p.
	float PathDistance(Vector3 _p)
	{
		float best = float.MaxValue, along = 0, result = 0;
		for (int i = 0; i < pathContainer.childCount; i++)
		{
			Vector3 a = Node(i), ab = Node(i + 1) - a, ap = _p - a;
			float len = Vector3.Distance(Node(i + 1), a);
			float t = len > 0 ? Mathf.Clamp((ap.x * ab.x + ap.y * ab.y + ap.z * ab.z) / (len * len), 0, 1) : 0;
			float dist = Vector3.Distance(_p, a + ab * t);
			if (dist < best) { best = dist; result = along + t * len; }
			along += len;
		}
		return result;
	}
}
