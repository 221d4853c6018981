/*
 * Inventory panel with item details, equipping, single sells and multi-select bulk selling. Enter
 * sorts the pack by Kind into four pooled slot grids. A plain click opens the detail view through
 * ShowHint, which caches the unit that ClickEquip, ClickUnEquip, ClickSell and SetFav then act on.
 * Holding a press about half a second without moving enters sell mode, where clicks toggle slots
 * in a shared selection list. SellAll prices that list and ConfirmSellAll sells it, while
 * SelectAll selects every sellable slot at once. Close saves and unpauses the main controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Pocket : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the instance that ran it most recently.
    /// </summary>
    public static UI_Pocket Inst;

    public GameObject _noitems;
    public UIGrid _grid;
    public UIScrollView _scrollView;
    public Transform _Panel;
    public Transform _Hint;
    public UIGrid _grid_stone;
    public UIGrid _grid_head;
    public UIGrid _grid_mid;
    public UIGrid _grid_other;

    /// <summary>
    /// The unit last shown by ShowHint. The hint buttons read it, so ShowHint must run before any
    /// of them.
    /// </summary>
    ItemUnit cacheUnit;
    public GameObject _copy;
    public UITable _table;
    /// <summary>
    /// IsPress means Update is timing a press, IsInSell means clicks toggle selection instead of
    /// opening hints, and PressTimer counts seconds since the press began.
    /// </summary>
    public bool IsPress;
    public bool IsInSell;
    public float PressTimer;
    /// <summary>
    /// Pointer position when the press began, used to reject long presses that moved too far.
    /// </summary>
    Vector3 FirstClickPos;

    /// <summary>
    /// Slot pools per Kind: 1, 2, 3 and everything else. They only grow, and Enter hides every slot
    /// before filling them.
    /// </summary>
    List<ItemSlot> list_stone = new List<ItemSlot>();
    List<ItemSlot> list_head = new List<ItemSlot>();
    List<ItemSlot> list_mid = new List<ItemSlot>();
    List<ItemSlot> list_other = new List<ItemSlot>();
    /// <summary>
    /// Slots chosen for bulk selling, kept in step with each slot's selected mark.
    /// </summary>
    List<ItemSlot> _cacheSellItems = new List<ItemSlot>();

    public EnhanceManager enhanceManager;
    /// <summary>
    /// The active state of this object also serves as the on/off state of select-all.
    /// </summary>
    public GameObject _selAllbt;
    public UILabel _t1, _t2, _t3, _t4;
    public UILabel _ttile;

    void Awake()
    {
        Inst = this;
    }
    // Update is called once per frame
    void Update()
    {
        // Long-press detection. After more than 0.5 s, if the pointer has moved less than 50
        // units, the slot under it is toggled. Sell mode starts only if a slot was hit. IsPress is
        // cleared either way, so this fires once per press.
        if (IsPress)
        {
            PressTimer += GameMain.CacheDeltaTime;
            if (PressTimer > 0.5f)
            {
                IsPress = false;
                Vector3 v= FirstClickPos - Input.mousePosition;
                print(v.magnitude);
                if ((FirstClickPos - Input.mousePosition).magnitude < 50)
                {
                    if (CheckToSell())
                    {
                        IsInSell = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 進口袋
    /// </summary>
    public void Enter()
    {
        UI_Main.Inst.otterController.IsPause = true;
        TransformUtil.SetActive(_Panel, true);
        TransformUtil.SetActive(_Hint, false);
        TransformUtil.SetActive(_Panel.Find("Sell"), false);

        // An empty pack shows the placeholder and hides the table.
        _noitems.SetActive(GameMain.Inst.ItemPack.Count == 0);
        _table.gameObject.SetActive(GameMain.Inst.ItemPack.Count > 0);
        // Every pooled slot is hidden first so that slots left over from a larger earlier pack do
        // not stay visible.
        for (int n = 0; n < list_stone.Count; n++)
        {
            list_stone[n].SetActive(false);
        }
        for (int n = 0; n < list_head.Count; n++)
        {
            list_head[n].SetActive(false);
        }
        for (int n = 0; n < list_mid.Count; n++)
        {
            list_mid[n].SetActive(false);
        }
        for (int n = 0; n < list_other.Count; n++)
        {
            list_other[n].SetActive(false);
        }

        List<ItemUnit> _stone = new List<ItemUnit>();
        List<ItemUnit> _head = new List<ItemUnit>();
        List<ItemUnit> _mid = new List<ItemUnit>();
        List<ItemUnit> _other = new List<ItemUnit>();
        // Kinds 1, 2 and 3 match the equip slot ids used by ClickEquip; any other Kind goes to the
        // last group.
        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        {
            if (item.Kind == 1)
            {
                _stone.Add(item);
            }
            else if (item.Kind == 2)
            {
                _head.Add(item);
            }
            else if (item.Kind == 3)
            {
                _mid.Add(item);
            }
            else
            {
                _other.Add(item);
            }
        }

        // Each pool is grown before filling so that index n exists. Each grid repositions after
        // its slots are set, then the table stacks the grids.
        InitSize(_stone.Count, list_stone, _grid_stone);
        for (int n = 0; n < _stone.Count; n++)
        {
            list_stone[n].Init(_stone[n]);
        }
        _grid_stone.Reposition();
        InitSize(_head.Count, list_head, _grid_head);
        for (int n = 0; n < _head.Count; n++)
        {
            list_head[n].Init(_head[n]);
        }
        _grid_head.Reposition();
        InitSize(_mid.Count, list_mid, _grid_mid);
        for (int n = 0; n < _mid.Count; n++)
        {
            list_mid[n].Init(_mid[n]);
        }
        _grid_mid.Reposition();
        InitSize(_other.Count, list_other, _grid_other);
        for (int n = 0; n < _other.Count; n++)
        {
            list_other[n].Init(_other[n]);
        }
        _grid_other.Reposition();

        _table.Reposition();
        // Select-all always starts off when the panel is entered.
        _selAllbt.SetActive(false);
        TransformUtil.SetNGUILabel(transform.Find("Panel/SelAll/Text"), 10036);
        _t1.text = DataTableManager.GetTableString(10058);
        _t2.text = DataTableManager.GetTableString(10059);
        _t3.text = DataTableManager.GetTableString(10060);
        _t4.text = DataTableManager.GetTableString(10061);
        _ttile.text = DataTableManager.GetTableString(10065);
    }

    /// <summary>
    /// Adds copies of _copy under the grid until the pool holds at least size slots; a pool already
    /// large enough is left as it is. For example, 3 slots and a size of 5 adds 2.
    /// </summary>
    public void InitSize(int size, List<ItemSlot> _items, UIGrid _grid)
    {
        if (_items.Count < size)
        {
            int copySize = size - _items.Count;
            for (int n = 0; n < copySize; n++)
            {
                GameObject obj = NGUITools.AddChild(_grid.gameObject, _copy);
                ItemSlot slot = obj.GetComponent<ItemSlot>();
                _items.Add(slot);
            }
        }
    }

    public void OnPanelClick()
    {
        // In sell mode, OnPanelPress does not restart the timer. The click that ends the entering
        // long press still sees a nonzero PressTimer, so it only resets the timer instead of
        // toggling that slot again. Later clicks toggle the slot under the pointer.
        if (IsInSell)
        {
            if (PressTimer > 0)
            {
                PressTimer = 0;
            }
            else
            {
                CheckToSell();
            }
            // Deselecting the last slot leaves sell mode.
            if (_cacheSellItems.Count <= 0)
            {
                IsInSell = false;
                IsPress = false;
            }
            return;
        }
        // Normal mode: clears the press state and opens the hint for the first active slot under
        // the pointer. Groups are searched in display order.
        PressTimer = 0;
        IsInSell = false;
        IsPress = false;
        Vector3 pos = GameMain.GetUICamClickPos();
        for (int n = 0; n < list_stone.Count; n++)
        {
            if (list_stone[n].IsActive)
            {
                if (list_stone[n].IsInRange(pos))
                {
                    ShowHint(list_stone[n].iUnit);
                    return;
                }
            }
        }
        for (int n = 0; n < list_head.Count; n++)
        {
            if (list_head[n].IsActive)
            {
                if (list_head[n].IsInRange(pos))
                {
                    ShowHint(list_head[n].iUnit);
                    return;
                }
            }
        }
        for (int n = 0; n < list_mid.Count; n++)
        {
            if (list_mid[n].IsActive)
            {
                if (list_mid[n].IsInRange(pos))
                {
                    ShowHint(list_mid[n].iUnit);
                    return;
                }
            }
        }
        for (int n = 0; n < list_other.Count; n++)
        {
            if (list_other[n].IsActive)
            {
                if (list_other[n].IsInRange(pos))
                {
                    ShowHint(list_other[n].iUnit);
                    return;
                }
            }
        }
    }

    public void OnPanelPress()
    {
        // Presses during sell mode are ignored, so they neither restart the timer nor clear the
        // selection.
        if (!IsInSell)
        {
            IsPress = true;
            IsInSell = false;
            PressTimer = 0;
            _cacheSellItems.Clear();
            FirstClickPos = Input.mousePosition;
        }
    }

    /// <summary>
    /// Tries each group in turn and stops at the first one that toggled a slot. In every case the
    /// Sell button is shown only while the selection is not empty.
    /// </summary>
    public bool CheckToSell()
    {
        Vector3 pos = GameMain.GetUICamClickPos();
        if (CheckSellSingleItems(list_stone, pos))
        {
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            return true;
        }
        if (CheckSellSingleItems(list_head, pos))
        {
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            return true;
        }
        if (CheckSellSingleItems(list_mid, pos))
        {
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            return true;
        }
        if (CheckSellSingleItems(list_other, pos))
        {
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            return true;
        }
        TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
        return false;
    }

    /// <summary>
    /// Returns true if an active slot under pos was toggled. An unsellable slot under pos shows
    /// hint 10019 and returns false, and the caller then tries the next group.
    /// </summary>
    bool CheckSellSingleItems(List<ItemSlot> _slots, Vector3 pos)
    {
        for (int n = 0; n < _slots.Count; n++)
        {
            if (_slots[n].IsActive)
            {
                if (_slots[n].IsInRange(pos))
                {
                    if (!_slots[n].iUnit.IsSellable)
                    {
                        UI_Common.Inst.ShowFloatHint(10019);
                        return false;
                    }
                    if (_slots[n].IsSelected)
                    {
                        _cacheSellItems.Remove(_slots[n]);
                        _slots[n].ActiveSel(false);
                    }
                    else
                    {
                        _cacheSellItems.Add(_slots[n]);
                        _slots[n].ActiveSel(true);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// With value true, adds every active sellable slot not yet selected and marks it. With false,
    /// unmarks those slots and empties the whole selection, including slots of other groups.
    /// </summary>
    void CheckSellAllItems(List<ItemSlot> _slots, bool value)
    {
        for (int n = 0; n < _slots.Count; n++)
        {
            if (_slots[n].IsActive)
            {
                if (!_slots[n].iUnit.IsSellable)
                    continue;
                if (value && !_slots[n].IsSelected)
                {
                    _cacheSellItems.Add(_slots[n]);
                }
                _slots[n].ActiveSel(value);
            }
        }
        if (!value)
            _cacheSellItems.Clear();
    }

    /// <summary>
    /// Hides the grid and shows the detail view for iu.
    /// </summary>
    public void ShowHint(ItemUnit iu)
    {
        cacheUnit = iu;
        TransformUtil.SetActive(_Panel, false);
        TransformUtil.SetActive(_Hint, true);
        _Hint.Find("Item/Pic").GetComponent<UISprite>().spriteName = iu.Art;

        _Hint.Find("Name").GetComponent<UILabel>().text = "[00FF00]" + iu.GetEnStr() + "[-] " + iu.Name;

        _Hint.Find("Item/Amount").GetComponent<UILabel>().text = "x" + iu.Amount;

        _Hint.Find("Status").GetComponent<UILabel>().text = iu.Dmg != 0 ? "Atk " + iu.Dmg + "\n" : string.Empty;
        _Hint.Find("Status").GetComponent<UILabel>().text += iu.Spd != 0 ? "Spd " + iu.Spd + "\n" : string.Empty;
        _Hint.Find("Status").GetComponent<UILabel>().text += "Price " + iu.Price.ToString("N0");
        TransformUtil.SetActive(_Hint.Find("Fav/Sprite"), iu.Iab.Fav);
        // Only Kinds 1 to 3 get a button. Exactly one of Equip or UnEquip shows, depending on
        // whether the unit is already equipped.
        bool isEquipable = iu.Kind == 1 || iu.Kind == 2 || iu.Kind == 3;
        TransformUtil.SetActive(_Hint.Find("Equip"), isEquipable && !iu.CheckIsEquiped());
        TransformUtil.SetActive(_Hint.Find("UnEquip"), isEquipable && iu.CheckIsEquiped());

        TransformUtil.SetNGUILabel(_Hint.Find("Equip/Label"), 10046);
        TransformUtil.SetNGUILabel(_Hint.Find("UnEquip/Label"), 10045);
        TransformUtil.SetNGUILabel(_Hint.Find("Sell/Label"), 10047);
        // An Eff of 0 means there is no effect text.
        if(iu.Eff != 0)
            _Hint.Find("Dis").GetComponent<UILabel>().text = BuffManager.GetEffectDiscript(iu.Eff);
        else
            _Hint.Find("Dis").GetComponent<UILabel>().text = string.Empty;

        //强化
        enhanceManager.Check(iu);
    }

    /// <summary>
    /// Saves on every close, so inventory and favorite changes are written.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        IsInSell = false;
        _cacheSellItems.Clear();
        UI_Main.Inst.quickItemManager.CheckQuicks();
        GameMain.Inst.Save();
        SoundManager.Inst.PlaySound("close");
        UI_Main.Inst.otterController.IsPause = false;
    }

    /// <summary>
    /// Kind selects the equip slot id, and the matching otterController load call refreshes that
    /// slot after Close. Other kinds only show hint 10007. The status refresh runs in every case.
    /// </summary>
    public void ClickEquip()
    {
        ItemUnit iu = cacheUnit;
        if (iu.Kind == 1)
        {
            GameMain.Inst.SetEquipID(1, iu.Uid);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10006).Replace("%v", iu.Name));
            Close();
            UI_Main.Inst.otterController.LoadHand();
        }
        else if (iu.Kind == 2)
        {
            GameMain.Inst.SetEquipID(2, iu.Uid);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10006).Replace("%v", iu.Name));
            Close();
            UI_Main.Inst.otterController.LoadHeadUp();
        }
        else if (iu.Kind == 3)
        {
            GameMain.Inst.SetEquipID(3, iu.Uid);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10006).Replace("%v", iu.Name));
            Close();
            UI_Main.Inst.otterController.LoadHeadMid();
        }
        else
        {
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10007));
        }
        UI_Main.Inst.UpdateStatus();
    }

    /// <summary>
    /// Uses the same Kind-to-slot mapping as ClickEquip; an equip id of 0 empties the slot.
    /// </summary>
    public void ClickUnEquip()
    {
        ItemUnit iu = cacheUnit;
        if (iu.Kind == 1)
        {
            GameMain.Inst.SetEquipID(1, 0);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10008) + " " + iu.Name);
            Close();
            UI_Main.Inst.otterController.LoadHand();

        }
        else if (iu.Kind == 2)
        {
            GameMain.Inst.SetEquipID(2, 0);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10008) + " " + iu.Name);
            Close();
            UI_Main.Inst.otterController.LoadHeadUp();
        }
        else if (iu.Kind == 3)
        {
            GameMain.Inst.SetEquipID(3, 0);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10008) + " " + iu.Name);
            Close();
            UI_Main.Inst.otterController.LoadHeadMid();
        }
        else
        {
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10007));
        }
        UI_Main.Inst.UpdateStatus();
    }

    /// <summary>
    /// Unsellable units are refused before the batch dialog opens. On confirm, ConfirmSell saves
    /// and Enter rebuilds the grids.
    /// </summary>
    public void ClickSell()
    {
        if (!cacheUnit.IsSellable)
        {
            UI_Common.Inst.ShowFloatHint(10019);
            return;
        }
        BatchSell.Inst.Show(DataTableManager.GetTableString(10022) + " " + cacheUnit.Name + "?", cacheUnit, ConfirmSell);
    }

    void ConfirmSell()
    {
        GameMain.Inst.Save();
        Enter();
    }

    /// <summary>
    /// The total is Price × Amount per slot, truncated to int. Price 10 with 3 units plus price 5
    /// with 1 unit shows 35 for 2 items. An empty selection does nothing.
    /// </summary>
    public void SellAll()
    {
        if (_cacheSellItems.Count > 0)
        {
            int money = 0;
            for (int n = 0; n < _cacheSellItems.Count; n++)
            {
                money += (int)(_cacheSellItems[n].iUnit.Price * _cacheSellItems[n].iUnit.Amount);
            }

            string msg = DataTableManager.GetTableString(10018);
            UI_Common.Inst.ShowConfirmWindow(msg.Replace("%a", _cacheSellItems.Count + string.Empty).Replace("%b", money.ToString("N0")),
                ConfirmSellAll, null);
        }
    }

    /// <summary>
    /// Recomputes the total, uses up each selected unit's whole amount and pays the total. The
    /// selection is cleared before Enter rebuilds the grids.
    /// </summary>
    void ConfirmSellAll()
    {
        int money = 0;
        for (int n = 0; n < _cacheSellItems.Count; n++)
        {
            money += (int)(_cacheSellItems[n].iUnit.Price * _cacheSellItems[n].iUnit.Amount);
            ItemManager.UseItem(_cacheSellItems[n].iUnit.Uid, _cacheSellItems[n].iUnit.Amount);
        }
        UI_Common.Inst.ShowFloatHint("[FFFF00]" + DataTableManager.GetTableString(10005) + " $" + money.ToString("N0"));
        GameMain.saveData.AddMoney(money);
        UI_Main.Inst.UpdateStatus();
        IsInSell = false;
        _cacheSellItems.Clear();
        Enter();
        GameMain.Inst.Save();
        SoundManager.Inst.PlaySound("money");
    }

    public void SelectAll()
    {
        // Toggles select-all. Turning it off deselects everything and leaves sell mode; turning it
        // on selects every shown sellable slot and enters sell mode.
        if (_selAllbt.activeSelf)
        {
            _selAllbt.SetActive(false);
            CheckSellAllItems(list_stone, false);
            CheckSellAllItems(list_head, false);
            CheckSellAllItems(list_mid, false);
            CheckSellAllItems(list_other, false);
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            IsInSell = false;
        }
        else
        {
            _selAllbt.SetActive(true);
            CheckSellAllItems(list_stone, true);
            CheckSellAllItems(list_head, true);
            CheckSellAllItems(list_mid, true);
            CheckSellAllItems(list_other, true);
            TransformUtil.SetActive(_Panel.Find("Sell"), _cacheSellItems.Count > 0);
            IsInSell = true;
        }
    }

    /// <summary>
    /// Flips the favorite flag and shows a fixed hint for the new state. Calling ShowHint again
    /// redraws the favorite mark.
    /// </summary>
    public void SetFav()
    {
        if(cacheUnit.Iab.Fav)
        {
            cacheUnit.Iab.Fav = false;
            UI_Common.Inst.ShowFloatHint("取消最愛");
        }
        else
        {
            cacheUnit.Iab.Fav = true;
            UI_Common.Inst.ShowFloatHint("設為最愛");
        }
        ShowHint(cacheUnit);
    }
}
