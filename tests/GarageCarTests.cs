using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What the player does with cars in the garage. Each test plays a new game to the garage, owning
// the Bandit (80) with 7.72 money; the +10 cheat button pays for more.
public class GarageCarTests
{
	[Fact]
	public void BrowsingShowsInfoAndPriceOrTheDlcLockThatLeadsToTheShop()
	{
		Game.NewGameInGarage();
		Tap("NextCarHandler");
		Assert.Equal("Level 3 Power 300 Steer 60", Label("CarCharacteristicsLabel"));
		Assert.Equal("$62000", Label("Price"));
		Browse("Chevelle");
		Assert.Null(Label("Price"));
		Assert.True(Game.Shows("Needs USA"));
		Tap("BuyButtonHandler");
		Assert.True(DlcShopShown());
		Assert.Equal(new[] { "Bandit" }, Owned());
	}

	[Fact]
	public void BuyingAndSellingACarAndATradeInWithAChargeNeedsTheMoney()
	{
		Game.NewGameInGarage();
		Browse("Kopeyka");
		Tap("BuyButtonHandler");
		Assert.Equal("Not enough money", Label("TopText"));
		Tap("UIController.CloseOpenNotEnoughMoneyWindowGO", "AddMoneyHandler", "BuyButtonHandler");
		Assert.Equal("Buy for $10000?", Label("CW_Text"));
		Tap("YesButtonHandler", "quit");
		Game.Start();
		Assert.Equal("KOPEYKA", Label("CarNameLabel"));
		Assert.Equal(new[] { "Bandit", "Kopeyka" }, Owned());
		Assert.Equal(7.72f, Money, 3);
		Tap("SellButtonHandler");
		Assert.Equal("Sell for $5000?", Label("CW_Text"));
		Tap("YesButtonHandler");
		Assert.Equal(new[] { "Bandit" }, Owned());
		Assert.Equal(12.72f, Money, 3);
		// Destroyer 105 less half the Bandit's 80.
		Browse("Destroyer");
		Tap("TradeInButtonHandler");
		Assert.Equal("Trade in, pay $65000?", Label("CW_Text"));
		Tap("YesButtonHandler", "wait 0.5");
		Assert.Equal("Not enough money", Label("TopText"));
		Assert.Equal(new[] { "Bandit" }, Owned());
	}

	// Fails on the old `charge > 0f && CheckMoney(charge)` of TradeInCar.
	[Fact]
	public void ATradeInThatPaysThePlayerGoesThrough()
	{
		Game.NewGameInGarage();
		Browse("Kopeyka");
		Tap("TradeInButtonHandler", "YesButtonHandler", "wait 0.5");
		Assert.Equal(new[] { "Kopeyka" }, Owned());
		Assert.Equal(37.72f, Money, 3);
	}

	[Fact]
	public void UpgradingPartsThenSwappingTheEngine()
	{
		Game.NewGameInGarage();
		Tap("UpgradeButtonHandler", "UIUpgradePanelController.SwapButtonHandler");
		Assert.Equal("Max upgrades first", Label("IW_Text"));
		// The engine's plate comes first.
		Assert.Equal(4761.9f, Amount(Label("Price")), 0);
		Click(Plate(0));
		Assert.Equal(2.958f, Money, 3);
		Assert.Equal("LEVEL 1->2", Label("Level"));
		Assert.Equal("CAR LEVEL 3", Label("AUW_Labels1"));
		Assert.Equal("Level 3 Power 364 Steer 60", Label("CarCharacteristicsLabel"));
		Click(Plate(0));
		Assert.Equal("Not enough money", Label("TopText"));
		for (int i = 0; i < 4; i++) Tap("AddMoneyHandler");
		// Twice each: the engine's second click finds a plate at level 2, which takes no click.
		for (int i = 0; i < 12; i++) Click(Plate(i / 2));
		Assert.Equal(new[] { 2, 2, 2, 2, 2, 2 }, Bandit().UpgradesLevels);
		Tap("UIUpgradePanelController.SwapButtonHandler");
		Assert.Equal("Swap done", Label("IW_Text"));
		Assert.Equal(new int[6], Bandit().UpgradesLevels);
		Assert.Equal(5.72f, Money, 3);
		Assert.StartsWith("Level 4 ", Label("CarCharacteristicsLabel"));
	}

