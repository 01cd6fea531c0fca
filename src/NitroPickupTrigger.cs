/*
 * Handles nitro pickups: when an object named "Collider" enters, a player parent adds nitro and
 * hides the pickup, while an opponent parent only hides it.
 */
using UnityEngine;

public class NitroPickupTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider _col)
    {
		if (_col.gameObject.name == "Collider")
        {
            if (_col.transform.parent.tag == "Player")
            {
                FindObjectOfType<RaceWrapController>().IncreaseUserNitroValue();
                FindObjectOfType<RaceWrapController>().RegisterHidedTrigger(gameObject);
            }
            else if (_col.transform.parent.tag == "Opponent")
            {
                FindObjectOfType<RaceWrapController>().RegisterHidedTrigger(gameObject);
            }
		}
    }
}
