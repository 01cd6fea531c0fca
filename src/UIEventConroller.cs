/*
 * Routes garage button clicks to the GameController passed to Init, which must be called before
 * any handler runs. Buy, sell and trade-in store the matching action in RegisteredHandler and open
 * a confirmation window; Yes runs the stored action and No clears it. Actions that need the
 * network go through CheckInternetWrapper, which checks connectivity before running them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIEventConroller : MonoBehaviour
{
    private GameController GC;

    public AfterConfirmationHandler RegisteredHandler;


    public void Init(GameController _game_c)
    {
        GC = _game_c;
    }

    public void CheckInternetWrapper(string _text_id, Action _handler, Action _fail_handler = null)
    {
        // Players with fewer than two races, or with ads disabled, skip the check: the handler
        // runs at once and server info is refreshed.
        if (GC.Data.RacesCount < 2 || ShopInfo.AdDisabled)
        {
            _handler();
            GC.ExControl.CheckServerInfo();
            return;
        }

        GC.UIControl.VisibleSmallLoadingWindow(true);
        // The coroutine reports through the callback, and the loading window stays up until then.
        // On failure the optional fail handler runs and, if a text id is given, an information
        // window explains that internet is needed.
        StartCoroutine(GC.ExControl.checkInternetConnection(
            delegate(bool isConnected)
        {
            GC.UIControl.VisibleSmallLoadingWindow(false);
            if (isConnected)
            {
                _handler();
            }
            else
            {
                if (_fail_handler != null) _fail_handler();
                if (_text_id != string.Empty)
                {
                    GC.UIControl.OpenInformationWindow("NeedInternetTitle", _text_id, false);
                }
            }
        }));
    }

    public void DeselectRaceGridHandler()
    {
        GC.UIControl.RacePanelControl.DeselectRaceItemHandler();
    }

    public void RaceGridItemHandler(int _block_n)
    {
        GarageSoundController.Instance.PlayUIClick();
        GC.UIControl.RacePanelControl.RaceItemHandler(_block_n);
    }

    public void PreviousCarHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        // While the rate window is open, car switching is ignored, though the click sound has
        // already played.
        if (GC.UIControl.isRateWindowActive())
            return;
        GC.CarsLoader.SwitchCar(-1);
    }

    public void NextCarHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        if (GC.UIControl.isRateWindowActive())
            return;
        GC.CarsLoader.SwitchCar(1);
    }

    public void UpgradeButtonHandler()
    {
        if (GC.UIControl.isRateWindowActive())
            return;
        CheckInternetWrapper(
            "NeedInternetUpgradeCarText",
            delegate()
            {
                GC.UIControl.OpenUpgradePanel();
            });
    }

    public void PaintButtonHandler()
    {
        if (GC.UIControl.isRateWindowActive())
            return;
        GC.CarsLoader.OpenPaintPanel();
    }

    public void BuyButtonHandler()
    {
        // A car that needs DLC goes to the DLC prompt before any click sound or rate window check.
        if (GC.CarsLoader.IsCurrentCarNeedDLC())
        {
            GC.UIControl.CarNeedDLCClickHandler();
            return;
        }

        GarageSoundController.Instance.PlayUIClick();
        if (GC.UIControl.isRateWindowActive())
            return;
        // The action is stored before the window opens so YesButtonHandler can run it.
        RegisteredHandler = GC.CarsLoader.BuyCar;
        GC.CarsLoader.OpenBuyCarWindow();
    }

    public void SellButtonHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        if (GC.UIControl.isRateWindowActive())
            return;
        RegisteredHandler = GC.CarsLoader.SellCar;
        GC.CarsLoader.OpenSellCarWindow();
    }

    public void TradeInButtonHandler()
    {
        if (GC.CarsLoader.IsCurrentCarNeedDLC())
        {
            GC.UIControl.CarNeedDLCClickHandler();
            return;
        }

        GarageSoundController.Instance.PlayUIClick();
        if (GC.UIControl.isRateWindowActive())
            return;
        RegisteredHandler = GC.CarsLoader.TradeInCar;
        GC.CarsLoader.OpenTradeInWindow();
    }

    public void YesButtonHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        // RegisteredHandler must first be set by a buy, sell or trade-in click; it is not cleared
        // here.
        RegisteredHandler();
        GC.UIControl.CloseWindows();
    }


    public void NoButtonHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        GC.UIControl.CloseWindows();
        RegisteredHandler = null;
    }
   
    public void AddMoneyHandler()
    {
        float new_rp = (float)GC.Data.CurrentRP;
        // 700 RP is added only when IsNewLevelAchieved returns -1 for the current RP and a 700
        // step; 10 money is added either way.
        if (MiddleSceneData.IsNewLevelAchieved(new_rp, 700) == -1)
            GC.Data.CurrentRP += 700;

        GC.ChangeMoney(10);
        GC.SaveData();
    }

    public void ReturnBackButtonHandler()
    {
        GC.UIControl.ReturnButtonHandler(false);
    }

    public void OpenGirlsPanelHandler()
    {
        GC.UIControl.OpenGirlsWindow();
    }

    public void OpenRaceGridButtonHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        if (GC.UIControl.isRateWindowActive())
            return;
        CheckInternetWrapper(
            "NeedInternetLaunchRaceText",
            delegate()
            {
                GC.UIControl.VisibleRacesPanel(true);
                GC.CarsLoader.OpenRaceGridPanel();
            });
    }

    public void CloseRaceGridButtonHandler()
    {
        GarageSoundController.Instance.PlayUIClick();
        GC.UIControl.VisibleRacesPanel(false);
    }

    public void StartRaceHandler()
    {
        // At the start of the third race (RacesCount 2) the story event is sent once; the pref
        // flag blocks repeats.
        if (GC.Data.RacesCount == 2 && PlayerPrefs.GetInt("StartThirdRace", 0) == 0)
        {
            AnalyticsController.Instance.SendEvent("story", "start_first_real_race");
            PlayerPrefs.SetInt("StartThirdRace", 1);
        }

        // Data is saved before the race info is filled and the full loading window is shown.
        GC.SaveData();

        GarageSoundController.Instance.PlayUIClick();
        GC.RacesDB.FillBeforeRaceInfo(GC.UIControl.RacePanelControl.GetSelectedIndex());
        GC.UIControl.VisibleFullLoadingWindow(true);
    }

    public void CloseInformationWindow()
    {
        GC.UIControl.CloseWindows();
    }

    public void RedirectToVK()
    {
        // The page opened depends on whether the language is Russian.
        if (Localiz.Lang == Language.Russian)
            Application.OpenURL("http://www.vk.com/example_page");
        else
            Application.OpenURL("https://www.facebook.com/examplepage/");
    }

    public void RedirectToPP()
    {
        // The privacy policy link ends in ru for Russian and en for any other language.
        Application.OpenURL("http://www.studio.example/privacy-policy/games/"
            + ((Localiz.Lang == Language.Russian) ? "ru" : "en"));
    }
}