	// On a car bought now, whose tuning starts from the catalogue: CarVisTunData.Copy must be deep,
	// or the wheel preview reaches the saved and the catalogue data.
	[Fact]
	public void EachTuningSectionPreviewsAndPricesAndLeavingRestoresTheSavedLook()
	{
		Game.NewGameInGarage();
		Tap("AddMoneyHandler");
		Browse("Kopeyka");
		Tap("BuyButtonHandler", "YesButtonHandler", "PaintButtonHandler");
		string saved = Look();
		var sections = new[] { ("Kit", 1500f), ("Model", 1000f), ("Type", 1000f), ("Model", 500f), ("Height", 500f), (null, 100f) };
		for (int s = 0; s < 6; s++)
		{
			Section(s);
			if (sections[s].Item1 == null) PickColor(); else Next(sections[s].Item1);
			Assert.Equal(sections[s].Item2, Amount(BuyLabel()), 0);
			Assert.NotEqual(saved, Look());
			Tap("UIController.ReturnButtonHandler");
			Assert.Equal(saved, Look());
		}
		Assert.Equal(23, GC.CarsDB.CarsData.Single(c => c.Name == "Kopeyka").WheelData.DiskID);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BoughtTuningIsChargedAndSavedAndEscapeYesQuitsToAStartThatShowsItAll()
	{
		Game.NewGameInGarage();
		Tap("PaintButtonHandler");
		Section(0);
		Next("Kit");
		Tap("VisTunScreen.BuyTunHandler", "YesButtonHandler");
		Assert.Equal("Not enough money", Label("TopText"));
		for (int i = 0; i < 3; i++) Tap("AddMoneyHandler");
		Tap("VisTunScreen.BuyTunHandler", "YesButtonHandler", "wait 0.5");
		Assert.Equal("Saved", Label("IW_Text"));
		Assert.Equal(25.72f, Money, 3);
		Tap("PaintButtonHandler");
		Section(3);
		Next("Radius");
		Tap("VisTunScreen.BuyTunHandler", "YesButtonHandler");
		string saved = JsonUtility.ToJson(Bandit().VisTunData), look = Look();
		string[] shown = Shown();
		Assert.Contains("\"BodyKitID\":0", saved);
		// Escape steps back out of a panel; only at the top it asks.
		Tap("PaintButtonHandler", "key Escape");
		Assert.Null(Label("CW_Text"));
		Tap("key Escape");
		Assert.Equal("Quit game?", Label("CW_Text"));
		Tap("YesButtonHandler");
		Game.Start();
		Assert.Equal(shown, Shown());
		Assert.Equal(saved, JsonUtility.ToJson(Bandit().VisTunData));
		Assert.Equal(look, Look());
	}

	[Fact]
	public void PaidTuningNeedsTheDlcAndARussianPlayerTheOtherApp()
	{
		Game.NewGameInGarage();
		Tap("PaintButtonHandler");
		Section(1);
		Next("Set");
		Assert.Null(BuyLabel());
		Assert.True(Game.Shows("Needs tuning DLC"));
		Tap("UIController.TunNeedDLCClickHandler");
		Assert.True(DlcShopShown());

		Game.NewGameInGarage("ru_RU.UTF-8");
		Tap("PaintButtonHandler");
		Section(0);
		Assert.NotNull(Scenes.Find("SetupRTGameWindow", true));
		Assert.Null(Scenes.Find("ContainerTF(Clone)", true));
	}

	// Fails on the old `return`s of EnterVisTunScreen.Open: the plates after the hidden one stayed put.
	[Fact]
	public void OnAVestaWithABodyKitTheTuningEntryStillPlacesTheOtherPlates()
	{
		Game.NewGameInGarage();
		for (int i = 0; i < 33; i++) Tap("AddMoneyHandler");
		Browse("Vesta");
		Tap("BuyButtonHandler", "YesButtonHandler", "PaintButtonHandler");
		Section(0);
		Next("Kit");
		Tap("VisTunScreen.BuyTunHandler", "YesButtonHandler", "quit");
		Game.Start();
		EnterVisTunScreen entry = Game.One<EnterVisTunScreen>();
		Vector3 suspension = entry.SuspensionPlate.localPosition, disks = entry.DisksPlate.localPosition;
		Tap("PaintButtonHandler");
		Assert.False(entry.SpoilerPlate.gameObject.activeSelf);
		Assert.NotEqual(suspension, entry.SuspensionPlate.localPosition);
		Assert.NotEqual(disks, entry.DisksPlate.localPosition);
	}

	static GameController GC { get { return Game.One<GameController>(); } }
	static float Money { get { return GC.Data.CurrentMoney; } }
	static string[] Owned() { return GC.Data.BuyedCars.Select(c => c.Name).ToArray(); }
	static CarLoadInfo Bandit() { return GC.Data.BuyedCars.Single(c => c.Name == "Bandit"); }
	// The player's money, RP, level and tickets, and the car's name and info.
	static string[] Shown() { return Game.Texts().Where(t => t.StartsWith("[Player") || t.StartsWith("[Car")).ToArray(); }
	static bool DlcShopShown() { return GC.UIControl.ShopPanelControl.SectionsRootsGOs[(int)EShopSection.DLC].activeSelf; }

	// A garage button's handler ("Type.Method" for another type's), or an example command.
	static void Tap(params string[] _commands)
	{
		foreach (string c in _commands) Game.Do(c.Contains(" ") || c == "quit" ? c : "call " + (c.Contains(".") ? c : "UIEventConroller." + c));
	}

	static string Label(string _name)
	{
		return Game.Texts().Where(t => t.StartsWith("[" + _name + "] ")).Select(t => t.Substring(_name.Length + 3)).FirstOrDefault();
	}

	// Labels print the float unrounded, e.g. $799.99994.
	static float Amount(string _label) { return float.Parse(_label.Substring(_label.IndexOf('$') + 1), System.Globalization.CultureInfo.InvariantCulture); }

	// Next goes back in the catalogue, Previous forward.
	static void Browse(string _car)
	{
		var cars = GC.CarsDB.CarsCollection;
		while (Label("CarNameLabel") != _car.ToUpper())
			Tap(cars.IndexOf(_car) < cars.FindIndex(c => c.ToUpper() == Label("CarNameLabel")) ? "NextCarHandler" : "PreviousCarHandler");
	}

	// The upgrade panel's plates, one a part.
	static GameObject Plate(int _i) { return EngineHost.SceneObjects().Where(g => g.name == "UpgradePatternPlate(Clone)" && g.activeInHierarchy).ElementAt(_i); }

	// Kit, spoiler, neon, disk, body height and paint of the car on show.
	static string Look()
	{
		Transform car = GC.CarsLoader.GetVisTunControl().transform, body = car.Find("Body"), neon = car.Find("NeonParent/neon");
		return string.Join(" ", string.Join(" ", body.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name + t.childCount)),
			neon.gameObject.activeSelf, neon.GetComponent<MeshRenderer>().material.color, car.Find("wheels_kit_standart/TireFL").GetChild(0).name,
			body.localPosition.y.ToString("F4"), body.Find("kit_standart/body").GetComponent<MeshRenderer>().material.color);
	}

	// Body kits, spoilers, neon, disks, suspension, paint.
	static void Section(int _i) { Tap("call EnterVisTunScreen.ChooseVisTunTypeHandler " + _i); }

	// The next variant of the switcher with that name.
	static void Next(string _switcher)
	{
		Click(EngineHost.SceneObjects().Single(g => g.name == "Switcher(Clone)" && g.activeInHierarchy && g.transform.Find("Name").GetComponent<Text>().text == _switcher).transform.Find("NextButton").gameObject);
	}

	static void Click(GameObject _go, Vector2 _at = default(Vector2)) { EngineHost.Click(_go, _at); EngineHost.Frame(); }

	static string BuyLabel() { return Scenes.Find("ContainerTF(Clone)/BottomButtons/BuyButton/Text", true)?.GetComponent<Text>().text; }

	// Red: the top left corner of the colour field (hue left to right, brightness bottom to top).
	static void PickColor()
	{
		GameObject field = Scenes.Find("ContainerTF(Clone)/ColorPicker(Clone)", true);
		Click(field, new Vector2(field.transform.position.x - 1e4f, field.transform.position.y + 1e4f));
	}
}
