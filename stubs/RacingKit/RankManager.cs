// Stand-in for the racing kit's RankManager (an outside Asset Store package): orders the racers each
// frame (finished cars first, in finish order, then by race progress) and writes their ranks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankManager : MonoBehaviour
{
	public class Ranker { public GameObject racer; }

	public static RankManager instance;

	public List<Ranker> racerRanks = new List<Ranker>();
	public int totalRacers;

	readonly List<Statistics> finished = new List<Statistics>();

	void Awake() { instance = this; }

	void Update()
	{
		// Cars seen finished in the same frame keep their current order.
		foreach (Ranker r in racerRanks)
		{
			Statistics st = r.racer.GetComponent<Statistics>();
			if (st.finishedRace && !finished.Contains(st)) finished.Add(st);
		}
		racerRanks = racerRanks
			.OrderBy(r => { int k = finished.IndexOf(r.racer.GetComponent<Statistics>()); return k < 0 ? int.MaxValue : k; })
			.ThenByDescending(r => r.racer.GetComponent<Statistics>().raceCompetition).ToList();
		for (int i = 0; i < racerRanks.Count; i++) racerRanks[i].racer.GetComponent<Statistics>().rank = i + 1;
	}
}
