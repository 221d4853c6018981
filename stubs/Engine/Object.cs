// Stand-in for Unity's engine (UnityEngine.Object and Instantiate), written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj, true); }

		/// <summary>
		/// A child object marks its root as kept here, while Unity accepts only root objects and
		/// warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g is not null) g.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.name = name + "(Clone)";
			return o;
		}
	}

	// Instantiate: clones a whole hierarchy the way Unity's serializer would.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original)
		{
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				Object a = original.CloneAsset();
				if (Engine.prefabDepth > 0) Engine.assetsMade.Add(a);
				return a;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Engine.hold++;
			try
			{
				root = Node(src, null, map);
				root.name = src.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, map, 0);
				root.transform.localPosition = src.transform.position;
			}
			finally { Engine.hold--; }
			Engine.SyncTree(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject Node(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			g.self = src.self;
			Transform st = src.transform, t = g.transform;
			map[src] = g; map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent is not null) { t.m_parent = parent; parent.kids.Add(t); }
			foreach (Component c in src.comps.ToArray())
				if (!(c is Transform) && !c.destroyed) map[c] = Engine.NewComponent(g, c.GetType());
			foreach (Transform k in st.kids.ToArray()) Node(k.gameObject, t, map);
			return g;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				if (Convert(f.FieldType, f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
		}

		static bool Convert(Type type, object v, Dictionary<Object, Object> map, int depth, out object r)
		{
			r = v;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (v is Object o && map.TryGetValue(o, out Object m)) r = m;
				return true;
			}
			// Structs are copied whole, so an Object reference inside a struct still points into
			// the source hierarchy, where Unity would remap it to the clone.
			if (type.IsValueType || type == typeof(string)) return true;
			// A null array, List or serializable class is copied as null here, while Unity's
			// serializer gives the clone an empty array or list, or a new instance.
			if (v == null) return type.IsArray || IsList(type) || Deep(type);
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				var a = (Array)v;
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					if (!Convert(et, a.GetValue(i), map, depth, out object e)) return false;
					na.SetValue(e, i);
				}
				r = na;
				return true;
			}
			if (IsList(type))
			{
				Type et = type.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
				{
					if (!Convert(et, e, map, depth, out object ne)) return false;
					nl.Add(ne);
				}
				r = nl;
				return true;
			}
			if (Deep(type) && depth < 8)
			{
				Type rt = v.GetType();
				object n;
				try { n = Activator.CreateInstance(rt, true); }
				catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(rt); }
				CopyFields(v, n, map, depth + 1);
				r = n;
				return true;
			}
			return false;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// [System.Serializable] classes of the game or plugins (not BCL collections, delegates or abstract types).
		static bool Deep(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System");
		}
	}
}
