/*
 * Holds the game's purchase state in static fields: the highest money pack bought, which packs and
 * DLC are owned, whether ads are off, the reward-point multiplier, and any running sale with its
 * countdown. Initialize copies saved data in, sets the ad and multiplier flags, and then starts
 * the Purchaser. The shop window stores the chosen product in CurrentPurchaseType and
 * CurrentPurchaseID before buying, and PurchaseComplete passes them to MakeReward, which grants
 * money, tickets, DLC or cars, saves, and shows a message. While a sale runs, UpdateTimer counts
 * it down and refreshes the sale notice and the registered product labels once per whole second.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using UnityEngine.UI;


/// <summary>
/// Pairs a product plate's notice label with its discount percentage, so the countdown can rewrite
/// that label as "-N%" followed by the remaining time.
/// </summary>
public class ProductSaleTimerInfo {
	public Text Label;
	public int DiscountValue;


	
	public ProductSaleTimerInfo (int _value, Text _text) {
		Label = _text;
		DiscountValue = _value;
	}


}



public static class ShopInfo {

	/// <summary>
	/// Highest money pack id bought; Initialize treats -1 as none, and a money purchase replaces it
	/// only with an equal or larger id.
	/// </summary>
	public static int RP_PurchaseID;
	public static bool AdDisabled;
	/// <summary>
	/// Initialize sets this to the pack id plus one, capped at 3: id 0 gives 1, id 2 gives 3, id 3
	/// gives 4 and is capped to 3; with _id -1 and only a DLC owned it becomes 0.
	/// </summary>
	public static int RP_Multiply;
	
	public static bool BuyedStarterPackRus;
	public static bool BuyedStarterPackEng;
	public static bool BuyedAmateurPack;
	public static bool BuyedProfiPack;
	/// <summary>
	/// Indexed 0 to 2 by region; a value above 0 means that region is owned, and Initialize reads
	/// all three entries.
	/// </summary>
	public static int[] BuyedDLC;
	public static bool TunDLCISBuyed;
	
	
	/// <summary>
	/// Reset to -1 after a reward is granted, so PurchaseComplete does nothing until the shop sets
	/// a new id.
	/// </summary>
	public static int CurrentPurchaseID;
	public static EPurchaseType CurrentPurchaseType;

	public static SaleType SaleType;
	public static float RemainedTime;

	private static UIController UIC;
	private static List<InAppData> SaleOffers;

	/// <summary>
	/// Created only by UnregisterAllProductTimers, so Initialize must run before any
	/// RegisterProductTimer call.
	/// </summary>
	private static List<ProductSaleTimerInfo> RegisteredTimers;

	
	public static void Initialize (int _id, int[] _buyed_dlc, DataController _data) {
		RP_PurchaseID = _id;
		BuyedDLC = _buyed_dlc;

		BuyedStarterPackRus = _data.BuyedStarterPackRus;
		BuyedStarterPackEng = _data.BuyedStarterPackEng;

		BuyedAmateurPack = _data.BuyedAmateurPack;
		BuyedProfiPack = _data.BuyedProfiPack;
		TunDLCISBuyed = _data.BuyedFullTuningDLC;



		UnregisterAllProductTimers();

		bool is_any_dlc_bied = BuyedDLC[0] > 0 || BuyedDLC[1] > 0 || BuyedDLC[2] > 0;
		bool is_any_pack_buyed = BuyedStarterPackRus || BuyedStarterPackEng || BuyedAmateurPack || BuyedProfiPack;

		// Any earlier purchase of any kind turns ads off.
		if (_id != -1 || is_any_dlc_bied || is_any_pack_buyed || TunDLCISBuyed) {
			AdDisabled = true;
			RP_Multiply = _id + 1;
			if (RP_Multiply > 3) { RP_Multiply = 3; }
		}

		UIC = GameObject.FindObjectOfType<UIController>();

        Purchaser comp = GetPurchaserComp();

        // Runs after every field above has been filled from the saved data.
        comp.StartInit();
    }



    public static void RegisterProductTimer (InAppData _data, Text _text) {
    	RegisteredTimers.Add(new ProductSaleTimerInfo(_data.DiscountValue, _text));
    }
    public static void UnregisterAllProductTimers () {
    	RegisteredTimers = new List<ProductSaleTimerInfo>();
    }



    public static void EnableSale (SaleType _type, float _remained_seconds) {
    	SaleType = _type;
    	RemainedTime = _remained_seconds;

    	// The sale values are stored in every scene, but the UI is touched only when scene 0 is
    	// loaded and a UIController was found.
    	if (Application.loadedLevel == 0 && UIC != null) {
    		UIC.EnableSale();

    		UpdateSaleNotificationAndProductTimers();
    	}
    }

    public static void DisableSale () {
    	SaleType = SaleType.None;
    	RemainedTime = 0f;

    	UIC.DisableSale();
    }

    /// <summary>
    /// _td is the elapsed time in seconds. Labels refresh only when the rounded-up second changes:
    /// 10.2 shows 11, and after 0.3 it is 9.9, which shows 10 and triggers a refresh. Reaching 0 or
    /// below ends the sale instead.
    /// </summary>
    public static void UpdateTimer (float _td) {
    	if (RemainedTime > 0) {

    		int old_seconds = Mathf.CeilToInt(RemainedTime);

	    	RemainedTime -= _td;

	    	if (RemainedTime <= 0f) {
	    		DisableSale();
	    	}
	    	else {
	    		int new_seconds = Mathf.CeilToInt(RemainedTime);

	    		if (new_seconds != old_seconds) {
	    			UpdateSaleNotificationAndProductTimers();
	    		}
	    	}
    	}
    }
    /// <summary>
    /// Example: 3725.4 rounds up to 3726 seconds, giving 1 hour with 126 left, then 2 minutes with
    /// 6 left, so "01:02:06".
    /// </summary>
    public static void UpdateSaleNotificationAndProductTimers () {

		int seconds = Mathf.CeilToInt(RemainedTime);
		
    	int hour = seconds / 3600;

    	 
    	seconds = seconds % 3600;
    	int min = seconds / 60;

    	 
    	seconds = seconds % 60;

    	string time_str = string.Format("{0:00}:{1:00}:{2:00}", hour, min, seconds);


		if (Application.loadedLevel == 0 && UIC != null) {
			UIC.UpdateSaleNotification(time_str);

			if (RegisteredTimers.Count > 0) {
				for (int i = 0 ; i < RegisteredTimers.Count ; i++) {
					// Unity's == returns true for destroyed objects, so labels whose plates were
					// destroyed are skipped.
					if (RegisteredTimers[i] != null && RegisteredTimers[i].Label != null) {
						RegisteredTimers[i].Label.text = string.Format("<size=20>-{0}%</size>\n{1}",
							RegisteredTimers[i].DiscountValue, time_str);
					}
				}
			}
		}
    }

    


	public static Purchaser GetPurchaserComp () { return GameObject.FindObjectOfType<Purchaser>(); }

    public static bool isSaleActive () {
    	return SaleType != SaleType.None;
    }
    /// <summary>
    /// Returns 4 only for DLC id 3 during a Big sale, and -1 in every other case.
    /// </summary>
    public static int CheckSaleForThisProduct (EShopSection _type, int _id) {
    	if (SaleType == SaleType.Small) {
    	}
    	else if (SaleType == SaleType.Big) {
    		 
    		if (_type == EShopSection.DLC && _id == 3) {
    			return 4;
    		}
    	}

    	return -1;
    }

	public static void PurchaseComplete () {
		if (CurrentPurchaseID == -1) {
			return;
		}

		MakeReward(CurrentPurchaseType, CurrentPurchaseID);

		CurrentPurchaseID = -1;
	}
	
	public static void MakeReward (EPurchaseType _type, int _id) {
		GameController GC = GameObject.FindObjectOfType<GameController>();
		UIController UIC_l = GameObject.FindObjectOfType<UIController>();

		bool first_race_buying = false;
		// If no race has been recorded yet and pre-race data exists, the reward returns here with
		// nothing granted. Otherwise first_race_buying selects the restore path: no car switch,
		// money in place of the pack car, and the restore message.
		if (PlayerPrefs.GetInt("RacesCount", 0) == 0) {
			first_race_buying = true;
			if (MiddleSceneData.BeforeRaceData != null) {
				return;
			}
		}



		string message = string.Empty;

		AdDisabled = true;

		switch (_type) {
			case EPurchaseType.MoneyAndRP:
				// A smaller pack bought later keeps the higher id already stored.
				if (_id >= RP_PurchaseID) {
					RP_PurchaseID = _id;
					GC.Data.MaxPurchaseID = _id;
				}

				// Pack id sets the multiplier and money: 0 gives 1 and 45, 1 gives 2 and 112, 2
				// gives 3 and 254, 3 gives 3 and 800.
				switch (_id) {
					case 0:
						RP_Multiply = 1;
						GC.ChangeMoney(45f);
						break;
					case 1:
						RP_Multiply = 2;
						GC.ChangeMoney(112f);
						break;
					case 2:
						RP_Multiply = 3;
						GC.ChangeMoney(254f);
						break;
					case 3:
						RP_Multiply = 3;
						GC.ChangeMoney(800f);
						break;
				}

				message = Localiz.Dict["SuccessMoneyPurchase"];
				break;
			case EPurchaseType.Tickets:
				// Ticket counts for ids 0 to 2; any other id is out of range for this array.
				int[] add_tickets = new int[]{1, 3, 7};

				GC.ChangeTickets(add_tickets[_id]);
				GC.Data.PlayerHasBoughtTickets = true;



				// A negative maximum means nothing was bought yet; it is raised to 0, and a larger
				// money pack bought earlier keeps its RP multiplier.
				if (GC.Data.MaxPurchaseID < 0) {
					RP_PurchaseID = 0;
					GC.Data.MaxPurchaseID = 0;
				}

				message = Localiz.Dict["SuccessTicketsPurchase"];
				break;
			case EPurchaseType.DLC:
				int[] add_dlc = new int[]{17, 163, 588};
				// Indexed by DLC id: ids 0 to 2 are single regions at 300 each, 3 is all regions
				// at 900, and 4 is tuning at 500.
				float[] add_money = new float[]{300, 300, 300, 900, 500};


				GC.ChangeMoney(add_money[_id]);

				if (_id < 4) {
					if (_id < 3) {
						BuyedDLC[_id] = add_dlc[_id];
						GC.Data.BuyedDLC[_id] = add_dlc[_id];
					}
					else {
						// The same array instance is given to both fields, so a later index write
						// through one is seen through the other.
						BuyedDLC = add_dlc;
						GC.Data.BuyedDLC = add_dlc;
					}
				}
				else {
					TunDLCISBuyed = true;
					GC.Data.BuyedFullTuningDLC = true;
				}


				if (_id == 4) {
					message = Localiz.Dict["SuccessTuningDLCPurchase"];
				}
				else {
					message = Localiz.Dict["SuccessDLCPurchase"];
				}


				break;
			case EPurchaseType.UniqueOffers:
				int add_t = 0;
				float add_m = 0f;
				string _car_name = string.Empty;

				GC.OfferControl.CloseUniqueOfferWindow();
				GC.OfferControl.DisableUniqueOffer();

				message = Localiz.Dict["SuccessUniqOfferPurchase"];


				int seled_car_index = -1;

				switch (_id) {
					case 0:
						add_t = 1;
						add_m = 45f;

						if (Localiz.Lang == Language.Russian) {
							_car_name = "Semerka";
							BuyedStarterPackRus = true;
							GC.Data.BuyedStarterPackRus = true;
							seled_car_index = 3;
						}
						else {
							_car_name = "Chevelle";
							BuyedStarterPackEng = true;
							GC.Data.BuyedStarterPackEng = true;
						}
						break;
					
					case 1:
						add_t = 3;
						add_m = 245f;
						_car_name = "Supreme";
						seled_car_index = 2;
						RP_Multiply = 2;

						BuyedAmateurPack = true;
						GC.Data.BuyedAmateurPack = true;

						message += Localiz.Dict["SuccessUniqOfferAmateurPurchase"];
						break;
					
					case 2:
						add_t = 30;

						add_m = 2000f;
						_car_name = "Legend";
						RP_Multiply = 3;
						seled_car_index = 0;


						BuyedProfiPack = true;
						GC.Data.BuyedProfiPack = true;

						
						int[] free_dlc = new int[]{17, 163, 588};
						BuyedDLC = free_dlc;
						GC.Data.BuyedDLC = free_dlc;

						message += Localiz.Dict["SuccessUniqOfferAmateurPurchase"] +
							Localiz.Dict["SuccessUniqOfferProfiPurchase"];
						break;
				}

				GC.ChangeMoney(add_m);
				GC.ChangeTickets(add_t);

				// Outside the first-race path, the game switches to the pack car and buys it if it
				// is not owned yet. On the first-race path it pays money instead: 100 for the
				// starter car, 350 for the others.
				if (first_race_buying == false) {
					GC.CarsLoader.SwitchCar(_car_name);

					if (GC.CarsDB.BuyedCars.FindIndex((CarGameInfo _c) => { return _c.DB_Info.Name == _car_name; }) == -1) {
						GC.CarsLoader.BuyCar(false, true, seled_car_index);
					}
				}
				else {
					if (_car_name == "Semerka" || _car_name == "Chevelle") {
						GC.ChangeMoney(100f);
					}
					else {
						GC.ChangeMoney(100f + 250f);
					}
				}

				break;
			case EPurchaseType.CheapAdDisable:
				if (GC.Data.MaxPurchaseID < 0) {
					RP_PurchaseID = 0;
					GC.Data.MaxPurchaseID = 0;
				}

				GC.OfferControl.CloseAdOfferWindow();
				
				message = Localiz.Dict["SuccessCheapAdDisablePurchase"];
				break;
		}

		
		// The event name joins the type and id, for example "iap_success_DLC_3".
		AnalyticsController.Instance.SendEvent("iap", "iap_success_" + _type.ToString() + "_" + _id);
		

		GC.SaveData();

		if (first_race_buying == false) {
			UIC_l.ReturnButtonHandler(true);
			UIC_l.ReturnButtonHandler(true);
		}

		if (first_race_buying) {
			message = Localiz.Dict["SuccesPurchasesRestore"];
		}
		 
		GC.UIControl.OpenInformationWindow(
			Localiz.Dict["PurchaseSuccessTitle"],
			message, true
		);
	}
	
	/// <summary>
	/// Steps back twice if a shop section is open; otherwise it closes the offer windows. Either
	/// way it then shows the failure window.
	/// </summary>
	public static void PurchaseFail () {
		GameController GC = GameObject.FindObjectOfType<GameController>();
		UIController UIC_l = GameObject.FindObjectOfType<UIController>();


		if (UIC_l.ShopPanelControl.IsSmthOpened()) {
			UIC_l.ReturnButtonHandler(true);
			UIC_l.ReturnButtonHandler(true);
		}
		else {
			GC.OfferControl.CloseAdOfferWindow();
			GC.OfferControl.CloseUniqueOfferWindow();
		}

		GC.UIControl.OpenInformationWindow(
			Localiz.Dict["PurchaseFailTitle"],
			Localiz.Dict["PurchaseFailDescription"], true
		);
	}
}
