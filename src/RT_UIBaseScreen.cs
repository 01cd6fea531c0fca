/*
 * Base for UI screens. Open resolves the UI controller first, because the event and game
 * controllers are read through it. It then builds once, shrinks the root on wide screens and
 * activates the root. Build marks the screen built and fills labels from the localization table
 * named by ArrayNameInLocaliz.
 */
using UnityEngine;

public class RT_UIBaseScreen : MonoBehaviour
{
	public GameObject RootGO;
	public UnityEngine.UI.Text[] LabelsForLocalize;
	
	protected GameController GC;
	protected UIController UIC;
	protected UIEventConroller EventC;
	
	protected bool HasBuilded;
	protected string ArrayNameInLocaliz;
	
	private bool HighScreenRatioCorrect;
	private Vector3 OriginalLocalSize;

	public virtual void Open()
	{			
		if (UIC == null)
		{
			UIC = GameObject.FindObjectOfType<UIController>();
		}
		
		if (EventC == null)
		{
			EventC = UIC.GC.EventControl;
		}
		
		if (GC == null)
		{
			GC = UIC.GC;
		}
		
		if (!HasBuilded)
		{
			Build();
		}
		
		float ratio = (float)Screen.width / (float)Screen.height;
		
		if (ratio > 1.8f && !HighScreenRatioCorrect)
		{
			HighScreenRatioCorrect = true;
			// Applied once: at a 2.0 aspect ratio the factor is 1 - 0.2 * 0.7 = 0.86. The flag
			// stops the shrink from compounding on reopen.
			RootGO.transform.localScale *= 1f - (ratio - 1.8f) * 0.7f;
		}
		
		RootGO.SetActiveRecursively(true);
	}
	
	protected virtual void Build()
	{
		HasBuilded = true;
		Localize();
	}
	
	public virtual void Close()
	{
		RootGO.SetActiveRecursively(false);
	}
	
	protected virtual void Localize()
	{
		if (ArrayNameInLocaliz == string.Empty)
			return;
		
		string[] CurrentText = Localiz.Structs[ArrayNameInLocaliz];
		
		// Label i gets the i-th string of the table in upper case, so the table needs at least as
		// many entries as there are labels.
		for (int i = 0; i < LabelsForLocalize.Length; i++)
		{
			LabelsForLocalize[i].text = CurrentText[i].ToUpper();
		}
	}
}
