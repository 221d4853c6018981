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

	public static UILabel Label(Transform parent, string name, string text = "", float x = 0, float y = 0)
	{
		UILabel l = Add<UILabel>(Node(parent, name, true, x, y));
		l.text = text;
		return l;
	}

	public static UISprite Sprite(Transform parent, string name, string sprite = null, float x = 0, float y = 0, bool active = true)
	{
		UISprite s = Add<UISprite>(Node(parent, name, active, x, y));
		if (sprite != null) s.spriteName = sprite;
		return s;
	}

	// A button: a sprite wired to target.method, with a "Label" child when it has a text ("" for one the code sets).
	public static GameObject Button(Transform parent, string name, MonoBehaviour target, string method, string text = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject b = Sprite(parent, name, "button", x, y, active).gameObject;
		if (text != null) Label(b.transform, "Label", text);
		Wire(b, target, method);
		return b;
	}

	// Cells wide enough that the panels' position checks never take a neighbour; a null name puts the grid on parent.
	public static UIGrid Grid(Transform parent, string name, int perLine = 0, float y = 0)
	{
		UIGrid g = Add<UIGrid>(name == null ? parent.gameObject : Node(parent, name, true, 0, y));
		g.cellWidth = 0.3f;
		g.cellHeight = 0.3f;
		g.maxPerLine = perLine;
		return g;
	}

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
