// Host: the first scene, the scene "Main" and the prefabs src/ loads, built in code as Unity's editor would hold them.
using UnityEngine;
using static SceneKit;

public static partial class HostGame
{
	// A tween as the inspector leaves it: disabled until the code plays it.
	static T Tw<T>(GameObject go, float duration, float delay = 0) where T : UITweener
	{
		T t = Add<T>(go);
		t.duration = duration;
		t.delay = delay;
		// Tweens are left disabled here, so any that must run at once, like the login intro, are
		// enabled by the caller.
		t.enabled = false;
		return t;
	}

	/// <summary>
	/// Fades alpha from one value to another after the delay: Fade(x, 1, 0, 0.5f, 1.5f) stays
	/// opaque for 1.5 s, then reaches 0 over 0.5 s.
	/// </summary>
	static TweenAlpha Fade(GameObject go, float from, float to, float duration, float delay = 0)
	{
		TweenAlpha t = Tw<TweenAlpha>(go, duration, delay);
		t.from = from;
		t.to = to;
		return t;
	}

	/// <summary>
	/// A 0.2 s pop from 80% to full size, disabled like every Tw tween.
	/// </summary>
	static TweenScale Pop(GameObject go)
	{
		TweenScale t = Tw<TweenScale>(go, 0.2f);
		t.from = Vector3.one * 0.8f;
		t.to = Vector3.one;
		return t;
	}

	static void OnFinished(UITweener t, MonoBehaviour target, string method)
	{
		// The method is named by string, so it must exist on the target under exactly that name.
		t.onFinished.Add(new EventDelegate(target, method));
	}

	/// <summary>
	/// Builds three roots: the coroutine holder; the UI Root with its camera, ad manager, login and
	/// common UI; and GameMain with the sound and IAP managers.
	/// </summary>
	static void BuildStart()
	{
		Add<CorutineInstance>(Node(null, "CorutineInstance"));

		Transform root = Node(null, "UI Root").transform;
		UICamera.currentCamera = Add<Camera>(Node(root, "Camera"));
		Add<ADManager>(Node(root, "ADManager"));

		GameObject login = Node(root, "UI_Login");
		UI_Login ul = Add<UI_Login>(login);
		Sprite(login.transform, "Logo", "logo", 0, 0.3f);
		ul._ClickToStart = Button(login.transform, "ClickToStart", ul, "ClickToStart", "Click To Start", 0, -0.5f, false);
		// The logo animation ends by showing "Click To Start".
		TweenAlpha intro = Fade(login.transform.Find("Logo").gameObject, 0, 1, 1f);
		// The intro is the one tween this file enables at build time, so it plays as soon as the
		// scene exists.
		intro.enabled = true;
		OnFinished(intro, ul, "ShowClickToStart");
		// The login keeps a reference to the common UI built beside it under UI Root.
		ul._common = BuildCommon(root);

		GameObject gm = Node(null, "GameMain");
		Add<GameMain>(gm);
		Add<SoundManager>(Node(gm.transform, "SoundManager"));
		Add<IapManager>(Node(gm.transform, "IapManager"));
	}

