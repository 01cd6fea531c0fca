/*
 * Builds the in-game shop panel from template plates: a main menu of three plates that open
 * sections, and money, tickets and DLC sections whose plates show prices, notices and sale
 * countdowns. Each ShowSection call destroys the plates that section built last time, clones the
 * section's pattern plate once per sprite, spaces the clones horizontally, fills their text from
 * Localiz, and attaches click handlers. Clicking a product stores it in ShopInfo and asks the
 * Purchaser to buy it, passing along whether a sale was active when the section opened. Init must
 * run before the first ShowSection, and OpenAndBuildPanel must find the Purchaser before any
 * product plates are built.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIShopWindowController : MonoBehaviour {
	public GameObject RootPanelGO;

	/// <summary>
	/// These arrays are indexed by the section cast to int, so their order must match the sprite
	/// list built in ShowSection: main menu, money, tickets, DLC.
	/// </summary>
	public GameObject[] SectionsRootsGOs;

	public Transform[] SectionsPlatePatterns;

	public Sprite[] MainMenuPlatesSprites;
	public Sprite[] MoneyPlatesSprites;
	public Sprite[] TicketsPlatesSprites;
	public Sprite[] DLCPlatesSprites;
	
	/// <summary>
	/// The clones each section built last time, kept so that the next build of that section can
	/// destroy them.
	/// </summary>
	List<GameObject[]> SectionsBuildPlates;

	/// <summary>
	/// -1 while the panel is closed.
	/// </summary>
	int CurrentSection;

	Purchaser PurchaserComp;


	/// <summary>
	/// Sale state captured when a section opens. Prices, labels and the buy request all use this
	/// one snapshot, even if the sale ends while the section is open.
	/// </summary>
	bool SaveSaleStateAfterOpen;


	bool WhileRestoringPurchases;




	public void Init () {
		CurrentSection = -1;



		// Screens narrower than 16:10 scale each section root by ratio/1.6*1.05. For 4:3 (1.333)
		// the factor is about 0.875; for 1.55 it is about 1.017. The factor multiplies the current
		// scale, so calling Init again compounds it.
		float ar = (float)Screen.width / (float)Screen.height;
		if (ar < 1.6f) {
			print("!!!_ar = " + ar);
			float add = ((ar / 1.6f) * 1.05f);
			for (int i = 0 ; i < SectionsRootsGOs.Length ; i++) {
				SectionsRootsGOs[i].transform.localScale *= add;
			}
		}


		// Starts each section with an empty array, so the first build has nothing to destroy.
		SectionsBuildPlates = new List<GameObject[]>();
		for (int i = 0 ; i < 4 ; i++) {
			SectionsBuildPlates.Add(new GameObject[0]);
		}
	}

	public void OpenAndBuildPanel () {

		// FillUniformProductValues and the buy handlers both rely on this component for prices and
		// purchases.
		PurchaserComp = GameObject.FindObjectOfType<Purchaser>();

		RootPanelGO.SetActiveRecursively(true);




		AnalyticsController.Instance.SendEvent("iap", "iap_open_shop_window");



		ShowSection(EShopSection.MainMenu);
	}

	public bool IsMainMenuOpened () {
		return (CurrentSection == (int)EShopSection.MainMenu);
	}

	public void ReturnHandler () {
		ShowSection(EShopSection.MainMenu);
	}


	public void ShowSection (int _id) {
		ShowSection((EShopSection)_id);
	}


	/// <summary>
	/// Fills a plate's price and notice. A plate without a TopBlock child is searched directly. The
	/// sale price is shown only if the sale was active when the section opened, the product has a
	/// sale offer, and it is not already owned.
	/// </summary>
	void FillUniformProductValues (EShopSection _section, int _pid, Transform _plate_copy, string _notice, bool _already_buyed = false) {
		bool apply_sale = SaveSaleStateAfterOpen;
		



		InAppData info = PurchaserComp.GetInAppData(_section, _pid);




		string price = PurchaserComp.GetPriceByID(info.ID);


		Transform top_block = _plate_copy.Find("TopBlock");
		if (top_block == null) {
			top_block = _plate_copy;
		}


		Transform during_sale_block = top_block.Find("DuringSalePriceBlock");
		Transform usual_block = top_block.Find("UsualPriceBlock");


		bool has_sale = apply_sale && info.HasSaleOffer && _already_buyed == false;

		// On sale, the old price and the sale price are both shown; otherwise only the usual price
		// is shown.
		if (has_sale) {
			string sale_price = PurchaserComp.GetPriceByID(info.SaleID);

			usual_block.gameObject.SetActive(false);

			during_sale_block.Find("OldPrice").gameObject.GetComponent<Text>().text = price;
			during_sale_block.Find("Price").gameObject.GetComponent<Text>().text = sale_price;
		}
		else {
			during_sale_block.gameObject.SetActive(false);

			usual_block.Find("Price").gameObject.GetComponent<Text>().text = price;
		}


		Transform notice_block = top_block.Find("Notice");
		Text notice_text = notice_block.Find("NoticeText").gameObject.GetComponent<Text>();

		// A sale plate's notice label goes to the countdown instead of showing a fixed notice.
		if (has_sale) {
			ShopInfo.RegisterProductTimer(info, notice_text);
		}
		else {
			// An empty notice key hides the notice block.
			if (_notice == string.Empty) {
				notice_block.gameObject.SetActiveRecursively(false);
			}
			else {
				notice_text.text = Localiz.Dict["DLC_Notice_" + _notice];
			}
		}
	}
	
	public void ShowSection (EShopSection _section) {
		SaveSaleStateAfterOpen = ShopInfo.isSaleActive();

		List<Sprite[]> sections_sprites = new List<Sprite[]>();
		if (_section == EShopSection.MainMenu) {
			// Timers are cleared only when the main menu opens; building a product section adds
			// its own labels to the list.
			ShopInfo.UnregisterAllProductTimers();
		}
		sections_sprites.Add(MainMenuPlatesSprites);
		sections_sprites.Add(MoneyPlatesSprites);
		sections_sprites.Add(TicketsPlatesSprites);
		sections_sprites.Add(DLCPlatesSprites);
		

		int index = (int)_section;
		CurrentSection = index;

		for (int i = 0 ; i < 4 ; i++) {
			// Recursive activation also turns the section's pattern plate back on, so the clones
			// made below start out active.
			SectionsRootsGOs[i].SetActiveRecursively(index == i);
		}


		// Destroys the plates from the previous build of this section; the slot is filled again
		// once the new plates are built.
		GameObject[] clear_array = SectionsBuildPlates[index];
		if (clear_array != null) {
			for (int i = 0 ; i < clear_array.Length ; i++) {
				Destroy(clear_array[i]);
			}
			SectionsBuildPlates[index] = null;
		}


		Transform plate = SectionsPlatePatterns[index];
		
		List<GameObject> new_plates = new List<GameObject>();


		Sprite[] used_array = sections_sprites[index];



		// The plate count comes from the sprite array length, and the spacing from that count: 3
		// plates are 300 apart, 5 are 180 apart, and any other count is 223 apart. For example,
		// money plate 2 sits at pattern x + 446 when there are four plates.
		int plates_count = used_array.Length;

		float offset = (plates_count == 3 ? 300 : 223);

		if (plates_count == 5) { offset = 180; }


		if (_section == EShopSection.MainMenu) {
			string[] titles = Localiz.Structs["ShopPlatesTitles"];
			string[] descriptions = Localiz.Structs["ShopPlatesDescriptions"];

			// During a sale, all three menu plates show the "Sale" notice.
			string[] notices = new string[]{string.Empty, "Profitably", "Popular"};
			if (SaveSaleStateAfterOpen) {
				notices = new string[]{"Sale", "Sale", "Sale"};
			}


			for (int i = 0 ; i < plates_count ; i++) {
				Transform copy = ((GameObject)Instantiate(plate.gameObject)).transform;
				copy.parent = plate.parent;
				copy.localScale = plate.localScale;

				Vector3 new_pos = plate.localPosition;
				new_pos.x += (offset * i);

				copy.localPosition = new_pos;

				

				copy.Find("Background").gameObject.GetComponent<Image>().sprite = used_array[i];


				copy.Find("Title").gameObject.GetComponent<Text>().text = titles[i].ToUpper();
				copy.Find("Description").gameObject.GetComponent<Text>().text = descriptions[i].ToUpper();


				EventTrigger trigger = copy.gameObject.AddComponent<EventTrigger>();

				// Each closure needs its own copy of the index. Plates 0, 1 and 2 open Money, DLC
				// and Tickets, which differs from the sprite order.
				int n = i;
		        EventTrigger.Entry entry = new EventTrigger.Entry();
		        entry.eventID = EventTriggerType.PointerClick;
		        entry.callback.AddListener((eventData) => {
					EShopSection[] id_to_section = new EShopSection[]{
						EShopSection.Money, EShopSection.DLC, EShopSection.Tickets
					};
					ShowSection(id_to_section[n]);
				});
		        trigger.triggers.Add(entry);




		        Transform notice = copy.Find("Notice");
		        if (notices[i] == string.Empty) {
			        notice.gameObject.SetActiveRecursively(false);
		        }
		        else {
			        notice.Find("NoticeText").gameObject.GetComponent<Text>().text = Localiz.Dict["DLC_Notice_" + notices[i]].ToUpper();
		        }


				new_plates.Add(copy.gameObject);
				

			}
		}
		else if (_section == EShopSection.Money) {
			string[] money_count = Localiz.Structs["MoneyCount"];
			string RP_label = Localiz.Dict["RPMultiplyLabel"];

			// Multiplier shown on each money plate; plate 0 shows none. It is also hidden once the
			// player's multiplier is already higher, so with RP_Multiply 3, plate 1's "2" is
			// blank.
			int[] RP_multiplyers = new int[]{0, 2, 3, 3};
			
			string[] notices = new string[]{"Cheap", string.Empty, "Popular", "Profitably"};



			for (int i = 0 ; i < plates_count ; i++) {
				Transform copy = ((GameObject)Instantiate((plate.gameObject))).transform;
				copy.parent = plate.parent;
				copy.localScale = plate.localScale;

				Vector3 new_pos = plate.localPosition;
				new_pos.x += (offset * i);

				copy.localPosition = new_pos;


				int rp = RP_multiplyers[i];

				if (ShopInfo.RP_Multiply > rp) { rp = 0; }

				string RP_str = (rp == 0 ? string.Empty : string.Format(RP_label, rp));




				copy.Find("Background").gameObject.GetComponent<Image>().sprite = used_array[i];

				copy.Find("MoneyInfo").gameObject.GetComponent<Text>().text = money_count[i];
				copy.Find("RPInfo").gameObject.GetComponent<Text>().text = RP_str;


				EventTrigger trigger = copy.gameObject.AddComponent<EventTrigger>();

				int n = i;
		        EventTrigger.Entry entry = new EventTrigger.Entry();
		        entry.eventID = EventTriggerType.PointerClick;
		        entry.callback.AddListener((eventData) => {
					BuyMoneyPackHandler(n);
				});
		        trigger.triggers.Add(entry);






		        FillUniformProductValues(_section, i, copy, notices[i]);


				new_plates.Add(copy.gameObject);
			}
		}
		else if (_section == EShopSection.DLC) {
			string[] dlc_data = Localiz.Structs["DLC_Names"];

			string[] dlc_notice_1 = new string[]{"DLC_Japan_InfoPart1", "DLC_USA_InfoPart1", "DLC_Europe_InfoPart1", "DLC_Full_InfoPart1", "DLC_Tuning_InfoPart1"};
			string[] dlc_notice_2 = new string[]{"DLC_Common_InfoPart2", "DLC_Common_InfoPart2", "DLC_Common_InfoPart2", "DLC_Full_InfoPart2", "DLC_Tuning_InfoPart2"};

			// Regions count as owned when their BuyedDLC value is above 0. The full pack (3)
			// counts as owned only when all three regions are, and tuning (4) uses its own flag.
			bool[] already_buyed_array = new bool[]{ShopInfo.BuyedDLC[0] > 0, ShopInfo.BuyedDLC[1] > 0, ShopInfo.BuyedDLC[2] > 0, false, ShopInfo.TunDLCISBuyed};

			already_buyed_array[3] = already_buyed_array[0] && already_buyed_array[1] && already_buyed_array[2];


			string[] notices = new string[]{"Cheap", string.Empty, string.Empty, "Profitably", string.Empty};

			for (int i = 0 ; i < plates_count ; i++) {
				Transform copy = ((GameObject)Instantiate(plate.gameObject)).transform;
				copy.parent = plate.parent;
				copy.localScale = plate.localScale;

				Vector3 new_pos = plate.localPosition;
				new_pos.x += (offset * i);

				copy.localPosition = new_pos;
				





				copy.Find("Background").gameObject.GetComponent<Image>().sprite = used_array[i];

				copy.Find("TopBlock").Find("Title").gameObject.GetComponent<Text>().text = dlc_data[i].ToUpper();


				copy.Find("BottomBlock").Find("InformationPart1").gameObject.GetComponent<Text>().text = Localiz.Dict[dlc_notice_1[i]];
				copy.Find("BottomBlock").Find("InformationPart2").gameObject.GetComponent<Text>().text = Localiz.Dict[dlc_notice_2[i]];





				// Owned plates get no click handler and show the already-bought block, and passing
				// the flag keeps them from showing a sale price.
				if (already_buyed_array[i] == false) {
					EventTrigger trigger = copy.gameObject.AddComponent<EventTrigger>();

					int n = i;
			        EventTrigger.Entry entry = new EventTrigger.Entry();
			        entry.eventID = EventTriggerType.PointerClick;
			        entry.callback.AddListener((eventData) => {
						BuyDLCPackHandler(n);
					});
			        trigger.triggers.Add(entry);
				}


				Transform buyed_block = copy.Find("AlreadyBuyedBlock");
				if (already_buyed_array[i]) {
			        buyed_block.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["DLC_Notice_AlreadyBuyed"];
				}
				else {
			        buyed_block.gameObject.SetActiveRecursively(false);
				}


				FillUniformProductValues(_section, i, copy, notices[i], already_buyed_array[i]);


				new_plates.Add(copy.gameObject);
			}
			plate.parent.Find("DLCBottomText").gameObject.GetComponent<Text>().text = Localiz.Dict["DLCTunNotice"];
		}
		else {
			string[] tickets_count = Localiz.Structs["TicketsCount"];

			string tickets_notice = Localiz.Dict["LootboxesNotice"];

			string[] notices = new string[]{"Cheap", string.Empty, "Profitably"};

			for (int i = 0 ; i < plates_count ; i++) {
				Transform copy = ((GameObject)Instantiate(plate.gameObject)).transform;
				copy.parent = plate.parent;
				copy.localScale = plate.localScale;

				Vector3 new_pos = plate.localPosition;
				new_pos.x += (offset * i);

				copy.localPosition = new_pos;


				EventTrigger trigger = copy.gameObject.AddComponent<EventTrigger>();

				int n = i;
		        EventTrigger.Entry entry = new EventTrigger.Entry();
		        entry.eventID = EventTriggerType.PointerClick;
		        entry.callback.AddListener((eventData) => {
					BuyTicketsPackHandler(n);
				});
		        trigger.triggers.Add(entry);






				copy.Find("Background").gameObject.GetComponent<Image>().sprite = used_array[i];

				copy.Find("TicketsCount").gameObject.GetComponent<Text>().text = tickets_count[i];
				copy.Find("TicketsInfo").gameObject.GetComponent<Text>().text = tickets_notice.ToUpper();



				FillUniformProductValues(_section, i, copy, notices[i]);


				new_plates.Add(copy.gameObject);
			}
		}

		// Kept so the next build of this section can destroy them.
		SectionsBuildPlates[index] = new_plates.ToArray();

		// Hidden only after cloning, so the template itself never appears among the plates.
		plate.gameObject.SetActiveRecursively(false);


		RootPanelGO.transform.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["ShopTitle"].ToUpper();
		RootPanelGO.transform.Find("BottomText").gameObject.GetComponent<Text>().text = Localiz.Dict["ShopBottomText"];
	
		// Fills the sale labels right away instead of waiting for the next whole-second tick.
		if (SaveSaleStateAfterOpen) {
			ShopInfo.UpdateSaleNotificationAndProductTimers();
		}
	}



	public void BuyMoneyPackHandler (int _id) {
		ActivatePurchaseHandler(EPurchaseType.MoneyAndRP, _id);
	}


	/// <summary>
	/// True whenever any section is shown, including the main menu.
	/// </summary>
	public bool IsSmthOpened () {
		return (CurrentSection != -1);
	}


	public void BuyTicketsPackHandler (int _id) {
		ActivatePurchaseHandler(EPurchaseType.Tickets, _id);
	}


	public void BuyDLCPackHandler (int _id) {
		ActivatePurchaseHandler(EPurchaseType.DLC, _id);
	}





	/// <summary>
	/// ShopInfo keeps the type and id so that PurchaseComplete can grant the matching reward once
	/// the purchase succeeds.
	/// </summary>
	public void ActivatePurchaseHandler (EPurchaseType _type, int _id) {
		ShopInfo.CurrentPurchaseID = _id;
		ShopInfo.CurrentPurchaseType = _type;




		AnalyticsController.Instance.SendEvent("iap", "iap_initialize_purchase_" + _type.ToString() + "_" + _id);

		PurchaserComp.BuyPurchaseN((int)_type, _id, SaveSaleStateAfterOpen);
	}



	/// <summary>
	/// Built plates stay in place and are destroyed the next time their section is shown.
	/// </summary>
	public void ClosePanel () {
		RootPanelGO.SetActiveRecursively(false);

		CurrentSection = -1;
	}



}
