// Stand-in for Unity's engine (UnityEngine.GameObject), written for this project; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, asset, keep;
		readonly Transform tr;

		/// <summary>
		/// Only the name constructor exists here, whereas Unity also offers a parameterless one and
		/// one that adds components.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			tr = (Transform)Engine.NewComponent(this, typeof(Transform));
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.m_parent is null || tr.m_parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var r = new List<T>();
			foreach (Component c in comps)
				if (c is T t && !c.destroyed) r.Add(t);
			return r.ToArray();
		}
		// Active scene objects by name, or by path "root/child" ("/root/child" from a root only).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rootOnly = name.StartsWith("/");
			string p = name.TrimStart('/');
			int i = p.IndexOf('/');
			string first = i < 0 ? p : p.Substring(0, i);
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || g.name != first || !g.activeInHierarchy || (rootOnly && g.tr.m_parent is not null)) continue;
				if (i < 0) return g;
				Transform t = g.tr.Find(p.Substring(i + 1));
				if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