	static UI_Common BuildCommon(Transform root)
	{
		GameObject c = Node(root, "UI_Common");
		UI_Common uc = Add<UI_Common>(c);
		Transform t = c.transform;

		Menus.BuildSellAndBuy(t); // SellWindow and BuyWindow, with their buttons

		// With no text there is no Label child: the hint's text lives at Content/Text, and a click
		// anywhere on the hint calls CloseCommonHint.
		GameObject hint = Button(t, "CommonHint", uc, "CloseCommonHint", null, 0, 0, false);
		Label(Node(hint.transform, "Content").transform, "Text");

		// A plain sprite, not a button: only Yes and No inside Content are wired, at (-0.3, -0.3)
		// and (0.3, -0.3).
		GameObject confirm = Sprite(t, "ConfirmWindow", "window", 0, 0, false).gameObject;
		Transform cc = Node(confirm.transform, "Content").transform;
		Label(cc, "Text", "", 0, 0.2f);
		Button(cc, "Yes", uc, "ClickConfirmYes", "Yes", -0.3f, -0.3f);
		Button(cc, "No", uc, "ClickConfirmNo", "No", 0.3f, -0.3f);

		GameObject get = Button(t, "GetItemHint", uc, "CloseGetItemHint", null, 0, 0, false);
		// The item hint pops in from 80% size and closes when clicked.
		Pop(get);
		Transform gc = Node(get.transform, "Content").transform;
		Label(gc, "Text", "", 0, -0.2f);
		Sprite(gc, "Pic", "");

		// The float hint pops up, then fades out.
		GameObject fl = Node(t, "FloatHint", false, 0, 0.5f);
		GameObject flc = Sprite(fl.transform, "Content", "hintbg").gameObject;
		// Held for 1.5 s, then faded out over 0.5 s, so it shows for about two seconds.
		Fade(flc, 1, 0, 0.5f, 1.5f);
		Label(flc.transform, "Text");

		// The skill animation hides itself when it has played.
		GameObject sk = Sprite(t, "SkillAni2", "skill", 0, 0, false).gameObject;
		Add<Animator>(sk);
		Add<DestroySelf>(sk).timeout = 1f;
		Sprite(t, "LoadingFlower", "loading", 0, 0, false);

		GameObject nm = Sprite(t, "NewMap", "newmap", 0, 0, false).gameObject;
		Fade(nm, 0, 1, 0.5f);
		Transform nc = Node(nm.transform, "Content").transform;
		Label(nc, "Text", "", 0, 0.3f);
		Transform maps = Node(nc, "Maps").transform;
		// Six map sprites, Map1 to Map6, all stacked at the centre of Maps.
		for (int i = 1; i <= 6; i++) Sprite(maps, "Map" + i, "map" + i);
		// With null text the Go button gets no Label; its text child is named Text instead.
		Label(Button(nc, "Go", uc, "ClickNewMap", null, 0, -0.4f).transform, "Text");

		Fade(Sprite(t, "FadeOutWindow", "fade", 0, 0, false).gameObject, 0, 1, 0.5f);

		// A separate active node whose pop tween UI_Common keeps as GlobalTweenScale.
		uc.GlobalTweenScale = Pop(Node(t, "GlobalTweenScale"));

		// A hidden boss timer near the top, with its bar and text handed to BossTimer.
		GameObject bt = Node(t, "BossTimer", false, 0, 0.8f);
		BossTimer btm = Add<BossTimer>(bt);
		btm._progress = Sprite(bt.transform, "Progress", "timebar");
		btm._text = Label(bt.transform, "Text");
		uc.bossTimer = btm;
		return uc;
	}

