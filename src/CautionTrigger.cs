/*
 * When an object whose root is tagged "Opponent" enters the trigger, its cautionSpeed is set to
 * 0.15; on exit it is set to 0.19.
 */
using UnityEngine;

public class CautionTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if (col.transform.root.tag == "Opponent")
        {
            col.transform.root.gameObject.GetComponent<OpponentControl>().cautionSpeed = 0.15f;
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.transform.root.tag == "Opponent")
        {
            col.transform.root.gameObject.GetComponent<OpponentControl>().cautionSpeed = 0.19f;
        }
    }
}
