// Stand-in for the racing kit's PlayerControl (an outside Asset Store package): the player's input
// switch. No physics, so the input drives nothing.
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	public bool useMobileControl;
}
