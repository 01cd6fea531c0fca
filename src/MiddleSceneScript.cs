/*
 * Runs a loading screen: Start shows the optional background, the localized loading label and the
 * advice text from MiddleSceneData, then loads the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiddleSceneScript : MonoBehaviour
{
	#region fields
	public Text LoadingText;
	public Text AdviceText;
	public Image LoadingWindowGO;
    #endregion

	#region methods
	private void Start()
    {
        if (MiddleSceneData.LoadBackground != null)
        {
            LoadingWindowGO.sprite = MiddleSceneData.LoadBackground;
        }
        LoadingText.text = Localiz.Dict["LoadingLabel"];
		AdviceText.text = MiddleSceneData.Advice;
		Application.LoadLevel(MiddleSceneData.NextScene);
	}
	#endregion
}
