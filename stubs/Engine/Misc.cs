// Stand-in for Unity's engine (Camera, audio, Animator, Renderer, attributes), written for this project; not Unity's code.
// No renderer and no sound device: these components only keep their state.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;

		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		// Screen point = world point.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

		// The first enabled camera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
				{
					if (g.destroyed || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c is not null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		double startedAt;

		// Playing until Stop, or until a non-looping clip's length of game time has passed.
		public bool isPlaying { get { return playing && (loop || clip is null || clip.length <= 0 || Time.exactTime - startedAt < clip.length); } }

		public void Play() { playing = true; startedAt = Time.exactTime; }
		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour
	{
		// No animation is played here.
		public void Play(string stateName) { }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		Material instance;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instance = null; } }
		// This renderer's own copy of its material, made on first use.
		public Material material
		{
			get
			{
				if (instance is null) instance = m_Material is null ? new Material() : new Material(m_Material);
				return instance;
			}
			set { m_Material = value; instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}
