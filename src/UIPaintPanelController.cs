/*
 * Opens and closes the paint panel's root object for the car controller it references; accepting a
 * color only writes a log line.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPaintPanelController : MonoBehaviour
{
    public GameObject RootPanelGO;

    public LoadCarsMMController CurCarController;

    public Text AcceptButtonLabel;


    public void OpenAndBuildPanel()
    {
        RootPanelGO.SetActiveRecursively(true);
    }

    public void AcceptButtonHadler()
    {
        Debug.Log("accept color");
    }

    public void UpdateColor(Color _color)
    {
    }

    public void ClosePanel()
    {
        RootPanelGO.SetActiveRecursively(false);
    }
}
