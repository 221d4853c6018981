// Stand-in for Unity's engine (UnityEngine.Transform), written for this project; not Unity's code.
// World position = parent's world position + localPosition (no scale or rotation applied).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get { return m_parent is null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent is null ? value : value - m_parent.position; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p is not null && p.destroyed) p = null;
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; t is not null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make a transform a child of itself"); return; }
			Vector3 w = position;
			m_parent?.kids.Remove(this);
			m_parent = p;
			p?.kids.Add(this);
			// Only the world position is kept; Unity's SetParent with worldPositionStays also
			// keeps the world rotation and scale.
			if (worldPositionStays) position = w;
			Engine.SyncTree(gameObject);
		}

		public Transform root { get { Transform t = this; while (t.m_parent is not null) t = t.m_parent; return t; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }

		// Child by name or path "a/b", inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform k in t.kids)
					if (k.gameObject.name == part) { next = k; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}
	}
}
