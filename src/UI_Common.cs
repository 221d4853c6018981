/*
 * Shared overlay that shows hint popups, a yes/no confirm box, an item-received toast, floating
 * hints, a new-map banner and a timed fade-out window, each found by name under its own transform.
 * Wake must run first, because it sets the static Inst and caches trans, which every Show and
 * Close method uses through Find. A popup that takes a callback stores it in a field, and the
 * matching click or tween-finish handler runs it; the confirm and fade-out handlers clear the
 * field after calling it, so the callback fires once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Common : MonoBehaviour {

	public static UI_Common Inst;

	private GameObject _loading;
	private GameObject _conFirm;
	private GameObject _commonHint;
	private GameObject _getItemHint;

	public delegate void SimpleDel();
	private SimpleDel onConfirmYes;
	private SimpleDel onConfirmNo;
	private SimpleDel onHintClose;

	private SimpleDel onFadeFinish;
	private SimpleDel onQuestlogFinish;
	private SimpleDel onSideLogClick;
	private SimpleDel onMissionListClose;
	private SimpleDel onGetItemClose;
	private SimpleDel onFadeoutWindowFinish;

	public TweenScale GlobalTweenScale;

	public BossTimer bossTimer;

	private UnityEngine.Transform trans;

	/// <summary>
	/// Called explicitly, as UI_Login.WakeLogin does, rather than by Unity; it also wakes the
	/// children "SellWindow" and "BuyWindow", which must exist.
	/// </summary>
	public void Wake() {
		Inst =  this;
		trans = transform;
		trans.Find("SellWindow").GetComponent<BatchSell>().Wake();
		trans.Find("BuyWindow").GetComponent<BuyWindow>().Wake();
	}

	void Update() {

	}

	public void ShowCommonHint(string text) {
		TransformUtil.SetActive(trans.Find("CommonHint"), true);
		trans.Find("CommonHint/Content/Text").GetComponent<UILabel>().text = text;
		TransformUtil.PlayerTweenScale(trans.Find("CommonHint/Content"));
	}

	public void ShowCommonHint(ushort textID) {
		ShowCommonHint(DataTableManager.GetTableString(textID));
	}

	public void CloseCommonHint() {
		TransformUtil.SetActive(trans.Find("CommonHint"), false);
	}
	
	/// <summary>
	/// Both callbacks are overwritten on every call, so opening a second confirm before the first
	/// is answered replaces the first one's handlers.
	/// </summary>
	public void ShowConfirmWindow(string text, SimpleDel yes, SimpleDel no = null) {
		onConfirmYes = yes;
		onConfirmNo = no;
		TransformUtil.SetActive(trans.Find("ConfirmWindow"), true);
		trans.Find("ConfirmWindow/Content/Text").GetComponent<UILabel>().text = text;
	}

	public void ShowConfirmWindow(ushort textID, SimpleDel yes, SimpleDel no = null) {
		ShowConfirmWindow(DataTableManager.GetTableString(textID), yes, no);
	}

	/// <summary>
	/// Runs only the yes handler; the no handler stays stored until the next ShowConfirmWindow
	/// replaces it. The window is hidden even when no handler was given.
	/// </summary>
	public void ClickConfirmYes() {
		if(onConfirmYes != null) {
			onConfirmYes();
			onConfirmYes = null;
		}
		TransformUtil.SetActive(trans.Find("ConfirmWindow"), false);
	}
	
	public void ClickConfirmNo() {
		if(onConfirmNo != null) {
			onConfirmNo();
			onConfirmNo = null;
		}
		TransformUtil.SetActive(trans.Find("ConfirmWindow"), false);
	}

	public void ShowGetItemHint(ItemUnit iu, SimpleDel del = null) {
		TransformUtil.SetActive(trans.Find("GetItemHint"), true);
		// The label joins table string 10005, the item name and the amount, such as "<10005 text>
		// Name x3"; the item's Art value is used as the sprite name.
		trans.Find("GetItemHint/Content/Text").GetComponent<UILabel>().text = "[00FF00]" + DataTableManager.GetTableString(10005) + " " + iu.IData.GetName()
			+ " x" + iu.Amount;
		trans.Find("GetItemHint/Content/Pic").GetComponent<UISprite>().spriteName = iu.Art;
		TransformUtil.PlayerTweener(trans.Find("GetItemHint"));
		onGetItemClose = del;
	}

	/// <summary>
	/// The callback runs on every close and is not cleared here; only the next ShowGetItemHint
	/// replaces it.
	/// </summary>
	public void CloseGetItemHint() {
		TransformUtil.SetActive(trans.Find("GetItemHint"), false);
		if(onGetItemClose != null) {
			onGetItemClose();
		}
	}

	public void ShowFloatHint(string text) {
		TransformUtil.SetActive(trans.Find("FloatHint"), true);
		TransformUtil.PlayerTweenScale(trans.Find("FloatHint/Content"));
		TransformUtil.PlayerAllTweener(trans.Find("FloatHint/Content"));
		
		TransformUtil.SetNGUILabel(trans.Find("FloatHint/Content/Text"), text);
	}


	public void ShowFloatHint(ushort textID) {
		ShowFloatHint(DataTableManager.GetTableString(textID));
	}

	private List<Transform> floatHintContent = new List<Transform>();

	private BetterList<string> postlogContent = new BetterList<string>();

	public void ShowSkillAni2() {
		Transform a = trans.Find("SkillAni2");
		TransformUtil.SetActive(a, true);
		a.GetComponent<Animator>().Play("Skill");
		SoundManager.Inst.PlaySound("skill");
	}

	public void ShowLoadingFlower(bool value) {
		TransformUtil.SetActive(trans.Find("LoadingFlower"), value);
	}

	/// <summary>
	/// mapId is 1-based: every child under Maps is hidden, then child mapId - 1 is shown. The
	/// caption's %a comes from string ID 25000 + mapId, so map 3 uses 25003.
	/// </summary>
	public void ShowNewMap(int mapId) {
		TransformUtil.SetActive(trans.Find("NewMap"), true);
		TweenAlpha tp = trans.Find("NewMap").GetComponent<TweenAlpha>();
		tp.from = 0f;
		tp.to = 1;
		tp.delay = 0f;
		tp.duration = 0.5f;
		tp.ResetToBeginning();
		tp.PlayForward();

		TransformUtil.SetNGUILabel(trans.Find("NewMap/Content/Go/Text"), 10073);

		Transform maps = trans.Find("NewMap/Content/Maps");
		for(int i = 0; i < maps.childCount; ++i) {
			TransformUtil.SetActive(maps.GetChild(i), false);
		}
		TransformUtil.SetActive(maps.GetChild(mapId - 1), true);

		trans.Find("NewMap/Content/Text").GetComponent<UILabel>().text = DataTableManager.GetTableString(10072).Replace("%a", DataTableManager.GetTableString((uint)(25000 + mapId)));
	}

	public void ClickNewMap() {
		TransformUtil.SetActive(trans.Find("NewMap"), false);

		UI_Main.Inst.ClickMap();
	}

	/// <summary>
	/// Starts a chain: a 0.5 s fade-in whose one-shot onFinished (third argument true) calls
	/// FadeFadeOutWindow, which waits 2 s and fades out over 1 s, and then FinishFadeOutWindow
	/// hides the window and runs del once, about 3.5 s in all.
	/// </summary>
	public void ShowFadeOutWindow(string text, SimpleDel del = null) {
		onFadeoutWindowFinish = del;
		TransformUtil.SetActive(trans.Find("FadeOutWindow"), true);
		TweenAlpha tp = trans.Find("FadeOutWindow").GetComponent<TweenAlpha>();
		tp.from = 0f;
		tp.to = 1;
		tp.delay = 0f;
		tp.duration = 0.5f;
		EventDelegate.Add(tp.onFinished, FadeFadeOutWindow, true);
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	/// <summary>
	/// The same tween is reused with from and to swapped; a new one-shot listener is added before
	/// the restart so that the fade-out's end reaches FinishFadeOutWindow.
	/// </summary>
	private void FadeFadeOutWindow() {
		TweenAlpha tp = trans.Find("FadeOutWindow").GetComponent<TweenAlpha>();
		tp.from = 1;
		tp.to = 0f;
		tp.delay = 2f;
		tp.duration = 1f;
		EventDelegate.Add(tp.onFinished, FinishFadeOutWindow, true);
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	private void FinishFadeOutWindow() {
		TransformUtil.SetActive(trans.Find("FadeOutWindow"), false);
		if(onFadeoutWindowFinish != null) {
			onFadeoutWindowFinish();
			onFadeoutWindowFinish = null;
		}
	}
}
