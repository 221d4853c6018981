// Host: the menu prefabs (pocket, shops, handbook, quests, settings) and UI_Common's sell and buy windows,
// built in code with the names, paths and fields src/ finds, wired as NGUI's inspector would.
using UnityEngine;
using static SceneKit;

/// <summary>
/// Each builder returns a fresh root whose component fields point at the children made here;
/// Register hands the builders to the engine under their load paths.
/// </summary>
public static class Menus
{
	public static void Register()
	{
		Engine.CreatePrefab("UIPrefab/UI_Pocket", Pocket);
		Engine.CreatePrefab("UIPrefab/UI_Shops", Shops);
		Engine.CreatePrefab("UIPrefab/UI_Handbook", Handbook);
		Engine.CreatePrefab("UIPrefab/UI_Quest", Quest);
		Engine.CreatePrefab("UIPrefab/UI_Settings", Settings);
	}

	// A marker sprite (selected, favourite, red dot...), hidden until the code shows it.
	static GameObject Mark(Transform p, string name, string sprite)
	{
		// Returns the GameObject, the type that marker fields such as ItemSlot._Sel take.
		return Sprite(p, name, sprite, active: false).gameObject;
	}

	static UISlider Slider(Transform p, string name, MonoBehaviour t, string m)
	{
		GameObject go = Node(p, name);
		// The change method is stored in Wired.changeMethod, which the host's slide command looks
		// up before calling it.
		WireChange(go, t, m);
		return Add<UISlider>(go);
	}

	static GameObject Pocket()
	{
		GameObject root = Node(null, "UI_Pocket");
		Transform r = root.transform;
		UI_Pocket ui = Add<UI_Pocket>(root);
		ui._ttile = Label(r, "Title");
		Button(r, "Close", ui, "Close", "X");

		GameObject panel = Node(r, "Panel");
		ui._Panel = panel.transform;
		// Both calls share one Wired, because SceneKit reuses an existing one, so "click" and
		// "press" on the panel reach different methods.
		Wire(panel, ui, "OnPanelClick"); WirePress(panel, ui, "OnPanelPress");
		ui._noitems = Label(ui._Panel, "NoItems").gameObject;
		// One node carries both the scroll view and the table that stacks the four titled grids
		// below it, five cells per line.
		GameObject sv = Node(ui._Panel, "ScrollView", true, -0.6f, 0.5f);
		ui._scrollView = Add<UIScrollView>(sv);
		ui._table = Add<UITable>(sv);
		Transform tb = sv.transform;
		ui._t1 = Label(tb, "1_T"); ui._grid_stone = Grid(tb, "1_Stone", 5);
		ui._t2 = Label(tb, "2_T"); ui._grid_head = Grid(tb, "2_Head", 5);
		ui._t3 = Label(tb, "3_T"); ui._grid_mid = Grid(tb, "3_Mid", 5);
		ui._t4 = Label(tb, "4_T"); ui._grid_other = Grid(tb, "4_Other", 5);
		// The current grid starts as the stone section.
		ui._grid = ui._grid_stone;
		GameObject selAll = Button(ui._Panel, "SelAll", ui, "SelectAll");
		Label(selAll.transform, "Text");
		ui._selAllbt = Mark(selAll.transform, "Check", "check");
		Button(ui._Panel, "Sell", ui, "SellAll", "Sell", active: false);

		// The item hint: its way back to the list is Enter(), which shows the list again.
		GameObject hint = Node(r, "Hint", false);
		Transform h = hint.transform;
		ui._Hint = h;
		GameObject item = Node(h, "Item");
		Sprite(item.transform, "Pic"); Label(item.transform, "Amount");
		Label(h, "Name"); Label(h, "Status"); Label(h, "Dis");
		Mark(Button(h, "Fav", ui, "SetFav").transform, "Sprite", "fav");
		Button(h, "Equip", ui, "ClickEquip", "");
		Button(h, "UnEquip", ui, "ClickUnEquip", "");
		Button(h, "Sell", ui, "ClickSell", "");
		Button(h, "Back", ui, "Enter", "Back");
		GameObject en = Node(h, "Enhance");
		EnhanceManager em = Add<EnhanceManager>(en);
		ui.enhanceManager = em;
		// The "" text gives each button a Label child; without it Find would return null and
		// GetComponent would throw. Each label is handed to the enhance manager.
		em._t1 = Button(en.transform, "Coin", em, "ByCoin", "").transform.Find("Label").GetComponent<UILabel>();
		em._t2 = Button(en.transform, "Crystal", em, "ByOtterCoin", "").transform.Find("Label").GetComponent<UILabel>();
		em._t3 = Button(en.transform, "Video", em, "ByVideo", "").transform.Find("Label").GetComponent<UILabel>();

		// The pooled slot template.
		GameObject copy = Node(r, "ItemSlot", false);
		ItemSlot s = Add<ItemSlot>(copy);
		Transform c = copy.transform;
		s._Pic = Sprite(c, "Pic"); s._Amount = Label(c, "Amount"); s._En = Label(c, "En");
		s._Sel = Mark(c, "Sel", "sel");
		s._Fav = Mark(c, "Fav", "fav");
		s._Equiped = Mark(c, "Equiped", "equiped");
		ui._copy = copy;
		return root;
	}

