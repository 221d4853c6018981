// Host: small helpers to build scenes and prefabs in code.
using UnityEngine;

public static class SceneKit
{
	public static GameObject Node(Transform parent, string name, bool active = true, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static UILabel Label(Transform parent, string name, bool active = true) { return Add<UILabel>(Node(parent, name, active)); }

	public static UISprite Sprite(Transform parent, string name, bool active = true) { return Add<UISprite>(Node(parent, name, active)); }

	static Wired W(GameObject go, MonoBehaviour target)
	{
		Wired w = go.GetComponent<Wired>();
		if (w == null) w = go.AddComponent<Wired>();
		w.target = target;
		return w;
	}

	public static Wired Wire(GameObject go, MonoBehaviour target, string method) { Wired w = W(go, target); w.method = method; return w; }
	public static Wired WirePress(GameObject go, MonoBehaviour target, string method) { Wired w = W(go, target); w.pressMethod = method; return w; }
	public static Wired WireChange(GameObject go, MonoBehaviour target, string method) { Wired w = W(go, target); w.changeMethod = method; return w; }
}
