// Stand-in for Unity's engine (UnityEngine.MonoBehaviour and its messages), written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
		}
		public void StopAllCoroutines() { Coroutines.Stop(c => ReferenceEquals(c.owner, this)); }
	}

	// Unity's messages, found by reflection on any visibility and cached per type.
	static class Messages
	{
		internal const int Awake = 0, OnEnable = 1, OnDisable = 2, Start = 3, Update = 4, LateUpdate = 5, FixedUpdate = 6,
			OnGUI = 7, OnDestroy = 8, OnApplicationPause = 9, OnApplicationFocus = 10, OnApplicationQuit = 11;
		static readonly string[] names = { "Awake", "OnEnable", "OnDisable", "Start", "Update", "LateUpdate", "FixedUpdate",
			"OnGUI", "OnDestroy", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();

		internal static MethodInfo Find(Type type, string name, int args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) return m;
			return null;
		}

		static MethodInfo[] For(Type t)
		{
			if (cache.TryGetValue(t, out MethodInfo[] r)) return r;
			r = new MethodInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
				r[i] = (i == OnApplicationPause || i == OnApplicationFocus ? Find(t, names[i], 1) : null) ?? Find(t, names[i], 0);
			return cache[t] = r;
		}

		internal static bool Has(MonoBehaviour b, int msg) { return For(b.GetType())[msg] != null; }

		internal static void Call(MonoBehaviour b, int msg, bool arg = false)
		{
			MethodInfo m = For(b.GetType())[msg];
			if (m == null) return;
			object r;
			try { r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { arg } : null, null); }
			catch (Exception e) { Debug.LogException(e); return; }
			if (msg == Start && r is IEnumerator e2) b.StartCoroutine(e2);
		}
	}
}
