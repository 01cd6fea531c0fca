using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the upgrade screen by cloning a hidden template plate six times into a three-by-two grid.
/// Each clone is filled from the car controller's upgrade levels, prices and stat differences, and
/// is wired to forward clicks back to that controller by plate index. TempPlates tracks the clones:
/// OpenAndBuildPanel tears down an existing set first, and ClosePanel destroys them, nulls the list
/// and hides the after-upgrade window. OpenAUWindow shows a separate after-upgrade window whose
/// fill bar is animated by a coroutine from a start value to an end value.
/// </summary>
public class UIUpgradePanelController : MonoBehaviour {
	
	//---------------------
	
	public GameObject RootPanelGO;
	
	
	public GameController GC;
	
	public LoadCarsMMController CurCarController;
	
	//patern
	public RectTransform UpgradePatternPlate;
	
	public Text SwapLabel;
	public Text SwapPrice;
	
	/// <summary>
	/// Holds the cloned plates while the panel is built; null means no panel exists, and
	/// OpenAndBuildPanel uses that to decide whether to close first.
	/// </summary>
	private List<GameObject> TempPlates;
	
	//after upgrade
	
	public GameObject AUW_ParentGO;
	
	public Image AUW_Image;//LevelImage
	public Image AUW_LevelFill;//FillImage
	public Text[] AUW_Labels;
	
	//-------------------------------
	
	public void OpenAndBuildPanel() {
		
		// Destroying the previous clones before rebuilding keeps repeated opens from stacking
		// duplicate plates on top of each other.
		if(TempPlates != null) {
		    ClosePanel();
		}
		
		TempPlates = new List<GameObject>();
		
		// Looked up again on every open, which overwrites any value assigned in the inspector.
		GC = FindObjectOfType<GameController>();
		
		RootPanelGO.SetActiveRecursively(true);
		
		string[] _upgrade_names = Localiz.Structs["UpgNames"];
		// All four arrays are indexed 0 to 5 by the loop below, so each must hold at least six
		// entries.
		int[] _upgrade_levels = CurCarController.GetCurrentCarUpgradeLevels();
		float[] _upgrade_prices = CurCarController.CalculatePricesForUpgrade();
		float[] _upgrade_diffs = CurCarController.CalculateUpgradesDiff();
		
		// The template is activated so its clones start active, then deactivated after the loop so
		// only the clones remain visible.
		UpgradePatternPlate.gameObject.SetActiveRecursively(true);
		for(int i = 0; i < 6; i++) {
		    
		    // Column is i % 3 and row is i / 3; for example, i = 4 gives column 1, row 1, so the
		    // plate sits 270 units right of and 250 units below the template.
		    int _i = i % 3;
		    int _j = i / 3;
		    
		    RectTransform _plate = ((GameObject)Instantiate(UpgradePatternPlate.gameObject)).GetComponent<RectTransform>();
		    TempPlates.Add(_plate.gameObject);
		    // Sharing the template's parent keeps clones in the same layout space, so the
		    // template's local position is a valid origin.
		    _plate.parent = UpgradePatternPlate.parent;
		    
		    Vector3 _tmp_pos = UpgradePatternPlate.localPosition;
		    _tmp_pos.x += _i * 270;
		    _tmp_pos.y -= _j * 250;
		    
		    _plate.localPosition = _tmp_pos;
		    
		    _plate.localScale = Vector3.one;
		    
		    _plate.Find("Title").gameObject.GetComponent<Text>().text = _upgrade_names[i].ToUpper();
		    
		    // Icons are loaded from Resources as UpgradeIcons/1 to UpgradeIcons/6, one per plate.
		    Sprite _tmpsprite = (Sprite)Resources.Load("UpgradeIcons/" + (i+1).ToString(), typeof(Sprite));
		    _plate.gameObject.GetComponent<Image>().sprite = _tmpsprite;
		    
		    int _lvl = _upgrade_levels[i];
		    // Level 2 is treated as the top level. Level 1 shows "1->2" with a difference and
		    // price, while level 2 shows just "2" with both texts emptied.
		    bool _is_for_max_lvl = _lvl == 2;
		    
		    
		    _plate.Find("Level").gameObject.GetComponent<Text>().text = string.Format(
			Localiz.Dict["UpgLevelLabel"].ToUpper(),
			_is_for_max_lvl ? _lvl.ToString() : _lvl.ToString() + "->" + (_lvl+1).ToString()
		    );
		    _plate.Find("Diff").gameObject.GetComponent<Text>().text = _is_for_max_lvl ? string.Empty :
		    string.Format(Localiz.Structs["UpgDiffLabels"][0], Mathf.RoundToInt(_upgrade_diffs[i]));
		    _plate.Find("Price").gameObject.GetComponent<Text>().text = _is_for_max_lvl ? string.Empty : Localiz.Money(_upgrade_prices[i]);
		    
		    if(!_is_for_max_lvl) {
		    
			// A per-iteration copy is needed because the lambda would otherwise capture the single
			// loop variable and every plate would report index 6.
			int _ti = i;
			
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback.AddListener((eventData) => { UpgradeButtonHandler(_ti); });
			_plate.gameObject.GetComponent<EventTrigger>().triggers.Add(entry);

		    }
		    else {
			
			// Maxed plates get no click entry; their Button is disabled and the image is darkened
			// to signal that no upgrade remains.
			_plate.gameObject.GetComponent<Button>().enabled = false;
			_plate.gameObject.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1f);
			
		    }
		    
		}
		
