// Stand-in for the racing kit's PlayerCamera (an outside Asset Store package, extended in-house): on
// "Player_Camera", it follows the player's car from behind, looking straight ahead.
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	/// <summary>How far the camera looks away from straight ahead, in degrees.</summary>
	public float DAngleValue;

	bool nitro;
	Transform target;

	public void EnableNitro() { nitro = true; }
	public void DisableNitro() { nitro = false; }

	void LateUpdate()
	{
		if (target == null)
		{
			GameObject player = GameObject.Find("Player");
			if (player == null) return;
			target = player.transform;
		}
		transform.position = target.position - target.forward * 6f + target.up * 2f;
		transform.rotation = target.rotation;
	}
}
