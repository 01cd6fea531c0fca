using AppodealAds.Unity.Api;
using CodeStage.AdvancedFPSCounter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Drives the in-race HUD: Init localizes labels, caches the nitro button images and the FPS
/// counter, and positions the minimap camera, so it must run before the other members are used.
/// Per-race calls update the speed, lap, position, nitro and wrong-way displays, and Update watches
/// the frame rate to open a one-time low-FPS offer window. At the finish, FillRaceResultsPanel
/// clones a template line per racer and starts a coroutine that animates the level bar, rolling it
/// past 1 into the next level. It also shows ads, the pause tip and a full loading window that
/// silences audio and stores the chosen background and tip in MiddleSceneData.
/// </summary>
public class UIWrapController : MonoBehaviour {
	
	public GameObject RootPanel;
	public GameObject GiroControlRootPanel;
	public GameObject TouchControlRootPanel;
	
	public UIButton GiroBrake;
	
	public UIButton TouchBrake;
	public UIButton TouchLTurn;
	public UIButton TouchRTurn;
	
	
	public Text CurrentLapTimeLabel;
	
	public Text PositionLabel;
	public Text LapLabel;
	public Text PlayerNameLabel;

	public Text CurrentSpeedLabel;
	public Text SpeedUnitLabel;

	public Text WrongwayText;
	public Text RaceInfoText;
	
	//------------------
	
	//girl
	
	public GameObject GirlPanelGO;
	
	public Text GirlPhraseLabel;
	public Image GirlSprite;
	
	//lowfps window
	
	public GameObject LowFPSWindowGO;
	public Text[] LowFPSWindowLabels;
	
	
	//pause window
	
	public GameObject PauseWindowGO;
	
	
	//load window
	public GameObject LoadingWindowGO;
	public Text LoadingWindowText;
	
	public Text[] PauseMenuLabels;
	
	//result panel
	
	public GameObject RaceResultPanel;
	
	public Transform PlyaerResultPatternLine;
	public Text[] ResultWindowLabels;
	
	public Image ResultWindowPlayerLevelFill;
	
	//---------
	
	public UIMusicController MusicUI;
	
	//nitrostuff
	public Image[] NitroFillSprites;
	public GameObject NitroGiroButtonGO;
	/// <summary>
	/// Cached in Init; UpdateUserNitroValueLine enables and disables these images directly, so it
	/// needs Init to have run first.
	/// </summary>
	private Image NitroGiroButtonImage;
	
	public GameObject NitroTouchButtonGO;
	private Image NitroTouchButtonImage;
	
	public Text PauseAdviceLabel;
	public GameObject ReturnButtonGO;
	
	//private
	private int MaxSpeed;
	private string BestTime;
	
	//private
	private float WrongwayTimer;
	
	private AFPSCounter FPSCounter;
	/// <summary>
	/// Set when the low-FPS window opens and never cleared here, so the automatic check opens it at
	/// most once per component instance.
	/// </summary>
	private bool LowFPSWindowAlreadyOpen;
	/// <summary>
	/// Both timers only accumulate and are never reset, so separate dips in frame rate add up
	/// toward the thresholds.
	/// </summary>
	private float FPS_LessThan23_Timer;
	private float FPS_LessThan5_Timer;
	
	private bool AllowShowLFPSWindow;
	
