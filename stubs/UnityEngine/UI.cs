// Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.EventSystems) and events
// (UnityEngine.Events): the state the game's scripts set and read, and clicks passed on by the host.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 _arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction _call) { m_Calls.Add(_call); }
		/// <summary>
		/// Calls only listeners added in code, where Unity also calls the persistent calls set in
		/// the Inspector.
		/// </summary>
		public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> _call) { m_Calls.Add(_call); }
		public void Invoke(T0 _arg0) { foreach (UnityAction<T0> c in m_Calls.ToArray()) c(_arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { public Vector2 position; }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData _eventData); }
	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	public class EventSystem : Behaviour
	{
		public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
		/// <summary>
		/// Always false here.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
	}

	public class TouchInputModule : Behaviour { }

	public class EventTrigger : Behaviour
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates = new List<Entry>();
		public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic { public string text = ""; }

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public float minValue, maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}
	}

	public class Shadow : Behaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); }
	public class Outline : Shadow { }
}
