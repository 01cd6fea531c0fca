using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ad-consent window, on UIController.GDPR_WindowGO. The answer goes to PlayerPrefs
/// "result_gdpr" (1 consent, 0 refusal), which AdController.Init reads once per run, so a changed
/// answer (GameController.ChangeAdConsent) ends by saving and quitting.
/// </summary>
public class GDPR : MonoBehaviour
{
	public void Open()
	{
		transform.Find("Title").gameObject.GetComponent<Text>().text = Localiz.Dict["GDPR_WindowTitle"];
		transform.Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["GDPR_WindowText"];
		transform.Find("AcceptButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["GDPR_WindowAcceptButton"];
		transform.Find("DeclineButton").Find("Text").gameObject.GetComponent<Text>().text = Localiz.Dict["GDPR_WindowDeclineButton"];
		gameObject.SetActiveRecursively(true);
	}

	// Scene buttons.
	public void AcceptHandler()
	{
		Answer(1);
	}

	public void DeclineHandler()
	{
		Answer(0);
	}

	void Answer(int _result)
	{
		PlayerPrefs.SetInt("result_gdpr", _result);
		GameController _gc = FindObjectOfType<GameController>();
		_gc.UIControl.AcceptGDPR();
		if (_gc.WhileChangingAdConsent)
		{
			_gc.ExitAfterChangeAdConsent();
		}
	}
}
