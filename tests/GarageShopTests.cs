/*
 * Plays new games through the shop and race grid to check what the garage does between races: grid
 * selection, race settlement, offers opened in turn, level thresholds, lootboxes, store purchases
 * and rewarded videos. Garage sets each test up, Race plays one grid race and returns the prize
 * read from race data, Buy goes through a failed unpaid purchase and then completes it through the
 * test store. Seed fixes UnityEngine.Random so lootbox draws come out the same on every run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GarageShopTests
{
	// A new game played through its first race to the garage.
	static void Garage()
	{
		Game.NewGameInGarage();
		Game.Do("call UIController.AcceptPrivacyPolicy");
	}

	// Races grid race _n, finishes with _finish and leaves to the garage; returns the prize won.
	static float Race(int _n, string _finish)
	{
		// _finish is a key command such as "key I" or "key L" that ends the race with a win or a
		// loss.
		Game.Do("call UIEventConroller.OpenRaceGridButtonHandler", "call UIEventConroller.RaceGridItemHandler " + _n, "call UIEventConroller.StartRaceHandler", "wait 3", _finish, "wait 3");
		// Read before leaving the race scene: the prize for the finishing place, looked up by
		// FinishN in the prize list handed to the race.
		float prize = MiddleSceneData.BeforeRaceData.PrizeCost[MiddleSceneData.AfterRaceData.FinishN];
		// One story pass for the race's end, and a second after Exit for the garage's.
		Game.Story();
		Game.Do("call RaceUI.Exit", "wait 1");
		Game.Story();
		return prize;
	}

	// The player presses a shop plate (unpaid: it fails), then the store completes it.
	static void Buy(string _handler, string _product)
	{
		// Pressing the plate with nothing paid must fail; only CompletePurchaseForTest then grants
		// the product, and its success window is closed so the next step starts from the garage.
		Game.Do("call UIController.OpenShopWindow", "call UIShopWindowController." + _handler);
		Assert.True(Game.Shows("Purchase failed"));
		UnityPurchasing.CompletePurchaseForTest(_product);
		Assert.True(Game.Shows("[IW_Title] Success"));
		Game.Do("call UIEventConroller.CloseInformationWindow");
	}

	/// <summary>
	/// Drops a fixed 15-character prefix, the [PlayerMoney] tag included, and parses the rest with
	/// the invariant culture.
	/// </summary>
	static float Money() { return float.Parse(Game.Texts().First(t => t.StartsWith("[PlayerMoney]")).Substring(15), CultureInfo.InvariantCulture); }

	/// <summary>
	/// Replaces UnityEngine.Random's private static s_Random with a seeded System.Random, so later
	/// draws repeat; in the lootbox test seed 1 gives money and seed 0 a car.
	/// </summary>
	static void Seed(int _seed) { typeof(UnityEngine.Random).GetField("s_Random", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new System.Random(_seed)); }

	[Fact]
	public void RaceGridStartsThePickedRace()
	{
		Garage();
		Game.Do("call UIEventConroller.OpenRaceGridButtonHandler");
		string[] laps = Game.Texts().Where(t => t.StartsWith("[Laps]")).ToArray();
		// One plate per race, each showing its lap count as "[Laps] N".
		Assert.Equal(6, laps.Length);
		Game.Do("call UIEventConroller.RaceGridItemHandler 3", "call UIEventConroller.StartRaceHandler", "wait 3");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(3, MiddleSceneData.BeforeRaceData.RaceIndex);
		// Race 3 is the fourth plate; its lap count, the second word of its label, must match the
		// lap counter shown in the race, loaded as level 2.
		Assert.True(Game.Shows("Lap 1/" + laps[3].Split(' ')[1]));
	}

	[Fact]
	public void RaceGridSelectsTheClickedPlateUntilDeselectedOrClosed()
	{
		Garage();
		Game.Do("call UIEventConroller.OpenRaceGridButtonHandler");
		UI_RacePanelController grid = Game.One<UI_RacePanelController>();
		// Clicks the plate holding the fifth Laps label, which must select index 4.
		EngineHost.Click(Object.FindObjectsOfType<Text>().Where(t => t.name == "Laps").ElementAt(4).transform.parent.gameObject);
		Assert.Equal(4, grid.GetSelectedIndex());
		Game.Do("call UIEventConroller.DeselectRaceGridHandler");
		Assert.Equal(-1, grid.GetSelectedIndex());
		// Escape with a plate selected must close the grid and clear the selection, without also
		// opening the quit prompt.
		Game.Do("call UIEventConroller.RaceGridItemHandler 1", "key Escape");
		Assert.False(grid.isOpened() || Game.Shows("[Laps]") || Game.Shows("Quit game?"));
		Assert.Equal(-1, grid.GetSelectedIndex());
	}

	[Fact]
	public void AfterRacesTheGarageSettlesThemAndOpensStoryRateAndAdOfferInTurn()
	{
		Garage();
		TcpListener site = new TcpListener(IPAddress.Loopback, 0);
		site.Start();
		// A local listener answering 200 to every request, so the garage's internet checks pass;
		// stopped in finally.
		Task.Run(() => { while (true) using (TcpClient c = site.AcceptTcpClient()) { c.GetStream().Read(new byte[4096], 0, 4096); c.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 0\r\n\r\n")); } });
		ExternalController.CheckURL = "http://127.0.0.1:" + ((IPEndPoint)site.LocalEndpoint).Port + "/";
		try
		{
			// Grid race 5 is lost ("key L"); money must rise by the prize, within 1 for float
			// rounding.
			float money = Money(), prize = Race(5, "key L");
			DataController data = Game.One<DataController>();
			// Two races counted: the first race and this one.
			Assert.Equal(2, data.RacesCount);
			Assert.Equal(2, data.RaceStates[MiddleSceneData.AfterRaceData.ClassIndex][5]);
			Assert.InRange(Money() - money - prize, -1, 1);
			Assert.True(Game.Shows("[OfferName] STARTER"));
			Game.Do("call OffersController.CloseUniqueOfferWindow");
			// A win on race 4 brings the rate window, closed unanswered.
			Race(4, "key I");
			Assert.True(Game.Shows("Rate us"));
			Game.Do("call UIController.CloseRateWindow");
			Race(5, "key I");
			// After the third grid race the player reaches level 2 and the ad-free offer shows
			// instead of the rate window.
			Assert.True(Game.Shows("[PlayerLevel] 2L") && Game.Shows("TURN ADS OFF") && !Game.Shows("Rate us"));
			Game.Do("call OffersController.AcceptAdOfferWindow");
			// Accepting the offer unpaid fails, closes it and leaves ads enabled.
			Assert.True(Game.Shows("Purchase failed") && !Game.Shows("TURN ADS OFF") && !ShopInfo.AdDisabled);
		}
		finally { site.Stop(); }
	}

	[Fact]
	public void ANewLevelThreeOpensTheAmateurOfferAndTopRPShowsTheTopLevel()
	{
		Garage();
		// A money pack bought first, so three races reach level 3.
		Buy("BuyMoneyPackHandler 3", "main.forth");
		Race(5, "key I");
		Game.Do("call OffersController.CloseUniqueOfferWindow");
		Race(5, "key I");
		Game.Do("call UIController.CloseRateWindow");
		Race(5, "key I");
		Assert.True(Game.Shows("[PlayerLevel] 3L") && Game.Shows("[OfferName] AMATEUR"));
		// RP past the last level's threshold keeps the top level.
		GameController game = Game.One<GameController>();
		game.Data.CurrentRP &= MiddleSceneData.RPForLevels()[19];
		game.CalculateAndUpdateUserInfo();
		Assert.True(Game.Shows("[PlayerLevel] 20L"));
	}

	/// <summary>
	/// The new game starts with one lootbox ticket.
	/// </summary>
	[Fact]
	public void LootboxGivesMoneyThenBlocksWithoutTicketsThenGivesACar()
	{
		Garage();
		float money = Money();
		int cars = Game.One<DataController>().BuyedCars.Count;
		Game.Do("call UIController.OpenLootboxWindow");
		Assert.True(Game.Shows("Tickets: 1") && !Game.Shows("No tickets left"));
		Seed(1);
		Game.Do("call LootboxesController.PlayButtonHandler", "call LootboxesController.GoToGarageHandler");
		Assert.True(Game.Shows("[PrizeNameLabel] Money 50000") && Game.Shows("Tickets: 0"));
		// The 50000 prize lands in the player's money, within 1 for float rounding.
		Assert.InRange(Money() - money, 49999, 50001);
		// The 2.1-second wait lets the draw finish before leaving and reopening the lootbox
		// window.
		Game.Do("wait 2.1", "call LootboxesController.GoToGarageHandler", "call UIController.OpenLootboxWindow");
		Assert.True(Game.Shows("No tickets left") && Scenes.Find("ReadyToPlayBlock", true) == null);
		Game.Do("call LootboxesController.ShowPrizeListHandler");
		Assert.True(Game.Shows("Money 100000"));
		// Asking for tickets with none left shows the "Few tickets" prompt before the pack is
		// bought.
		Game.Do("call UIController.ReturnBackButtonHandler", "call LootboxesController.BuyTicketsHandler");
		Assert.True(Game.Shows("Few tickets"));
		Buy("BuyTicketsPackHandler 0", "tickets.first");
		Game.Do("call UIController.OpenLootboxWindow");
		Seed(0);
		Game.Do("call LootboxesController.PlayButtonHandler");
		// Drops the 17-character "[PrizeNameLabel] " prefix and any trailing '!' to leave the
		// car's name, which must then be the garage's current car.
		string car = Game.Texts().First(t => t.StartsWith("[PrizeNameLabel]")).Substring(17).TrimEnd('!');
		Assert.Equal(cars + 1, Game.One<DataController>().BuyedCars.Count);
		Game.Do("wait 2.1", "call LootboxesController.GoToGarageHandler");
		Assert.True(Game.Shows("[CarNameLabel] " + car));
	}

	[Fact]
	public void ShopListsSectionsAndGrantsOnlyPaidPurchases()
	{
		Garage();
		float money = Money();
		Game.Do("call UIController.OpenShopWindow", "click SectionsPlatePatterns0(Clone)");
		// Section 0 lists money packs, the RP multiplier and prices.
		Assert.True(Game.Shows("Medium pack") && Game.Shows("RP x2") && Game.Shows("[Price] 0.99 $"));
		Game.Do("call UIShopWindowController.BuyMoneyPackHandler 1");
		// The unpaid attempt closes the section and pays nothing.
		Assert.True(Game.Shows("Purchase failed") && !Game.Shows("Medium pack"));
		Assert.Equal(money, Money());
		Buy("BuyDLCPackHandler 0", "dlc.first");
		// The completed DLC pack adds 300000, within 1.
		Assert.InRange(Money() - money, 299999, 300001);
		Game.Do("call UIController.OpenShopWindow", "call UIShopWindowController.ShowSection 3", "click SectionsPlatePatterns3(Clone)");
		// An owned item in section 3 shows Bought and starts no purchase, leaving
		// CurrentPurchaseID at -1.
		Assert.True(Game.Shows("[Text] Bought") && !Game.Shows("Purchase failed") && ShopInfo.CurrentPurchaseID == -1);
	}

	[Fact]
	public void TicketsBoughtAfterAMoneyPackKeepItsRPMultiplierOverARestart()
	{
		Garage();
		Buy("BuyMoneyPackHandler 2", "main.third");
		Buy("BuyTicketsPackHandler 0", "tickets.first");
		// Restarting over the same data must keep the multiplier, seen on the grid's RP label.
		Game.Do("quit");
		Game.Start();
		Game.Do("call UIEventConroller.OpenRaceGridButtonHandler");
		Assert.True(Game.Shows("R2.1K"));
	}

	[Fact]
	public void UniqueOfferCountsDownReopensFromItsNoticeAndFailsUnpaid()
	{
		Garage();
		Game.Do("key J", "wait 2");
		// Two seconds after the offer opens, its 12-hour countdown shows 11:59:58.
		Assert.True(Game.Shows("[OfferName] STARTER") && Game.Shows("Ends in 11:59:58"));
		Game.Do("call OffersController.CloseUniqueOfferWindow");
		// Closing the offer leaves its notice in the garage.
		Assert.True(Game.Shows("[Title] Offer") && !Game.Shows("[OfferName]"));
		Game.Do("call OffersController.OpenCurrentOfferFromNotification", "call OffersController.AcceptUniqueOfferWindow");
		// Reopened from the notice and accepted unpaid, the offer fails and closes while its
		// notice stays.
		Assert.True(Game.Shows("Purchase failed") && !Game.Shows("[OfferName]") && Game.Shows("[Title] Offer"));
		Game.Do("key J");
		// The next trigger brings the following offer.
		Assert.True(Game.Shows("[OfferName] AMATEUR"));
	}

	[Fact]
	public void RewardedVideoPaysAndEvery75thATicketWhileTheInterstitialTimerRunsDown()
	{
		Garage();
		// Checked as already started and not over 25 seconds on reaching the garage.
		Assert.InRange(AdController.StaticAdTimer, 0.1f, 25);
		float money = Money();
		Game.Do("call GameController.InvokeRewardedVideoHandler");
		// One video pays money; 74 more are needed for a ticket, so every 75th video gives one.
		Assert.True(Game.Shows("Reward received") && Game.Shows("74 to ticket") && Money() > money);
		for (int i = 0; i < 74; i++) Game.Do("call GameController.InvokeRewardedVideoHandler");
		// After 75 videos in all, tickets go from 1 to 2 and the counter starts over at 75.
		Assert.True(Game.Shows("[PlayerTickets] 2") && Game.Shows("75 to ticket"));
		Game.Do("wait 25");
		// Twenty-five seconds runs the interstitial timer down to zero or below.
		Assert.True(AdController.StaticAdTimer <= 0);
	}
}
