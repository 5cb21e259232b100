/*
 * Keeps a list of callbacks per message name. dispatch iterates over a copy made with ToArray, so
 * a listener may add or remove listeners during a dispatch without breaking the loop. Names with
 * no listeners are ignored.
 */
using System;
using System.Collections.Generic;

namespace com.quanera.anim
{
}

namespace com.quanera.lang
{
	public class MsgDispatcher
	{
		Dictionary<string, List<Action<Message>>> listeners = new Dictionary<string, List<Action<Message>>>();

		public void addListener(string name, Action<Message> listener)
		{
			if (!listeners.ContainsKey(name))
			{
				listeners[name] = new List<Action<Message>>();
			}
			listeners[name].Add(listener);
		}

		public void removeListener(string name, Action<Message> listener)
		{
			if (listeners.ContainsKey(name))
			{
				listeners[name].Remove(listener);
			}
		}

		public void removeAll()
		{
			listeners.Clear();
		}

		public void dispatch(Message msg)
		{
			if (listeners.ContainsKey(msg.name))
			{
				foreach (Action<Message> listener in listeners[msg.name].ToArray())
				{
					listener(msg);
				}
			}
		}
	}
}
