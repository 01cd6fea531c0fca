/*
 * Forwards a click on a girl tile to the panel as its GirlID.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIGirlWrapper : MonoBehaviour 
{
    public int GirlID;


    public void ClickHandler()
    {
        FindObjectOfType<UIGirlsPanelController>().SelectGirl(GirlID);
    }
}
