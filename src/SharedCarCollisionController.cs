/*
 * Forwards each collision with a collider on layer 14 to the TrafficController given to Init,
 * passing that collider's root object.
 */
using UnityEngine;

public class SharedCarCollisionController : MonoBehaviour {

	TrafficController TC;

	public void Init(TrafficController _tc) {
		TC = _tc;
	}

	public void OnCollisionEnter(Collision _col) {
		if (_col.collider.gameObject.layer == 14) {
			Debug.Log ("TrafficCrash");
			TC.CrashTraffic(_col.collider.transform.root.gameObject);
		}
	}

}
