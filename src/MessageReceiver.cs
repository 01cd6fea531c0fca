using UnityEngine;
using System.Collections;

public class MessageReceiver : MonoBehaviour {

    //message from any script
    void MyMethod()
    {
    }

    //this message comes from Events demo
    void PrintText(string text)
    {
        Debug.Log(text);
    }

    //this message is for 2D pathmove demo / response script
    void RotateSprite(float newRot)
    {
        Vector3 tempRot = transform.eulerAngles;
        tempRot.y = newRot;
        transform.eulerAngles = tempRot;
    }

    //used in navMesh script: waits 4 secs after reaching target to reset the agent (is called from 'callMethod' - see doc!)
	IEnumerator SetDestination(Object target) {
		UnityEngine.AI.NavMeshAgent agent = GetComponent<UnityEngine.AI.NavMeshAgent>();  //the agent
		SWS.navMove myMove = GetComponent<SWS.navMove>();       //the SWS.navMove extension

        // Throws InvalidCastException unless the target is a GameObject.
        GameObject tar = (GameObject)target;

        myMove.Pause(false);    //pause agent only
        myMove.ChangeSpeed(4f); //increase maxSpeed

        agent.SetDestination(tar.transform.position);  //set new target

        //wait until path was calculated
        while (agent.pathPending) //this is for dynamic objects, such as buoys
            yield return null;

        float remain = agent.remainingDistance;     //walk until agent reached target
		// remainingDistance reads Infinity while it is still unknown. The loop exits only once the
		// agent is within stoppingDistance on a complete path.
		while (remain == float.PositiveInfinity || (remain - agent.stoppingDistance > float.Epsilon || agent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete))  //wait until agent arrived at target
        {
            remain = agent.remainingDistance;
            yield return null;
        }

        yield return new WaitForSeconds(4);       //wait 4 seconds at target
        // These are path max speeds: 4 while heading to the target and 1.5 once the path resumes.
        myMove.ChangeSpeed(1.5f);                 //decrease maxSpeed
        myMove.Resume();                        //resume path movement (maxSpeed was changed)
    }

    //used in navMesh script: activates particles  & light for 6 seconds (is called from 'callMethod' - see doc!)
    IEnumerator ActivateForTime(Object target)
    {
        GameObject tar = (GameObject)target;

        // The target is shown for 6 seconds and then hidden again.
        tar.SetActive(true);
        yield return new WaitForSeconds(6);
        tar.SetActive(false);
    }
}
