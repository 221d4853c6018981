// Stand-in for NGUI's EventDelegate, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

// A callback kept as target + method name, so a cloned prefab's copy points at the clone;
// a callback added from code is also cached as a delegate.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;

	[NonSerialized] Callback mCached;
	[NonSerialized] MonoBehaviour mCachedTarget;
	[NonSerialized] string mCachedName;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		// A method of a MonoBehaviour is also kept by name; other callbacks (static, closures) only as the delegate.
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null)
		{
			target = mb;
			methodName = call.Method.Name;
		}
		mCached = call;
		mCachedTarget = target;
		mCachedName = methodName;
	}

	bool Matches(Callback call)
	{
		if (mCached != null && mCached.Equals(call)) return true;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		return mb != null && ReferenceEquals(mb, target) && call.Method.Name == methodName;
	}

	// Runs the callback; false when there is nothing (left) to call.
	public bool Execute()
	{
		// A target that was set but has been destroyed gets no calls.
		if (!ReferenceEquals(target, null) && target == null) return false;
		try
		{
			if (mCached != null && ReferenceEquals(mCachedTarget, target) && mCachedName == methodName)
			{
				mCached();
				return true;
			}
			if (target == null || string.IsNullOrEmpty(methodName)) return false;
			MethodInfo method = Find(target.GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
				return false;
			}
			ParameterInfo[] ps = method.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			method.Invoke(target, args);
			return true;
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			return false;
		}
	}

	static MethodInfo Find(Type type, string name)
	{
		MethodInfo found = null;
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name) continue;
				if (m.GetParameters().Length == 0) return m;
				if (found == null) found = m;
			}
		}
		return found;
	}

	// Adds the callback unless it is in the list already (then that entry is returned).
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Matches(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	// Runs every entry once. One-shot entries are taken out first, and entries added while
	// running wait for the next call.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] run = list.ToArray();
		list.RemoveAll(d => d == null || d.oneShot);
		foreach (EventDelegate d in run)
			if (d != null) d.Execute();
	}
}
