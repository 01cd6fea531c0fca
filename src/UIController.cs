/*
 * Drives the garage menu UI: it switches between shop, garage and "none" menu modes, opens and
 * closes the settings, shop, lootbox, girls, upgrade and tuning panels, and shows the sale, offer,
 * internet, rate, VK and policy windows. Init must run first, because most methods read GC and the
 * panel controllers it sets up. Each Open*Window method records in ReturnButtonLink which panel is
 * open and switches to MenuMode.None. ReturnButtonHandler reads that link to close the right panel
 * and restore the garage or shop mode. Update only counts down the rate window's redirect timer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
	public GameController GC;
	public UISystemLabels StaticLabels;
	public UIUpgradePanelController UpgradePanelControl;
	public UIPaintPanelController PaintPanelControl;
	public UIGirlsPanelController GirlsPanelControl;
	public UIMusicController MusicControl;
	public UIGraphicSettingsPanelController GraphicPanelControl;
	public UIControlSettingsPanelController ControlPanelControl;
	public UIShopWindowController ShopPanelControl;
	public LootboxesController LootboxControl;
	public LoadCarsMMController CC;
	public RT_CameraController CameraControl;
	public EnterVisTunScreen EnterVisTunUIC;
	public VisTunScreen VisTunUIC;
	public UI_RacePanelController RacePanelControl;

	/// <summary>
	/// Index 0 is the left arrow and index 1 the right arrow, as toggled by UpdateArrow.
	/// </summary>
	public GameObject[] Arrows;

	//UI Elements
	public Text PlayerRP;
	public Text PlayerMoney;
	public Text PlayerTickets;
	public Text PlayerLevel;

	public Transform CarLockPanel;

	public Text Price;
	public Image[] ParamsLines;
	public GameObject NotEnoughMoneyWindowGO;
	public GameObject RightTopPanel;

	//Windows
	public GameObject VKWindowGO;
	public GameObject RateWindowGO;
	public GameObject RateWindowRateButtonsParentGO;
	public GameObject RateWindowCloseButtonGO;

	//Various parts
	public GameObject MenuParent;
	public GameObject MenuShopParent;
	public GameObject MenuGarageParent;
	public GameObject SellButtonGO;
	public GameObject TradeInButtonGO;
	public RectTransform BuyButtonTF;
	
	public GameObject ReturnArrowGO;
	
	public OrbitalMouseCamera OrbitalCameraComp;
	
	//GameObjects
	public GameObject PaintCameraPosition;

	public Text RateWindowTitle;
	public Text RateWindowText;
	public Text RateWindowCloseButtonText;

	private bool VKWindowOpened = false;
	private bool RateWindowOpened = false;
	private bool RateWindowSuccessRate = false;
	/// <summary>
	/// Seconds left before the store page opens after a 4 or 5 mark; zero or below means no
	/// countdown is running.
	/// </summary>
	private float RateWindowRedirectTimer = 0f;

	public Text PaintPriceLabel;

	//LoadingWindows
	public GameObject SmallLoadingWindow, FullLoadingWindow;

	//Information window
	public GameObject InformationWindow;
	public Text IW_Title, IW_Text;

	//Confirmation window
	public GameObject ConfirmationWindow;
	public Text CW_Title, CW_Text;

	//Girls Panel
	public bool GirlsExist;
	public GameObject CurrentGirlGO;
	public Text CurrentGirlName;
	public Text CurrentGirlBonus;
	public Image CurrentGirlSprite;
	public GameObject NewGirlIcon;

	//CarInfo Panel
	public Text CarNameLabel, CarCharacteristicsLabel;

	//Other elements
	public Text[] CW_ButtonsLabels;
                             /// <summary>
                             /// Not read or written anywhere in this class.
                             /// </summary>
                             public bool OpenedPaintPanelState;
	
	[HideInInspector]
	public ReturnFrom ReturnButtonLink = ReturnFrom.None;

	//Big need internet window
	public GameObject BigNeedInternetWindowGO, BigNeedInternetWindowButtonGO;
	/// <summary>
	/// Expected to hold three labels: title, notice and button text.
	/// </summary>
	public Text[] BigNeedInternetWindowLabels;

	//SmallPanels
	public GameObject ChangeGraphicSettingsButtonGO, ChangeControlSettingsButtonGO, ShopButtonGO, VKButtonGO, PlayRewardedVideoButtonGO, OpenLootboxButtonGO;

	//Sales
	public GameObject SaleNotificationGO, UniqueOfferNotificationGO, GirlSaleNotificationGO;

	/// <summary>
	/// When this is None, EnableSale, DisableSale and ShowUOfferNotification do nothing, so
	/// notifications don't appear over an open panel or story scene.
	/// </summary>
	private MenuMode CurrentMenuMode;

	public GameObject PP_WindowGO, GDPR_WindowGO, ChangeAdConsentButtonGO;
    
    public void Init(GameController _game_c) {
		// GC must be set before the panel inits below, since GirlsPanelControl receives it and
		// later handlers read it.
		GC = _game_c;
        StaticLabels.Init();
		RacePanelControl.Init(_game_c);
		
		VisibleReturnBackButton(false);
		GirlsPanelControl.Init(GC);
		ShopPanelControl.Init();
		LootboxControl.Init();

		// The GDPR window is only shown for English; other languages are marked accepted at once,
		// with result_gdpr stored as 1.
		if(PlayerPrefs.GetInt("AcceptGDPR", 0) == 0) {
			if(Localiz.Lang == Language.English) {
				VisibleGDPRWindow(true);
			} else {
				PlayerPrefs.SetInt("AcceptGDPR", 1);
				PlayerPrefs.SetInt("result_gdpr", 1);
			}
		}

		// Shown on every start until AcceptPrivacyPolicy stores the flag.
		if(PlayerPrefs.GetInt("AcceptPrivacyPolicy", 0) == 0) {
			VisiblePPWindow(true);
		}

		//Small panels inits
		ChangeGraphicSettingsButtonGO.transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["GraphicSettingsButton"].ToUpper();
		ChangeControlSettingsButtonGO.transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["ControlSettingsButton"].ToUpper();
		OpenLootboxButtonGO.transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["LootboxButtonTitle"].ToUpper();
    }

    #region SmallPanels
    public void VisibleChangeGraphicSettingsButton(bool _vis) {
		ChangeGraphicSettingsButtonGO.SetActiveRecursively(_vis);
		// The ad consent button follows the graphic settings button, but only for English.
		ChangeAdConsentButtonGO.SetActiveRecursively(_vis && Localiz.Lang == Language.English);
	}

	public void VisibleChangeControlSettingsButton(bool _vis) {
		ChangeControlSettingsButtonGO.SetActiveRecursively(_vis);
	}

	/// <summary>
	/// Showing the button also refreshes its labels. Hiding it always hides both notifications, but
	/// showing only turns a notification on while its sale or offer is active; otherwise it is left
	/// as it was.
	/// </summary>
	public void VisibleShopButton(bool _vis) {
		ShopButtonGO.SetActiveRecursively(_vis);
		bool _sale_active = ShopInfo.isSaleActive();
		if(_vis) {
			ShopButtonGO.transform.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["ShopButtonTitle"].ToUpper();
			ShopButtonGO.transform.Find("UnderTitle").gameObject.GetComponent<Text>().text = _sale_active ? Localiz.Dict["SaleUnderShopButton"] : Localiz.Dict["ShopButtonUnderTitle"].ToLower();
		}
		if(!_vis || _sale_active) SaleNotificationGO.SetActiveRecursively(_vis);

		bool _offer_available = GC.OfferControl.isOfferAvailable();
		if(!_vis || _offer_available) UniqueOfferNotificationGO.SetActiveRecursively(_vis);
	}
	#endregion

	#region SalesNotifications
	/// <summary>
	/// Needs a selected girl (CurrentGirlID not -1). It hides the unique offer notification in its
	/// place and sets the shown flag, so VisibleCurrentGirl won't show it again.
	/// </summary>
	public void ShowGirlNotificationSale() {
		if(GC.Data.CurrentGirlID != -1) {
			GirlSaleNotificationGO.SetActiveRecursively(true);
			GirlSaleNotificationGO.transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["GirlSaleNotificationText"];
			UniqueOfferNotificationGO.SetActiveRecursively(false);
			GC.Data.GirlSaleNotifcationHasShown = true;
		}
	}

	public void HideGirlNotificationSale() {
		GirlSaleNotificationGO.SetActiveRecursively(false);
		VisibleShopButton(true);
	}

	public void EnableSale() {
		if(CurrentMenuMode != MenuMode.None) {
			VisibleShopButton(true);
			ShowGirlNotificationSale();
		}
	}

	/// <summary>
	/// _timer is inserted into the localized info pattern as its first format argument.
	/// </summary>
	public void UpdateSaleNotification(string _timer) {
		SaleNotificationGO.transform.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["SaleNotificationTitle"];
		SaleNotificationGO.transform.Find("Info").gameObject.GetComponent<Text>().text = string.Format(Localiz.Dict["SaleNotificationInfo"], _timer);
	}

	public void ShowUOfferNotification() {
		if(CurrentMenuMode != MenuMode.None) UniqueOfferNotificationGO.SetActive(true);
	}

	public void HideUOfferNotification() {
		UniqueOfferNotificationGO.SetActive(false);
	}

	public void UpdateUOfferNotification(string _timer) {
		UniqueOfferNotificationGO.transform.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["UOfferNotificationTitle"];
		UniqueOfferNotificationGO.transform.Find("Info").gameObject.GetComponent<Text>().text = string.Format(Localiz.Dict["UOfferNotificationInfo"], _timer);
	}

	public void DisableSale() {
		if(CurrentMenuMode != MenuMode.None) {
			SaleNotificationGO.SetActiveRecursively(false);
			VisibleShopButton(true);
		}
	}
	#endregion

    #region NeedInternet
    public void ShowBigInternetWindow() {
		BigNeedInternetWindowGO.SetActiveRecursively(true);
		BigNeedInternetWindowLabels[0].text = Localiz.Dict["BigInternetWindowTitle"];
		BigNeedInternetWindowLabels[1].text = Localiz.Dict["BigInternetWindowNotice"];
		BigNeedInternetWindowLabels[2].text = Localiz.Dict["BigInternetWindowButton"];
    }

    public void UpdateBigInternetWindow() {
		BigNeedInternetWindowButtonGO.SetActiveRecursively(false);
		// One callback closes the window and the other brings the hidden button back, so only one
		// outcome leaves the window open.
		GC.EventControl.CheckInternetWrapper(string.Empty, () => { CloseBigInternetWindow(); }, () => { BigNeedInternetWindowButtonGO.SetActiveRecursively(true); });
    }

	public void CloseBigInternetWindow() {
		BigNeedInternetWindowGO.SetActiveRecursively(false);
    }
    #endregion

    #region MenuStates
    /// <summary>
    /// The music panel shows in short form only when returning to None; any other state force-hides
    /// it.
    /// </summary>
    public void SetReturnButtonState(ReturnFrom _state) {
		if(_state == ReturnFrom.None) {
			MusicControl.MP_ShowShortMusicPanel();
			ReturnArrowGO.SetActiveRecursively(false);
		} else {
			MusicControl.ForcedHideMusicPanel();
			ReturnArrowGO.SetActiveRecursively(false);
		}

		VisibleReturnBackButton(true);

		ReturnButtonLink = _state;
	}

	public void VisibleCurrentCarInfo(bool _vis) {
		Price.rectTransform.parent.gameObject.SetActiveRecursively(_vis);
		CarNameLabel.gameObject.SetActive(_vis);
		CarCharacteristicsLabel.gameObject.SetActive(_vis);
	}

	/// <summary>
	/// Screens with their own inner levels are handled first. In the shop (outside its main menu)
	/// or the lootbox prize list, the press goes back one inner level and everything below is
	/// skipped.
	/// </summary>
	public void ReturnButtonHandler(bool _programming = false) {
		GarageSoundController.Instance.PlayUIClick();

		if(ReturnButtonLink == ReturnFrom.Shop && !ShopPanelControl.IsMainMenuOpened()) {
			ShopPanelControl.ReturnHandler();
			return;
		} else if(ReturnButtonLink == ReturnFrom.Lootbox && LootboxControl.IsPrizeListOpened()) {
			LootboxControl.ReturnButtonHandler();
			return;
		}
			
		// _programming is true for calls made from code, which don't count as a menu action for
		// the ad controller.
		if(!_programming) GC.ExControl.AdControl.MenuActionHadler();

		// From the tuning screen the press only steps back to the tuning entry screen and keeps
		// the link at EnterVisTun, so it takes a second press to reach the menu.
		if(ReturnButtonLink == ReturnFrom.VisTunScreen) {
			ReturnButtonLink = ReturnFrom.EnterVisTun;
			VisTunUIC.Close();
			EnterVisTunUIC.Open();
			return;
		} else {
			// The mode is restored before the panel closes: Garage if the current car is owned,
			// Shop otherwise.
			EnableCarMenuMode();
		}

		if(ReturnButtonLink == ReturnFrom.EnterVisTun) {
			EnterVisTunUIC.Close();
			CameraControl.ChangeCamera(ECameraType.MainMenuCamera);
			if(GC.OfferControl.isOfferAvailable()) ShowUOfferNotification();
		}
		else if(ReturnButtonLink == ReturnFrom.Upgrade) UpgradePanelControl.ClosePanel();
		else if(ReturnButtonLink == ReturnFrom.Girls) GirlsPanelControl.ClosePanel();
		else if(ReturnButtonLink == ReturnFrom.GraphicSettings) GraphicPanelControl.ClosePanel();
		else if(ReturnButtonLink == ReturnFrom.ControlSettings) ControlPanelControl.ClosePanel();
		else if(ReturnButtonLink == ReturnFrom.Shop) ShopPanelControl.ClosePanel();
		else if(ReturnButtonLink == ReturnFrom.Lootbox) LootboxControl.ClosePanel();

		ExternalController.Instance.AdControl.VisibleGarageBanner(false);

		// After any panel closes, the link resets to None, car info shows again, the arrow hides
		// and the car loader switches with argument 0.
		ReturnButtonLink = ReturnFrom.None;
		VisibleCarInfo(true);
		VisibleReturnBackButton(false);
		GC.CarsLoader.SwitchCar(0, false);
		MusicControl.MP_ShowShortMusicPanel();
	}

	/// <summary>
	/// A null info hides the girl block and clears GirlsExist, which turns later VisibleCurrentGirl
	/// calls into no-ops.
	/// </summary>
	public void InitCurrentGirl(GirlInfo _info) {
		if(_info == null) {
			CurrentGirlGO.SetActiveRecursively(false);
			GirlsExist = false;
			return;
		} 
		
		GirlsExist = true;
		string _ID_name = _info.ID_Name;

		// The sprite is loaded from Resources under the girl's ID_Name, the same key used for her
		// localized name.
		CurrentGirlSprite.sprite = Resources.Load(_ID_name, typeof(Sprite)) as Sprite;
		CurrentGirlName.text = Localiz.GetGirlName(_ID_name); //name and surname
		CurrentGirlBonus.text = Localiz.GetGirlBonus(_info);
	}

	public void VisibleCurrentGirl(bool _vis) {
		if(!GirlsExist) return;

		CurrentGirlGO.SetActiveRecursively(_vis);
		// During a sale the girl notification is shown once per saved flag; otherwise it is hidden
		// every time this runs.
		if(ShopInfo.isSaleActive() && !GC.Data.GirlSaleNotifcationHasShown) ShowGirlNotificationSale();
		else GirlSaleNotificationGO.SetActive(false);
		if(_vis) NewGirlIcon.SetActive(GC.Data.NewGirlAvailable);
	}

	public void PrepareUIToStoryScene() {
		SetMenuMode(MenuMode.None);
	}

	public void CloseStorySceneHandler() {
		SetMenuMode(MenuMode.Garage);
	}

	public void EnableCarMenuMode() {
		SetMenuMode(GC.CarsLoader.isCarBuyed() ? MenuMode.Garage : MenuMode.Shop);
	}

	/// <summary>
	/// Every menu group is switched on or off here from one mode value, so calling it also hides or
	/// shows the girl, shop, settings, lootbox, video and VK elements.
	/// </summary>
	public void SetMenuMode(MenuMode _mode) {
		CurrentMenuMode = _mode;
		MenuParent.SetActiveRecursively(_mode != MenuMode.None);
		MenuShopParent.SetActiveRecursively(_mode == MenuMode.Shop);
		MenuGarageParent.SetActiveRecursively(_mode == MenuMode.Garage);
		Price.rectTransform.parent.gameObject.SetActiveRecursively(_mode == MenuMode.Shop);
		// The lock panel shows only in Shop mode for a car that needs DLC, and it takes the place
		// of the price.
		CarLockPanel.gameObject.SetActiveRecursively(_mode == MenuMode.Shop && GC.CarsLoader.IsCurrentCarNeedDLC());
		VisibleCurrentGirl(_mode != MenuMode.None);
		int _cars_count = GC.Data.BuyedCars.Count;
		if(_mode == MenuMode.Garage) {
			// Sell is offered only when more than one car is owned, so the last car can't be sold.
			SellButtonGO.SetActiveRecursively(_cars_count > 1);
		} else {
			SellButtonGO.SetActiveRecursively(false);
		}

		if(_mode == MenuMode.Shop) {
			// Trade-in shows only when exactly one car is owned, and the buy button moves to make
			// room. With 1 car it sits at x -144.7 next to trade-in; with 2 or more trade-in hides
			// and it sits at -83.9.
			bool _second_car = (_cars_count == 1);
			TradeInButtonGO.SetActiveRecursively(_second_car);
			Vector3 _pos = BuyButtonTF.localPosition;
			_pos.x = _second_car ? -144.7f : -83.9f;
			BuyButtonTF.localPosition = _pos;
		}

		PlayRewardedVideoButtonGO.SetActiveRecursively(_mode != MenuMode.None);
		OpenLootboxButtonGO.SetActiveRecursively(_mode != MenuMode.None);
		VisibleChangeGraphicSettingsButton(_mode != MenuMode.None);
		VisibleChangeControlSettingsButton(_mode != MenuMode.None);
		VisibleShopButton(_mode != MenuMode.None);
		// VK button only for Russian.
		VKButtonGO.SetActiveRecursively(_mode != MenuMode.None && Localiz.Lang == Language.Russian);
	}


	/// <summary>
	/// _need_dlc of -1 means no DLC is needed. Any other value indexes DLC_Names, and the lock
	/// panel replaces the price, overriding what SetMenuMode(Shop) just set.
	/// </summary>
	public void SetCarPrice(float _price, int _need_dlc) {
        SetMenuMode(MenuMode.Shop);
		Debug.Log("SetCarPrice " + _need_dlc);
		Price.rectTransform.parent.gameObject.SetActiveRecursively(_need_dlc == -1);
		CarLockPanel.gameObject.SetActiveRecursively(_need_dlc != -1);

		if(_need_dlc == -1) {
			Price.text = Localiz.Money(_price);
		} else {
			CarLockPanel.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["CarLockTitle"];
			CarLockPanel.Find("Text").gameObject.GetComponent<Text>().text = string.Format(Localiz.Dict["CarLockInfo"], Localiz.Structs["DLC_Names"][_need_dlc]);
		}
    }

	public void CarNeedDLCClickHandler() {
		OpenShopWindow();
		ShopPanelControl.ShowSection(EShopSection.DLC);
    }

	public void TunNeedDLCClickHandler() {
		// Called twice: from the tuning screen the first call steps back to the tuning entry
		// screen and the second leaves it for the menu, before the shop opens.
		ReturnButtonHandler(true);
		ReturnButtonHandler(true);
		OpenShopWindow();
		ShopPanelControl.ShowSection(EShopSection.DLC);
    }
    #endregion

	#region ButtonsHandlers
	public void VisibleReturnBackButton(bool _vis) {
		ReturnArrowGO.SetActiveRecursively(_vis);
	}

	public void SetCarUpdradedLevel() {
		Price.rectTransform.parent.gameObject.SetActiveRecursively(false);
		SetMenuMode(MenuMode.Garage);
	}

	public void SetCarClass(CarClassEnum _class) {
	}

	public void UpdateArrow(bool _left, bool _right) {
		Arrows[0].GetComponent<Image>().enabled = _left;
		Arrows[1].GetComponent<Image>().enabled = _right;
	}

	public void UpdateOpenRewardedVideoButton(float _reward, int _count) {
		PlayRewardedVideoButtonGO.transform.Find("RewardTitle").gameObject.GetComponent<Text>().text = string.Format(Localiz.Dict["OpenRVButtonRewardText"], Localiz.MoneyK(_reward, true));
		PlayRewardedVideoButtonGO.transform.Find("WatchesToTicket").gameObject.GetComponent<Text>().text = string.Format(Localiz.Dict["OpenRVButtonWatchesToTicketText"], _count);
    }
    #endregion

    #region CarInfo
    public void VisibleCarInfo(bool _visible) {
		CarNameLabel.gameObject.SetActive(_visible);
		CarCharacteristicsLabel.gameObject.SetActive(_visible);
    }

    public void UpdateCarInfo(string _name, int[] _characteristics) {
		CarNameLabel.text = _name.ToUpper();
		// _characteristics needs at least three entries, which fill the three slots of the CarInfo
		// pattern.
		CarCharacteristicsLabel.text = string.Format(Localiz.Dict["CarInfo"], _characteristics[0], _characteristics[1], _characteristics[2]);
	}
    #endregion

    public void SetPlayerInfo(string _money, string _rp, string _level, string _tickets) {
		PlayerMoney.text = _money;
		PlayerRP.text = _rp;
		PlayerLevel.text = _level;
        PlayerTickets.text = _tickets;
	}

	public void SetPlayerCarsCount(int _cars_count) {
        
	}

	#region Windows

	/// <summary>
	/// With _forced the title and text are used as given; otherwise they are dictionary keys. A
	/// non-zero _param is formatted as money into the text's placeholder, while 0 leaves the text
	/// unformatted. _buttons names a struct whose first two entries label the two buttons.
	/// </summary>
	public void OpenConfirmationWindow(string _title, string _text, float _param = 0, bool _forced = false, string _buttons = "CW_WindowDefaultButtons") {
		// Only one of the information and confirmation windows is open at a time; opening one
		// closes the other.
		CloseWindows();
		ConfirmationWindow.SetActiveRecursively(true);
		string _string_text = _forced ? _text : Localiz.Dict[_text];
		if(_param != 0) _string_text = string.Format(_string_text, Localiz.Money(_param));
		CW_Title.text = _forced ? _title : Localiz.Dict[_title];
		CW_Text.text = _string_text;
		CW_ButtonsLabels[0].text = Localiz.Structs[_buttons][0];
		CW_ButtonsLabels[1].text = Localiz.Structs[_buttons][1]; 
	}

	public void OpenInformationWindow(string _title, string _text, bool _forced = false) {
		CloseWindows();
		InformationWindow.SetActiveRecursively(true);
		// An empty title clears the label instead of looking up an empty key.
		if(_title != string.Empty) IW_Title.text = _forced ? _title : Localiz.Dict[_title]; else IW_Title.text = string.Empty;
        IW_Text.text = _forced ? _text : Localiz.Dict[_text];
	}

	public void OpenPaintPanel(float _price) {
		GarageSoundController.Instance.PlayUIClick();

		SetMenuMode(MenuMode.None);
		// The paint button goes to the tuning entry screen, so the return link is EnterVisTun;
		// _price is not used.
		SetReturnButtonState(ReturnFrom.EnterVisTun);
		ExternalController.Instance.AdControl.VisibleGarageBanner(true);
		EnterVisTunUIC.Open();
		VisibleCarInfo(false);
    }

	public void OpenGraphicSettingsWindow() {
		GarageSoundController.Instance.PlayUIClick();

		SetReturnButtonState(ReturnFrom.GraphicSettings);
		SetMenuMode(MenuMode.None);
		GraphicPanelControl.OpenAndBuildPanel (-1);
		VisibleCarInfo (false);
	}

	public void OpenControlSettingsWindow() {
		GarageSoundController.Instance.PlayUIClick();

		SetReturnButtonState(ReturnFrom.ControlSettings);
		SetMenuMode(MenuMode.None);
		ControlPanelControl.OpenAndBuildPanel();
		ExternalController.Instance.AdControl.VisibleGarageBanner(true);
		VisibleCarInfo(false);
    }

	public void OpenShopWindow() {
		GarageSoundController.Instance.PlayUIClick();

		SetReturnButtonState(ReturnFrom.Shop);
		SetMenuMode(MenuMode.None);
		ShopPanelControl.OpenAndBuildPanel();
		VisibleCarInfo(false);
	}

	public void OpenLootboxWindow() {
		GarageSoundController.Instance.PlayUIClick();

		SetReturnButtonState(ReturnFrom.Lootbox);
		SetMenuMode(MenuMode.None);
		LootboxControl.OpenAndBuildPanel(GC);
		VisibleCarInfo(false);
	}

	public void OpenGirlsWindow() {
		GarageSoundController.Instance.PlayUIClick();

		SetReturnButtonState(ReturnFrom.Girls);
		SetMenuMode(MenuMode.None);
		// Opening the panel clears NewGirlAvailable, so the new-girl icon stays hidden on the next
		// VisibleCurrentGirl.
		GirlsPanelControl.OpenAndBuildPanel(GC.CurrentUserLevel, GC.Data.CurrentGirlID);
		GC.Data.NewGirlAvailable = false;
		ExternalController.Instance.AdControl.VisibleGarageBanner(true);
		VisibleCarInfo(false);
	}

	public void OpenUpgradePanel() {
		GarageSoundController.Instance.PlayUIClick();

		SetMenuMode(MenuMode.None);
		UpgradePanelControl.OpenAndBuildPanel();
		SetReturnButtonState(ReturnFrom.Upgrade);
		ExternalController.Instance.AdControl.VisibleGarageBanner(true);
	}

	public void CloseWindows() {
		InformationWindow.SetActiveRecursively(false);
		ConfirmationWindow.SetActiveRecursively(false);
	}
	#endregion

	#region Races
	/// <summary>
	/// Showing races hides the music panel, the top-right panel and car info, and shows the garage
	/// banner. Hiding destroys the race panel, refreshes the car UI and then switches from None
	/// back to Garage mode.
	/// </summary>
	public void VisibleRacesPanel(bool _visible) {
		if(_visible) { 
			MusicControl.ForcedHideMusicPanel();
		} else {
			MusicControl.MP_ShowFullMusicPanel();
		}
		
		SetMenuMode(MenuMode.None);
		RightTopPanel.SetActiveRecursively(!_visible);
		
		if(!_visible) {
			RacePanelControl.Destroy();
			GC.CarsLoader.UpdateCarUI();
			SetMenuMode(MenuMode.Garage);
		}
		ExternalController.Instance.AdControl.VisibleGarageBanner(_visible);
		VisibleCarInfo(!_visible);
	}
	#endregion

	#region LoadingWindows
	public void VisibleSmallLoadingWindow(bool _vis) {
		SmallLoadingWindow.SetActiveRecursively(_vis);
	}
	
	public void VisibleFullLoadingWindow(bool _vis) {
		if(_vis) {
			// Integer Random range excludes the upper bound, so the background is one of sprites 1
			// to 7. The sprite and advice are also kept in MiddleSceneData for use after this
			// window.
			Sprite _background_sprite = Resources.Load("LoadingBackgrounds/" + UnityEngine.Random.RandomRange(1, 8), typeof(Sprite)) as Sprite;
			FullLoadingWindow.transform.Find("Background").GetComponent<Image>().sprite = _background_sprite;
			MiddleSceneData.LoadBackground = _background_sprite;

			string[] _advices = Localiz.Structs["Advices"];
			// A non-zero first pick is rerolled while 0 is kept, which favours the first advice.
			// With 4 advices, index 0 comes up 1/4 + 3/4 × 1/4 = 7/16 of the time.
			int _start_index = UnityEngine.Random.RandomRange(0, _advices.Length);
			if(_start_index != 0) _start_index = UnityEngine.Random.RandomRange(0, _advices.Length);
			MiddleSceneData.Advice = string.Format(Localiz.Dict["AdvicePattern"], _advices[_start_index]);
			FullLoadingWindow.transform.Find("AdviceLabel").GetComponent<Text>().text = MiddleSceneData.Advice;
		}
		FullLoadingWindow.SetActiveRecursively(_vis);
	}
	#endregion

	#region Other
	public Color GetPaintSlidersValues() {
		return Color.white;
	}

	public void SetPaintSlidersValues(Color _color) {
		
	}

	public bool isRateWindowActive() {
		// Either window counts as an active rate window.
		return RateWindowOpened || VKWindowOpened;
	}

	public void OpenRateWindow() {
		RateWindowOpened = true;

		RateWindowTitle.text = Localiz.Dict["RateWindowTitle"];
		RateWindowText.text = Localiz.Dict["RateWindowNormalText"];
		RateWindowCloseButtonText.text = Localiz.Dict["RateWindowCloseButton"];

		RateWindowGO.SetActiveRecursively(true);
    }

	public void CloseRateWindow() {
		RateWindowOpened = false;

		// RateWindowSuccessRate is set by any press in RateHandler, so closing after a mark
		// reports success and closing without one reports a cancel.
		if(RateWindowSuccessRate) GC.SuccessRateHandler();
		else {
			GC.CancelRateHandler();
		}

		RateWindowGO.SetActiveRecursively(false);
	}

	public void OpenVKWindow() {
		VKWindowOpened = true;

		Transform _w_parent = VKWindowGO.transform;
		_w_parent.Find("TopText").gameObject.GetComponent<Text>().text = Localiz.Dict["VkOfferWindowTitle"].ToUpper();
		_w_parent.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["VkOfferWindowText"];
		_w_parent.Find("ActionButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["VkOfferWindowActionButton"];
		_w_parent.Find("CloseButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["VkOfferWindowCloseButton"];

		VKWindowGO.SetActiveRecursively(true);
	}

	public void OpenNotEnoughMoneyWindowGO() {
		CloseWindows();
		
		Transform _w_parent = NotEnoughMoneyWindowGO.transform;
		_w_parent.Find("TopText").gameObject.GetComponent<Text>().text = Localiz.Dict["FewMoneyWindowTitle"];
		_w_parent.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["FewMoneyWindowText"];
		_w_parent.Find("ShopButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["FewMoneyWindowOpenShopButton"];
		_w_parent.Find("CloseButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["FewMoneyWindowSaveUpButton"];

		NotEnoughMoneyWindowGO.SetActiveRecursively(true);
	}

	/// <summary>
	/// Closes the window and goes back to the menu as a code call (no ad action), then logs the
	/// event and opens the shop on its Money section.
	/// </summary>
	public void OpenShopFromNotEnoughMoneyWindow() {
		CloseOpenNotEnoughMoneyWindowGO();
		ReturnButtonHandler(true);

		AnalyticsController.Instance.SendEvent("iap", "open_shop_from_nemw");

		OpenShopWindow();
		ShopPanelControl.ShowSection(EShopSection.Money);
	}

	public void CloseOpenNotEnoughMoneyWindowGO() {
		NotEnoughMoneyWindowGO.SetActiveRecursively(false);
	}

	public void RedirectVKWindow() {
		// The flag and the 5 money reward are saved before the redirect leaves the app.
		PlayerPrefs.SetInt("VKWindowOpened", 1);
		GC.ChangeMoney(5f);
		GC.SaveData();
		CloseVKWindow();
		GC.EventControl.RedirectToVK();
	}

	public void CloseVKWindow() {
		VKWindowOpened = false;
		VKWindowGO.SetActiveRecursively(false);
	}
	#endregion

	/// <summary>
	/// Any mark hides the rate buttons. A 4 or 5 starts a 5-second countdown and hides the close
	/// button so the redirect runs; lower marks just show a thanks text.
	/// </summary>
	public void RateHandler(int _mark) {
		GarageSoundController.Instance.PlayUIClick();

		RateWindowSuccessRate = true;
		RateWindowRateButtonsParentGO.SetActiveRecursively(false);
		if(_mark == 4 || _mark == 5) {
			RateWindowRedirectTimer = 5f;
			RateWindowCloseButtonGO.SetActiveRecursively(false);
		} else {
			RateWindowText.text = Localiz.Dict["RateWindowThanksTextButton"];
		}
    }

	/// <summary>
	/// The label changes only when the whole-second part of the timer drops. From 5.0 the first
	/// frame shows 4, then 3, 2 and 1 at each later second; when it reaches 0, about four seconds
	/// in, the store page opens and the window closes.
	/// </summary>
	public void Update() { 
		if(RateWindowRedirectTimer > 0f) {
			int _current_timer = Mathf.FloorToInt(RateWindowRedirectTimer);
			RateWindowRedirectTimer -= Time.deltaTime;
			int _new_timer = Mathf.FloorToInt(RateWindowRedirectTimer);
			if(_current_timer != _new_timer) {
				if(_new_timer != 0) {
					RateWindowText.text = string.Format(Localiz.Dict["RateWindowRedirectText"], _new_timer);
				} else {
					Application.OpenURL("market://details?id=com.example.racinggame");

					// The timer is reset before closing so the countdown doesn't run again on the
					// next frame.
					RateWindowRedirectTimer = 0f;
					CloseRateWindow();
				}
			}
		}
    }

	#region Politics
	public void AcceptPrivacyPolicy() {
		PlayerPrefs.SetInt("AcceptPrivacyPolicy", 1);
		VisiblePPWindow(false);
	}

	public void AcceptGDPR() {
		PlayerPrefs.SetInt("AcceptGDPR", 1);
		VisibleGDPRWindow(false);
	}

	public void VisiblePPWindow(bool _vis) {
		if(_vis) {
			PP_WindowGO.transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["PP_WindowTitle"];
			PP_WindowGO.transform.Find("Link").gameObject.GetComponent<Text>().text = Localiz.Dict["PP_WindowLink"];
			PP_WindowGO.transform.Find("Button").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["PP_WindowButton"];
		}
		PP_WindowGO.SetActiveRecursively(_vis);
	}

	public void VisibleGDPRWindow(bool _vis) {
		GDPR_WindowGO.SetActiveRecursively(_vis);
		// The GDPR component is looked up in the scene each time the window is shown.
		if(_vis) FindObjectOfType<GDPR>().Open();
	}
    #endregion
}
