// Stand-in for Unity's UI, events and event triggers, written from src/'s callers.
// A click or a pointer event reaches exactly the listeners that the game added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke() { foreach (var call in m_calls.ToArray()) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveAllListeners() { m_calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (var call in m_calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (var entry in triggers.ToArray()) if (entry.eventID == id) entry.callback.Invoke(data);
		}

		public virtual void OnPointerDown(BaseEventData data) { Execute(EventTriggerType.PointerDown, data); }
		public virtual void OnPointerUp(BaseEventData data) { Execute(EventTriggerType.PointerUp, data); }
		public virtual void OnDrag(BaseEventData data) { Execute(EventTriggerType.Drag, data); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		// focus is not kept: nothing here reads it
		public void Select() { }
		public virtual void OnSelect(EventSystems.BaseEventData data) { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>A player's click: refused, as Unity's is, while the button is not interactable or not shown.</summary>
		public bool Click()
		{
			if (!interactable || !gameObject.activeInHierarchy || !enabled) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class InputField : Selectable
	{
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

		public CharacterValidation characterValidation;
		public string text = "";

		/// <summary>A player's typing: characters the validation refuses are dropped, as Unity's field drops them.</summary>
		public void Type(string value)
		{
			if (!interactable) return;
			if (characterValidation == CharacterValidation.Integer)
			{
				var kept = new System.Text.StringBuilder();
				foreach (var ch in value) if (char.IsDigit(ch) || (ch == '-' && kept.Length == 0)) kept.Append(ch);
				value = kept.ToString();
			}
			text = value;
		}
	}
}
