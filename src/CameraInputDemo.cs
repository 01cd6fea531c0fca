/*========================
* 
* This script serves as an example of how to add customized inputs (here: "up" key)
* for resuming a path movement. 
* This example pauses the camera movement at start, and resumes movement with the up key.
* Information is displayed via OnGUI method.
* 
* ========================
*/
using UnityEngine;

public class CameraInputDemo : MonoBehaviour {

    SWS.splineMove myMove;
    public string infoText = "Welcome to this customized input example";

    void Start()
    {
        myMove = gameObject.GetComponent<SWS.splineMove>();
        // StartMove creates the tween so that Pause has something to hold. Update can then resume
        // it.
        myMove.StartMove();
        myMove.Pause();
    }

    void Update()
    {
        // ignore unless paused
        if ((myMove.tween != null) && myMove.tween.isPaused)
        {
   
            // start movement on UpArrow
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                myMove.Resume();
            }
        }
    }

    void OnGUI()
    {
        // ignore if moving 
        if ((myMove.tween == null) || ((myMove.tween != null) && myMove.tween.isPaused))
        {
            // A box 150 by 100 sits at the right edge from mid-height, with the label 20 px in and
            // 10 px down.
            GUI.Box(new Rect(Screen.width - 150, Screen.height / 2, 150, 100), "");
            Rect labelInPosition = new Rect(Screen.width - 130, Screen.height / 2 + 10, 110, 90);
            GUI.Label(labelInPosition, infoText);
        }
    }

    public void ShowInformation(string text)
    {
        infoText = text;
    }
}
