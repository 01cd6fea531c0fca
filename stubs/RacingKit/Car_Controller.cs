// Stand-in for the racing kit's Car_Controller (an outside Asset Store package, extended in-house):
// the car's tuning values and state as the race scripts set and read them. No physics: the car does
// not drive, so currentSpeed only changes when something sets it.
using UnityEngine;

public class Car_Controller : MonoBehaviour
{
	public AnimationCurve EngineSoundCurve;
	public ClassRaceInfo CarClassInfo;
	/// <summary>The catalogue name of the car model.</summary>
	public string SystemName;
	public float boost;
	public float topSpeed;
	public float engineTorque;
	public float brakePower;
	public float maxSteerAngle;
	public float steerHelper;
	public bool controllable;
	/// <summary>Miles per hour.</summary>
	public float currentSpeed;
	public AudioSource engineAudioSource;

	int level;

	public float CurrentSpeedKMH { get { return currentSpeed * 1.609344f; } }

	void Awake()
	{
		if (engineAudioSource == null) engineAudioSource = gameObject.AddComponent<AudioSource>();
	}

	public void SetLevel(int _level) { level = _level; }

	/// <summary>Puts the car back on the track at the nearest path node, facing the next one, stopped.</summary>
	public void Respawn()
	{
		Transform path = RaceManager.instance.pathContainer;
		int n = path.childCount, best = 0;
		for (int i = 1; i < n; i++)
			if (Vector3.Distance(transform.position, path.GetChild(i).position) < Vector3.Distance(transform.position, path.GetChild(best).position)) best = i;
		Vector3 at = path.GetChild(best).position, dir = path.GetChild((best + 1) % n).position - at;
		transform.position = at;
		transform.rotation = Quaternion.Euler(0, (float)(System.Math.Atan2(dir.x, dir.z) * 180 / System.Math.PI), 0);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		currentSpeed = 0;
	}
}
