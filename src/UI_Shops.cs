/*
 * Runs a shop panel with three pages (coins, video, in-app purchase) that fill one reused list of
 * ShopItems rows. Enter refreshes the money labels and title, pauses the otter controller and
 * fills the grid for the current page. The purchase page waits for an IapManager callback before
 * filling rows. Close hides the panel and lifts that pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Shops : MonoBehaviour
{
	public static UI_Shops Inst;
	public UIGrid _grid;
	public int page;
	public UISprite[] _pageBts;//0金錢1影片2iap
	public UILabel _money;
	public UILabel _crystal;
	public Transform Special;
	public UILabel _spTitle;
	public UILabel _spItem;
	public UISprite _spPic;

	List<ShopItems> shopItems = new List<ShopItems>();

	void Awake()
	{
		Inst = this;
		// Seeds the row list with the grid's first child. Each page filler passes this list to
		// CommonFunction.CommonInitSize with its row count.
		shopItems.Add(_grid.GetChild(0).GetComponent<ShopItems>());
	}

	void Update()
	{

	}

	public void Enter()
	{
		UpdateMoney();
		transform.Find("Title/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(DataTableManager.GetStageData((uint)GameMain.saveData.CurrentStage).NameID) + " " + DataTableManager.GetTableString(10021);
		TransformUtil.SetActive(Special, false);
		_grid.transform.localPosition = Vector3.zero;
		UI_Main.Inst.otterController.IsPause = true;
		switch (page)
		{
			case 0: SetCoinPage(); break;
			case 1: SetVideoPage(); break;
			// Enter resets the grid to zero just above, so only the purchase page ends up offset
			// to y -440.
			case 2: SetIapPage(); _grid.transform.localPosition = new Vector3(0, -440); break;
		}
		_grid.Reposition();
		SetPageBt(page);
	}

	void SetCoinPage()
	{
		print("--錢幣頁--");
		var si = DataTableManager.GetShopsDataByStage((ushort)GameMain.saveData.CurrentStage, (byte)page).ToList();
		CommonFunction.CommonInitSize(si.Count, shopItems, _grid);
		// Rows beyond the data count stay in the list but are hidden, so ClickPanel skips them.
		for (int i = 0; i < shopItems.Count; i++)
		{
			if (i < si.Count)
				shopItems[i].Init(si[i], page);
			else
				shopItems[i].SetActive(false);
		}
	}
	void SetVideoPage()
	{
		print("--影片頁--");
		// Only the video page sorts by Page; the coin page keeps table order.
		var si = DataTableManager.GetShopsDataByStage((ushort)GameMain.saveData.CurrentStage, (byte)page).OrderBy(i => i.Page).ToList();
		CommonFunction.CommonInitSize(si.Count, shopItems, _grid);
		for (int i = 0; i < shopItems.Count; i++)
		{
			if (i < si.Count)
				shopItems[i].Init(si[i], page);
			else
				shopItems[i].SetActive(false);
		}
	}
	void SetIapPage()
	{
		print("--克金頁--");
		UI_Common.Inst.ShowLoadingFlower(true);
		// Rows are filled later in WaitForIapInit; the loading flower stays up until that
		// callback.
		IapManager.Inst.CheckActive(WaitForIapInit);
		_spTitle.text = DataTableManager.GetTableString(10057);
		_spItem.text = DataTableManager.GetTableString(1014) + " x1\n" + DataTableManager.GetTableString(2020) + " x1\n" + DataTableManager.GetTableString(18) + " x1";
		string[] pics = new string[] { "h_2026", "e_2025", "s_018" };
		// The integer Random.Range excludes its maximum, so the index is 0 to 2.
		_spPic.spriteName = pics[UnityEngine.Random.Range(0, pics.Length)];
	}
	void WaitForIapInit()
	{
		UI_Common.Inst.ShowLoadingFlower(false);
		var si = DataTableManager.GetIapData();
		CommonFunction.CommonInitSize(si.Count, shopItems, _grid);
		for (int i = 0; i < shopItems.Count; i++)
		{
			if (i < si.Count)
				shopItems[i].Init(si[i], page);
			else
				shopItems[i].SetActive(false);
		}
		// Special appears only once the purchase rows exist.
		TransformUtil.SetActive(Special, true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		UI_Main.Inst.CheckQuickItems();
		SoundManager.Inst.PlaySound("close");
		UI_Main.Inst.otterController.IsPause = false;
	}

	public void ClickPanel()
	{
		Vector3 pos = GameMain.GetUICamClickPos();
		float pY = pos.y;
		float pX = pos.x;
		// Only the first active row under the click buys; the break stops at most one purchase per
		// click.
		for (int i = 0; i < shopItems.Count; i++)
		{
			if (shopItems[i].IsActive && shopItems[i].IsInRange(pX, pY))
			{
				print(shopItems[i]._name.text);
				shopItems[i].CheckBuy();
				break;
			}
		}
	}

	public void ClickPageBt(GameObject bt)
	{
		// The button's name must be a page index (0 to 2); int.Parse throws on anything else.
		int p = int.Parse(bt.name);
		SetPageBt(p);
		page = p;
		Enter();
	}

	void SetPageBt(int p)
	{
		for (int i = 0; i < _pageBts.Length; i++)
			_pageBts[i].color = Color.gray;
		// A page index outside _pageBts throws IndexOutOfRangeException.
		_pageBts[p].color = Color.white;
	}

	public void UpdateMoney()
	{
		// "N0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" in an
		// English culture.
		_money.text = GameMain.saveData.Money.ToString("N0");
		_crystal.text = GameMain.saveData.Crystal.ToString("N0");
	}
}
