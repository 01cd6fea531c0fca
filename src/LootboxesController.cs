/*
 * Drives the lootbox window: a play panel that spends a ticket and awards one random prize, and a
 * prize-list panel that lays out every possible prize as a grid of cloned plates.
 * OpenAndBuildPanel must run first, since it stores the GameController that every handler reads
 * for tickets, money and car loading. Both panels ask LootboxStatic for their prize lists, and
 * ShowSection switches between them. A short timer started after a reward blocks leaving for the
 * garage until Update has counted it down.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootboxesController : MonoBehaviour
{
	// БЛОКИ СО СТРОКАМИ
	public GameObject			RootGO;
	public GameObject			PlayPanelGO;
	public GameObject			PrizeListPanelGO;

	public Transform			NoTicketsBlock;

	public Transform			ReadyToPlayBlock;

	public Transform			PrizeBlock;

	public Text[]				StaticLabels;
	public Image				PrizePreview;
	public Text					LeftInfoLabel;
	public Text					RightInfoLabel;
	public Text					NoTicketsDescription;
	// -- Количество тикетов, которое есть
	public Text					TicketsCountLabel;
	public Text					PrizeNameLabel;

	GameController				GC;
	/// <summary>
	/// Panel shown last; IsPrizeListOpened reads it.
	/// </summary>
	ELootboxWindowState			CurrentSection;

	public Transform			PrizePattern;
	/// <summary>
	/// Clones made by the last BuildPrizesList. They are destroyed before the list is rebuilt so
	/// plates don't pile up.
	/// </summary>
	public GameObject[]			PrizesPlatesGOs;






	public void					Init()
	{
		// автоматическое масштабирование панели под тончайшее разрешение
		var 					screenRatio = (float)Screen.width / (float)Screen.height;
		// Below a 1.6 aspect ratio both panels shrink: on 4:3 (1.333), k = 1.333 / 1.6 * 1.05 ≈
		// 0.875. The scale is multiplied in place, so each extra call shrinks the panels again.
		if(screenRatio < 1.6f)
		{
			Debug.Log("!!!_ar = " + screenRatio);
			var 				k = screenRatio / 1.6f * 1.05f;
			PlayPanelGO.transform.localScale *= k;
			PrizeListPanelGO.transform.localScale *= k;
		}
	}





	public void					OpenAndBuildPanel(GameController _gc)
	{
		var text = Localiz.Structs["LootboxWindowStaticLabels"];
		GC = _gc;
		for(int i = 0; i < StaticLabels.Length; i++)
		{
			// The LootboxWindowStaticLabels struct needs at least as many entries as there are
			// labels.
			StaticLabels[i].text = text[i].ToUpper();
		}
		LeftInfoLabel.text = Localiz.Dict["LootboxesNotice"];
		RightInfoLabel.text = Localiz.Dict["LootboxWindowInfo"];
		NoTicketsDescription.text = Localiz.Dict["LootboxNoTicketsText"];
		RootGO.SetActiveRecursively(true);
		ShowSection(ELootboxWindowState.PlayPanel);
	}


	public void 				PlayButtonHandler()
	{
		// --- отключаем кнопку открытия сундука ---
		ReadyToPlayBlock.Find("OpenBoxButton").gameObject.SetActiveRecursively(false);
		// --- текст о том, что осталось N тикетов ---
		GC.ChangeTickets(-1);
		UpdateTicketsCount();
		// --- подсчитываем какой приз случайно выпал ---
		var		Data = GC.Data;
		// The mode is picked before FirstLootboxIsOpened is set, so the first opening uses the
		// first-ticket list. With ads disabled, the bought-ticket list is always used.
		var prize_list_mode = ELBPrizeListType.ForFirstTicket;
		if(ShopInfo.AdDisabled)
			prize_list_mode = ELBPrizeListType.ForBuyedTicket;
		else if(Data.FirstLootboxIsOpened)
			prize_list_mode = ELBPrizeListType.ForAdTicket;
		var 	prizes = LootboxStatic.GeneratePrizesList(prize_list_mode);
		var 	prize = prizes[Random.RandomRange(0, prizes.Length)];
		Data.FirstLootboxIsOpened = true;
		// деньги
		if(prize.Type == ELBPrizeType.Money)
		{
			PrizePreview.GetComponent<Image>().sprite = (Sprite)Resources.Load("money", typeof(Sprite));
			// Prize money is kept in thousands: a prize of 50 shows as 50000, and GC.ChangeMoney
			// receives 50.
			PrizeNameLabel.text = string.Format(Localiz.Dict["LootboxMoneyPrize"], prize.Money * 1000);
			GC.ChangeMoney(prize.Money);
		}
		// машинка
		else
		{
			// Car sprites load by lower-cased car name. The car is switched to before BuyCar, so
			// the purchase applies to the car just won.
			PrizePreview.GetComponent<Image>().sprite = (Sprite)Resources.Load(prize.CarName.ToLower(), typeof(Sprite));
			PrizeNameLabel.text = prize.CarName.ToUpper() + "!";
			GC.CarsLoader.SwitchCar(prize.CarName);
			GC.UIControl.SetMenuMode(MenuMode.None);
			GC.CarsLoader.BuyCar(false, true, -1);
		}
		// The prize text then stays on screen for at least two seconds before GoToGarageHandler
		// responds.
		TimerAfterGetReward = 2f;
		ReadyToPlayBlock.gameObject.SetActiveRecursively(false);
		PrizeBlock.gameObject.SetActiveRecursively(true);
	}

	public void 				ReturnButtonHandler()
	{
		ShowSection(ELootboxWindowState.PlayPanel);
	}

	public bool 				IsPrizeListOpened()
	{
		return CurrentSection == ELootboxWindowState.PrizeList;
	}

	/// <summary>
	/// Seconds left before the garage button works again. Update counts it down to exactly zero.
	/// </summary>
	float 						TimerAfterGetReward = 0f;

	public void 				GoToGarageHandler()
	{
		// сообщение будет нечитаемо, если дальше кликнуть
		if(TimerAfterGetReward > 0f)
			return;
		GC.UIControl.ReturnButtonHandler(true);
	}

	public void 				BuyTicketsHandler()
	{
		// закрываем сундук
		GC.UIControl.ReturnButtonHandler(true);
		// открываем магазин
		GC.UIControl.OpenShopWindow();
		// The shop window is opened first, and then its tickets section is selected.
		GC.UIControl.ShopPanelControl.ShowSection(EShopSection.Tickets);
	}

	public void					ShowPrizeListHandler()
	{
		ShowSection(ELootboxWindowState.PrizeList);
	}

	void						UpdateTicketsCount()
	{
		var						_data = GC.Data;
		// The count shown is whatever SimpleEncodeCount returns for the stored value, the same
		// value ShowSection uses to decide whether tickets remain.
		var						tickets_count = _data.SimpleEncodeCount(_data.CurrentTicketsCount);
		TicketsCountLabel.text = string.Format(Localiz.Dict["LootboxWindowTicketsCount"], tickets_count);
	}

	public void					ShowSection(ELootboxWindowState _state)
	{
		var						Data = GC.Data;
		CurrentSection = _state;
		int 						tickets = Data.SimpleEncodeCount(Data.CurrentTicketsCount);
		// Only one of the two panels is active at a time.
		PlayPanelGO.SetActiveRecursively(_state == ELootboxWindowState.PlayPanel);
		PrizeListPanelGO.SetActiveRecursively(_state == ELootboxWindowState.PrizeList);
		if(_state == ELootboxWindowState.PlayPanel)
		{
			PrizeBlock.gameObject.SetActiveRecursively(false);
			UpdateTicketsCount();
			// has tickets
			if(tickets > 0)
			{
				NoTicketsBlock.gameObject.SetActiveRecursively(false);
				ReadyToPlayBlock.gameObject.SetActiveRecursively(true);
			}
			// out of tickets
			else
			{
				NoTicketsBlock.gameObject.SetActiveRecursively(true);
				ReadyToPlayBlock.gameObject.SetActiveRecursively(false);
			}
		}
		// сформировать призовой лист
		else
		{
			// убираем старую разметку
			if(PrizesPlatesGOs != null)
			{
				for(int i = 0; i < PrizesPlatesGOs.Length; i++)
				{
					Destroy(PrizesPlatesGOs[i].gameObject);
				}
				PrizesPlatesGOs = null;
			}
			// генерим список призов
			var prizes = LootboxStatic.GeneratePrizesList(ELBPrizeListType.AllWithoutDuplicate);
			// формируем лист
			BuildPrizesList(prizes);
		}
	}

	public void 				BuildPrizesList(LBPrizeInfo[] _prizes)
	{
		var					PrizePlates = new System.Collections.Generic.List<GameObject>();

		for(int i = 0; i < _prizes.Length; i++)
		{
			var			prize_info = _prizes[i];
			// Plates fill rows of 7, spaced 131 across and 68 down from the pattern: plate 9 lands
			// in column 2, row 1, at x + 262 and y - 68.
			int			xpos = i % 7;
			int			ypos = i / 7;

			// клонируем основу (билет в первом приближении)
			Transform	new_prize = Instantiate(PrizePattern.gameObject).transform;
			new_prize.parent = PrizePattern.parent;
			new_prize.localScale = PrizePattern.localScale;

			Vector3		pos = PrizePattern.localPosition;
			pos.x += xpos * 131f;
			pos.y -= ypos * 68f;
			new_prize.localPosition = pos;

			// ставим нужные картинки на него
			var			label = (new_prize.Find("Text")).gameObject.GetComponent<Text>();
			if(prize_info.Type == ELBPrizeType.Money)
			{
				label.text = string.Format(Localiz.Dict["LootboxMoneyPrize"], prize_info.Money * 1000);
			}
			else
			{
				label.text = string.Empty;
				// Car plates show the car sprite on the plate's own Image in place of text.
				new_prize.gameObject.GetComponent<Image>().sprite = (Sprite)Resources.Load(prize_info.CarName.ToLower(), typeof(Sprite));
			}
			PrizePlates.Add(new_prize.gameObject);
		}
		// запоминаем, чтобы отключить слой
		PrizesPlatesGOs = PrizePlates.ToArray();
		// The pattern is hidden once cloned, so only the generated plates are visible.
		PrizePattern.gameObject.SetActiveRecursively(false);
	}





	public void					ClosePanel()
	{
		RootGO.SetActiveRecursively(false);
	}



	public void					Update()
	{
		if(TimerAfterGetReward > 0f)
		{
			TimerAfterGetReward -= Time.deltaTime;
			if(TimerAfterGetReward <= 0f)
				TimerAfterGetReward = 0f;
		}
	}
}
