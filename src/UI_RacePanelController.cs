using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Garage race grid: one plate per race, a row per stage and a column per race, so plate n is
/// RaceDatabase.RacesInfo[n]. It is open while its plates exist (CreateRaceGrid to Destroy).
/// </summary>
public class UI_RacePanelController : MonoBehaviour
{
	public GameObject RootPanelGO;
	// Children "Laps" (laps and total distance), "Rivals", "Prizes" and "Result" hold Text; the
	// plate's Image is tinted to show the selection.
	public RectTransform RacePatternPlate;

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

		for (int i = 0; i < _races.Count; i++)
		{
			RaceGenInfo _race = _races[i];
			RectTransform _tf = HelpUI.DuplicateTF(RacePatternPlate);
			_tf.localPosition += new Vector3(_race.RaceN * _tf.sizeDelta.x, -_race.StageN * _tf.sizeDelta.y, 0);
			_tf.gameObject.SetActive(true);

			float _lap_dist = Array.Find(RaceDatabase.Tracks, (TrackInfo _t) => _t.ID == _race.TrackID).LapDistance;
			HelpUI.ChildTxt(_tf, "Laps").text = _race.LapCount + Localiz.GetLocalizeRaceDistance(_race.LapCount, _lap_dist);
			HelpUI.ChildTxt(_tf, "Rivals").text = _race.RivalsCount.ToString();
			HelpUI.ChildTxt(_tf, "Prizes").text = Localiz.GetLocalizeRacePrizeCosts(_race.PrizeMoney, _race.PrizeRP, _race.RivalsCount);
			HelpUI.ChildTxt(_tf, "Result").text = Localiz.GetLocalizeRaceResultLabel(_race.Winner, _race.Success);

			int _n = i;
			EventTrigger.Entry _entry = new EventTrigger.Entry();
			_entry.eventID = EventTriggerType.PointerClick;
			_entry.callback.AddListener((eventData) => { GC.EventControl.RaceGridItemHandler(_n); });
			_tf.gameObject.AddComponent<EventTrigger>().triggers.Add(_entry);

			Plates.Add(_tf.gameObject);
		}
		RacePatternPlate.gameObject.SetActive(false);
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

	// Highlights plate _n (-1: none).
	void Select(int _n)
	{
		SelectedIndex = _n;
		for (int i = 0; i < Plates.Count; i++)
		{
			Plates[i].GetComponent<Image>().color = i == _n ? Color.yellow : Color.white;
		}
	}
}
