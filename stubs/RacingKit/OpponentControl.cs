// Stand-in for the racing kit's OpponentControl (an outside Asset Store package): the AI driver's
// settings as the race scripts write them. No physics, so the AI does not drive.
using UnityEngine;

public class OpponentControl : MonoBehaviour
{
	public float maxWanderDistance;
	public float cautionAmount;
	public float avoidanceSensitivity;
	public float cautionSpeed;
	public float steerSensitivity;
	public bool setRandomWander;
}
