using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A list of listeners, each a GameObject and the name of a method on its scripts. Dispatch calls
/// them in the order added, as the engine's SendMessage does: private methods too, a method without a
/// parameter is called without the value, and an object without the method is passed over.
/// </summary>
public class Signal
{
	private class Listener
	{
		public GameObject target;
		public string method;
		public bool once;
	}

	private List<Listener> _listeners = new List<Listener>();

	public Signal()
	{
	}

	/// <summary>
	/// The type names what Dispatch carries; handlers are matched by name, as SendMessage does.
	/// </summary>
	public Signal(Type type)
	{
	}

	public void Add(GameObject target, string method)
	{
		Add(target, method, false);
	}

	/// <summary>
	/// The listener is dropped after its first call.
	/// </summary>
	public void AddOnce(GameObject target, string method)
	{
		Add(target, method, true);
	}

	private void Add(GameObject target, string method, bool once)
	{
		// A listener already added is not added twice.
		if(_listeners.Exists(l => ReferenceEquals(l.target, target) && l.method == method)) return;

		_listeners.Add(new Listener { target = target, method = method, once = once });
	}

	public void Remove(GameObject target, string method)
	{
		_listeners.RemoveAll(l => ReferenceEquals(l.target, target) && l.method == method);
	}

	public void RemoveAll()
	{
		_listeners.Clear();
	}

	public void Dispatch()
	{
		Dispatch(null);
	}

	/// <summary>
	/// Walks a copy, so handlers may add and remove listeners; listeners whose GameObject was
	/// destroyed are skipped and dropped.
	/// </summary>
	public void Dispatch(object value)
	{
		foreach(Listener l in _listeners.ToArray())
		{
			if(l.target == null)
			{
				_listeners.Remove(l);
				continue;
			}

			if(l.once) _listeners.Remove(l);

			l.target.SendMessage(l.method, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