	static GameObject Shops()
	{
		GameObject root = Node(null, "UI_Shops");
		Transform r = root.transform;
		UI_Shops ui = Add<UI_Shops>(root);
		Label(Node(r, "Title").transform, "Label");
		Button(r, "Close", ui, "Close", "X");
		ui._money = Label(r, "Money"); ui._crystal = Label(r, "Crystal");
		GameObject pages = Node(r, "Pages");
		ui._pageBts = new UISprite[3];
		// The three page buttons all call ClickPageBt and differ only in their names 0 to 2 and
		// their labels; Pointer passes the wired button as the GameObject argument.
		for (int i = 0; i < 3; i++) { ui._pageBts[i] = Button(pages.transform, i.ToString(), ui, "ClickPageBt", new[] { "Coin", "Video", "IAP" }[i]).GetComponent<UISprite>(); }

		GameObject panel = Node(r, "Panel");
		Wire(panel, ui, "ClickPanel");
		// A grid of one cell per line holding a single ShopItems row with three price slots, V0 to
		// V2.
		ui._grid = Grid(panel.transform, "Grid", 1);
		GameObject item = Node(ui._grid.transform, "ShopItems");
		ShopItems si = Add<ShopItems>(item);
		Transform t = item.transform;
		si._pic = Sprite(t, "Pic"); si._name = Label(t, "Name"); si._amount = Label(t, "Amount"); si._atk = Label(t, "Atk");
		si._v = new Transform[3];
		for (int i = 0; i < 3; i++) { si._v[i] = Node(t, "V" + i).transform; Label(si._v[i], "Price"); }

		// The special offer panel starts hidden, and its parts are stored on UI_Shops.
		GameObject sp = Node(r, "Special", false);
		ui.Special = sp.transform;
		ui._spTitle = Label(sp.transform, "Title"); ui._spItem = Label(sp.transform, "Item"); ui._spPic = Sprite(sp.transform, "Pic");
		return root;
	}

	static GameObject Handbook()
	{
		GameObject root = Node(null, "UI_Handbook");
		Transform r = root.transform;
		UI_Handbook ui = Add<UI_Handbook>(root);
		ui._title = Label(r, "Title");
		Label(r, "Clloect");
		Button(r, "Close", ui, "Close", "X");
		GameObject panel = Node(r, "Panel");
		Wire(panel, ui, "OnPanelClick");
		// Same layout as the pocket: a table at (-0.6, 0.5) of four titled five-wide grids,
		// sections 1_Monster to 4_Mid.
		GameObject tb = Node(panel.transform, "Table", true, -0.6f, 0.5f);
		ui._Table = Add<UITable>(tb);
		Transform t = tb.transform;
		ui._t1 = Label(t, "1_T"); ui._Grid_Monster = Grid(t, "1_Monster", 5);
		ui._t2 = Label(t, "2_T"); ui._Grid_Stone = Grid(t, "2_Stone", 5);
		ui._t3 = Label(t, "3_T"); ui._Grid_Head = Grid(t, "3_Head", 5);
		ui._t4 = Label(t, "4_T"); ui._Grid_Mid = Grid(t, "4_Mid", 5);

		// Hidden entry template; its Hyper marker also starts hidden.
		GameObject copy = Node(r, "IllaItems", false);
		IllaItems il = Add<IllaItems>(copy);
		il._pic = Sprite(copy.transform, "Pic");
		il._hyper = Mark(copy.transform, "Hyper", "hyper");
		ui._copy = copy;

		GameObject sh = Node(r, "ShellHint", false);
		// Added with Add rather than the scene builders' Tw helper, so this tween stays enabled;
		// only its duration is set.
		Add<TweenScale>(sh).duration = 0.2f;
		UISprite pic = Sprite(sh.transform, "Pic");
		// PlaySprite is pointed at the sprite on its own object.
		Add<PlaySprite>(pic.gameObject)._pic = pic;
		Label(sh.transform, "Name"); Label(sh.transform, "No"); Label(sh.transform, "Dis");
		Button(sh.transform, "Close", ui, "CloseShellHint", "X");
		return root;
	}

