// The game's three scenes (0 garage, 1 loading, 2 race), built from the game's own classes as the
// engine would load them: each scene's components, the references between them, blank placeholder
// objects for unset serialized fields, and the named objects, children and tags the scripts look up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene from plain named objects and the game's own components, then fills their unset
/// serialized fields with placeholders, so the scripts find what they look up.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each builder is handed to EngineHost under the index that Application.LoadLevel uses, so
	/// these calls must come before the first load.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene(0, "menu", Garage);
		EngineHost.RegisterScene(1, "loading", Middle);
		EngineHost.RegisterScene(2, "race", Race);
	}

	// ---- what each scene holds ----
	static readonly Type[] GarageTypes =
	{
		typeof(GameController), typeof(DataController), typeof(CarDatabase), typeof(GirlsDatabase), typeof(StoryDatabase),
		typeof(RaceDatabase), typeof(LoadCarsMMController), typeof(UIEventConroller), typeof(OffersController), typeof(Purchaser),
		typeof(GarageSoundController), typeof(RT_CameraController), typeof(OrbitalMouseCamera),
	};
	/// <summary>
	/// Unlike GarageTypes, these components are placed under the Canvas object.
	/// </summary>
	static readonly Type[] GarageUITypes =
	{
		typeof(UIController), typeof(UISystemLabels), typeof(UIUpgradePanelController), typeof(UIGirlsPanelController),
		typeof(UIShopWindowController), typeof(LootboxesController), typeof(UIGraphicSettingsPanelController),
		typeof(UIControlSettingsPanelController), typeof(UIPaintPanelController), typeof(UIMusicController),
		typeof(EnterVisTunScreen), typeof(VisTunScreen), typeof(UI_RacePanelController), typeof(GDPR),
	};
	/// <summary>
	/// Plain empty objects, created only so that lookups by these names succeed.
	/// </summary>
	static readonly string[] GarageNames = { "spoiler_position", "TireFL", "TireRL", "VTC_SS_1", "VTC_SS_2", "VTC_SS_3", "VTC_D_1", "VTC_D_2", "VTC_SP_1", "VTC_SP_2" };

	/// <summary>
	/// GirlsDatabase and StoryDatabase are in this list and in GarageTypes alike, so the race scene
	/// builds its own.
	/// </summary>
	static readonly Type[] RaceTypes =
	{
		typeof(RaceManager), typeof(RankManager), typeof(RaceUI), typeof(GirlsDatabase), typeof(StoryDatabase), typeof(TrafficController),
		typeof(TutorialController), typeof(RaceSoundController), typeof(CodeStage.AdvancedFPSCounter.AFPSCounter), typeof(AnalyticsController),
	};

	// Array lengths: the indices the scripts use, or the items of the localisation row they fill.
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
	{
		{ "Arrows", 2 }, { "CW_ButtonsLabels", 2 }, { "BigNeedInternetWindowLabels", 3 }, { "ParamsLines", 3 },
		{ "LootboxesController.StaticLabels", 4 }, { "UIControlSettingsPanelController.StaticLabels", 8 }, { "TypeOutlines", 2 },
		{ "BahavioursLabels", 2 }, { "RacePanelButtonsLabels", 3 }, { "RaceInfoLabels", 4 }, { "AUW_Labels", 3 }, { "GirlsSprites", 6 },
		{ "SectionsRootsGOs", 4 }, { "SectionsPlatePatterns", 4 }, { "MainMenuPlatesSprites", 3 }, { "MoneyPlatesSprites", 4 },
		{ "TicketsPlatesSprites", 3 }, { "DLCPlatesSprites", 5 }, { "UpdradeClips", 6 }, { "LabelsForLocalize", 7 },
		{ "RacePaths", 7 }, { "MiniMaps", 7 }, { "RivalsCarColors", 4 }, { "PillarsPatterns", 2 }, { "Stages", 3 }, { "CrashClips", 3 },
		{ "RaceResultClips", 2 }, { "LowFPSWindowLabels", 4 }, { "PauseMenuLabels", 4 }, { "ResultWindowLabels", 7 },
		{ "NitroFillSprites", 3 }, { "TrafficPatterns", 2 },
	};

	// Children the scripts find by path under an object set in a field ("Type.field", or "field").
	static readonly Dictionary<string, string> Children = new Dictionary<string, string>
	{
		{ "ChangeGraphicSettingsButtonGO", "Text" }, { "ChangeControlSettingsButtonGO", "Text" }, { "OpenLootboxButtonGO", "Text" },
		{ "ShopButtonGO", "Title UnderTitle" }, { "GirlSaleNotificationGO", "Text" }, { "SaleNotificationGO", "Title Info" },
		{ "UniqueOfferNotificationGO", "Title Info" }, { "CarLockPanel", "Title Text" }, { "PlayRewardedVideoButtonGO", "RewardTitle WatchesToTicket" },
		{ "FullLoadingWindow", "Background AdviceLabel" }, { "LoadingWindowGO", "Background AdviceLabel" },
		{ "VKWindowGO", "TopText Text ActionButton/Text CloseButton/Text" },
		{ "NotEnoughMoneyWindowGO", "TopText Text ShopButton/Text CloseButton/Text" }, { "PP_WindowGO", "Text Link Button/Text" },
		{ "UniqueOfferWindowGO", "Background/Top/OfferTitleLabel Background/Top/OfferName Background/Top/OfferTimer Background/PriceBlock/PriceLabel Background/PriceBlock/PriceValue Background/PriceBlock/Profitlabel Background/Image Background/Info/CarBlock/Label Background/Info/CarBlock/Value Background/Info/TicketBlock/Label Background/Info/TicketBlock/Value Background/Info/MoneyOrDLCBlock/Label Background/Info/MoneyOrDLCBlock/Value Background/Info/AdditionalInfo/1Line Background/Info/AdditionalInfo/2Line Background/Bottom/LaterButton/Text Background/Bottom/BuyButton/Text" },
		{ "AdOfferWindowGO", "Background/Top/Title Background/Top/Info Background/Top/PriceTitle Background/Top/PriceValue Background/Top/PriceInfo Background/Bottom/LaterButton/Text Background/Bottom/BuyButton/Text" },
		{ "ReadyToPlayBlock", "OpenBoxButton" }, { "PrizePattern", "Text" },
		{ "LevelPatternPlate", "Title Joke Description UnderTitleBack UnderDescBack" },
		{ "SectionsPlatePatterns", "Background Title Description Notice/NoticeText MoneyInfo RPInfo TicketsCount TicketsInfo TopBlock/Title TopBlock/Notice/NoticeText TopBlock/DuringSalePriceBlock/OldPrice TopBlock/DuringSalePriceBlock/Price TopBlock/UsualPriceBlock/Price BottomBlock/InformationPart1 BottomBlock/InformationPart2 AlreadyBuyedBlock/Text ../DLCBottomText" },
		{ "UIShopWindowController.RootPanelGO", "Title BottomText" },
		{ "UpgradePatternPlate", "Title Level Diff Price" }, { "ReturnButtonGO", "Text" }, { "PlyaerResultPatternLine", "Place Image Name" },
		{ "ContainerTF", "Title BottomButtons/BuyButton/Text BottomButtons/ChangeCameraButton/Text Switcher/Name Switcher/Variant Switcher/PreviousButton/Text Switcher/NextButton/Text ColorPicker" },
		{ "LockInfoTF", "Title Text" }, { "RacePatternPlate", "Laps Rivals Prizes Result" },
		{ "GirlsSprites", "Lock/Text" },
	};

	// The object a field's placeholder sits in, when the scripts show or hide it with another
	// ("Type.field", or ".field" of the same component), or a holder of its own (a plain name).
	// The longest matching prefix wins.
	static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
	{
		{ "IW_", "UIController.InformationWindow" }, { "CW_", "UIController.ConfirmationWindow" }, { "SLW_", "UIController.SmallLoadingWindow" },
		{ "FLW_", "UIController.FullLoadingWindow" }, { "RateWindowT", "UIController.RateWindowGO" }, { "RateWindowC", "UIController.RateWindowGO" },
		{ "RateWindowCloseButtonT", "UIController.RateWindowCloseButtonGO" }, { "LabelsForLocalize", ".RootGO" }, { "SpoilerPlate", ".RootGO" },
		{ "SuspensionPlate", ".RootGO" }, { "DisksPlate", ".RootGO" },
		{ "RateWindowRate", "UIController.RateWindowGO" }, { "BigNeedInternetWindowL", "UIController.BigNeedInternetWindowGO" },
		{ "BigNeedInternetWindowB", "UIController.BigNeedInternetWindowGO" }, { "CurrentGirlN", "UIController.CurrentGirlGO" },
		{ "CurrentGirlB", "UIController.CurrentGirlGO" }, { "CurrentGirlS", "UIController.CurrentGirlGO" }, { "Price", "PriceBlock" },
		{ "RacePanelButtonsLabels", "UI_RacePanelController.RootPanelGO" }, { "RaceInfoLabels", "UI_RacePanelController.RootPanelGO" },
		{ "LoadingWindowText", "UIWrapController.LoadingWindowGO" }, { "Pause", "UIWrapController.PauseWindowGO" },
		{ "ResultWindow", "UIWrapController.RaceResultPanel" }, { "PlyaerResult", "UIWrapController.RaceResultPanel" },
		{ "LowFPSWindowL", "UIWrapController.LowFPSWindowGO" }, { "GirlPhrase", "UIWrapController.GirlPanelGO" }, { "GirlSprite", "UIWrapController.GirlPanelGO" },
		{ "CurrentLap", "UIWrapController.RootPanel" }, { "PositionLabel", "UIWrapController.RootPanel" }, { "LapLabel", "UIWrapController.RootPanel" },
		{ "PlayerNameLabel", "UIWrapController.RootPanel" }, { "CurrentSpeed", "UIWrapController.RootPanel" }, { "SpeedUnit", "UIWrapController.RootPanel" },
		{ "Nitro", "UIWrapController.RootPanel" }, { "GiroControl", "UIWrapController.RootPanel" }, { "TouchControl", "UIWrapController.RootPanel" },
		{ "Swap", "UIUpgradePanelController.RootPanelGO" }, { "UpgradePattern", "UIUpgradePanelController.RootPanelGO" },
		{ "AUW_I", "UIUpgradePanelController.AUW_ParentGO" }, { "AUW_L", "UIUpgradePanelController.AUW_ParentGO" },
		{ "NameLabel", "UIGirlsPanelController.PanelGO" }, { "BonusLabel", "UIGirlsPanelController.PanelGO" },
		{ "SelectButtonLabel", "UIGirlsPanelController.PanelGO" }, { "GirlsSprites", "UIGirlsPanelController.PanelGO" },
		{ "ResTrackPanel", "UIMusicController.FullMusicPanelGO" }, { "FileTrackPanel", "UIMusicController.FullMusicPanelGO" },
		{ "ResTrackN", "UIMusicController.ResTrackPanel" }, { "ResGroupN", "UIMusicController.ResTrackPanel" }, { "FileNameL", "UIMusicController.FileTrackPanel" },
		{ "TrackDuration", "UIMusicController.FullMusicPanelGO" }, { "TrackNumber", "UIMusicController.FullMusicPanelGO" },
		{ "PlayPanelGO", "LootboxesController.RootGO" }, { "PrizeListPanelGO", "LootboxesController.RootGO" }, { "LeftInfoLabel", "LootboxesController.RootGO" },
		{ "RightInfoLabel", "LootboxesController.RootGO" }, { "NoTicketsBlock", "LootboxesController.PlayPanelGO" }, { "ReadyToPlayBlock", "LootboxesController.PlayPanelGO" },
		{ "PrizeBlock", "LootboxesController.PlayPanelGO" }, { "TicketsCountLabel", "LootboxesController.PlayPanelGO" }, { "NoTicketsDescription", "LootboxesController.NoTicketsBlock" },
		{ "PrizePreview", "LootboxesController.PrizeBlock" }, { "PrizeNameLabel", "LootboxesController.PrizeBlock" }, { "PrizePattern", "LootboxesController.PrizeListPanelGO" },
		{ "SectionsRootsGOs", "UIShopWindowController.RootPanelGO" },
		{ "NoticeLabel", "UIGraphicSettingsPanelController.RootPanelGO" },
	};

	/// <summary>
	/// Make creates a placeholder inactive when its name contains one of these words and does not
	/// end in "Label" or "Text". For example, "RateWindowGO" starts hidden.
	/// </summary>
	static readonly string[] WindowWords = { "Window", "Root", "Lock", "Notification", "Pattern" };
	/// <summary>
	/// Exact names that also start inactive, although most contain none of the WindowWords.
	/// </summary>
	static readonly string[] Hidden = { "GirlPanelGO", "RaceResultPanel", "ReturnButtonGO", "AUW_ParentGO", "PanelGO", "FullMusicPanelGO", "CurrentGirlGO" };

	// ---- the scenes ----
	static void Garage()
	{
		Transform canvas = Named("Canvas").transform;
		Camera cam = Named("Main Camera").AddComponent<Camera>();
		Named("EventSystem").AddComponent<EventSystem>();
		Named("ShadowProjector").AddComponent<Projector>();
		GameObject ex = Named("ExternalController");
		ex.AddComponent<ExternalController>(); ex.AddComponent<AdController>(); ex.AddComponent<AnalyticsController>();
		GameObject music = Named("MusicControllerGO");
		music.AddComponent<AudioSource>(); music.AddComponent<MusicController>();
		// GarageTypes sit on root objects named after their class, e.g. an object "GameController"
		// holding a GameController.
		foreach (Type t in GarageTypes) Named(t.Name).AddComponent(t);
		foreach (Type t in GarageUITypes) Named(t.Name, canvas).AddComponent(t);
		foreach (string n in GarageNames) Named(n);
		// These three fields are set before Fill, and Fill keeps fields that already hold a value,
		// so these values stay.
		Object.FindObjectOfType<UIMusicController>().GarageMode = true;
		Object.FindObjectOfType<OrbitalMouseCamera>().target = Named("CarTarget").transform;
		Object.FindObjectOfType<RT_CameraController>().MainCameraTF = cam.transform;
		StoryPattern(canvas);
		// Fill comes after every component is added, so references between the scripts find each
		// other. Windows must follow Fill because it reads the arrays and objects that Fill made.
		Fill();
		Windows();
	}

	// The shop's plate patterns sit in their sections, which show them to be cloned, and the
	// lootbox's static labels in its window; the tuning colour field carries the colour picker
	// the neon and paint sections register with; each girl image is a button telling the picker
	// its girl, the control settings' labels sit in their panel, the consent script in its
	// window with its texts and buttons, and the volume slider calls the music panel.
	static void Windows()
	{
		UIShopWindowController shop = Object.FindObjectOfType<UIShopWindowController>();
		// Both arrays get 4 elements from Sizes, so plate pattern i moves into section i.
		for (int i = 0; i < shop.SectionsRootsGOs.Length; i++) shop.SectionsPlatePatterns[i].parent = shop.SectionsRootsGOs[i].transform;
		// Fill placed the plate patterns under the shop's object, so their "../DLCBottomText" path
		// made a single DLCBottomText there, shared by all four patterns. Here it moves to the
		// fourth section.
		shop.transform.Find("DLCBottomText").parent = shop.SectionsRootsGOs[3].transform;
		LootboxesController lb = Object.FindObjectOfType<LootboxesController>();
		// Fill made these labels under the component's own object, because no Parents key matches
		// "StaticLabels". Here they move into the window's root.
		foreach (Text t in lb.StaticLabels) t.transform.parent = lb.RootGO.transform;
		Components(null).OfType<VisTunScreen>().First().ContainerTF.Find("ColorPicker").gameObject.AddComponent<ColorPicker>();
		UIGirlsPanelController girls = Object.FindObjectOfType<UIGirlsPanelController>();
		// Sizes gives six GirlsSprites, so the wrappers carry GirlID 0 to 5, in array order.
		for (int i = 0; i < girls.GirlsSprites.Length; i++)
		{
			UIGirlWrapper w = girls.GirlsSprites[i].gameObject.AddComponent<UIGirlWrapper>();
			w.GirlID = i;
			// GirlsSprites elements are made as plain objects with only the sprite component, so
			// the Button is added here.
			girls.GirlsSprites[i].gameObject.AddComponent<Button>().onClick.AddListener(w.ClickHandler);
		}
		UIControlSettingsPanelController controls = Object.FindObjectOfType<UIControlSettingsPanelController>();
		foreach (Text t in controls.StaticLabels) t.transform.parent = controls.RootPanelGO.transform;
		GDPR gdpr = Object.FindObjectOfType<GDPR>();
		// GDPR_WindowGO contains "Window", so it is made inactive. The consent texts and buttons
		// under it stay hidden until that window is shown.
		gdpr.transform.parent = Object.FindObjectOfType<UIController>().GDPR_WindowGO.transform;
		Paths(gdpr.transform, "Title Text AcceptButton/Text DeclineButton/Text");
		// AcceptButton and DeclineButton were made by Paths as Blank objects, which already carry
		// a Button.
		gdpr.transform.Find("AcceptButton").GetComponent<Button>().onClick.AddListener(gdpr.AcceptHandler);
		gdpr.transform.Find("DeclineButton").GetComponent<Button>().onClick.AddListener(gdpr.DeclineHandler);
		Slider();
	}

	// The music panel's volume slider, in the garage and in the race.
	static void Slider()
	{
		UIMusicController music = Object.FindObjectOfType<UIMusicController>();
		// The slider's value is ignored; each change simply calls SliderUpdate. VolumeSlider
		// exists only after Fill, so callers run this after Fill.
		music.VolumeSlider.onValueChanged.AddListener(v => music.SliderUpdate());
	}

	static void Middle()
	{
		// The loading scene holds only this script, plus whatever Fill adds for its fields.
		Named("MiddleSceneScript").AddComponent<MiddleSceneScript>();
		Fill();
	}

	static void Race()
	{
		Transform canvas = Named("Canvas").transform;
		foreach (Type t in RaceTypes) Named(t.Name).AddComponent(t);
		GameObject wrap = Named("RaceWrapController");
		wrap.AddComponent<RaceWrapController>(); wrap.AddComponent<UIWrapController>();
		GameObject es = Named("EventSystem");
		es.AddComponent<EventSystem>(); es.AddComponent<TouchInputModule>();
		GameObject cam = Named("Player_Camera");
		cam.AddComponent<Camera>(); cam.AddComponent<PlayerCamera>();
		Named("Main Camera").AddComponent<Camera>();
		Named("Minimap_Camera").AddComponent<Camera>();
		// An "Exit" object under "Pause_Panel", for name lookups only; it gets no components.
		Named("Exit", Named("Pause_Panel", canvas).transform);
		Named("UserCarRearTriggerPattern").AddComponent<BoxCollider>().isTrigger = true;
		// The race scene's own UIMusicController is created here, before Fill and before Slider
		// wires its volume slider.
		Named("UIMusicController", canvas).AddComponent<UIMusicController>();
		StoryPattern(canvas);
		Fill();
		Slider();
		RaceWrapController rw = wrap.GetComponent<RaceWrapController>();
		// RacePaths has 7 elements from Sizes. Each gets a "Path" of four nodes at (0,0,0),
		// (200,0,0), (0,0,200) and (200,0,200), and four spawn points at x = 0, 3, 6 and 9.
		for (int i = 0; i < rw.RacePaths.Length; i++)
		{
			Transform path = Named("Path", rw.RacePaths[i]).transform, spawn = Named("Spawnpoint_Container", rw.RacePaths[i]).transform;
			for (int n = 0; n < 4; n++) Named("Node" + n, path).transform.localPosition = new Vector3(n % 2 * 200, 0, n / 2 * 200);
			for (int n = 0; n < 4; n++) Named("Spawnpoint" + n, spawn).transform.localPosition = new Vector3(n * 3, 0, 0);
		}
		// These pattern colliders are solid, unlike the trigger colliders that Track adds.
		foreach (GameObject p in rw.PillarsPatterns) p.AddComponent<BoxCollider>();
		// Assigned after Fill, so these four colours replace whatever Fill left in the field.
		rw.RivalsCarColors = new[] { Color.red, Color.white, Color.black, Color.yellow };
		// Both fields share one curve that runs from (0,0) to (10000,10000), so within that range
		// a value evaluates to itself.
		rw.EngineSoundCurve = rw.PowerConversionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10000, 10000));
		// The nitro bars are empty until a pickup fills them.
		foreach (Image bar in wrap.GetComponent<UIWrapController>().NitroFillSprites) bar.fillAmount = 0;
		Track();
	}

	// The track's objects the cars can touch: pickups, zones, pillars, triggers.
	static void Track()
	{
		// The pickup and zone objects are told apart by their component, so their tag stays
		// "Untagged".
		Trigger("NitroPickup", "Untagged").AddComponent<NitroPickupTrigger>();
		Trigger("CautionZone", "Untagged").AddComponent<CautionTrigger>();
		Trigger("ShadowZone", "Untagged").AddComponent<CarShadowTrigger>();
		// Here the name and the tag are the same word.
		foreach (string tag in new[] { "JustPillar", "StreetLamp", "TrafficLight" }) Trigger(tag, tag);
		// The four tutorial triggers share one tag and differ only by name.
		foreach (string n in new[] { "TurnTrigger", "NitroTrigger", "BrakeTrigger", "SecondRaceTroubleTrigger" }) Trigger(n, "TutorialTrigger");
		Trigger("StartLineTraffic", "CreateTrafficOnStartLine");
		Trigger("AnalyticsTrigger", "AnalyticsTrigger");
		Trigger("IncreaseCullDistance", "ChangeCameraCullDistance");
		Trigger("DecreaseCullDistance", "ChangeCameraCullDistance");
		// The player's rear trigger (parented to the car) is where a rival closing in from behind is held back.
		Find("UserCarRearTriggerPattern", false).tag = "UserNearTrigger";
	}

	/// <summary>
	/// Creates a root object with a trigger BoxCollider. Both the name and the tag can be looked
	/// up.
	/// </summary>
	static GameObject Trigger(string _name, string _tag)
	{
		GameObject go = Named(_name);
		go.tag = _tag;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	/// <summary>
	/// Used by both the garage and the race scene. Each path becomes a Blank object, so "Button"
	/// already has the Button that gets the continue handler.
	/// </summary>
	static void StoryPattern(Transform _canvas)
	{
		GameObject sp = Named("StoryPattern", _canvas);
		sp.tag = "StoryPattern";
		Paths(sp.transform, "PhotoNormal/Person PhotoPhone/Person PersonName Text Button/Text");
		GameObject button = sp.transform.Find("Button").gameObject;
		UIStoryContinueButtonWrapper w = button.AddComponent<UIStoryContinueButtonWrapper>();
		button.GetComponent<Button>().onClick.AddListener(w.Click);
	}

	// ---- the generic builder ----
	static GameObject Named(string _name, Transform _parent = null)
	{
		// Nothing checks for duplicate names. A second object with the same name can be made, and
		// Find then returns the first one that fits.
		GameObject go = new GameObject(_name);
		if (_parent != null) go.transform.parent = _parent;
		return go;
	}

	// A placeholder a player can see and click: an image with a text and a button.
	static GameObject Blank(string _name, Transform _parent)
	{
		GameObject go = Named(_name, _parent);
		go.AddComponent<Image>(); go.AddComponent<Text>(); go.AddComponent<Button>(); go.AddComponent<EventTrigger>();
		return go;
	}

	/// <summary>
	/// The string holds space-separated paths, so a part cannot contain a space. Each path is
	/// walked from _root, reusing existing children and making the missing ones as Blank objects.
	/// For example, "A/Text A/Icon" makes A once, with both children under it. A ".." part climbs
	/// to the parent.
	/// </summary>
	static void Paths(Transform _root, string _paths)
	{
		foreach (string path in _paths.Split(' '))
		{
			Transform cur = _root;
			foreach (string part in path.Split('/'))
				cur = part == ".." ? cur.parent : (cur.Find(part) ?? Blank(part, cur).transform);
		}
	}

	// The components earlier scenes filled: one kept across scenes (DontDestroyOnLoad) keeps what its own scene gave it.
	static readonly HashSet<Component> Filled = new HashSet<Component>();

	/// <summary>Fills every unset serialized field of the scene's game components, as the scene's saved references would.</summary>
	static void Fill()
	{
		// Destroyed components test false in Unity, so this drops them from the set.
		Filled.RemoveWhere(c => !c);
		// Filling can add new components of the game's own classes, when Make finds none to reuse.
		// Those need filling too, so the loop repeats until a pass finds nothing new.
		while (true)
		{
			// Engine components such as Camera or Text are left alone; only classes from
			// GameController's assembly are filled.
			Component[] todo = Components(null).Where(c => c.GetType().Assembly == typeof(GameController).Assembly && !Filled.Contains(c)).ToArray();
			if (todo.Length == 0) break;
			Filled.UnionWith(todo);
			// In each batch, GameObject and Transform fields are filled before any other field of
			// any component.
			foreach (bool objects in new[] { true, false })
				foreach (Component c in todo)
					foreach (FieldInfo f in EngineHost.SerializedFields(c.GetType()))
						if (objects == IsObject(f.FieldType))
							FillField(c, f);
		}
	}

	/// <summary>
	/// Counts GameObject, Transform and Transform's subclasses, such as RectTransform.
	/// </summary>
	static bool IsObject(Type _t) { return _t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(_t); }

	static void FillField(Component _c, FieldInfo _f)
	{
		object v = _f.GetValue(_c);
		// Unity objects count as set only while they test true, so destroyed ones are replaced.
		// Other values count as set when not null, so boxed value-type fields are always kept.
		if (v is Object ? (Object)v : v != null) return;
		string key = _c.GetType().Name + "." + _f.Name;
		int size;
		// The "Type.field" key is tried first, then the bare field name. For example,
		// LootboxesController.StaticLabels gets 4 and
		// UIControlSettingsPanelController.StaticLabels gets 8. Without either, the size stays 0
		// and an array comes out empty.
		if (!Sizes.TryGetValue(key, out size)) Sizes.TryGetValue(_f.Name, out size);
		object made = Make(_f.FieldType, _f.Name, ParentOf(_c, _f.Name), size);
		_f.SetValue(_c, made);
		string paths;
		if (made == null || !(Children.TryGetValue(key, out paths) || Children.TryGetValue(_f.Name, out paths))) return;
		// For an array, every element gets the child paths. For example, each of the six
		// GirlsSprites gets "Lock/Text".
		foreach (object o in made is Array ? (IEnumerable)made : new[] { made })
			Paths(o is GameObject ? ((GameObject)o).transform : ((Component)o).transform, paths);
	}

	static Transform ParentOf(Component _c, string _field)
	{
		// The longest key that prefixes the field wins. "RateWindowCloseButtonText" matches both
		// "RateWindowC" and "RateWindowCloseButtonT", and the longer key places it under
		// RateWindowCloseButtonGO. A field named key + "GO" is skipped, so "PriceGO" does not go
		// under "PriceBlock".
		string p = Parents.Keys.Where(k => _field.StartsWith(k) && _field != k + "GO").OrderByDescending(k => k.Length).FirstOrDefault();
		if (p == null) return _c.transform;
		string[] tf = Parents[p].Split('.');
		// A plain name is a child of the component's own object, made the first time it is needed.
		if (tf.Length == 1) return _c.transform.Find(tf[0]) ?? Named(tf[0], _c.transform).transform;
		// An empty type part, as in ".RootGO", means the same component. Otherwise the first
		// component in the scene with that class name is used.
		Component owner = tf[0] == "" ? _c : Components(null).FirstOrDefault(c => c.GetType().Name == tf[0]);
		FieldInfo field = owner == null ? null : owner.GetType().GetField(tf[1]);
		// The holder is filled first, unless it is this very field (a window that prefixes its own labels).
		if (field != null && !(owner == _c && field.Name == _field)) FillField(owner, field);
		object target = field == null ? null : field.GetValue(owner);
		// A holder that is a GameObject gives its transform, and a Transform is used as it is.
		// Anything else falls back to the component's own object.
		return target is GameObject ? ((GameObject)target).transform : target as Transform ?? _c.transform;
	}

	static object Make(Type _t, string _name, Transform _parent, int _size)
	{
		if (_t.IsArray)
		{
			Array a = Array.CreateInstance(_t.GetElementType(), _size);
			// Elements are named after the field plus their index, e.g. RacePaths0 to RacePaths6,
			// and an array nested inside gets length 0.
			for (int i = 0; i < _size; i++) a.SetValue(Make(_t.GetElementType(), _name + i, _parent, 0), i);
			return a;
		}
		if (_t == typeof(GameObject) || _t == typeof(Transform) || _t == typeof(RectTransform))
		{
			GameObject go = Blank(_name, _parent);
			if ((WindowWords.Any(_name.Contains) && !_name.EndsWith("Label") && !_name.EndsWith("Text")) || Hidden.Contains(_name)) go.SetActive(false);
			return _t == typeof(GameObject) ? (object)go : go.transform;
		}
		if (typeof(Component).IsAssignableFrom(_t))
		{
			// An existing component of the game's own classes, of that type or a subclass, is
			// reused from anywhere in the scene. That way scripts that reference one another share
			// a single instance.
			Component existing = Components(null).FirstOrDefault(c => _t.IsInstanceOfType(c) && c.GetType().Assembly == typeof(GameController).Assembly);
			if (existing != null) return existing;
			GameObject go = Named(_name, _parent);
			// When none exists, a new object named after the field is made under the holder, and
			// the component is added only if the object lacks it.
			return go.GetComponent(_t) ?? go.AddComponent(_t);
		}
		// Other Unity objects are built with their non-public constructor, and abstract types are
		// left null.
		if (typeof(Object).IsAssignableFrom(_t)) return _t.IsAbstract ? null : Activator.CreateInstance(_t, true);
		if (_t == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(_t);
		// Strings and other plain types are left null.
		return null;
	}

	// ---- lookups for the host ----
	static IEnumerable<GameObject> All() { return EngineHost.SceneObjects(); }

	/// <summary>The scene's components, those of inactive objects too (or those of one object).</summary>
	public static IEnumerable<Component> Components(GameObject _on)
	{
		// Passing an object limits the result to that object's components; passing null covers
		// every object that EngineHost lists for the scene.
		return (_on != null ? new[] { _on } : All()).SelectMany(EngineHost.ComponentsOf);
	}

	/// <summary>An object by name or path ("Player/Collider"); only an active one when a player must see it.</summary>
	public static GameObject Find(string _path, bool _active)
	{
		// Splits only at the first '/'. In "Player/Collider/Box", an object named "Player" is
		// looked up and "Collider/Box" is searched beneath it.
		string[] parts = _path.Split(new[] { '/' }, 2);
		foreach (GameObject g in All())
		{
			if (g.name != parts[0]) continue;
			Transform t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
			// When a same-named object lacks the child, or is inactive while an active one is
			// required, the search moves on to the next object with that name.
			if (t != null && (!_active || t.gameObject.activeInHierarchy)) return t.gameObject;
		}
		return null;
	}
}
