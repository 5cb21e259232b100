// Stand-in for Unity's UI and event packages (UnityEngine.UI, UnityEngine.Events): Text, Image,
// Button, Toggle (with its group), Slider, UnityEvent and UnityAction, with only the members the
// game's scripts call. Nothing is drawn. A listener the scene wires (AddPersistentListener, not
// Unity's name) survives Instantiate; one added at run time does not, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		List<KeyValuePair<Object, KeyValuePair<string, object>>> persistent = new List<KeyValuePair<Object, KeyValuePair<string, object>>>();

		/// <summary>Host API: the scene's wiring of this event to target.method, with a fixed argument or the event's own.</summary>
		public void AddPersistentListener(Object target, string method, object argument = null)
		{
			persistent.Add(new KeyValuePair<Object, KeyValuePair<string, object>>(target, new KeyValuePair<string, object>(method, argument)));
		}

		protected void InvokePersistent(object[] eventArgs)
		{
			foreach (var call in persistent.ToList())
				Host.Call(call.Key, call.Value.Key, call.Value.Value != null ? new[] { call.Value.Value } : eventArgs);
		}

		internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var call in persistent)
				copy.AddPersistentListener((Object)Host.Remap(call.Key, map), call.Value.Key, Host.Remap(call.Value.Value, map));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction call in listeners.ToList()) call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
	}

	public class Toggle : Behaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public bool interactable = true;
		public ToggleGroup group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;

		/// <summary>In a group, the toggle that is on stays on unless the group allows none, and turns the others off.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (group != null && !value && !group.allowSwitchOff) return;
				Set(value);
				if (value && group != null)
					foreach (Toggle other in Host.Walk(group.gameObject).Select(g => g.GetComponent<Toggle>()).Where(t => t != null && t != this && t.group == group))
						other.Set(false);
			}
		}

		void Set(bool value)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			onValueChanged.Invoke(value);
		}
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}
