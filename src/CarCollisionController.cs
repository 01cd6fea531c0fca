/*
 * Reacts to the tagged trigger colliders that the car enters and forwards each event to the
 * RaceWrapController and CarInfo given in Init, which must be called first. Three countdown
 * timers, reduced each frame in Update, throttle repeat events. One 0.5 s timer covers traffic and
 * tutorial triggers, one covers analytics events, and a 0.3 s timer covers pillar crashes.
 */
using UnityEngine;

public class CarCollisionController : MonoBehaviour
{
    private float AnalitycsTimer;
    private float TutTimer;
    private float Timer;

    private RaceWrapController RWP;
    private CarInfo CI;

    public void Init(RaceWrapController _rwp, CarInfo _car)
    {
        RWP = _rwp;
        CI = _car;
    }

    public void OnTriggerEnter(Collider _col)
    {
        string tag = _col.gameObject.tag;

        // Traffic spawning and tutorial triggers share this cooldown, so entering either one
        // blocks both for 0.5 s.
        if (TutTimer <= 0)
        {
            if (tag == "CreateTrafficOnStartLine")
            {
                RWP.TrafficControl.CreateTrafficOnStartLine();
                TutTimer = 0.5f;
            }

            if (tag == "TutorialTrigger")
            {
                string name = _col.gameObject.name;

                if (name == "BrakeTrigger")
                {
                    RWP.TutorialControl.ShowStage(2);
                }
                else if (name == "NitroTrigger" && !RWP.TutorialNitroStagePassed)
                {
                    // The nitro stage is shown only while RWP reports it as not yet passed.
                    RWP.TutorialControl.ShowStage(1);
                    RWP.IncreaseUserNitroValue();
                }
                else if (name == "TurnTrigger")
                {
                    RWP.TutorialControl.ShowStage(0);
                }
                else if (name == "SecondRaceTroubleTrigger")
                {
                    RWP.CheckSecondRaceTrouble();
                }

                TutTimer = 0.5f;
            }
        }

        if (TutorialController.Active && tag == "AnalyticsTrigger" && AnalitycsTimer <= 0f)
        {
            AnalyticsController.Instance.SendEvent("tutorial", "frace_trigger_" + _col.gameObject.name);
            AnalitycsTimer = 0.5f;
        }

        if(tag == "ChangeCameraCullDistance")
        {
            // Passes true when the trigger object's name contains "Increase", and false otherwise.
            RWP.ChangeCullDistance(_col.gameObject.name.Contains("Increase"));
        }

        // This cooldown gates only the crash check below; the triggers above have already been
        // handled.
        if (Timer > 0)
            return;

        if (tag == "StreetLamp" || tag == "JustPillar" || tag == "TrafficLight")
        {
            RWP.PillarCrash(CI, _col.transform);
            Timer = 0.3f;
        }
    }

    public void OnCollisionEnter(Collision _col)
    {
        // Contacts with objects on layer 10 play no crash sound.
        if (_col.collider.gameObject.layer != 10)
        {
            RaceSoundController.Instance.PlayCrash();
        }
    }

    void Update()
    {
        if (Timer > 0)
            Timer -= Time.deltaTime;

        if (TutTimer > 0)
            TutTimer -= Time.deltaTime;

        if (AnalitycsTimer > 0)
            AnalitycsTimer -= Time.deltaTime;
    }
}
