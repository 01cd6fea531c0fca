/*
 * Builds and drives one tuning section panel. The constructor stores the elements, defaults and a
 * price handler and, unless reloading, loads the section's camera set. Build clones a template
 * panel and stacks one copy of the switcher or color-picker template per element from the top
 * down. It then removes the templates and runs IntHandler. Each element change calls IntHandler
 * again. IntHandler applies the current values through the handler and decides whether the buy
 * button shows and what it reads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VTUI_SectionStruct
{
	private string Name;
	private VTUI_Element[] Elements;
	private Transform[] CamerasPositions;
	
	private List<int> DefaultValues;
	
	private RectTransform ContainerTF;
	private UnityEngine.UI.Text TitleLabel;
	private UnityEngine.UI.Text BuyButtonLabel;
	private UnityEngine.UI.Text ChangeCameraLabel;
	private GameObject BuyButtonGO;
	
	private Func<int[], float> GeneralHandler;
	private VTUI_ColorPicker ColorPicker;
	
	public VTUI_SectionStruct(string _title, VTUI_Element[] _elements, string[] _cameras_names, int[] _def_values, Func<int[], float> _handler, bool _reload = false)
	{
		Name = _title;
		Elements = _elements;
		GeneralHandler = _handler;
		DefaultValues = new List<int>(_def_values);

		// SetVisTunCamerasSet resets to the set's first camera, so a reload skips it and keeps the
		// current view.
		if (!_reload)
			GameObject.FindObjectOfType<RT_CameraController>().SetVisTunCamerasSet(_cameras_names);
	}
	
	public void Build(RectTransform _pattern_tf)
	{
		_pattern_tf.gameObject.SetActiveRecursively(true);
		// The template is activated so its clones start active; it is hidden again once the
		// elements are placed.
		ContainerTF = HelpUI.DuplicateTF(_pattern_tf);
		TitleLabel = HelpUI.ChildTxt(ContainerTF, "Title");
		TitleLabel.text = Name;
		
		BuyButtonGO = ContainerTF.Find("BottomButtons").Find("BuyButton").gameObject;
		BuyButtonLabel = HelpUI.ChildTxt(BuyButtonGO.transform, "Text");
		ChangeCameraLabel = HelpUI.ChildTxt(ContainerTF.Find("BottomButtons").Find("ChangeCameraButton"), "Text");
		
		RectTransform SwitcherTF = HelpUI.ChildRTF(ContainerTF, "Switcher");
		RectTransform ColorPickerTF = HelpUI.ChildRTF(ContainerTF, "ColorPicker");
		
		float PrevYPos = SwitcherTF.localPosition.y;
		
		for (int i = 0; i < Elements.Length; i++)
		{
			VTUI_Element el = Elements[i];
			RectTransform NewElement;
			
			if (el.Type == VTUI_ElementType.Switcher)
			{
				NewElement = HelpUI.DuplicateTF(SwitcherTF);
			}
			else
			{
				NewElement = HelpUI.DuplicateTF(ColorPickerTF);
				// Only one color picker is kept; with several, the last one built wins.
				ColorPicker = (VTUI_ColorPicker)el;
			}
			
			el.Build(NewElement, this);
			
			HelpUI.SetY(NewElement, PrevYPos);
			
			// Elements stack downward from the switcher template's y: with the template at 100, a
			// 60-tall first element puts the next one at 40.
			PrevYPos -= NewElement.sizeDelta.y;
		}
		
		MonoBehaviour.Destroy(SwitcherTF.gameObject);
		MonoBehaviour.Destroy(ColorPickerTF.gameObject);
		_pattern_tf.gameObject.SetActiveRecursively(false);
		
		IntHandler();
	}
	
	public void IntHandler()
	{
		List<int> CurrentValues = new List<int>();
		
		for (int i = 0; i < Elements.Length; i++)
		{
			CurrentValues.Add(Elements[i].GetValue());
		}
		
		bool AllElementsSameAsDefault = true;
		
		// Element i is compared with default i, so DefaultValues needs at least as many entries as
		// Elements.
		for (int i = 0; i < CurrentValues.Count; i++)
		{
			if (CurrentValues[i] != DefaultValues[i])
			{
				AllElementsSameAsDefault = false;
				break;
			}
		}
		
		ChangeCameraLabel.text = Localiz.Dict["TunChangeCamera"];
		VisTunScreen UC = GameObject.FindObjectOfType<VisTunScreen>();
		
		bool TunDLCIsBuyed = ShopInfo.TunDLCISBuyed;
		
		if (!TunDLCIsBuyed)
		{
			VisTunSectionE mode = UC.Mode;
			
			// Without the DLC, the section locks when its first value is a paid choice. For body
			// kits that means above both the default and 1: with default 0, value 1 passes and
			// value 2 locks. For disks or spoilers it means any nonzero value. The handler still
			// runs so the preview updates, but the buy button stays hidden.
			if (
				(mode == VisTunSectionE.BodyKits && (CurrentValues[0] > DefaultValues[0] && CurrentValues[0] > 1)) ||
				(mode == VisTunSectionE.Disks && CurrentValues[0] > 0) ||
				(mode == VisTunSectionE.Spoilers && CurrentValues[0] > 0)
			)
			{
				VisibleBuyButton(false);
				UC.VisibleLockInfo(true);
				GeneralHandler(CurrentValues.ToArray());
				return;
			}
			
			UC.VisibleLockInfo(false);
		}
		else
		{
			UC.VisibleLockInfo(false);
		}
		
		// Unchanged values hide the buy button but still go through the handler, so the preview is
		// reset too.
		if (AllElementsSameAsDefault)
		{
			VisibleBuyButton(false);
			GeneralHandler(CurrentValues.ToArray());
		}
		else
		{	
			VisibleBuyButton(true);
			float Price = GeneralHandler(CurrentValues.ToArray());
			
			// A positive price shows the buy text with the amount; zero shows the set label
			// instead.
			BuyButtonLabel.text = (Price > 0) ? (Localiz.Dict["TunBuy"] + "\n" + Localiz.Money(Price)) : Localiz.Dict["TunSet"];
		}
	}
	
	public Color GetColorPickerColor()
	{
		if (ColorPicker != null)
		{
			return ColorPicker.GetColor();
		}
		else
		{
			// Red is returned when the section has no color picker.
			return Color.red;
		}
	}
	
	private void VisibleBuyButton(bool _vis)
	{
		BuyButtonGO.SetActive(_vis);
	}
	
	public void Destroy()
	{
		MonoBehaviour.Destroy(ContainerTF.gameObject);
	}
}
