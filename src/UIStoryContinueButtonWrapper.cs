/*
 * Button click handler that advances the scene's StoryDatabase one step.
 */
using UnityEngine;

public class UIStoryContinueButtonWrapper : MonoBehaviour {
	public void Click () {
		GameObject.FindObjectOfType<StoryDatabase>().NextStep();
	}
}
