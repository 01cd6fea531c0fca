/*
 * Color picker element for a tuning section. It registers with the scene ColorPicker component
 * and, on each change, stores the color and has the section re-evaluate.
 */
using UnityEngine;

public class VTUI_ColorPicker : VTUI_Element
{
	private Color CurrentColor;
	
	public VTUI_ColorPicker(int _value) : base(VTUI_ElementType.ColorPicker)
	{
		CurrentValue = _value;
	}
	
	public override void Build(RectTransform _el_tf, VTUI_SectionStruct _section)
	{
		SectionObj = _section;
		ElementTF = _el_tf;
		ElementTF.gameObject.GetComponent<ColorPicker>().RegisterHandler(ChangeColorHandler);
	}
	
	private void ChangeColorHandler(Color _color)
	{
		// Any pick sets the value to 1 whatever the color, so the section's default comparison
		// sees only picked versus not picked.
		CurrentValue = 1;
		CurrentColor = _color;
		SectionObj.IntHandler();
	}
	
	public Color GetColor()
	{
		return CurrentColor;
	}
}
