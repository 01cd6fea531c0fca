/*
 * Drives the garage scene: Start sets up the balance tables, data, databases, sound, UI and
 * controllers in a fixed order, then loads the saved or default car. If the static MiddleSceneData
 * holds race results, Start applies them to progress, money, offers and the story, then picks at
 * most one prompt window to show. In this file, money and tickets change through ChangeMoney and
 * ChangeTickets, and both refresh the player info panel. Rewarded-video payouts pass through
 * RewardForRVVideoActive and a lock timer that Update counts down. Update also treats Escape as a
 * back or exit key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour 
{
	public DataController Data;
	public CarDatabase CarsDB;
	public GirlsDatabase GirlsDB;
	public StoryDatabase StoryDB;
	public RaceDatabase RacesDB;
	public LoadCarsMMController CarsLoader;
	public UIController UIControl;
	public UIEventConroller EventControl;
	public OffersController OfferControl;
	public ExternalController ExControl;
	/// <summary>
	/// Callback that SuccessRewardVideoHandler runs once and then clears.
	/// </summary>
	Action RewardHandler;
	/// <summary>
	/// Cached by CalculateAndUpdateUserInfo from the current RP.
	/// </summary>
	public int CurrentUserLevel = 0;
	/// <summary>
	/// Set when a rewarded video is started or granted; GetRewardForRewardedVideo pays only while
	/// it is true and clears it, so each activation pays once.
	/// </summary>
	public bool RewardForRVVideoActive = false;
	/// <summary>
	/// Seconds during which InvokeRewardedVideoHandler ignores new requests; Update counts it down
	/// to zero, and a payout resets it.
	/// </summary>
	public float LockForRewardedVideoTimer = 0.0f;

	public bool WhileChangingAdConsent = false;

	void Start()
	{
		// Records whether ExControl was initialised during this Start, which later decides whether
		// the graphics level is set.
		bool mExternalJustInitialized = false;

		BalanceDB.Init();

		CarsDB.InitCarDataList();

		Localiz.Init(this);
		GraphicSettings.Init();
		Data.Init(this);

		// ShopInfo reads purchase state from Data, so Data.Init must come first.
		ShopInfo.Initialize(Data.MaxPurchaseID, Data.BuyedDLC, Data);

		// CarsDB gets the owned car list here; CalculateRewardForRewardedVideo reads
		// CarsDB.BuyedCars, so this must run before the rewarded button is updated.
		CarsDB.Init(Data.BuyedCars);
		GirlsDB.Init();
		StoryDB.Init();

		// INIT SOUNDS AND MUSIC
		GarageSoundController.Instance.Init();

		// Music setup runs 0.05 s later through DelaySmth; the saved volume, 1 when unset, goes to
		// both the interface control and the music player.
		StartCoroutine(DelaySmth(() => 
		{
			MusicController.Instance.SetInterfaceController(FindObjectOfType<UIMusicController>());
			float _cur_volume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
			MusicController.Instance.InterfaceControl.SetVolume(_cur_volume);
			MusicController.Instance.SetMusicVolume(_cur_volume, 0.0f);
		}, 0.05f));

		CarsLoader.Init(this);
		UIControl.Init(this);
		EventControl.Init(this);
		ControlSettings.Init();
		OfferControl.Init(this);
		RacesDB.Init(this);

		// CHECK CONNECTION
		EventControl.CheckInternetWrapper(string.Empty, () => {}, () => 
		{
			// Only the failure callback acts, opening the large no-connection window.
			UIControl.ShowBigInternetWindow();
		});

		// Fills the money, RP, level and ticket display and caches CurrentUserLevel before any
		// race results are applied.
		CalculateAndUpdateUserInfo();
		UIControl.SetPlayerCarsCount(Data.BuyedCars.Count);

		CalculateAndUpdateRewardedButton();

		// INIT EXTERNAL
		if (ExternalController.Instance == null) 
		{
			// Runs only when no ExternalController instance exists yet, and the flag then skips
			// the graphics level change at the end of Start.
			ExControl.Init ();
			mExternalJustInitialized = true;
		} 

		Debug.Log("pre test");
		if(!string.IsNullOrEmpty(Data.CurrentCar)) 
		{
			CarsLoader.LoadCar(Data.CurrentCar, false);
		}
		else 
		{
			CarsLoader.LoadCar(Localiz.Lang == Language.Russian ? "Vesta" : "Legend", true);
		}

		// AFTER RACE
		if(MiddleSceneData.AfterRaceData != null || MiddleSceneData.BeforeRaceData != null) 
		{
			// Set when a level offer opens, so the ad-offer, rate and VK prompts are held back on
			// this visit.
			bool mOfferWindowOpened = false;
			if(MiddleSceneData.AfterRaceData != null) 
			{
				Debug.Log("AfterRaceInfo: " + MiddleSceneData.AfterRaceData.FinishN + " " + MiddleSceneData.AfterRaceData.RaceIndex);
				int _race_finish_n = MiddleSceneData.AfterRaceData.FinishN;
				// Stores the finish position plus one, so FinishN 0 is saved as 1.
				Data.RaceStates[MiddleSceneData.AfterRaceData.ClassIndex][MiddleSceneData.AfterRaceData.RaceIndex] = _race_finish_n + 1;

				Data.RacesCount++;

				DLCEnum _dlc = CarsLoader.GetCurrentCarDBInfo().DLCInfo;
				// The enum value minus one is the slot used in both ShopInfo.BuyedDLC and
				// Data.DLCRacesCount; a race counts toward a DLC only when that DLC is owned.
				if(_dlc != DLCEnum.None && ShopInfo.BuyedDLC[(int)_dlc - 1] > 0)
				{
					Data.DLCRacesCount[(int)_dlc - 1]++;
				}

				// Only finishes 0 to 2 pay; the prize cost is divided by 1000, so a PrizeCost of
				// 5000 adds 5.
				if(_race_finish_n < 3) 
				{
					float _prize = MiddleSceneData.BeforeRaceData.PrizeCost[_race_finish_n] / 1000.0f;

					ChangeMoney(_prize);
				}

				float _cur_rp = (float)Data.CurrentRP;
				float _last_rp = (float)Data.CurrentRP + (float)MiddleSceneData.AfterRaceData.AdditionRP;

				// CHECK LEVEL OFFERS
				int _new_user_level = MiddleSceneData.AfterRaceData.NewLevel;
				// A NewLevel other than -1 opens an offer only at levels 3 and 5.
				if(_new_user_level != -1) 
				{
					if(_new_user_level == 3) 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Amateur);
						mOfferWindowOpened = true;
					}
					else if(_new_user_level == 5) 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Professional);
						mOfferWindowOpened = true;
					}
				}
				else if(!Data.WasCheckAfterUpdateFor121) 
				{
					// One-time check, guarded by WasCheckAfterUpdateFor121, that opens the offer
					// matching the current level: levels up to 2 give Starter but only after more
					// than two races, levels 3 to 4 give Amateur, and 5 and up give Professional.
					int _user_level = MiddleSceneData.CalculateUserLevel((float)(Data.CurrentRP));
					if(_user_level <= 2 && Data.RacesCount > 2) 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Starter);
						mOfferWindowOpened = true;
					}
					else if(_user_level >= 3 && _user_level < 5) 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Amateur);
						mOfferWindowOpened = true;
					}
					else if(_user_level >= 5) 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Professional);
						mOfferWindowOpened = true;
					}

					Data.WasCheckAfterUpdateFor121 = true;
				}

				Data.CurrentRP = Data.CurrentRP & _last_rp;
				SaveData();

				// The first race hides the car and plays a story scene; when it ends the car view
				// comes back, and a car chosen by language is switched to and bought through
				// BuyCar.
				if(Data.RacesCount == 1) 
				{
					CarsLoader.HideCurrentCar();
					UIControl.VisibleCurrentCarInfo(false);
					CarsLoader.VisibleShadowProjector(false);
					StoryDB.MakeStoryScene(StorySceneE.After1RaceInGarage, () => 
					{
						UIControl.VisibleCurrentCarInfo(true);
						CarsLoader.VisibleShadowProjector(true);
						CarsLoader.SwitchCar(Localiz.Lang == Language.Russian ? "Kopeyka" : "Bandit");
						CarsLoader.BuyCar(true, false);
					});
				}
				else if(Data.RacesCount == 2) 
				{
					// The second race sets girl index 2, which is ksyuha in GirlsDB, and the
					// Starter offer opens after the story scene.
					Data.CurrentGirlID = 2;

					StoryDB.MakeStoryScene(StorySceneE.After2RaceInGarage, () => 
					{
						OfferControl.ActivateUniqueOffer(UniqueOfferType.Starter);
					});
					SaveData();
				}

				// Refreshes the panel after the prize and RP changes.
				CalculateAndUpdateUserInfo();
			}

			bool _rate_window = false;
			bool _ad_offer = false;
			
			if(!mOfferWindowOpened) 
			{
				// CHECK AD OFFER AND RATE WINDOWS IF NO OFFER WINDOW OPENED
				if(Data.RacesToDisableAdOffer > -1)
				{
					// The ad-offer countdown runs while the value is 0 or more. Reaching 0 shows
					// the offer unless ads are already off, in which case -1 stops the countdown.
					// Cancelling restarts it at 10, and accepting sets it to -1.
					Data.RacesToDisableAdOffer--;
				
					if(Data.RacesToDisableAdOffer == 0)
					{
						if(!ShopInfo.AdDisabled)
						{
							OfferControl.ShowAdOfferWindow();
							_ad_offer = true;
						}
						else
						{
							Data.RacesToDisableAdOffer = -1;
						}
					}
				}

				// The rate countdown is skipped on a visit that showed the ad offer, so the two
				// windows never open together; cancelling sets it to 3 and rating sets it to -1.
				if(!_ad_offer && Data.RacesToRateWindow != -1) 
				{
					Data.RacesToRateWindow--;
				
					if(Data.RacesToRateWindow == 0) 
					{
						UIControl.OpenRateWindow();
						_rate_window = true;
					}
				}

				if(!_rate_window && !_ad_offer) 
				{
					// CHECK VK WINDOW
					if(Data.RacesCount > 0 && Data.RacesCount % 4 == 0 && PlayerPrefs.GetInt("VKWindowOpened", 0) == 0) {
						// Every fourth race (for example races 4, 8 and 12) opens the VK window,
						// unless the PlayerPrefs flag records it as already opened.
						UIControl.OpenVKWindow();
						_rate_window = true;
					}
				}
			}

			// Cleared here after its prize costs were read.
			MiddleSceneData.BeforeRaceData = null;
		}
		else 
		{
			Debug.Log("MiddleSceneData.AfterRaceData == null");
			// Before any race the intro story plays, and then a HotHatch table is built, its first
			// race is filled and loading is shown.
			if(Data.RacesCount == 0) 
			{
				StoryDB.MakeStoryScene(StorySceneE.IntroScene, () => 
				{
					SaveData();

					RacesDB.GenerateRaceTable(CarClassEnum.HotHatch);
					RacesDB.FillBeforeRaceInfo(0);

					UIControl.VisibleFullLoadingWindow(true);
				});
			}

			if(MiddleSceneData.BeforeRaceData == null) 
			{
				// With no pending race data, the girl sale notification may show again.
				Data.GirlSaleNotifcationHasShown = false;
			}
		}

		if(Data.RacesCount >= 1) 
		{
			// Ads initialise only once at least one race has been run.
			ExControl.AdControl.Init();
		}

		if(Data.CurrentGirlID != -1) 
		{
			// CurrentGirlID indexes GirlsDB.Girls; -1 means no girl, and the slot is cleared with
			// null.
			UIControl.InitCurrentGirl(GirlsDB.Girls[Data.CurrentGirlID]);
			UIControl.VisibleCurrentGirl(true);
		}
		else 
		{
			UIControl.InitCurrentGirl(null);
		}

		if(!Data.StartWindowClosed) 
		{
			// The first launch uses the first-launch ad timer and marks the start window closed;
			// later launches use the normal timer.
			ExControl.AdControl.SetFirstLaunchTimer();
			Data.StartWindowClosed = true;
		}
		else 
		{
			if(!mExternalJustInitialized) 
			{
				// Graphics level 2 is set only on later launches where ExControl already existed
				// before this Start.
				GraphicSettings.SetLevel (2);
			}

			ExControl.AdControl.SetNormalLaunchTimer();
		}
	}

	
	/// <summary>
	/// Flags the consent change and opens the GDPR window; ExitAfterChangeAdConsent is the
	/// save-and-quit step paired with it.
	/// </summary>
	public void ChangeAdConsent()
	{
		WhileChangingAdConsent = true;
		UIControl.VisibleGDPRWindow(true);
	}

	public void ExitAfterChangeAdConsent()
	{
		SaveData();
		Application.Quit();
	}

	/// <summary>
	/// Saves the visual tuning only when CheckMoney passes, steps back twice through
	/// ReturnButtonHandler, shows a confirmation 0.2 s later, then deducts the price.
	/// </summary>
	public void BuyVisTun(float _price) 
	{
		if(CheckMoney(_price)) 
		{
			CarsLoader.SaveVisTunData();
			UIControl.ReturnButtonHandler(false);
			UIControl.ReturnButtonHandler(false);
			StartCoroutine(DelaySmth(() => UIControl.OpenInformationWindow(string.Empty, "ConfigurationSaved", false), 0.2f));
			ChangeMoney(-_price);
		}
		else 
		{
			UIControl.OpenNotEnoughMoneyWindowGO();
		}
	}

	/// <summary>
	/// Waits the given scaled seconds, runs the action, then yields one more frame before the
	/// coroutine ends; it must be started with StartCoroutine.
	/// </summary>
	public IEnumerator DelaySmth(Action _act, float _time) 
	{
		yield return new WaitForSeconds(_time);
		_act();
		yield return null;
	}
			
	/// <summary>
	/// Without a girl the bonus type is Beauty, which liya also has, with a value of 0.
	/// </summary>
	public GirlBonusType GetCurrentGirlBonus() 
	{
		if(Data.CurrentGirlID != -1) 
		{
			return GirlsDB.Girls[Data.CurrentGirlID].BonusType;
		}
		else 
		{
			return GirlBonusType.Beauty;
		}
	}

	/// <summary>
	/// Converts the stored percent to a fraction, so carolina's 5 becomes 0.05; no girl gives 0.
	/// </summary>
	public float GetCurrentGirlBonusValue() 
	{
		if(Data.CurrentGirlID != -1) 
		{
			return GirlsDB.Girls[Data.CurrentGirlID].BonusValue * 0.01f;
		}
		else 
		{
			return 0.0f;
		}
	}

	/// <summary>
	/// Ignored while the lock timer runs. WebGL shows an ad and locks for 10 s. Elsewhere it goes
	/// straight to the payout.
	/// </summary>
	public void InvokeRewardedVideoHandler() 
	{
		if(LockForRewardedVideoTimer > 0.0f)
			return;

		if(Application.platform == RuntimePlatform.WebGLPlayer) 
		{
			if(ExControl.AdControl.CheckRewardedVideo()) 
			{
				// The lock blocks repeat taps for 10 s; the payout itself waits for
				// GetRewardForRewardedVideo, which checks the flag set here.
				LockForRewardedVideoTimer = 10.0f;
				RewardForRVVideoActive = true;
				ExControl.AdControl.ShowRewardedVideo();
			}
			else 
			{
				UIControl.OpenInformationWindow(Localiz.Dict["PurchaseFailDescription"], Localiz.Dict["VideoAdBonusFail"], true);
			}
		}
		else 
		{
			RewardForRVVideoActive = true;
			GetRewardForRewardedVideo();
		}
	}

	/// <summary>
	/// Bases the reward on the highest level among owned cars, clamped to table indexes 0 to 11:
	/// level 1 reads index 0 and level 15 reads index 11. The entry is multiplied by 1.3 and 0.2
	/// and divided by 1000, so 10000 gives 2.6. Having no owned cars gives 0.
	/// </summary>
	private float CalculateRewardForRewardedVideo()
	{
		float _reward_for_video;

		int _max_car_level = -1;
		for(int i=0;i<CarsDB.BuyedCars.Count;i++)
		{
			if(CarsDB.BuyedCars[i].Level > _max_car_level)
			{
				_max_car_level = CarsDB.BuyedCars[i].Level;
			}
		}
		Debug.Log("_max_car_level " + _max_car_level);
		if(_max_car_level == -1)
		{
			return 0.0f;
		}

		float _rew_car_level = (float)BalanceDB.RaceRewardsByCarLevel[Mathf.Max(0, Mathf.Min(_max_car_level - 1, 11))];
		_reward_for_video = _rew_car_level * 1.3f * 0.2f / 1000.0f;
		return _reward_for_video;
	}

	public void CalculateAndUpdateRewardedButton()
	{
		float _reward_for_video = CalculateRewardForRewardedVideo();
		// The ticket countdown is shown in the form returned by SimpleEncodeCount.
		int _tickets_count_before = Data.SimpleEncodeCount(Data.RewardedVideoCountTillNextTicket);

		UIControl.UpdateOpenRewardedVideoButton(_reward_for_video, _tickets_count_before);
	}

	public void GetRewardForRewardedVideo()
	{
		if(!RewardForRVVideoActive)
			return;

		RewardForRVVideoActive = false;
		LockForRewardedVideoTimer = 0.0f;

		// The countdown is read before the decrement; when it reads 1, a ticket is added and the
		// stored value resets to SimpleDecodeCount(75).
		int _tickets_count = Data.SimpleEncodeCount(Data.RewardedVideoCountTillNextTicket);
		string _add_text = Localiz.Dict["VideoAdBonusSuccess"];
		Data.RewardedVideoCountTillNextTicket--;
		if(_tickets_count == 1) 
		{
			_add_text = _add_text + " " + Localiz.Dict["VideoAdBonusSuccessWithTicket"];
			ChangeTickets(1);
			Data.RewardedVideoCountTillNextTicket = Data.SimpleDecodeCount(75);
		}
		UIControl.OpenInformationWindow(Localiz.Dict["PurchaseSuccessTitle"], _add_text, true);

		// Pays with the same formula the button shows, then refreshes the button with the new
		// countdown.
		ChangeMoney(CalculateRewardForRewardedVideo());

		CalculateAndUpdateRewardedButton();
	}

	public void CalculateAndUpdateUserInfo() 
	{
		SecFloat _parse_part = Data.CurrentMoney + 1.0f;
		string _cur_money = Localiz.Money((float)_parse_part);
		string _cur_rp = Localiz.RP((float)Data.CurrentRP);

		// Level is derived from RP through MiddleSceneData and cached in CurrentUserLevel.
		int _cur_level = MiddleSceneData.CalculateUserLevel((float)(Data.CurrentRP));

		string _level = Localiz.UserLevel(_cur_level);

		CurrentUserLevel = _cur_level;

		UIControl.SetPlayerInfo(_cur_money, _cur_rp, _level, Data.SimpleEncodeCount(Data.CurrentTicketsCount).ToString());
	}

	public void SuccessRewardVideoHandler()
	{
		if(RewardHandler != null) 
		{
			RewardHandler();
		}

		// Cleared even when null, so a stored handler never runs twice.
		RewardHandler = null;
	}

	public void SuccessRateHandler()
	{
		Data.RacesToRateWindow = -1;
		SaveData();
	}

	public void CancelRateHandler()
	{
		Data.RacesToRateWindow = 3;
		SaveData();
	}

	public void SuccessDisableAdOfferHandler()
	{
		Data.RacesToDisableAdOffer = -1;
		SaveData();
	}

	public void CancelDisableAdOfferHandler()
	{
		Data.RacesToDisableAdOffer = 10;
		SaveData();
	}

	public bool CheckMoney(float _price) 
	{
		float _parse_part = (float)(Data.CurrentMoney + 1.0f);
		if(_parse_part >= _price) 
		{
			return true;
		}
		else 
		{
			return false;
		}
	}

	public void LoadRace()
	{
		// MiddleSceneData is static, so NextScene keeps its value across the load of scene index
		// 1.
		MiddleSceneData.NextScene = 2;
		Application.LoadLevel(1);
	}

	public void ChangeTickets(int _ticket) 
	{
		// Both change methods refresh the panel but do not save; saving goes through SaveData.
		Data.CurrentTicketsCount += _ticket;
		CalculateAndUpdateUserInfo();
	}

	public void ChangeMoney(float _price) 
	{
		Data.CurrentMoney += _price;
		CalculateAndUpdateUserInfo();
	}

	public void SaveData()
	{
		Data.Save();
		Debug.Log ("Data saved");
	}

	private int _offer_id = 0;

	void Update () 
	{
		if (Input.GetKeyUp(KeyCode.J))
		{
			OfferControl.ActivateUniqueOffer((UniqueOfferType)_offer_id);
			_offer_id++;
		}

		if(LockForRewardedVideoTimer > 0.0f)
		{
			// Counts down by scaled frame time and clamps at 0, so the lock check in
			// InvokeRewardedVideoHandler sees exactly 0 when it expires.
			LockForRewardedVideoTimer -= Time.deltaTime;

			if(LockForRewardedVideoTimer <= 0.0f)
			{
				LockForRewardedVideoTimer = 0.0f;
			}
		}

		if (Input.GetKeyUp(KeyCode.S))
		{
			SaveData();
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape closes the race grid first, then steps back through open windows, and only at
			// the top level asks to exit, registering a save-and-quit handler for the
			// confirmation.
			if (UIControl.RacePanelControl.isOpened()) {
				EventControl.CloseRaceGridButtonHandler();
				return;
			}
			if (UIControl.ReturnButtonLink != ReturnFrom.None) 
			{
				UIControl.ReturnButtonHandler(false);
			}
			else 
			{
				EventControl.RegisteredHandler = () => 
				{
					SaveData();
					Application.Quit();
				};
				UIControl.OpenConfirmationWindow(
					"GameExitTitle",
					"GameExitText",
					0.0f,
					false);
			}
		}
	}


}
