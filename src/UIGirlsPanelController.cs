/*
 * Shows the girls selection panel. Each sprite index maps to the same index in GameController's
 * GirlsDB list, and UpdateGirlSprites colors every tile as locked, selected or available for the
 * player's level. A click stores the chosen id in CurrentGirlID, and AcceptCurrentGirlHandler
 * commits it to the game data and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIGirlsPanelController : MonoBehaviour
{
    public GameObject PanelGO;
    public Image[] GirlsSprites;
    public Text NameLabel;
    public Text BonusLabel;
    public Text SelectButtonLabel;


    GameController GC;
    List<GirlInfo> GirlsList;

    private int CurrentGirlID;


    public void Init(GameController _gc)
    {
        GC = _gc;
        GirlsList = _gc.GirlsDB.Girls;

    }

    public void OpenAndBuildPanel(int _currentLVL, int _currentGirl)
    {
        PanelGO.SetActiveRecursively(true);
        UpdateGirlSprites(_currentLVL, _currentGirl);
        SelectButtonLabel.text = Localiz.Dict["GirlSelectButtonLabel"];
    }

    public void UpdateGirlSprites(int _currentLVL, int _currentGirl)
    {
        // Clicking a locked girl changes nothing, so CurrentGirlID keeps the last unlocked choice.
        if (GirlsList[_currentGirl].NeedLevel > _currentLVL)
        {
            return;
        }

        for (int i = 0; i < GirlsSprites.Length; i++)
        {
            // State 0 is locked, 1 is selected and -1 is unlocked but not selected.
            int spriteState = 0;

            if (GirlsList[i].NeedLevel > _currentLVL)
                spriteState = 0;
            else if (_currentGirl == i)
            {
                CurrentGirlID = _currentGirl;
                spriteState = 1;
            }
            else
                spriteState = -1;

            SetGirlSpriteState(i, spriteState);
        }
    }

    public void AcceptCurrentGirlHandler()
    {
        GarageSoundController.Instance.PlayUIClick();

        GC.Data.CurrentGirlID = CurrentGirlID;
        // Commits whatever CurrentGirlID the last completed UpdateGirlSprites set, then returns
        // from the panel, logs the choice and saves.
        GC.UIControl.InitCurrentGirl(GC.GirlsDB.Girls[CurrentGirlID]);

        GC.UIControl.ReturnButtonHandler(true);

        AnalyticsController.Instance.SendEvent("girls",
                "select_girl_" + CurrentGirlID);

        GC.SaveData();
    }

    public void SetGirlSpriteState(int _girl_id, int _sprite_state)
    {
        var img = GirlsSprites[_girl_id];
        // The first child of each tile is the lock overlay, and its own first child holds the RP
        // label.
        Transform lock_img = img.rectTransform.GetChild(0);
        var color = Color.white;

        if (_sprite_state == 0)
            color = Color.black;
        else if (_sprite_state == -1)
            color = new Color(0.8f, 0.8f, 0.8f);

        var g = GirlsList[_girl_id];
        img.color = color;
        
        if (_sprite_state == 0)
        {
            lock_img.gameObject.SetActiveRecursively(true);
            // RPForLevels is indexed from level 2, so NeedLevel 3 reads entry 1; below level 2 the
            // lock's RP text is left unchanged.
            int lvl_index = g.NeedLevel - 2;
            if (lvl_index >= 0)
            {
                float rp = MiddleSceneData.RPForLevels()[lvl_index];
                lock_img.GetChild(0).GetComponent<Text>().text = Localiz.RP(rp);
            }
        }
        else
        {
            if (_sprite_state == 1)
            {
                // Only the selected girl clicks, so a panel update plays one click.
                GarageSoundController.Instance.PlayUIClick();
                NameLabel.text = Localiz.GetGirlName(g.ID_Name);
                BonusLabel.text = Localiz.GetGirlBonus(g);
            }
            lock_img.gameObject.SetActiveRecursively(false);
        }
    }

    public void ClosePanel()
    {
        PanelGO.SetActiveRecursively(false);
    }

    public void SelectGirl(int _id)
    {
        Debug.Log(_id);
        UpdateGirlSprites(GC.CurrentUserLevel, _id);
    }
}
