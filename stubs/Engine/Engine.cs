// Stand-in for Unity's engine: the driver the host and tests use to build scenes and run frames.
// Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>(); // scene objects, creation order
		internal static readonly List<Object> assetsMade = new List<Object>();       // prefab objects
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static string pendingScene;
		static double fixedAcc;
		internal static int hold;        // > 0: a scene or a clone is being built, messages wait
		internal static int prefabDepth; // > 0: new objects are prefab assets
		internal static GameObject owner;

		public static bool QuitRequested { get; private set; }

		// Exceptions passed to Debug.LogException (including those thrown by messages and coroutines) since Reset.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static IEnumerable<GameObject> Roots { get { return objects.Where(g => !g.destroyed && g.transform.m_parent is null).ToArray(); } }

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) Kill(g);
			foreach (Object o in assetsMade) { if (o is GameObject g) Kill(g); else o.destroyed = true; }
			objects.Clear(); assetsMade.Clear(); scenes.Clear(); destroyQueue.Clear();
			Coroutines.all.Clear();
			pendingScene = null; fixedAcc = 0; hold = 0; prefabDepth = 0; owner = null;
			QuitRequested = false;
			Exceptions.Clear();
			Time.Reset(); Input.Reset(); GUI.Reset(); Application.ResetCallbacks(); Resources.Reset(); PlayerPrefs.Reload(); WWW.Reset();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Drops the root objects not kept by DontDestroyOnLoad, then builds the scene now.
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with Engine.RegisterScene.");
				return;
			}
			foreach (GameObject g in Roots)
				if (!g.keep) DestroyNow(g, true);
			Build(build);
		}

		// Runs build with messages held back, then Awake/OnEnable for every active component in creation order.
		public static void Build(Action build)
		{
			hold++;
			try { build(); }
			finally { hold--; }
			if (hold > 0) return;
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b) Sync(b);
		}

		// Objects made inside build are prefab assets: no messages, not in the scene; registered with Resources.
		public static GameObject CreatePrefab(string resourcesPath, Func<GameObject> build)
		{
			GameObject root;
			prefabDepth++;
			try { root = build(); }
			finally { prefabDepth--; }
			Resources.Register(resourcesPath, root);
			return root;
		}

		public static void Frame(float deltaTime)
		{
			WWW.WaitPending();
			Time.Advance(deltaTime);
			List<MonoBehaviour> list = Behaviours().ToList();
			foreach (MonoBehaviour b in list)
				if (b.live && !b.started && !b.destroyed) { b.started = true; Messages.Call(b, Messages.Start); }
			list.RemoveAll(b => !b.started);
			fixedAcc = Math.Min(fixedAcc + Time.deltaTime, 0.34);
			while (fixedAcc >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0)
			{
				fixedAcc -= Time.fixedDeltaTime;
				Send(list, Messages.FixedUpdate);
			}
			Send(list, Messages.Update);
			Coroutines.Step(false);
			Send(list, Messages.LateUpdate);
			GUI.Drawn.Clear();
			Send(list, Messages.OnGUI);
			Coroutines.Step(true);
			for (int i = 0; i < destroyQueue.Count; i++) DestroyNow(destroyQueue[i], true);
			destroyQueue.Clear();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			// Each frame here is a fixed 1/30 s of game time with no real waiting, unlike Unity's
			// real frame times: Run(1) gives 30 frames, and Run(0.05) rounds up to 2.
			int n = (int)Math.Ceiling(seconds * 30.0 - 1e-4);
			for (int i = 0; i < n && !QuitRequested; i++) Frame(1f / 30f);
		}

		public static void Pause(bool paused) { Send(Behaviours().ToList(), Messages.OnApplicationPause, paused); }
		public static void Focus(bool focused) { Send(Behaviours().ToList(), Messages.OnApplicationFocus, focused); }
		/// <summary>
		/// Only sends OnApplicationQuit once and sets QuitRequested, which ends Run. Nothing closes
		/// and Frame still runs if called, whereas a Unity player exits.
		/// </summary>
		public static void Quit()
		{
			if (QuitRequested) return;
			Send(Behaviours().ToList(), Messages.OnApplicationQuit);
			QuitRequested = true;
		}

		// ---- internals ----

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b) yield return b;
		}

		static void Send(List<MonoBehaviour> list, int msg, bool arg = false)
		{
			foreach (MonoBehaviour b in list)
				if (b.live && !b.destroyed && Messages.Has(b, msg)) Messages.Call(b, msg, arg);
		}

		internal static void Register(GameObject g)
		{
			if (prefabDepth > 0) { g.asset = true; assetsMade.Add(g); }
			else objects.Add(g);
		}

		internal static Component NewComponent(GameObject g, Type t)
		{
			GameObject prev = owner;
			owner = g;
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			finally { owner = prev; }
			c.go = g;
			g.comps.Add(c);
			return c;
		}

		internal static Component AddComponent(GameObject g, Type t)
		{
			if (g.destroyed) return null;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (g.GetComponent(rc.m_Type0) is null) AddComponent(g, rc.m_Type0);
			Component c = NewComponent(g, t);
			if (c is MonoBehaviour b) Sync(b);
			return c;
		}

		// Brings one behaviour's messages up to date with its object's state (Awake, OnEnable, OnDisable).
		internal static void Sync(MonoBehaviour b)
		{
			GameObject g = b.go;
			if (g is null || b.destroyed || g.destroyed || g.asset || hold > 0) return;
			bool act = g.activeInHierarchy;
			if (act && !b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, Messages.Awake);
				if (b.destroyed || g.destroyed) return;
				act = g.activeInHierarchy;
			}
			bool on = act && b.enabled && b.awoken;
			if (on && !b.live) { b.live = true; Messages.Call(b, Messages.OnEnable); }
			else if (!on && b.live)
			{
				b.live = false;
				if (!act) Coroutines.Stop(c => ReferenceEquals(c.owner, b));
				Messages.Call(b, Messages.OnDisable);
			}
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			var r = new List<GameObject>();
			void Walk(Transform t) { r.Add(t.gameObject); foreach (Transform k in t.kids.ToArray()) Walk(k); }
			Walk(root.transform);
			return r;
		}

		internal static void SyncTree(GameObject root)
		{
			if (root is null || root.asset || root.destroyed || hold > 0) return;
			foreach (GameObject g in Tree(root))
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b) Sync(b);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o is not null && !o.destroyed && !destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o, bool messages)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = Tree(g);
				if (messages && !g.asset)
				{
					foreach (GameObject x in tree)
						foreach (Component c in x.comps.ToArray())
							if (c is MonoBehaviour b && b.live && !b.destroyed)
							{
								b.live = false;
								Coroutines.Stop(k => ReferenceEquals(k.owner, b));
								Messages.Call(b, Messages.OnDisable);
							}
					foreach (GameObject x in tree)
						foreach (Component c in x.comps.ToArray())
							if (c is MonoBehaviour b && b.awoken && !b.destroyed) Messages.Call(b, Messages.OnDestroy);
				}
				if (g.destroyed) return;
				g.transform.m_parent?.kids.Remove(g.transform);
				g.transform.m_parent = null;
				foreach (GameObject x in tree) Kill(x);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is MonoBehaviour b && messages && !c.go.asset)
				{
					if (b.live) { b.live = false; Messages.Call(b, Messages.OnDisable); }
					if (b.awoken && !b.destroyed) Messages.Call(b, Messages.OnDestroy);
				}
				c.destroyed = true;
				c.go?.comps.Remove(c);
				Coroutines.Stop(k => ReferenceEquals(k.owner, c));
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			Coroutines.Stop(k => ReferenceEquals(k.owner.go, g));
			objects.Remove(g);
		}

		internal static void QueueScene(string name) { pendingScene = name; }
	}
}