	static GameObject Quest()
	{
		GameObject root = Node(null, "UI_Quest");
		Transform r = root.transform;
		UI_Quest ui = Add<UI_Quest>(root);
		ui._title = Label(r, "Title");
		Label(r, "Rate");
		Button(r, "Close", ui, "Close", "X");
		GameObject panel = Node(r, "Panel");
		Wire(panel, ui, "OnclickPanel");
		// One quest per line, with the grid raised to y 0.5 and a single QuestItem row inside.
		ui._grid = Grid(panel.transform, "Grid", 1, 0.5f);
		GameObject item = Node(ui._grid.transform, "QuestItem");
		QuestItem q = Add<QuestItem>(item);
		Transform t = item.transform;
		q._dis = Label(t, "Dis"); q._reward = Sprite(t, "Reward"); q._reward_name = Label(t, "RewardName");
		q._compelete = Label(t, "Complete"); q._face = Sprite(t, "Face");
		q._dot = Mark(t, "Dot", "reddot"); q._check = Mark(t, "Check", "check");
		return root;
	}

	static GameObject Settings()
	{
		GameObject root = Node(null, "UI_Settings");
		Transform r = root.transform;
		UI_Settings ui = Add<UI_Settings>(root);
		ui._title = Label(r, "Title");
		Button(r, "Close", ui, "Close", "X");
		Button(r, "FB", ui, "ClickFB", "Facebook");
		GameObject lan = Node(r, "Lan");
		// Language buttons 0, 1 and 2 are labelled Traditional Chinese, English and Japanese, the
		// same order as the language numbers GetTableString reads. Each has a hidden check marker
		// named Bt, and all call ClickLan.
		for (int i = 0; i < 3; i++) Mark(Button(lan.transform, i.ToString(), ui, "ClickLan", new[] { "繁體中文", "English", "日本語" }[i]).transform, "Bt", "check");
		// Both sliders are wired through WireChange, so slide commands on Bgm and Sound reach
		// OnBgmSlide and OnSoundSlide.
		ui._BgmSlide = Slider(r, "Bgm", ui, "OnBgmSlide");
		ui._SoundSlide = Slider(r, "Sound", ui, "OnSoundSlide");
		return root;
	}

	// UI_Common's "SellWindow" (BatchSell) and "BuyWindow" with their buttons: the host's first scene calls this after making
	// UI_Common, before UI_Common.Wake finds them.
	public static void BuildSellAndBuy(Transform uiCommon)
	{
		GameObject sw = Node(uiCommon, "SellWindow");
		// The sell window is created active, while the buy window starts hidden.
		BatchSell bs = Add<BatchSell>(sw);
		bs._content = Label(sw.transform, "Content");
		bs._amount = Label(sw.transform, "Amount");
		// The slider's change handler is BatchSell.OnSliding.
		bs._slider = Slider(sw.transform, "Slider", bs, "OnSliding");
		Button(sw.transform, "Yes", bs, "Yes", "OK");
		Button(sw.transform, "No", bs, "No", "Cancel");

		GameObject bw = Node(uiCommon, "BuyWindow", false);
		BuyWindow b = Add<BuyWindow>(bw);
		b._content = Label(bw.transform, "Content");
		// As with the enhance buttons, the "" text makes the Label child these lookups need.
		b._vedioText = Button(bw.transform, "Video", b, "ByVideo", "").transform.Find("Label").GetComponent<UILabel>();
		b._crystalText = Button(bw.transform, "Crystal", b, "ByCrystal", "").transform.Find("Label").GetComponent<UILabel>();
		Button(bw.transform, "Close", b, "Close", "X");
	}
}