	public void Init () {
		
		// Without loaded localization, it loads scene 0 and returns early, leaving every cached
		// reference unset.
		if(Localiz.Structs == null) {
		    Application.LoadLevel(0);
		    return;
		}
		
		MusicUI = FindObjectOfType<UIMusicController>();
		MusicUI.ForcedHideMusicPanel();
		
		for(int i = 0; i < PauseMenuLabels.Length; i++) {
		    // Each pause label takes the entry at its own index, so the localized struct needs at
		    // least as many entries as there are labels.
		    PauseMenuLabels[i].text = Localiz.Structs["RacePauseMenuLabels"][i];
		}
		
		LoadingWindowText.text = Localiz.Dict["LoadingLabel"];
		SpeedUnitLabel.text = Localiz.Dict["RaceLabelsSpeedUnit"];
		ReturnButtonGO.transform.Find("Text").GetComponent<Text>().text = Localiz.Dict["ReturnToRoadButtonText"].ToUpper();
		PlayerNameLabel.text = Localiz.Dict["PlayerName"];
		
		NitroGiroButtonImage = NitroGiroButtonGO.GetComponent<Image>();
		NitroTouchButtonImage = NitroTouchButtonGO.GetComponent<Image>();
		
		Transform minimap_cameratr = GameObject.Find("Minimap_Camera").transform;
		Vector3 _mmc_pos  = minimap_cameratr.position;
		// Pushes the minimap camera further back on wider screens. At 4:3 (about 1.333) z is about
		// -1907, and at 16:9 (about 1.778) z is about -1900 - 0.448 * 2090, or roughly -2836.
		_mmc_pos.z = -1f * (1900f + ( (float)Screen.width / (float)Screen.height - 1.33f) * 2090f );
		minimap_cameratr.position = _mmc_pos;
		    
		FPSCounter = AFPSCounter.Instance;
		
		// Read once here, so a change to the setting during the race does not affect
		// LowFPS_Update.
		AllowShowLFPSWindow = GraphicSettings.AllowShowLowFPSWindowState();
	}
	
	public void VisibleRaceResultPanel(bool _vis) {
		RaceResultPanel.SetActiveRecursively(_vis);
	}

	public void ShowLowFPSWindow() {

		Debug.Log ("ShowLowFPSWindow");

		LowFPSWindowGO.SetActiveRecursively(true);
		
		LowFPSWindowLabels[0].text = Localiz.Dict["LowFPSWindow_Title"];
		LowFPSWindowLabels[1].text = Localiz.Dict["LowFPSWindow_Text"];
		// The two buttons take the first two default button labels, and their order matches the
		// Yes and No handlers wired in the scene.
		LowFPSWindowLabels[2].text = Localiz.Structs["CW_WindowDefaultButtons"][0];
		LowFPSWindowLabels[3].text = Localiz.Structs["CW_WindowDefaultButtons"][1];
		
		LowFPSWindowAlreadyOpen = true;
		
		AnalyticsController.Instance.SendEvent("fps","show_lowfps_window");
		RaceManager.instance.ShowFPSWindowOpened = true;
	}

