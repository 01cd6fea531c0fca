/*
 * Plays races through the harness to check in-race behaviour: track and car setup, HUD, nitro,
 * tutorial stages, respawn, trigger zones, finish screens, story branches, best time, the low-FPS
 * offer, restart and exit, and race music. FirstRace reaches the running first race of a new
 * install; GridRace wins that race and then starts grid races, with a hook to change the garage
 * before the last one. Car, Speed and Paint read a car by tag, its velocity along z and a child
 * mesh's material colour.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests
{
	// A new game up to its first race running: the intro, the story before the race, the countdown.
	static RaceWrapController FirstRace()
	{
		// Each call is a new install, so no progress carries over between uses.
		Game.NewInstall();
		Game.Story();
		Game.Do("wait 3");
		Game.Story();
		Game.Do("wait 1");
		return Game.One<RaceWrapController>();
	}

	// The first race won, then _n races from the grid (each but the last won and left), _garage before the last.
	static RaceWrapController GridRace(int _n = 1, Action _garage = null)
	{
		FirstRace();
		// From the third race the grid needs a connection: a reachable address gives it.
		ExternalController.CheckURL = "file://" + typeof(RaceTests).Assembly.Location;
		// With _n = 2: the first race is won and the garage starts grid race 5; that race is won
		// and left, _garage runs, and grid race 5 starts again.
		for (int i = 0; i < _n; i++)
		{
			// On the first pass the race is the running first race; later passes finish the grid
			// race started at the end of the previous pass.
			Game.Do(i == 0 ? "wait 1" : "wait 0", "key I");
			Game.Story();
			// The first race returns to the garage by itself after its story; grid races have to
			// be left with Exit.
			Game.Do(i == 0 ? "wait 1" : "call RaceUI.Exit", "wait 1");
			Game.Story();
			if (i == _n - 1) _garage?.Invoke();
			Game.Do("call UIEventConroller.OpenRaceGridButtonHandler", "call UIEventConroller.RaceGridItemHandler 5", "call UIEventConroller.StartRaceHandler", "wait 4");
		}
		return Game.One<RaceWrapController>();
	}

	static Car_Controller Car(string _tag) { return Object.FindObjectsOfType<Car_Controller>().First(c => c.tag == _tag); }

	/// <summary>
	/// Velocity along z, the axis the speed checks in these tests are made on; negative values mean
	/// moving back along it.
	/// </summary>
	static float Speed(Component _car) { return _car.GetComponent<Rigidbody>().velocity.z; }

	static Color Paint(Component _car, string _path) { return _car.transform.Find(_path).GetComponent<MeshRenderer>().material.color; }

	[Fact]
	public void FirstRaceSetsUpTrackCarsTutorialAndTraffic()
	{
		RaceWrapController rw = FirstRace();
		Car_Controller me = Car("Player");
		// The first race uses path 6, one lap and three cars, with the tutorial on.
		Assert.True(rw.RacePaths[6].gameObject.activeSelf && !rw.RacePaths[0].gameObject.activeSelf && Game.Shows("Lap 1/1") && Game.Shows("Place 3/3") && TutorialController.Active);
		Assert.Equal(new[] { 300, 0.85f, 35 }, new[] { me.engineTorque, me.steerHelper, me.maxSteerAngle });
		Assert.Equal(Color.yellow, Paint(me, "Body/kit_0/body"));
		// Every opponent is painted in one of the rival colours and starts with cautionSpeed 0.19.
		Assert.All(Object.FindObjectsOfType<OpponentControl>().Where(c => c.tag == "Opponent"), c => Assert.True(rw.RivalsCarColors.Contains(Paint(c, "Body/kit_standart/body")) && c.cautionSpeed == 0.19f));
		Game.Do("touch Player/Collider StartLineTraffic", "touch Player TrafficPatterns0(Clone)");
		// The two touches must leave three root objects on layer 14, and the touched traffic gets
		// a Rigidbody.
		Assert.Equal(3, EngineHost.SceneObjects().Count(g => g.layer == 14 && g.transform.parent == null));
		Assert.NotNull(GameObject.Find("TrafficPatterns0(Clone)").GetComponent<Rigidbody>());
	}

	[Fact]
	public void HudShowsSpeedWrongWayAndChosenControls()
	{
		GridRace(1, () => Game.Do("call UIControlSettingsPanelController.SelectControlType 1", "call UIControlSettingsPanelController.SelectBehaviourType 1"));
		UIWrapController ui = Game.One<UIWrapController>();
		Car_Controller me = Car("Player");
		// Touch control with behaviour type 1 shows the touch panel and sets steerHelper to 0.3,
		// against 0.85 in the first race.
		Assert.True(ui.TouchControlRootPanel.activeInHierarchy && !ui.GiroControlRootPanel.activeInHierarchy && me.steerHelper == 0.3f);
		me.currentSpeed = 50;
		// Moves the car from x = 90 down to 1, one step per 0.03-second wait, to raise the
		// wrong-way warning.
		for (int x = 90; x > 0; x--, Game.Do("wait 0.03")) me.transform.position = new Vector3(x, 0, 0);
		Assert.True(Game.Shows("[CurrentSpeedLabel] 80") && Game.Shows("Wrong way"));
		Game.Do("wait 0.1");
		// The warning clears 0.1 seconds after the car stops being moved.
		Assert.False(Game.Shows("Wrong way"));
	}

	[Fact]
	public void NitroPickupFillsBarAndFiringBoostsUntilDrained()
	{
		FirstRace();
		UIWrapController ui = Game.One<UIWrapController>();
		Game.Do("touch Player/Collider NitroPickup");
		// One pickup fills the first of the three bars to 0.4.
		Assert.Equal(new[] { 0.4f, 0, 0 }, ui.NitroFillSprites.Select(s => s.fillAmount));
		Game.Do("call RaceWrapController.EnableUserNitro", "wait 1");
		// While firing, the particles show, the pickup is gone and the nitro button's image is on.
		Assert.True(GameObject.Find("Player/NitroParticles(Clone)") != null && GameObject.Find("NitroPickup") == null && ui.NitroTouchButtonGO.GetComponent<Image>().enabled);
		Game.Do("wait 1");
		Assert.True(GameObject.Find("Player/NitroParticles(Clone)") == null && !ui.NitroTouchButtonGO.GetComponent<Image>().enabled);
		// After the nitro is drained, the car's z speed must lie between 4.5 and 5.5.
		Assert.InRange(Speed(Car("Player")), 4.5f, 5.5f);
	}

	[Fact]
	public void TutorialNitroStageWaitsForNitroAndEndsOnThirdPickup()
	{
		RaceWrapController rw = FirstRace();
		GameObject[] stages = Game.One<TutorialController>().Stages;
		Game.Do("touch Player/Collider NitroTrigger");
		// The trigger turns on only the middle stage.
		Assert.Equal(new[] { false, true, false }, stages.Select(s => s.activeSelf));
		Game.Do("call RaceWrapController.EnableUserNitro", "wait 0.6", "touch Player/Collider NitroTrigger", "wait 0.6", "touch Player/Collider NitroPickup");
		Assert.True(stages[1].activeSelf && rw.TutorialNitroStagePassed);
		Game.Do("wait 0.6", "touch Player/Collider NitroTrigger", "call RaceWrapController.EnableUserNitro");
		// After the third pickup the count is 3 and every stage is off.
		Assert.True(rw.UserNitroPickedCount == 3 && !stages.Any(s => s.activeSelf));
	}

	[Fact]
	public void ReturnButtonShowsForStoppedCarAndRespawnsOnPath()
	{
		FirstRace();
		Game.Do("wait 7");
		// Stopped for seven seconds, the button is not yet shown; by 10.5 seconds it is.
		Assert.False(Game.Shows("BACK TO ROAD"));
		Game.Do("wait 3.5");
		Assert.True(Game.Shows("BACK TO ROAD"));
		Car("Player").transform.position = new Vector3(190, 0, 15);
		Game.Do("call RaceWrapController.RespawnPlayer", "wait 2.5");
		// Respawned from off the path at (190, 0, 15), the car lands exactly on (200, 0, 0) and
		// the button goes.
		Assert.True(Car("Player").transform.position.Equals(new Vector3(200, 0, 0)) && !Game.Shows("BACK TO ROAD"));
		Game.Do("wait 1");
		// A second later, still stopped, the button is back.
		Assert.True(Game.Shows("BACK TO ROAD"));
	}

	[Fact]
	public void LampsLightsZonesAndNearTriggerActOnCars()
	{
		FirstRace();
		Car_Controller me = Car("Player"), rival = Car("Opponent");
		me.currentSpeed = 50;
		rival.currentSpeed = 80;
		string r = "touch " + rival.name + "/Collider ";
		// The player hits a lamp and the trouble trigger while the rival goes through the traffic
		// light, the player's rear trigger and the caution zone.
		Game.Do("touch Player/Collider StreetLamp", "touch Player/Collider SecondRaceTroubleTrigger", r + "TrafficLight", r + "Player/UserCarRearTriggerPattern", r + "CautionZone", "touch Player/Collider IncreaseCullDistance");
		// The hit throws the player back, removes the lamp and gives the pillars a Rigidbody of
		// mass 50.
		Assert.True(Speed(me) < -5 && GameObject.Find("StreetLamp") == null && GameObject.Find("PillarsPatterns0(Clone)").GetComponent<Rigidbody>().mass == 50);
		Assert.True(GameObject.Find("PillarsPatterns1(Clone)") != null && GameObject.Find("Player_Camera").GetComponent<Camera>().farClipPlane == 1500);
		Assert.Equal(0.15f, rival.GetComponent<OpponentControl>().cautionSpeed);
		// The rival, set to 80, ends with a z speed between -21.2 and -21.1.
		Assert.InRange(Speed(rival), -21.2f, -21.1f);
		// After five seconds the rival leaves the caution zone, which must restore its
		// cautionSpeed.
		Game.Do("wait 5", "leave " + rival.name + "/Collider CautionZone");
		// Not leading, the player gets no scripted win from the trouble trigger.
		Assert.True(GameObject.Find("PillarsPatterns0(Clone)") == null && rival.GetComponent<OpponentControl>().cautionSpeed == 0.19f && MiddleSceneData.AfterRaceData == null);
	}

	[Fact]
	public void RivalCrashesIntoAPlainPillar()
	{
		FirstRace();
		Car("Opponent").currentSpeed = 80;
		Game.Do("touch " + Car("Opponent").name + "/Collider JustPillar");
		// A plain pillar throws the rival back and stays in place.
		Assert.True(Speed(Car("Opponent")) < -8 && GameObject.Find("JustPillar") != null);
	}

	[Fact]
	public void ShadowZoneDarkensCarUntilLeft()
	{
		FirstRace();
		Game.Do("touch Player/Collider ShadowZone", "wait 0.2");
		// Inside the zone the brake lights turn dark grey; on leaving they are white again.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1), Paint(Car("Player"), "Brakelights"));
		Game.Do("leave Player/Collider ShadowZone", "wait 0.2");
		Assert.Equal(Color.white, Paint(Car("Player"), "Brakelights"));
	}

	[Fact]
	public void FinishShowsPlacePrizeLevelBarRowsAndStreaks()
	{
		GridRace();
		// Grid race 5 lost; its prize and the after-race story show.
		Game.Do("key L", "wait 3");
		Assert.True(Game.Shows("YOU LOSE") && Game.Shows("[ResultWindowLabels2] R0.4K") && Game.Shows("AFTER RACE 3 LINE 1"));
		Transform[] rows = EngineHost.SceneObjects().Where(g => g.name == "PlyaerResultPatternLine(Clone)").Select(g => g.transform).ToArray();
		Func<int, string, string> cell = (i, c) => rows[i].Find(c).GetComponent<Text>().text;
		// Row 1 is the player's, in second place with an empty name; rival rows show "Rival " plus
		// their sprite's name.
		Assert.True(cell(1, "Place") == "2" && cell(1, "Name") == "" && cell(0, "Name") == "Rival " + rows[0].Find("Image").GetComponent<Image>().sprite.name);
		Assert.InRange(Game.One<UIWrapController>().ResultWindowPlayerLevelFill.fillAmount, 0.35f, 0.36f);
		// FinishN 1 is second place; the loss resets the win streak and starts a losing one.
		Assert.Equal(new[] { 1, 0, 1 }, new[] { MiddleSceneData.AfterRaceData.FinishN, PlayerPrefs.GetInt("WinCountInARow"), PlayerPrefs.GetInt("LoseCountInARow") });
	}

	[Fact]
	public void FirstRaceEndStoryFollowsWinOrLoss()
	{
		foreach (string key in new[] { "I", "L" })
		{
			FirstRace();
			Game.Do("key " + key);
			// A win and a loss each start a different line of the first race's end story.
			Assert.True(Game.Shows(key == "I" ? "AFTER RACE 2 LINE 3" : "AFTER RACE 2 LINE 1"));
			Game.Story();
			Game.Do("wait 0.1");
			// After the story the garage, level 0, is loaded.
			Assert.Equal(0, Application.loadedLevel);
		}
	}

	[Fact]
	public void StoriesBeforeAndAfterRacesUpToFinalRace()
	{
		GridRace(2, () =>
		{
			// The third DLC pack is bought before the second grid race.
			Game.Do("call UIController.OpenShopWindow", "call UIShopWindowController.BuyDLCPackHandler 2");
			UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest("dlc.third");
		});
		Assert.True(Game.Shows("EUROPE RACE 1 LINE 1"));
		Game.Story();
		Game.Do("key L");
		// A loss shows one of two girl phrases.
		Assert.True(Game.Shows("[GirlPhraseLabel] Next time") || Game.Shows("[GirlPhraseLabel] Do not give up"));
		// The RP the garage hands over: just short of level 2, then of level 9.
		Game.Do("call RaceUI.Restart", "wait 4");
		// Set after the restart, before the finish hands out RP.
		MiddleSceneData.BeforeRaceData.UserRP = 2900;
		Game.Do("key I");
		Assert.True(Game.Shows("LEVEL 2 LINE 1"));
		Game.Story();
		Game.Do("wait 3");
		// The new level's story, a girl phrase and the level-up notice show, and a new girl is
		// marked available.
		Assert.True((Game.Shows("Hi, nice car") || Game.Shows("Take me along")) && Game.Shows("LEVEL 2 REACHED") && PlayerPrefs.GetInt("NewGirlAvailable") == 1);
		Game.Do("call RaceUI.Restart", "wait 4");
		MiddleSceneData.BeforeRaceData.UserRP = MiddleSceneData.RPForLevels()[7] - 100;
		Game.Do("key I");
		Game.Story();
		Game.Do("wait 4", "key I");
		// The final story follows the last win, then the garage loads.
		Assert.True(Game.Shows("FINAL LINE 1"));
		Game.Story();
		Game.Do("wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void BestTimeIsSavedOnlyWhenBeaten()
	{
		RaceWrapController rw = GridRace();
		float best = rw.GetBestTime();
		Game.Do("wait 1", "key I");
		// A finish after one second does not beat the saved best, which stays unchanged and above
		// 0.9.
		Assert.True(!Game.Shows("New best time") && best > 0.9f && rw.GetBestTime() == best);
		Game.Do("call RaceUI.Restart", "wait 3.5", "key I");
		// After a restart a faster finish replaces the best time.
		Assert.True(Game.Shows("New best time") && Game.One<RaceWrapController>().GetBestTime() < best);
	}

	[Fact]
	public void LowFpsWindowOfferedOnceAndYesLowersGraphics()
	{
		foreach (bool yes in new[] { false, true })
		{
			FirstRace();
			Game.Do("wait 6 0.05");
			Assert.True(Game.Shows("Low FPS"));
			Game.Do("call UIWrapController.LowFPS_" + (yes ? "Yes" : "No") + "Handler");
			// Yes lowers the screen width to 853; No keeps 1280.
			Assert.True(!Game.Shows("Low FPS") && Screen.width == (yes ? 853 : 1280));
			if (yes) break;
			Game.Do("call RaceUI.Restart", "wait 3");
			Game.Story();
			Game.Do("wait 1");
			Game.Do("wait 6 0.05");
			// After No, the restarted race does not offer the window again.
			Assert.False(Game.Shows("Low FPS"));
		}
		// The Yes pass leaves graphics level 1.
		Assert.Equal(1, GraphicSettings.GetCurLevel());
	}

	[Fact]
	public void RestartReloadsRaceAndExitLoadsGarage()
	{
		GridRace();
		Game.Do("wait 2", "call RaceUI.Restart");
		// Restart reloads the race scene with the lap timer at zero.
		Assert.True(Application.loadedLevel == 2 && Car("Player").GetComponent<Statistics>().totalLapTimeCounter == 0);
		Game.Do("call RaceUI.Exit");
		// Exit loads the garage with a "Tip: " advice and a loading background set.
		Assert.True(Application.loadedLevel == 0 && MiddleSceneData.Advice.StartsWith("Tip: ") && MiddleSceneData.LoadBackground != null);
		Game.Do("wait 0.1");
		Assert.True(Game.Shows("[CarNameLabel] BANDIT"));
	}

	[Fact]
	public void RaceMusicLoopsAndSliderVolumeIsKept()
	{
		FirstRace();
		AudioSource music = MusicController.Instance.AudioS;
		AudioClip clip = music.clip;
		Game.One<UIMusicController>().VolumeSlider.value = 0.4f;
		Game.Do("call UIMusicController.SliderUpdate");
		// The slider's 0.4 reaches the music source.
		Assert.Equal(0.4f, music.volume);
		music.time = 179.5f;
		Game.Do("call RaceUI.Restart", "wait 0.1");
		// Restarting from 179.5 seconds keeps the same clip playing from its start and the slider
		// at 0.4.
		Assert.True(music.isPlaying && music.time < 1 && music.clip == clip && Game.One<UIMusicController>().VolumeSlider.value == 0.4f);
	}
}
