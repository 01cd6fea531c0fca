using UnityEngine;

/// <summary>
/// First-race hints. Stages: 0 turn, 1 nitro, 2 brake. A hint stays until another one shows; the
/// nitro hint hides when the player fires nitro (RaceWrapController.EnableUserNitro calls
/// HideAllStages).
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static bool Active;
	public static bool WaitNitroInput;

	public GameObject[] Stages;

	public void Init(RaceWrapController _rwc, bool _active)
	{
		Active = _active;
		HideAllStages();
	}

	/// <summary>
	/// CarCollisionController calls this from the track's triggers without checking for the
	/// tutorial, so outside it this does nothing.
	/// </summary>
	public void ShowStage(int _stage)
	{
		if (!Active)
			return;

		for (int i = 0; i < Stages.Length; i++)
		{
			Stages[i].SetActive(i == _stage);
		}
		WaitNitroInput = _stage == 1;
	}

	public void HideAllStages()
	{
		for (int i = 0; i < Stages.Length; i++)
		{
			Stages[i].SetActive(false);
		}
		WaitNitroInput = false;
	}
}
