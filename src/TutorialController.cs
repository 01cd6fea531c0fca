using UnityEngine;

/// <summary>
/// First-race hints. Stages: 0 turn, 1 nitro, 2 brake. The nitro hint stays until the player
/// fires nitro (RaceWrapController.EnableUserNitro calls HideAllStages); the others hide after
/// HintTime seconds or when another hint shows.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static bool Active;
	public static bool WaitNitroInput;

	public GameObject[] Stages;
	public float HintTime = 4f;

	float HintTimer;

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
		HintTimer = WaitNitroInput ? 0 : HintTime;
	}

	public void HideAllStages()
	{
		for (int i = 0; i < Stages.Length; i++)
		{
			Stages[i].SetActive(false);
		}
		WaitNitroInput = false;
	}

	void Update()
	{
		if (HintTimer > 0)
		{
			HintTimer -= Time.deltaTime;
			if (HintTimer <= 0)
				HideAllStages();
		}
	}
}
