// Issue 8: components no other script drives, each placed as a scene holds it, run by frames and public calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests : IDisposable
{
	/// <summary>
	/// Each test starts from a reset engine and a zero GameMain.CacheDeltaTime, because both are
	/// static and the tests run one after another; tests that need a delta set it themselves.
	/// </summary>
	public ComponentTests() { Engine.Reset(); GameMain.CacheDeltaTime = 0; }

	public void Dispose()
	{
		// The exceptions are copied before Reset so they can still be checked afterwards, and
		// Reset runs before the assert so a failing test still leaves a clean engine for the next
		// one.
		var ex = Engine.Exceptions.ToList();
		Engine.Reset();
		Assert.Empty(ex);
	}

	static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0) { return SceneKit.Node(parent, name, true, x, y); }
	static T Add<T>(string name, Transform parent = null) where T : Component { return Node(name, parent).AddComponent<T>(); }
	static void Near(Vector3 want, Vector3 got) { Assert.True(want == got, want + " != " + got); }
	/// <summary>
	/// Each frame is 0.1 s by default, so Frames(10) advances one second of game time.
	/// </summary>
	static void Frames(int n, float dt = 0.1f) { for (int i = 0; i < n; i++) Engine.Frame(dt); }

	[Fact]
	public void DebugLogShowsColouredLinesTogglesAndClears()
	{
		DebugLog d = null;
		Engine.Build(() =>
		{
			d = Add<DebugLog>("Debug");
			d.DebugActive = true;
			d.logText = SceneKit.Label(d.transform, "Text");
			d.scrollBar = Add<UIScrollBar>("Bar", d.transform);
			d.scrollView = d.gameObject.AddComponent<UIScrollView>();
		});
		Engine.Frame(0.1f);
		d.LogClear();
		Debug.Log("a"); Debug.LogWarning("w"); Debug.LogError("e");
		// Each line starts with a newline and a colour tag: white for Log, yellow for warnings and
		// red for errors; a new line also moves the scroll bar to 1.
		Assert.Equal("\n[FFFFFF]a\n[FFFF00]w\n[FF0000]e", d.logText.text);
		Assert.Equal(1f, d.scrollBar.value);
		// After ToggleError and ToggleLog, both "x" lines are dropped while warnings still show;
		// the second ToggleError turns errors back on, so "e2" appears.
		d.ToggleError(); d.ToggleLog();
		Debug.LogError("x"); Debug.Log("x"); Debug.LogWarning("w2");
		d.ToggleError();
		Debug.LogError("e2");
		Assert.Equal("\n[FFFFFF]a\n[FFFF00]w\n[FF0000]e\n[FFFF00]w2\n[FF0000]e2", d.logText.text);
		d.LogClear();
		Assert.Equal("", d.logText.text);
	}

	[Fact]
	public void FPSDisplayDrawsFrameTimeAndLogBehindToggle()
	{
		Engine.Build(() => Add<FPSDisplay>("FPS"));
		Engine.Frame(0.02f);
		// These figures fit an average that moves a tenth of the way toward each 0.02 s frame:
		// first 0.002 s (2.0 ms, 500 fps), then 0.0038 s (3.8 ms, 263 fps).
		Assert.Equal(new[] { "2.0 ms (500 fps)", "[ ] Debug" }, GUI.Drawn);
		Debug.LogWarning("w"); Debug.Log("i");
		// The next toggle reads as checked, so the log is drawn under it with warnings marked;
		// setting it back to false unchecks it.
		GUI.NextToggle = true;
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "3.8 ms (263 fps)", "[x] Debug", "[WARNING]w\ni\n" }, GUI.Drawn);
		GUI.NextToggle = false;
		Engine.Frame(0.02f);
		Assert.Equal("[ ] Debug", GUI.Drawn.Last());
	}

	[Fact]
	public void SimpleFPSCalDrawsXGUIFigure()
	{
		Engine.Build(() => Add<SimpleFPSCal>("FPS"));
		// timePassed is static, so it is zeroed here to keep earlier tests from shifting when the
		// figure updates.
		XGUIAbstract.timePassed = 0;
		Engine.Run(2.9f);
		Assert.Equal(new[] { "0.00" }, GUI.Drawn);
		Engine.Run(0.2f); // 0.02 s a FixedUpdate: 3 s of fixed time, at 30 frames a second
		Assert.InRange(float.Parse(GUI.Drawn.Single()), 29.9f, 30.2f);
	}

	[Fact]
	public void MyJoyStickReportsMovementAndRelease()
	{
		MyJoyStick j = null;
		Engine.Build(() =>
		{
			Add<Camera>("Camera");
			j = Add<MyJoyStick>("Joy");
			j.MaxDistance = 50;
			Node("Button", SceneKit.Node(j.transform, "Back", false).transform);
		});
		var moves = new List<Vector3>();
		int released = 0;
		j.onMovement = (x, y, len) => moves.Add(new Vector3(x, y, len));
		j.onRelease = () => released++;
		Transform back = j.transform.Find("Back"), button = back.Find("Button");
		Input.Click(0);
		Input.SetTouches(new Touch { fingerId = 2, position = new Vector2(100, 200) });
		Engine.Frame(0.1f);
		Assert.True(back.gameObject.activeSelf);
		Near(new Vector3(100, 200), back.position);
		// Finger 5 is listed first; the stick still follows finger 2, the touch that started it.
		Input.SetTouches(new Touch { fingerId = 5, position = new Vector2(0, 0) }, new Touch { fingerId = 2, position = new Vector2(130, 240) });
		Engine.Frame(0.1f);
		Near(new Vector3(130, 240), button.position);
		Near(new Vector3(109, 212), back.position); // eases 0.3 of the way at the clamp radius
		// The offset (30, 40) has length 50, equal to MaxDistance; the reported direction is that
		// offset normalised and negated, (-0.6, -0.8).
		Near(new Vector3(-0.6f, -0.8f, 50), moves.Single());
		Input.Release(0);
		Engine.Frame(0.1f);
		Assert.Equal(1, released);
		Assert.False(back.gameObject.activeSelf);
	}

	[Fact]
	public void ParticleManagerPoolsAndPlacesAtUIPosition()
	{
		ParticleManager pm = null;
		Engine.CreatePrefab("MyParticles/P0007", () => new GameObject("fx"));
		Engine.Build(() =>
		{
			pm = Add<ParticleManager>("Particles");
			Add<Camera>("Camera", pm.transform);
		});
		Assert.Same(pm, ParticleManager.Inst);
		// Only id 7 has a prefab, so id 0 gives null.
		Assert.Null(pm.LoadParticle(0));
		// The id becomes a four-digit name: 7 loads MyParticles/P0007 under a P0007 group, and the
		// z of the given point is dropped to 0.
		Transform a = pm.LoadParticle(7, new Vector3(30, 40, 5));
		Assert.Same(pm.transform.Find("P0007"), a.parent);
		Near(new Vector3(30, 40, 0), a.position);
		Transform b = pm.LoadParticle(7);
		Assert.NotSame(a, b);
		// A deactivated instance is handed out again and reactivated, so the group holds two, not
		// three.
		a.gameObject.SetActive(false);
		Assert.Same(a, pm.LoadParticle(7));
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(2, a.parent.childCount);
		Assert.Equal("P0007", b.name);
	}

	[Fact]
	public void SpriteAnimatedAndPlaySpriteCycleFrames()
	{
		SpriteAnimated sa = null;
		PlaySprite ps = null;
		Engine.Build(() =>
		{
			sa = Add<SpriteAnimated>("Anim");
			sa.Sprite = sa.gameObject.AddComponent<UISprite>();
			sa.Sheets = new[] { "a", "b", "c" };
			sa.Speed = 4;
			ps = SceneKit.Sprite(null, "Npc").gameObject.AddComponent<PlaySprite>();
		});
		ps.Init(new NpcData { Ani_Normal = "n", Ani_Hit = "h", Ani_Die = "d" });
		GameMain.CacheDeltaTime = 0.4f;
		string seen = sa.Sprite.spriteName + ps._pic.spriteName + " ";
		for (int i = 0; i < 9; i++) { Engine.Frame(0.1f); seen += sa.Sprite.spriteName + ps._pic.spriteName + " "; }
		// Both components step through their names in the same rhythm, each name lasting three
		// frames before wrapping to the first; PlaySprite goes normal, hit, die.
		Assert.Equal("an an an bh bh bh cd cd cd an ", seen);
	}

	[Fact]
	public void RunLabelAndTweenCountCountUpToTargets()
	{
		RunLabel rl = null;
		TweenCount tc = null;
		Engine.Build(() =>
		{
			rl = Add<RunLabel>("Run");
			rl._label = rl.gameObject.AddComponent<UILabel>();
			tc = Add<TweenCount>("Count");
			tc.uiText = tc.gameObject.AddComponent<UILabel>();
			tc.enabled = false;
		});
		rl.Play(0, 95);
		Engine.Frame(0.1f);
		// After one 0.1 s frame the label shows 9, a tenth of 95 rounded down; the label reaches
		// 95 within eleven frames, and then the component disables itself.
		Assert.Equal("9", rl._label.text);
		Frames(10);
		Assert.Equal("95", rl._label.text);
		Assert.False(rl.enabled);

		var done = new List<int>();
		tc.OnCompleteEvent += () => done.Add(tc.score);
		tc.Init();
		tc.AddCount(100);
		tc.AddCount(250);
		tc.Reset();
		Frames(5);
		// The two added counts are reached in turn, 100 after one second and 250 after another.
		// The complete event fires twice, and score reads 250 both times.
		Assert.Equal("50", tc.uiText.text);
		Frames(5);
		Assert.Equal("100", tc.uiText.text);
		Frames(10);
		Assert.Equal("250", tc.uiText.text);
		Assert.Equal(new[] { 250, 250 }, done);
		Assert.False(tc.enabled);
		// Adding a count after the component has disabled itself makes it count again.
		tc.AddCount(300);
		Frames(10);
		Assert.Equal("300", tc.uiText.text);
	}

	[Fact]
	public void TweenSliderMovesItsSlider()
	{
		UISlider s = null;
		Engine.Build(() => s = Add<UISlider>("Bar"));
		s.value = 0.2f;
		TweenSlider t = TweenSlider.Begin(s.gameObject, 1f, 0.8f);
		Frames(5);
		// Halfway through the 1 s tween, the straight-line curve gives 0.2 + 0.5 × 0.6 = 0.5.
		Assert.Equal(0.5f, s.value, 4);
		Frames(5);
		Assert.Equal(0.8f, s.value, 4);
		Assert.False(t.enabled);
		// A zero duration puts the slider at its target at once, before any frame runs.
		TweenSlider.Begin(s.gameObject, 0f, 0.1f);
		Assert.Equal(0.1f, s.value, 4);
	}

	[Fact]
	public void UIViewportSetsCameraRectAndSizeFromCorners()
	{
		UIViewport v = null;
		Engine.Build(() =>
		{
			v = Add<UIViewport>("Viewport");
			v.topLeft = Node("TL", null, 0, 1280).transform;
			v.bottomRight = Node("BR", null, 360, 640).transform;
		});
		Camera cam = v.GetComponent<Camera>();
		Engine.Frame(0.1f);
		// The corners span 0..360 by 640..1280, which fits the upper-left quarter of a 720 by 1280
		// screen; orthographicSize follows the rect's height fraction, 0.5 here and 1 when the
		// rect is full.
		Assert.Equal(new Rect(0, 0.5f, 0.5f, 0.5f), cam.rect);
		Assert.Equal(0.5f, cam.orthographicSize);
		v.bottomRight.position = new Vector3(720, 0);
		Engine.Frame(0.1f);
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
		Assert.Equal(1f, cam.orthographicSize);
	}

	[Fact]
	public void ShadeFadeAlphaFadesItsMaterialColour()
	{
		Material shared = new Material();
		shared.SetColor("_TintColor", new Color(1, 0.5f, 0, 0.8f));
		ShadeFadeAlpha f = null;
		Engine.Build(() =>
		{
			Add<MeshRenderer>("Shade").sharedMaterial = shared;
			f = GameObject.Find("Shade").AddComponent<ShadeFadeAlpha>();
			f.Speed = 2;
		});
		Renderer r = f.GetComponent<Renderer>();
		Frames(2);
		Color c = r.material.GetColor("_TintColor");
		// Two 0.1 s frames at Speed 2 take 0.4 off the 0.8 alpha, and the other channels stay as
		// they were.
		Assert.Equal(0.4f, c.a, 4);
		Assert.Equal(0.5f, c.g);
		// The fade works on the renderer's own material, so the shared one keeps 0.8.
		Assert.Equal(0.8f, shared.GetColor("_TintColor").a);
		// Turning the object off and on starts the fade again from 0.8, so one frame leaves 0.6.
		f.gameObject.SetActive(false);
		f.gameObject.SetActive(true);
		Frames(1);
		Assert.Equal(0.6f, r.material.GetColor("_TintColor").a, 4);
	}

	[Fact]
	public void AttachPostionFollowsItsTarget()
	{
		AttachPostion a = null;
		Engine.Build(() =>
		{
			a = Add<AttachPostion>("Follower", Node("Parent", null, 1, 1).transform);
			a.Target = Node("Target", null, 5, 6).transform;
		});
		Engine.Frame(0.1f);
		Near(new Vector3(5, 6), a.transform.position);
		a.Target.localPosition = new Vector3(-3, 2);
		Engine.Frame(0.1f);
		Near(new Vector3(-3, 2), a.transform.position);
		// The parent sits at (1, 1), so following the world point (-3, 2) means a local position
		// of (-4, 1).
		Near(new Vector3(-4, 1), a.transform.localPosition);
	}

	[Fact]
	public void DestroySelfHidesOrDestroysAfterTimeout()
	{
		DestroySelf hide = null, release = null;
		Engine.Build(() =>
		{
			hide = Add<DestroySelf>("Hide");
			release = Add<DestroySelf>("Release");
			release.UseRelease = true;
			release.SetTimeOut(0.9f);
		});
		GameMain.CacheDeltaTime = 0.2f;
		// Each frame counts 0.2 s: Release, timed at 0.9 s, still exists at 0.8 s and is gone by
		// 1.0 s. Hide, reset at 0.4 s, is still shown 0.4 s later but hidden 0.6 s later.
		Frames(2);
		hide.ResetTime();
		Frames(2);
		Assert.True(hide.gameObject.activeSelf);
		// A destroyed Unity object converts to false, which is what these checks rely on.
		Assert.True(release);
		Frames(1);
		Assert.False(hide.gameObject.activeSelf);
		Assert.False(release);
		Assert.Null(GameObject.Find("Release"));
	}

	[Fact]
	public void TransformUtilPlaysTweensAndOneShotCallbacks()
	{
		Transform root = null;
		TweenScale ts = null;
		TweenAlpha ta = null;
		Engine.Build(() =>
		{
			root = Node("Root").transform;
			ts = root.gameObject.AddComponent<TweenScale>();
			ts.to = Vector3.one * 2;
			ta = root.gameObject.AddComponent<TweenAlpha>();
			ta.to = 0;
			ts.enabled = ta.enabled = false;
		});
		int finished = 0;
		root.PlayerTweener(() => finished++);
		Frames(10);
		Near(Vector3.one * 2, root.localScale);
		// finished stays at 1 after this second play, so the first callback ran once and was not
		// kept.
		root.PlayerTweener();
		Frames(10);
		Assert.Equal(1, finished);
		root.PlayerAllTweener();
		Assert.True(ts.enabled && ta.enabled);
		Frames(10);
		Assert.Equal(0f, ta.value);

		// PlayerTweenScale takes its tween from UI_Common.Inst.GlobalTweenScale, so Inst is set
		// first; the window starts at the tween's from, 1, and ends at its to, 2.
		UI_Common.Inst = Node("Common").AddComponent<UI_Common>();
		UI_Common.Inst.GlobalTweenScale = ts;
		Transform win = Node("Window").transform;
		win.PlayerTweenScale();
		Near(Vector3.one, win.localScale);
		Frames(10);
		Near(Vector3.one * 2, win.localScale);
	}
}
