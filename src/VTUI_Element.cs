/*
 * Base for tuning section elements: type, UI transform, owning section and an integer value that
 * subclasses change and the section reads.
 */
using UnityEngine;

public class VTUI_Element
{
	public VTUI_ElementType Type;
	public RectTransform ElementTF;
	
	protected VTUI_SectionStruct SectionObj;
	protected int CurrentValue;
	
	public VTUI_Element(VTUI_ElementType _type)
	{
		Type = _type;
	}
	
	public virtual void Build(RectTransform _el_tf, VTUI_SectionStruct _section)
	{
	}
	
	public int GetValue()
	{
		return CurrentValue;
	}
}