	static GameObject BuildMain()
	{
		GameObject m = Node(null, "UI_Main");
		UI_Main um = Add<UI_Main>(m);
		Transform t = m.transform;
		um._background = Node(t, "Background").transform;

		// The shell: its alpha tween is the death fade, after which it is reborn.
		GameObject sh = Node(t, "Shell", true, 0, 0.2f);
		ShellInst si = Add<ShellInst>(sh);
		si.sprite = Add<UISprite>(sh);
		// The shell's fade goes from 1 to 0 in 0.5 s and calls ShellInst.Reborn when it finishes.
		si.ta = Fade(sh, 1, 0, 0.5f);
		OnFinished(si.ta, si, "Reborn");
		um.shellInst = si;

		GameObject ot = Node(t, "Otter", true, 0.5f, -0.2f);
		OtterController oc = Add<OtterController>(ot);
		oc.Anim = Add<Animator>(ot);
		oc._Head_Up = Sprite(ot.transform, "Head_Up", "");
		oc._Head_Mid = Sprite(ot.transform, "Head_Mid", "");
		oc._Hand = Sprite(ot.transform, "Hand", "");
		// Positioned relative to the otter, so in UI_Main's space it sits at (0.5 - 1.2, -0.2 +
		// 0.7) = (-0.7, 0.5).
		GameObject ad = Sprite(ot.transform, "ADItem", "", -1.2f, 0.7f).gameObject;
		oc.aDItems = Add<ADItems>(ad);
		Wire(ad, oc.aDItems, "ClickItem");
		um.otterController = oc;

		Transform hp = Node(t, "Hp", true, 0, 0.6f).transform;
		um._progress = Sprite(hp, "Bar", "hpbar");
		um._progress_text = Label(hp, "Name");
		um._progress_hp = Label(hp, "Value");

		Transform st = Node(t, "Status", true, 0, 0.9f).transform;
		Label(st, "Money", "", -0.6f);
		Label(st, "Sc", "", -0.2f);
		Label(st, "Lv", "", 0.2f);
		Transform w = Node(st, "Weapon", true, -0.6f, -0.15f).transform;
		Sprite(w, "Sprite", "");
		Label(w, "Name");
		Label(w, "Atk");
		Label(w, "Dps");
		Label(w, "En");
		Transform ex = Node(st, "Exp", true, 0.5f, -0.15f).transform;
		um._ExpProgress = Sprite(ex, "Bar", "expbar");
		um._ExpLabel = Label(ex, "Label");
		GameObject eff = Sprite(ex, "Eff", "levelup", 0, 0, false).gameObject;
		Fade(eff, 1, 0, 0.5f, 0.5f);
		// The level-up effect fades out after a 0.5 s delay and scales from double size over 0.5
		// s.
		Tw<TweenScale>(eff, 0.5f).from = Vector3.one * 2;
		Button(st, "Upgrade", um, "MoneyUpgrade", "Lv +1 $", 0.8f, -0.15f);

		Transform menu = Node(t, "Menu", true, 0, -0.9f).transform;
		// Menu buttons 0 to 4 sit at x -0.8, -0.4, 0, 0.4 and 0.8, and all call ClickMenu.
		for (int i = 0; i < 5; i++) Button(menu, i.ToString(), um, "ClickMenu", "", -0.8f + 0.4f * i, 0);
		Sprite(menu.Find("4"), "Dot", "reddot", 0.1f, 0.1f, false);
		Button(t, "MapBt", um, "ClickMap", "Map", 0.8f, 0.6f);
		um._bossBt = Button(t, "BossBt", um, "ClickBoss", "Boss", -0.8f, 0.6f, false);

		GameObject lm = Label(t, "littlemsg", "", 0, 0.45f).gameObject;
		// Label has no active flag, so the message is hidden after it is created.
		lm.SetActive(false);
		Fade(lm, 1, 0, 0.5f, 1.5f);

		um.mapPanel = BuildMap(t);

		GameObject qi = Node(t, "QuickItems", true, -0.6f, -0.6f);
		QuickItemManager qm = Add<QuickItemManager>(qi);
		Wire(qi, qm, "ClickPanel");
		qm._Grid = Grid(qi.transform, "Grid");
		GameObject q = Node(qm._Grid.transform, "Item");
		QuickItems qs = Add<QuickItems>(q);
		qs._pic = Add<UISprite>(q);
		qs._Amount = Label(q.transform, "Amount");
		um.quickItemManager = qm;

		GameObject bf = Node(t, "Buffs", true, -0.6f, -0.4f);
		Add<BuffManager>(bf);
		// A null name puts the UIGrid on Buffs itself rather than on a child.
		Grid(bf.transform, null);
		GameObject b = Node(bf.transform, "Buff");
		BuffInst bi = Add<BuffInst>(b);
		bi._pic = Add<UISprite>(b);
		bi._label = Label(b.transform, "Time");

		GameObject dp = Node(t, "DamagePool", true, 0, 0);
		DamageUIPool pool = Add<DamageUIPool>(dp);
		GameObject dmg = Node(dp.transform, "Dmg", false);
		DmgTextInst di = Add<DmgTextInst>(dmg);
		di._obj = dmg;
		di._label = Label(dmg.transform, "Text");
		GameObject dl = di._label.gameObject;
		di._inst = dl.transform;
		// A damage number scales from 1.5 to 1 in 0.2 s, moves to (0, 0.2) over 1 s, and fades
		// over 0.5 s after a 1 s delay.
		di._ta = Fade(dl, 1, 0, 0.5f, 1f);
		di._tp = Tw<TweenPosition>(dl, 1f);
		di._tp.to = new Vector3(0, 0.2f, 0);
		di._ts = Tw<TweenScale>(dl, 0.2f);
		di._ts.from = Vector3.one * 1.5f;
		di._ts.to = Vector3.one;
		pool._copy = dmg;

		GameObject drp = Node(t, "DropPool", true, 0, 0.2f);
		Add<DropItemPool>(drp);
		GameObject d = Node(drp.transform, "Drop", false);
		DropItemInst dri = Add<DropItemInst>(d);
		dri._pic = Add<UISprite>(d);
		dri._tp = Tw<TweenPosition>(d, 0.5f);
		dri._tp.to = new Vector3(0.3f, -0.3f, 0);
		dri._tr = Tw<TweenRotation>(d, 0.5f);
		dri._tr.to = new Vector3(0, 0, 360);
		dri._ta = Fade(d, 1, 0, 0.5f, 1f);
		// Two finish callbacks: if both tweens start together, the move ends with OnFinish at 0.5
		// s and the fade ends with DisableSelf at 1.5 s.
		OnFinished(dri._tp, dri, "OnFinish");
		OnFinished(dri._ta, dri, "DisableSelf");
		return m;
	}