	/// <summary>
	/// Shows nothing when ads are disabled or before the first counted race (RacesCount below 1).
	/// Otherwise it prefers a loaded rewarded video, falls back to a loaded interstitial, and does
	/// nothing if neither is ready.
	/// </summary>
	public void ShowNonSkipVideoOrInterstitialAd ()
	{
		if (ShopInfo.AdDisabled)
			return;
		
		int _cur_race_count = PlayerPrefs.GetInt("RacesCount", 0);

		if (_cur_race_count < 1)
			return;
		
		if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)) {
			Appodeal.show(Appodeal.REWARDED_VIDEO);
		}
		else if (Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {			
			Appodeal.show(Appodeal.INTERSTITIAL);
		}
	}


	public void UpdatePauseAdviceLabel() {
		
	    // The integer overload excludes the upper bound, giving indices 0 to 5, so the Advices
	    // struct needs at least six entries.
	    int _ind = UnityEngine.Random.RandomRange(0,6);
	    
	    PauseAdviceLabel.text = string.Format(Localiz.Dict["AdvicePattern"], Localiz.Structs["Advices"][_ind]);
	    
	}
	
	public void HideLowFPSWindow() {
		LowFPSWindowGO.SetActiveRecursively(false);
		
		RaceManager.instance.ShowFPSWindowOpened = false;
	}
	
	public void LowFPS_YesHandler() {
		HideLowFPSWindow();
		
		// Yes saves a graphics level and applies a new one, records that the window was accepted,
		// then refreshes scene objects that depend on the level.
		GraphicSettings.SaveLevel(1);
		GraphicSettings.SetLevel(-1);
		
		GraphicSettings.SetShowedLowFPSWindow(true);
		
		GraphicSettings.UpdateDynamicObjects();

		AnalyticsController.Instance.SendEvent ("fps", "low_fps_window_offer_1");
	}
	
	public void LowFPS_NoHandler() {
		HideLowFPSWindow();
		
		// No only records the refusal and logs analytics; graphics settings are left unchanged.
		GraphicSettings.SetShowedLowFPSWindow(false);

		AnalyticsController.Instance.SendEvent ("fps", "low_fps_window_offer_0");
	}
	
	//-----------------------------
	
	private void Update () {
		
		LowFPS_Update();
		
	}
	
	private void LowFPS_Update() {
		
		// Frame rate is checked only when the window is allowed and the race has started, so
		// timers do not run during countdown or menus.
		if(AllowShowLFPSWindow && RaceManager.instance.raceStarted) {
		    
		    float _fps = FPSCounter.fpsCounter.LastValue;
		    
		    // Under 23 FPS adds to the first timer, and under 5 FPS also adds to the second. A
		    // steady 15 FPS opens the window after more than 5 seconds in total, and a steady 3
		    // FPS after more than 2 seconds.
		    if(_fps < 23) {
			FPS_LessThan23_Timer += Time.deltaTime;
			
			if(_fps < 5) {
			    FPS_LessThan5_Timer += Time.deltaTime;
			}
			
			if(FPS_LessThan23_Timer > 5f || FPS_LessThan5_Timer > 2f) {
			    
			    if(!LowFPSWindowAlreadyOpen) {
				ShowLowFPSWindow();
			    }
			    
			}
		
		    }

		}

	}
	
	public void DestroyRestartAndExitButton() {
		
	    // Finds Pause_Panel under the object named Canvas and destroys only its Exit child.
	    Transform _pausepanel = GameObject.Find("Canvas").transform.Find("Pause_Panel");
	    
	    Destroy(_pausepanel.Find("Exit").gameObject);
	}
	
	/// <summary>
	/// Prize is divided by 1000 before formatting, so 25000 shows as 25. Each racer line is cloned
	/// from the template and placed 55 units below the previous one in finish order.
	/// </summary>
	public void FillRaceResultsPanel(bool _win, int _cur_level, float _st_point, float _end_point, float _prize, float _rp, List<FinishRacerInfo> _racers_info) {
		ExternalController.Instance.AdControl.VisibleRaceBanner(true);
		
		RaceSoundController.Instance.PlayRaceResult(_win);
		
		ResultWindowLabels[0].text = Localiz.Dict[_win ? "RaceWinTitle" : "RaceNotWinTitle"].ToUpper();
		
		ResultWindowLabels[1].text = Localiz.Structs["RaceResultsPanelLabels"][0].ToUpper();
		ResultWindowLabels[2].text = Localiz.RP(_rp);
		
		ResultWindowLabels[3].text = string.Format(Localiz.Structs["RaceResultsPanelLabels"][1], _cur_level).ToUpper();
		
		ResultWindowLabels[4].text = Localiz.Money(_prize/1000f);
		
		ResultWindowLabels[5].text = Localiz.Structs["RaceResultsPanelLabels"][4].ToUpper();
		ResultWindowLabels[6].text = Localiz.Structs["RaceResultsPanelLabels"][5].ToUpper();
		
		RectTransform _pattern_line = PlyaerResultPatternLine.gameObject.GetComponent<RectTransform>();
		
	  
		for(int i = 0; i < _racers_info.Count; i++) {
		    
		    Debug.Log("create user " + i);
		    
		    int _racer_id = _racers_info[i].ID;
		    
		    RectTransform _tmp = ((GameObject)Instantiate(_pattern_line.gameObject)).GetComponent<RectTransform>();
		    _tmp.parent = _pattern_line.parent;
		    
		    Vector3 _tmp_pos = _pattern_line.localPosition;
		    _tmp_pos.y -= i * 55;
		    
		    _tmp.localPosition = _tmp_pos;
		    
		    _tmp.localScale = Vector3.one;
		    
		    _tmp.Find("Place").gameObject.GetComponent<Text>().text = (i+1).ToString();
		    
		    // A racer with ID -1 still gets its place number but keeps the template's image and
		    // name.
		    if(_racer_id == -1)
			continue;
		    
		    // Photos are looked up with ID + 1 while names use the ID directly, so ID 0 maps to
		    // sprite 1 and name entry 0.
		    _tmp.Find("Image").gameObject.GetComponent<Image>().sprite = 
			(Sprite)Resources.Load(
			    "RivalsPhotos/Sprites/" +
			    (_racer_id + 1).ToString(), typeof(Sprite)
			);
		    
		    _tmp.Find("Name").gameObject.GetComponent<Text>().text =
			    Localiz.Structs["RivalsNames"][_racer_id];
		}
		
		// Destroying the template after cloning leaves only the filled lines visible.
		Destroy(_pattern_line.gameObject);
		
		StartCoroutine(FillLevelLineAfterFinishRace(_cur_level, _st_point, _end_point));
	}
	
	public void VisibleReturnButton(bool _vis) {
		ReturnButtonGO.SetActiveRecursively(_vis);
	}
	
	/// <summary>
	/// After a one-second wait, the fill advances by 0.1 per second, one step per frame, and wraps
	/// past 1. For example, 0.8 to 1.3 fills to the end, restarts from 0 and stops near 0.3, and
	/// the label switches once to level + 1 when crossing 1.
	/// </summary>
	IEnumerator FillLevelLineAfterFinishRace(int _level, float _st_point, float _end_point) {
	    
	    ResultWindowPlayerLevelFill.fillAmount = _st_point;
	    
	    yield return new WaitForSeconds(1f);
	    
	    bool _new_level_check = _end_point > 1f;
	    
	    float _tmp_point = _st_point;
	    
	    while(_tmp_point < _end_point) {
		
		// sometimes crash
		if (ResultWindowPlayerLevelFill == null)
			yield break;
		if (!ResultWindowPlayerLevelFill.gameObject.active)
			yield return new WaitForEndOfFrame ();

		_tmp_point += Time.deltaTime * 0.1f;
		
		ResultWindowPlayerLevelFill.fillAmount = (_tmp_point > 1f) ? _tmp_point - 1f : _tmp_point;
		
		if(_tmp_point > 1f && _new_level_check) {
		    ResultWindowLabels[3].text = string.Format(Localiz.Structs["RaceResultsPanelLabels"][2], _level+1).ToUpper();
		    _new_level_check = false;
		}
		
		yield return 0;
	    }
	    
	    yield return null;
	}
	
	/// <summary>
	/// Splits one value across three bars. For 2.5, bar 0 gets 1, bar 1 gets 1.5 (shown full
	/// because fill amounts clamp to 0..1), and bar 2 gets 0.5. A negative value leaves bar 0
	/// unchanged, and both nitro buttons show only above zero.
	/// </summary>
	public void UpdateUserNitroValueLine(float _value) {
		
		if(_value > 2f) {
		    NitroFillSprites[2].fillAmount = Mathf.Min(_value - 2f, 3f);
		} else {
		    NitroFillSprites[2].fillAmount = 0f;
		}
		
		if(_value > 1f) {
		    NitroFillSprites[1].fillAmount = Mathf.Min(_value - 1f, 2f);
		} else {
		    NitroFillSprites[1].fillAmount = 0f;
		}
		
		if(_value >= 0f) {
		    NitroFillSprites[0].fillAmount = Mathf.Min(_value, 1f);
		}
		
		NitroTouchButtonImage.enabled = _value > 0f;
		NitroGiroButtonImage.enabled = _value > 0f;
		
	}
	
	public void OpenFullLoadingWindow() {
	    
	    //off all music
	    AudioSource[] _all_as = FindObjectsOfType<AudioSource>();
	    
	    // Every AudioSource except those on an object named MusicControllerGO is disabled, so only
	    // music keeps playing behind the loading screen.
	    for(int i = 0; i < _all_as.Length; i++) {
		if(_all_as[i].gameObject.name != "MusicControllerGO")
		    _all_as[i].enabled = false;
	    }
	    
	    // Backgrounds 1 to 6 are possible, because the integer upper bound is exclusive.
	    Sprite _tmp_sprite = (Sprite)Resources.Load("LoadingBackgrounds/" + UnityEngine.Random.RandomRange(1,7).ToString(), typeof(Sprite));
	    
	    LoadingWindowGO.transform.Find("Background").GetComponent<Image>().sprite = _tmp_sprite;
	    
	    MiddleSceneData.LoadBackground = _tmp_sprite;
	    
	    string[] _advices_temp = Localiz.Structs["Advices"];
	    
	    // A zero on the first draw is kept, while any other result is redrawn, so index 0 ends up
	    // slightly more likely than the rest.
	    int _ind = UnityEngine.Random.RandomRange(0,_advices_temp.Length);
	    if(_ind != 0)
		_ind = UnityEngine.Random.RandomRange(0,_advices_temp.Length);
	    
	    MiddleSceneData.Advice = string.Format(Localiz.Dict["AdvicePattern"],
	    _advices_temp[_ind]);
	    
	    LoadingWindowGO.transform.Find("AdviceLabel").GetComponent<Text>().text = MiddleSceneData.Advice;
	    
	    PauseWindowGO.SetActiveRecursively(false);
	    LoadingWindowGO.SetActiveRecursively(true);
	    GirlPanelGO.SetActiveRecursively(false);
	}

	public void VisibleMainPanel(bool _vis) {
		RootPanel.SetActiveRecursively(_vis);

		if(_vis) {
		    
		    // Exactly one control panel is activated, chosen to match the current control type.
		    GiroControlRootPanel.SetActiveRecursively(ControlSettings.CurrentControlType == ControlTypeE.Giro);
		    TouchControlRootPanel.SetActiveRecursively(ControlSettings.CurrentControlType == ControlTypeE.Touch);
		    
		}
	}
	
	public void ShowGirl(string _name, string _phrase) {
		GirlPanelGO.SetActiveRecursively(true);
		
		// The name is used directly as a Resources path for the girl sprite.
		GirlSprite.sprite = (Sprite)Resources.Load(_name, typeof(Sprite));
		GirlPhraseLabel.text = _phrase;
	}

	/// <summary>
	/// Formats seconds as minutes:seconds:milliseconds, with the milliseconds truncated rather than
	/// rounded. For example, 83.456 gives 1 minute, 23 seconds and about 456 ms, or "01:23:456",
	/// and exactly zero gives a dashed placeholder.
	/// </summary>
	public string BestTimeToString(float _best) {
		Debug.Log (_best);
		if(_best == 0)
			return "--:--:---";
		
		int _tmp_ms = (int)( (_best - Mathf.FloorToInt(_best) ) * 1000);
		
		int _tmp_sec = Mathf.FloorToInt(_best);
		
		int _tmp_min = _tmp_sec / 60;
		_tmp_sec = _tmp_sec % 60;
		
		return string.Format("{0:00}:{1:00}:{2:000}", _tmp_min, _tmp_sec, _tmp_ms);
	} 
	
	public void UpdateBestTime() {
		BestTime = BestTimeToString(RaceManager.instance.WrapC.GetBestTime());
	}
	
	/// <summary>
	/// Only the current lap time is displayed; the previous and total values are ignored.
	/// </summary>
	public void SetLapTimesLabels(string _current, string _prev, string _total) {
		
		CurrentLapTimeLabel.text = _current;
	}
	
	public void SetLapAndPositionLabels(string _laps, string _pos) {
		string[] _otherLabels = new string[] {
			Localiz.Dict["RaceLabelsLaps"],
			Localiz.Dict[ "RaceLabelsRank"]
		};
		
		// The localized strings are format patterns that take the lap and position text as
		// argument {0}.
		LapLabel.text = string.Format(_otherLabels[0], _laps);
		PositionLabel.text = string.Format(_otherLabels[1], _pos);
	}
	
	public void SetSpeedLabels(int _speed) {
		if(_speed > MaxSpeed) {
			MaxSpeed = _speed;
		}
		
		CurrentSpeedLabel.text = _speed.ToString();
	}
	
	/// <summary>
	/// The message appears only once wrong-way has been reported continuously for more than 2
	/// seconds of accumulated frame time, which assumes a call every frame; false clears it and
	/// restarts the count.
	/// </summary>
	public void VisibleWrongWayText(bool _visible) {
		if(_visible) {
			if(WrongwayTimer > 2f) {
				WrongwayText.text = Localiz.Dict["RaceWrongDirection"];
			}
			
			WrongwayTimer += Time.deltaTime;
		}
		else {
			WrongwayText.text = string.Empty;
			WrongwayTimer = 0f;
		}
	}
	
	public void VisibleBestTimerText(bool _visible) {
		
		if(_visible) {
			
			RaceInfoText.text = Localiz.Dict["RaceNewClassBestTime"];
			
		}
		else {
			RaceInfoText.text = string.Empty;
		}

		// The best-time string is recomputed on every call, whether the label is shown or cleared.
		UpdateBestTime();
	}
}
