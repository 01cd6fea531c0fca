/*
 * Attached to each rival car, it reports trigger contacts to RaceWrapController. Entering the
 * player's near trigger calls StifleRivalCar every time, while hitting a street lamp, pillar or
 * traffic light calls PillarCrash at most once per 0.3 seconds. Init must set both references
 * first.
 */
using UnityEngine;

public class OpponentCollisionController : MonoBehaviour
{
    private float Timer;
    private RaceWrapController RWP;

    private CarInfo CI;


    public void Init(RaceWrapController _rwp, CarInfo _car)
    {
        RWP = _rwp;
        CI = _car;
    }

    public void OnTriggerEnter(Collider _col) {

        string col_tag = _col.gameObject.tag;
        if (col_tag == "UserNearTrigger")
        {
            RWP.StifleRivalCar(CI);
        }

        if (Timer > 0)
            return;       

        if (col_tag == "StreetLamp" || col_tag == "JustPillar" || col_tag == "TrafficLight")
        {
            RWP.PillarCrash(CI, _col.transform);
            Timer = 0.3f;
        }
    }


    public void OnCollisionEnter(Collision _col) { 
        
    }

    private void Update() {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;
        }
    }
}
