// Stand-in for Unity's engine (UnityEngine.Component, Behaviour), written for this project; not Unity's code.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public Component() { go = Engine.owner; }

		public GameObject gameObject { get { return go; } }
		/// <summary>
		/// Null without an owner object here; Unity components always have a transform.
		/// </summary>
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go?.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour b) Engine.Sync(b);
			}
		}
	}
}
