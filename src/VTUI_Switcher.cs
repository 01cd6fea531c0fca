/*
 * Switcher element that steps through named variants with previous and next arrows. Build finds
 * its labels and arrows in the cloned template, labels the arrows, adds click triggers with
 * direction -1 or +1, and draws the current variant. Each click clamps the index, redraws and
 * notifies the owning section.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VTUI_Switcher : VTUI_Element
{
	private string Name;
	private string[] Variants;
	
	private UnityEngine.UI.Text NameLabel;
	private UnityEngine.UI.Text VariantLabel;
	private RectTransform[] Arrows;
	
	public VTUI_Switcher(string _name, string[] _variants, int _default) : base(VTUI_ElementType.Switcher)
	{
		Name = _name;
		Variants = _variants;
		CurrentValue = _default;
	}
	
	public override void Build(RectTransform _el_tf, VTUI_SectionStruct _section)
	{
		SectionObj = _section;
		ElementTF = _el_tf;
		
		NameLabel = ElementTF.Find("Name").gameObject.GetComponent<UnityEngine.UI.Text>();
		VariantLabel = ElementTF.Find("Variant").gameObject.GetComponent<UnityEngine.UI.Text>();
		Arrows = new RectTransform[2]
		{
			ElementTF.Find("PreviousButton").gameObject.GetComponent<RectTransform>(),
			ElementTF.Find("NextButton").gameObject.GetComponent<RectTransform>()
		};
		
		string[] Dict = new string[2] {Localiz.Dict["TunPrev"], Localiz.Dict["TunNext"]};
		
		for (int i = 0; i < 2; i++)
		{
			Arrows[i].Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = Dict[i];
			
			// dir is a fresh local on each pass, so each click closure keeps its own direction.
			int dir = (i == 0) ? -1 : +1;
			
			var clickEvent = new EventTrigger.Entry();
            		clickEvent.eventID = EventTriggerType.PointerClick;
            		clickEvent.callback.AddListener((eventData) => { ArrowHandler(dir); });

            		// Each arrow object needs an EventTrigger component for the click entry to
            		// attach to.
            		Arrows[i].gameObject.GetComponent<EventTrigger>().triggers.Add(clickEvent);
		}

		UpdateUIElement();
	}
	
	private void ArrowHandler(int _dir)
	{
		CurrentValue += _dir;
		
		if (CurrentValue < 0)
		{
			CurrentValue = 0;
		}
		
		// Clamps to the last variant: with three variants, value 2 plus 1 becomes 2 again.
		if (CurrentValue >= Variants.Length)
		{
			CurrentValue = Variants.Length - 1;
		}
		
		UpdateUIElement();
		
		SectionObj.IntHandler();
	}
	
	private void UpdateUIElement()
	{
		NameLabel.text = Name;
		VariantLabel.text = Variants[CurrentValue];
		
		// Arrows hide at the ends: with three variants, value 0 hides previous and value 2 hides
		// next.
		Arrows[0].gameObject.SetActive(CurrentValue > 0);
		Arrows[1].gameObject.SetActive(CurrentValue < Variants.Length - 1);
	}
}
