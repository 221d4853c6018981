// Host: registers the scenes and prefabs, starts the game, runs the typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class HostGame
{
	/// <summary>
	/// Length of the single frame that key, tap, click, press, slide and resume each advance after
	/// acting, so each of these commands costs one thirtieth of a second of game time.
	/// </summary>
	public const float Step = 1 / 30f;

	/// <summary>
	/// Start calls this right after Engine.Reset, so every fresh start registers the scene
	/// builders, the host prefabs and the menu prefabs again.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Start", BuildStart);
		Engine.RegisterScene("Main", () => { });
		RegisterPrefabs();
		Menus.Register();
	}

	// A fresh start of the game, as a new process would be: the first scene, saves from saveDir.
	public static void Start(string saveDir = null)
	{
		Engine.Reset();
		if (saveDir != null) Application.persistentDataPath = saveDir;
		UICamera.isOverUI = false;
		Register();
		// Register must run before this load, since "Start" is the name it gave the scene builder.
		Engine.LoadScene("Start");
	}

	// A path runs from a root object; "Name#2" is the second of same-named siblings.
	public static GameObject Find(string path)
	{
		// A null transform means the search begins among the scene roots; see Children.
		Transform t = null;
		foreach (string seg in path.Trim().Split('/', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] s = seg.Split('#');
			// The #N suffix skips N-1 earlier matches, so "A/Item#2" takes the second child of A
			// named Item; a non-number after # makes int.Parse throw, which Run prints as an
			// error.
			t = Children(t).Where(c => c.name == s[0]).Skip(s.Length > 1 ? int.Parse(s[1]) - 1 : 0).FirstOrDefault();
			if (!t) return null;
		}
		return t ? t.gameObject : null;
	}

	static IEnumerable<Transform> Children(Transform t)
	{
		return t ? Enumerable.Range(0, t.childCount).Select(t.GetChild) : Engine.Roots.Where(r => r).Select(r => r.transform);
	}

	public static bool Active(string path)
	{
		GameObject go = Find(path);
		return go && go.activeInHierarchy;
	}

	// Runs one command; what it printed (debug output included) goes to the console and is returned.
	public static string Run(string command)
	{
		StringWriter buf = new StringWriter();
		TextWriter old = Console.Out;
		// The tee keeps output on the real console while the buffer captures it. Because catch
		// runs before finally, the error line is captured too, and finally restores the writer
		// even then.
		Console.SetOut(new Tee(old, buf));
		try { Do(command.Trim()); }
		catch (Exception e) { Console.WriteLine("error: " + e); }
		finally { Console.SetOut(old); }
		return buf.ToString();
	}

	static void Do(string line)
	{
		// At most two parts, the command word and the rest, so a path containing spaces stays
		// whole in arg.
		string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		string arg = w.Length > 1 ? w[1].Trim() : null;
		switch (w[0])
		{
			case "wait":
				Engine.Run(Num(arg));
				Console.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Engine.Frame(Step);
				Console.WriteLine("key " + arg);
				break;
			case "tap":
				int n = arg == null ? 1 : int.Parse(arg);
				for (int i = 0; i < n; i++)
				{
					UICamera.isOverUI = false;
					Input.mousePosition = Vector3.zero;
					Input.Click(0);
					Engine.Frame(Step);
				}
				Console.WriteLine("tapped " + n);
				break;
			case "click":
			case "press":
				Pointer(arg, w[0]);
				break;
			case "slide":
				// The value is the last word, so "slide A/B 0.25" sets 0.25 on A/B, and it is set
				// before Pointer runs the change handler; an argument with no space makes
				// Substring throw.
				int sp = arg.LastIndexOf(' ');
				UISlider s = Find(arg.Substring(0, sp))?.GetComponent<UISlider>();
				if (s == null) { Console.WriteLine("no slider: " + arg); break; }
				s.value = Num(arg.Substring(sp + 1));
				Pointer(arg.Substring(0, sp), "slide");
				break;
			case "pause":
				Engine.Pause(true);
				Console.WriteLine("paused");
				break;
			case "resume":
				Engine.Pause(false);
				Engine.Focus(true);
				Engine.Frame(Step);
				Console.WriteLine("resumed");
				break;
			case "show":
				Show(arg);
				break;
			case "quit":
				Engine.Quit();
				Console.WriteLine("quit");
				break;
			default:
				Console.WriteLine("commands: wait S, key K, tap [N], click PATH, press PATH, slide PATH V, pause, resume, show [PATH], quit");
				break;
		}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// NGUI's click, press or slider change on the object at path: the nearest wired handler up the parents runs.
	static void Pointer(string path, string kind)
	{
		GameObject go = Find(path);
		if (!go || !go.activeInHierarchy) { Console.WriteLine((go ? "not active: " : "not found: ") + path); return; }
		Wired wd = null;
		string m = null;
		// Climbs from the object through its parents and stops at the first Wired holding a method
		// of this kind, so clicking a button's Label child reaches the button's handler.
		for (Transform t = go.transform; t && m == null; t = t.parent)
		{
			wd = t.GetComponent<Wired>();
			if (wd) m = kind == "click" ? wd.method : kind == "press" ? wd.pressMethod : wd.changeMethod;
			// An empty name counts as none, letting the climb pass a Wired that only has handlers
			// of other kinds.
			if (string.IsNullOrEmpty(m)) m = null;
		}
		if (m == null) { Console.WriteLine("no " + kind + " handler: " + path); return; }
		Console.WriteLine(kind + " " + path + " -> " + wd.target.GetType().Name + "." + m);
		Input.mousePosition = go.transform.position;
		// The pointer sits on the object and counts as over UI for the call and the frame after
		// it; the flag is cleared at the end.
		UICamera.isOverUI = true;
		// An unknown method name leaves mi null, so the next line throws and Run prints the error.
		MethodInfo mi = wd.target.GetType().GetMethod(m, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		ParameterInfo[] ps = mi.GetParameters();
		object[] a = new object[ps.Length];
		// Every bool parameter gets true and every other one gets the wired object, which may be
		// an ancestor of the object named in the path.
		for (int i = 0; i < ps.Length; i++)
			a[i] = ps[i].ParameterType == typeof(bool) ? (object)true : wd.gameObject;
		// The handler's own exception is printed rather than the reflection wrapper, and the frame
		// still runs afterwards.
		try { mi.Invoke(wd.target, a); }
		catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException); }
		Engine.Frame(Step);
		UICamera.isOverUI = false;
	}

	// Active labels (path: text), sprites (path [name]), sliders and what takes clicks, under path or everywhere.
	static void Show(string path)
	{
		if (path == null)
		{
			foreach (GameObject r in Engine.Roots) if (r) Walk(r.transform, r.name);
			return;
		}
		GameObject go = Find(path);
		if (!go || !go.activeInHierarchy) Console.WriteLine((go ? "not active: " : "not found: ") + path);
		else Walk(go.transform, path);
	}

	static void Walk(Transform t, string p)
	{
		GameObject g = t.gameObject;
		// An inactive object, or a widget faded below 0.001 alpha, keeps its whole subtree out of
		// the listing.
		if (!g.activeSelf) return;
		UIWidget wg = g.GetComponent<UIWidget>();
		if (wg != null && wg.alpha <= 0.001f) return; // faded out
		StringBuilder sb = new StringBuilder();
		UILabel l = g.GetComponent<UILabel>();
		if (l != null && !string.IsNullOrEmpty(l.text)) sb.Append(": " + l.text.Replace("\n", " | "));
		UISprite s = g.GetComponent<UISprite>();
		if (s != null && !string.IsNullOrEmpty(s.spriteName))
			sb.Append(" [" + s.spriteName + (s.fillAmount < 1 ? " " + s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + "]");
		UISlider sl = g.GetComponent<UISlider>();
		if (sl != null) sb.Append(" = " + sl.value.ToString("0.00", CultureInfo.InvariantCulture));
		Wired wd = g.GetComponent<Wired>();
		if (wd != null)
			sb.Append((string.IsNullOrEmpty(wd.method) ? "" : " (click)") + (string.IsNullOrEmpty(wd.pressMethod) ? "" : " (press)")
				+ (string.IsNullOrEmpty(wd.changeMethod) ? "" : " (slide)"));
		if (sb.Length > 0) Console.WriteLine(p + sb);
		for (int i = 0; i < t.childCount; i++)
		{
			string n = t.GetChild(i).name;
			// k counts earlier siblings with the same name, so printed paths use Find's #N form: a
			// third child that is the second "Item" prints as ".../Item#2".
			int k = Children(t).Take(i).Count(c => c.name == n);
			Walk(t.GetChild(i), p + "/" + n + (k > 0 ? "#" + (k + 1) : ""));
		}
	}

	sealed class Tee : TextWriter
	{
		readonly TextWriter a, b;
		public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
		public override Encoding Encoding { get { return a.Encoding; } }
		public override void Write(char c) { a.Write(c); b.Write(c); }
		public override void Write(string s) { a.Write(s); b.Write(s); }
		public override void WriteLine(string s) { a.WriteLine(s); b.WriteLine(s); }
		public override void Flush() { a.Flush(); }
	}
}
