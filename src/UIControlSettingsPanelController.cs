/*
 * Shows the control settings panel, highlighting the saved control type and behaviour type and
 * filling its static labels from localization. The one-argument selectors, used by clicks, send an
 * analytics event and save through ControlSettings; the forced overloads only recolor.
 */
using System;
using UnityEngine;

using UnityEngine.UI;


public class UIControlSettingsPanelController : MonoBehaviour
{
    public GameObject RootPanelGO;
    public Outline[] TypeOutlines;
    public Text[] BahavioursLabels;
    public Text[] StaticLabels;


    public void OpenAndBuildPanel()
    {
        RootPanelGO.SetActiveRecursively(true);

        // Forced selection highlights the saved choices without sending analytics or saving them
        // again.
        SelectControlType((int)ControlSettings.CurrentControlType, true);
        SelectBehaviourType(ControlSettings.BehaviourType, true);

        string[] labels = {
            "ControlSettingsChooseControlMode",
            "ControlSettingsChoosePhysicsMode",
            "PhysicsArcadeMode",
            "PhysicsRealMode",
            "RecommendLabel",
            "GyroControlType",
            "InputControlType",
            "ControlSettingsWindowWarning"};

        // StaticLabels must have at least eight entries, matched in order to these keys.
        for (int i = 0; i < labels.Length; i++)
            StaticLabels[i].text = Localiz.Dict[labels[i]].ToUpper();
    }


    public void SelectBehaviourType(int _id)
    {
        SelectBehaviourType(_id, false);
    }
    public void SelectBehaviourType(int _id, bool _forced)
    {
        if (!_forced)
        {
            AnalyticsController.Instance.SendEvent("controls",
                "choose_behaviour_type_" + _id);
            ControlSettings.SaveBehaviourType(_id);
        }

        var new_color = new Color(1.0f, 0.9f, 0.0f);

        // Only ids 0 and 1 work: the chosen label turns yellow and the other one, at 1 - _id,
        // turns white.
        BahavioursLabels[_id].color = new_color;

        BahavioursLabels[1 - _id].color = Color.white;
    }


    public void SelectControlType(int _id)
    {
        SelectControlType(_id, false);
    }
    public void SelectControlType(int _id, bool _forced)
    {
        if (!_forced)
        {
            AnalyticsController.Instance.SendEvent("controls",
                "choose_control_type_menu_" + _id);

            ControlSettings.SaveType((ControlTypeE)_id);
        }

        var new_color = new Color(1.0f, 0.9f, 0.0f);
        // The same two-option rule as for behaviours, applied to the outline colors.
        TypeOutlines[_id].effectColor = new_color;

        TypeOutlines[1 - _id].effectColor = Color.white;
    }

    public void ClosePanel()
    {
        RootPanelGO.SetActiveRecursively(false);
    }
}