	static MapPanel BuildMap(Transform parent)
	{
		GameObject mp = Sprite(parent, "Map", "mapbg").gameObject;
		MapPanel p = Add<MapPanel>(mp);
		Pop(mp);
		Label(mp.transform, "Condiction", "", 0, -0.5f);
		for (int i = 1; i <= 6; i++)
		{
			// Areas fill a 3 by 2 grid: for i = 4, ((4-1)%3, (4-1)/3) = (0, 1), so Area_4 sits at
			// (-0.5, 0).
			GameObject a = Button(mp.transform, "Area_" + i, p, "ClickMap", null, -0.5f + 0.5f * ((i - 1) % 3), 0.4f - 0.4f * ((i - 1) / 3));
			Sprite(a.transform, "Lock", "lock");
		}
		p._you = Sprite(mp.transform, "You", "otter").transform;
		Button(mp.transform, "Close", p, "Close", "X", 0.8f, 0.8f);
		return p;
	}

	static GameObject BuildDialog()
	{
		GameObject g = Sprite(null, "UI_Dialog", "dialogbg").gameObject;
		UI_Dialog ud = Add<UI_Dialog>(g);
		// The whole dialog background is the click target for OnBackClicked.
		Wire(g, ud, "OnBackClicked");
		Sprite(g.transform, "Npc", "npc", -0.5f, 0.2f);
		ud._TextContent = Label(g.transform, "Text", "", 0, -0.3f);
		return g;
	}

	static GameObject BuildOffline()
	{
		GameObject g = Sprite(null, "UI_Offline", "window").gameObject;
		UI_Offline uo = Add<UI_Offline>(g);
		Transform m = Node(g.transform, "Main").transform;
		Label(Node(m, "Title", true, 0, 0.8f).transform, "Text");
		Label(m, "DeMsg", "", 0, 0.6f);
		GameObject sv = Node(m, "Scroll");
		uo._scrollView = Add<UIScrollView>(sv);
		uo._content = Label(sv.transform, "Content");
		Button(m, "Close", uo, "Close", "OK", 0, -0.8f);
		return g;
	}

	static void RegisterPrefabs()
	{
		Engine.CreatePrefab("UIPrefab/UI_Main", BuildMain);
		Engine.CreatePrefab("UIPrefab/UI_Dialog", BuildDialog);
		Engine.CreatePrefab("UIPrefab/UI_Offline", BuildOffline);
		for (int i = 1; i <= 6; i++)
		{
			string n = "Area_" + i;
			// n is declared inside the loop so each lambda keeps its own name; capturing i instead
			// would give every builder the value 7 left after the loop.
			Engine.CreatePrefab("Texture/" + n, () => Node(null, n));
		}
	}
}