		SwapLabel.text = Localiz.Dict["SwapButtonLabel"].ToUpper();
		// The swap price is computed once per build, so it reflects the car state at the moment
		// the panel was opened.
		SwapPrice.text = Localiz.Money(CurCarController.CalculatePriceForSwap());
		
		UpgradePatternPlate.gameObject.SetActiveRecursively(false);
	    
	}
	
	/// <summary>
	/// Fills the after-upgrade window: the icon uses _id + 1 like the plates, label 1 is formatted
	/// with the car level, and label 2 is blanked unless the bar ends nearly full.
	/// </summary>
	public void OpenAUWindow(int _id, int _car_level, float _st_point, float _end_point) {
	    
	    Sprite _tmpsprite = (Sprite)Resources.Load("UpgradeIcons/" + (_id+1).ToString(), typeof(Sprite));
	    
	    string[] _labels_texts = new string[AUW_Labels.Length];
	    
	    for(int i = 0; i < _labels_texts.Length; i++) {
		// The localized struct must have at least as many entries as AUW_Labels, or indexing
		// fails.
		_labels_texts[i] = Localiz.Structs["AfterUpgradeWindowLabels"][i];
	    }
	    
	    _labels_texts[1] = string.Format(_labels_texts[1], _car_level);
	    
	    
	    
	    // Below 0.98 the bar is not considered full, so label 2 is cleared; at 0.98 or above it
	    // stays.
	    if(_end_point < 0.98f) {
	      _labels_texts[2] = string.Empty;
	    }
	    
	    AUW_ParentGO.SetActiveRecursively(true);
	    
	    AUW_Image.sprite = _tmpsprite;
	    
	    for(int i = 0; i < AUW_Labels.Length; i++) {
		AUW_Labels[i].text =  _labels_texts[i].ToUpper();
		    Debug.Log(_labels_texts[i].ToUpper());
	    }
	    
	    StartCoroutine( FillLevelLineInAUW(_st_point,_end_point));
	}
	
	public void CloseAUWindow() {
	    AUW_ParentGO.SetActiveRecursively(false);
	}
	
	//-------------------
	
	IEnumerator FillLevelLineInAUW(float _st_point, float _end_point) {
	    
	    AUW_LevelFill.fillAmount = _st_point;
	    
	    yield return new WaitForSeconds(0.5f);
	    
	    float _tmp_point = _st_point;
	    
	    while(_tmp_point < _end_point) {
		float _t = Time.deltaTime;
		_tmp_point += _t * 0.1f;
		AUW_LevelFill.fillAmount = _tmp_point;
		yield return new WaitForSeconds(_t);
	    }
	    
	    yield return null;
	    
	}
	
	//----------------------------
	
	public void UpgradeButtonHandler(int _id) {
	    
	    GarageSoundController.Instance.PlayUIClick();
	    
	    Debug.Log("click " + _id);
	    
	    CurCarController.UpgradeCarHandler(_id);
	}
	
	public void SwapButtonHandler() {
	    GarageSoundController.Instance.PlayUIClick();
	    
	    Debug.Log("swap");
	    
	    CurCarController.SwapCarHandler();
	}
	
	
	/// <summary>
	/// Expects a built panel, because it iterates TempPlates without a null check; afterwards
	/// TempPlates is null, which lets the next open skip the teardown.
	/// </summary>
	public void ClosePanel() {
	  
	    RootPanelGO.SetActiveRecursively(false);
	  
	    //destroy panels
	    for(int i = 0; i < TempPlates.Count; i++) {
		Destroy(TempPlates[i]);
	    }
	    
	    TempPlates = null;
	    
	    CloseAUWindow();
	}
}
