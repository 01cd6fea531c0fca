using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Colour field of the tuning screen: hue runs left to right, brightness bottom to top. The pivot
/// of the element is at its centre.
/// </summary>
public class ColorPicker : MonoBehaviour, IPointerClickHandler
{
	Action<Color> Handler;

	public void RegisterHandler(Action<Color> _handler)
	{
		Handler = _handler;
	}

	public void OnPointerClick(PointerEventData _data)
	{
		RectTransform _rtf = GetComponent<RectTransform>();
		// sizeDelta is in canvas units; lossyScale turns it into screen pixels.
		float _h = Mathf.Clamp((_data.position.x - _rtf.position.x) / (_rtf.sizeDelta.x * _rtf.lossyScale.x) + 0.5f, 0f, 1f);
		float _v = Mathf.Clamp((_data.position.y - _rtf.position.y) / (_rtf.sizeDelta.y * _rtf.lossyScale.y) + 0.5f, 0f, 1f);
		// Full-saturation HSV to RGB: each channel is a clamped triangle over the hue.
		Handler(new Color(
			Mathf.Clamp(Mathf.Abs(_h * 6f - 3f) - 1f, 0f, 1f) * _v,
			Mathf.Clamp(2f - Mathf.Abs(_h * 6f - 2f), 0f, 1f) * _v,
			Mathf.Clamp(2f - Mathf.Abs(_h * 6f - 4f), 0f, 1f) * _v));
	}
}
