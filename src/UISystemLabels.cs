/*
 * Fills the race panel buttons, race info labels, the information window's continue label and both
 * loading labels with localized text. Each label in an array takes the entry at its own index in
 * the matching Localiz structure, so that structure needs at least as many entries.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class UISystemLabels : MonoBehaviour {
	public Text[] RacePanelButtonsLabels;
	public Text[] RaceInfoLabels;

	public Text IW_ContinueLabel;

	public Text SLW_Text;
	public Text FLW_Text;




	public void Init () {
		Dictionary<string, string[]> s = Localiz.Structs;
		for (int i = 0 ; i < RacePanelButtonsLabels.Length ; i++) {
			RacePanelButtonsLabels[i].text = s["RacePanelButtonsLabels"][i];
		}

		for (int i = 0 ; i < RaceInfoLabels.Length ; i++) {
			RaceInfoLabels[i].text = s["RaceInfoLabels"][i];
		}

		IW_ContinueLabel.text = Localiz.Dict["IW_ContinueLabel"];
		
		string loading_text = Localiz.Dict["LoadingLabel"];
		SLW_Text.text = loading_text;
		FLW_Text.text = loading_text;
	}
}
