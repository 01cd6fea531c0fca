/*
 * Builds the graphics level picker by cloning a pattern plate for levels 2, 1 and 0, filling each
 * clone with a localized title, joke, description and sprite. The current level's plate is
 * highlighted and the others are dimmed. Clicking a plate rebuilds the panel with that level and
 * saves it through GraphicSettings. The clones are kept in TempPlates so ClosePanel can destroy
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIGraphicSettingsPanelController : MonoBehaviour
{
    public GameObject RootPanelGO;
    public GameController GameControl;
    
    public RectTransform LevelPatternPlate;
    public Text NoticeLabel;

    List<GameObject> TempPlates;


    public void OpenAndBuildPanel(int _cur_level)
    {
        // -1 means use the saved level.
        if (_cur_level == -1) _cur_level = GraphicSettings.GetCurLevel();

        // Each build first destroys the previous clones, so repeated selections do not stack
        // plates.
        if (TempPlates != null) ClosePanel();
        TempPlates = new List<GameObject>();

        RootPanelGO.SetActiveRecursively(true);

        // 0 - low
        // 1 - normal
        // 2 - high

        string[] titles = Localiz.Structs["GraphicLevelNames"];
        string[] funnys = Localiz.Structs["GraphicLevelJokes"];
        string[] descs = Localiz.Structs["GraphicLevelDescs"];

        NoticeLabel.text = Localiz.Dict["GraphiSettingsWindowNotice"].ToUpper();

        // The pattern is activated so the clones start active, and it is hidden again after the
        // loop.
        LevelPatternPlate.gameObject.SetActiveRecursively(true);

        for (int i = 2; i >= 0; i--)
        {
            var new_plate = MonoBehaviour.Instantiate(LevelPatternPlate.gameObject).GetComponent<RectTransform>();
            TempPlates.Add(new_plate.gameObject);
            new_plate.parent = LevelPatternPlate.parent;
            Vector3 new_pos = LevelPatternPlate.localPosition;
            // Plates sit 365 units apart from the pattern, so level 2 is at +730.
            new_pos.x += i * 365;
            new_plate.localPosition = new_pos;
            new_plate.localScale = Vector3.one;

            var title_comp = new_plate.Find("Title").gameObject.GetComponent<Text>();
            title_comp.text = titles[i].ToUpper();

            var funny_comp = new_plate.Find("Joke").gameObject.GetComponent<Text>();
            // Each '|' in the joke text is shown as a comma.
            funny_comp.text = funnys[i].Replace('|', ',').ToUpper();

            var desc_comp = new_plate.Find("Description").gameObject.GetComponent<Text>();
            desc_comp.text = descs[i].ToUpper();

            Sprite next_sprite = (Sprite)Resources.Load(
                "GraphicLevelsSprites/level" + (i + 1).ToString(), typeof(Sprite));

            var img = new_plate.gameObject.GetComponent<Image>();
            img.sprite = next_sprite;

            if (_cur_level == i)
            {
                img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                new_plate.Find("Title").gameObject.GetComponent<Text>().color
                    = new Color(1.0f, 0.87f, 0.0f);
            }
            else
            {
                img.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                new_plate.Find("UnderTitleBack").gameObject.SetActiveRecursively(false);
                new_plate.Find("UnderDescBack").gameObject.SetActiveRecursively(false);
            }

            // A copy made in each iteration is captured, so each listener gets its own level
            // rather than the shared loop variable's final value.
            int targ_id = i;
            EventTrigger.Entry trigger = new EventTrigger.Entry();
            trigger.eventID = EventTriggerType.PointerClick;
            trigger.callback.AddListener((eventData) => SelectGraphicLevel(targ_id));
            new_plate.gameObject.GetComponent<EventTrigger>().triggers.Add(trigger);
        }

        LevelPatternPlate.gameObject.SetActiveRecursively(false);
    }

    public void SelectGraphicLevel(int _id)
    {
        Debug.Log("SelectGraphicLevel " + _id);
        OpenAndBuildPanel(_id);
        AnalyticsController.Instance.SendEvent("graphics",
            "set_level_" + _id);
        GraphicSettings.SaveLevel(_id);
    }

    public void ClosePanel()
    {
        RootPanelGO.SetActiveRecursively(false);

        // TempPlates must come from an earlier OpenAndBuildPanel call; it is set to null
        // afterward.
        for (int i = 0; i < TempPlates.Count; i++)
            UnityEngine.Object.Destroy(TempPlates[i]);
        TempPlates = null;
    }
}
