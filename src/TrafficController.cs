using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race traffic: copies of the TrafficPatterns cars standing on the road ahead of the track's
/// spawn points, on layer 14 so SharedCarCollisionController reports hits on them. A hit car
/// leaves the traffic, turns into a loose physics body and is removed after 5 s, so the patterns
/// carry colliders but no Rigidbody.
/// </summary>
public class TrafficController : MonoBehaviour
{
	public GameObject[] TrafficPatterns;
	// Positions relative to the first grid spot: x across the road, z ahead.
	public Vector3[] Offsets = new Vector3[] { new Vector3(-3, 0, 60), new Vector3(3, 0, 120), new Vector3(-3, 0, 180) };

	Transform SpawnTF;
	List<GameObject> TrafficCars = new List<GameObject>();

	public void Init(RaceWrapController _rwc, int _track, Transform _camera)
	{
		// The grid spots face the race direction; the container itself may not.
		SpawnTF = _rwc.RacePaths[_track].Find("Spawnpoint_Container").GetChild(0);
	}

	/// <summary>
	/// Runs each time the player crosses the start line, so the traffic of the previous lap is
	/// replaced.
	/// </summary>
	public void CreateTrafficOnStartLine()
	{
		for (int i = 0; i < TrafficCars.Count; i++)
		{
			Destroy(TrafficCars[i]);
		}
		TrafficCars.Clear();

		for (int i = 0; i < Offsets.Length; i++)
		{
			// Left without a parent: the collision handler takes transform.root as the car.
			GameObject _car = (GameObject)Instantiate(TrafficPatterns[i % TrafficPatterns.Length]);
			_car.transform.position = SpawnTF.position + SpawnTF.rotation * Offsets[i];
			_car.transform.rotation = SpawnTF.rotation;
			_car.SetActive(true);
			KGFUtility.SetLayerRecursively(_car, 14);
			TrafficCars.Add(_car);
		}
	}

	public void CrashTraffic(GameObject _car)
	{
		// Every further contact with a car already hit reports it again.
		if (!TrafficCars.Remove(_car))
			return;

		_car.AddComponent<Rigidbody>().mass = 1000;
		Destroy(_car, 5);
	}
}
