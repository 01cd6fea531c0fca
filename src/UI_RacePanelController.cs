using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Garage race grid: one plate per race, a row per stage and a column per race, so plate n is
/// RaceDatabase.RacesInfo[n]. It is open while its plates exist (CreateRaceGrid to Destroy), and
/// Start shows only while a race is selected.
/// </summary>
public class UI_RacePanelController : MonoBehaviour
{
	public GameObject RootPanelGO;
	public GameObject StartButtonGO;
	// Children "Laps" (laps and total distance), "Rivals", "Prizes" and "Result" hold Text; the
	// plate's Image is tinted to show the selection.
	public GameObject RacePatternPlate;
	public Transform PlatesContainer;

	GameController GC;
	List<GameObject> Plates = new List<GameObject>();
	int SelectedIndex = -1;

	public void Init(GameController _gc)
	{
		GC = _gc;
	}

	public void CreateRaceGrid(List<RaceGenInfo> _races)
	{
		Destroy();
		RootPanelGO.SetActive(true);
		RacePatternPlate.SetActive(false);

		Vector2 _step = RacePatternPlate.GetComponent<RectTransform>().sizeDelta;
		for (int i = 0; i < _races.Count; i++)
		{
			RaceGenInfo _race = _races[i];
			GameObject _plate = (GameObject)Instantiate(RacePatternPlate);
			Transform _tf = _plate.transform;
			_tf.parent = PlatesContainer;
			_tf.localPosition = RacePatternPlate.transform.localPosition + new Vector3(_race.RaceN * _step.x, -_race.StageN * _step.y, 0);
			_tf.localScale = Vector3.one;
			_plate.SetActive(true);

			float _lap_dist = Array.Find(RaceDatabase.Tracks, (TrackInfo _t) => _t.ID == _race.TrackID).LapDistance;
			HelpUI.ChildTxt(_tf, "Laps").text = _race.LapCount + Localiz.GetLocalizeRaceDistance(_race.LapCount, _lap_dist);
			HelpUI.ChildTxt(_tf, "Rivals").text = _race.RivalsCount.ToString();
			HelpUI.ChildTxt(_tf, "Prizes").text = Localiz.GetLocalizeRacePrizeCosts(_race.PrizeMoney, _race.PrizeRP, _race.RivalsCount);
			HelpUI.ChildTxt(_tf, "Result").text = Localiz.GetLocalizeRaceResultLabel(_race.Winner, _race.Success);

			int _n = i;
			EventTrigger.Entry _entry = new EventTrigger.Entry();
			_entry.eventID = EventTriggerType.PointerClick;
			_entry.callback.AddListener((eventData) => { GC.EventControl.RaceGridItemHandler(_n); });
			_plate.AddComponent<EventTrigger>().triggers.Add(_entry);

			Plates.Add(_plate);
		}
	}

	public void RaceItemHandler(int _block_n)
	{
		Select(_block_n);
	}

	public void DeselectRaceItemHandler()
	{
		Select(-1);
	}

	public int GetSelectedIndex()
	{
		return SelectedIndex;
	}

	public bool isOpened()
	{
		return Plates.Count > 0;
	}

	public void Destroy()
	{
		for (int i = 0; i < Plates.Count; i++)
		{
			Destroy(Plates[i]);
		}
		Plates.Clear();
		Select(-1);
		RootPanelGO.SetActive(false);
	}

	// Highlights plate _n (-1: none); Start needs a selection.
	void Select(int _n)
	{
		SelectedIndex = _n;
		for (int i = 0; i < Plates.Count; i++)
		{
			Plates[i].GetComponent<Image>().color = i == _n ? Color.yellow : Color.white;
		}
		StartButtonGO.SetActive(_n != -1);
	}
}
