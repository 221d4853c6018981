/*
 * Shows a purchase dialog for one market entry and lets the player buy it either with crystals or
 * by watching enough rewarded ads. Show stores the MarketData that ByCrystal, ByVideo and their
 * confirm callbacks later read, so Show must run before any of them. Progress toward a video
 * purchase lives in the v1 counter that GameMain.Inst.GetMarketSaves returns for the entry's ID.
 * GetVideoCurrent turns that counter into the remaining count, which is also used as the crystal
 * price. A successful purchase of either kind grants the item amount, resets v1 to zero and saves.
 */
using UnityEngine;

public class BuyWindow : MonoBehaviour {
    public static BuyWindow Inst;
    public UILabel _vedioText;
    public UILabel _crystalText;
    public UILabel _content;
    private MarketData marketData;

    /// <summary>
    /// Only stores this instance in the static Inst field, which the window is reached through.
    /// </summary>
    public void Wake() {
        Inst = this;
    }

    void Update() {
    }

    public void Show(MarketData mData) {
        marketData = mData;
        // The same remaining count c fills both the video label and the crystal label; for
        // example, Price 5 with v1 at 2 shows 3 in each.
        int c = GetVideoCurrent(mData);
        _vedioText.text = DataTableManager.GetTableString(10050).Replace("%v", c.ToString("N0"));
        _crystalText.text = DataTableManager.GetTableString(10051).Replace("%v", c.ToString("N0"));
        ItemData itemData = DataTableManager.GetItemData(mData.Item);
        // A nonzero Eff adds a blue, NGUI colour-tagged Buff line above the item name, while zero
        // leaves the prefix empty.
        string tmpStr = itemData.Eff != 0 ? "[06A2FF]Buff:" + BuffManager.GetEffectDiscript(itemData.Eff) + "[-]\n" : string.Empty;
        _content.text = tmpStr + itemData.GetName() + "\n" + DataTableManager.GetTableString(10003);
        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
        UI_Shops.Inst.Enter();
    }

    public void ByCrystal() {
        ItemData itemData = DataTableManager.GetItemData(marketData.Item);
        string tmpStr = itemData.Eff != 0 ? "[06A2FF]Buff:" + BuffManager.GetEffectDiscript(itemData.Eff) + "[-]\n" : string.Empty;
        int c = GetVideoCurrent(marketData);
        UI_Common.Inst.ShowConfirmWindow(tmpStr + DataTableManager.GetTableString(10051).Replace("%v", c + string.Empty), ConfirmByCrystal);
    }

    private void ConfirmByCrystal() {
        int c = GetVideoCurrent(marketData);
        // With too few crystals only a hint is shown and nothing is deducted or granted, but the
        // save after the branch still runs.
        if (GameMain.saveData.Crystal < c) {
            UI_Common.Inst.ShowFloatHint(10053);
        }
        else {
            GameMain.saveData.Crystal -= c;
            ItemData itemData = DataTableManager.GetItemData(marketData.Item);
            ItemUnit items = ItemManager.CreateItem(itemData.ID, marketData.Amount);
            ItemManager.AddItem(items);
            UI_Main.Inst.UpdateStatus();
            UI_Common.Inst.ShowGetItemHint(items);
            // Resetting v1 here means a crystal purchase also clears any partial ad progress for
            // this entry.
            GameMain.Inst.GetMarketSaves(marketData.ID).v1 = 0;
            UI_Shops.Inst.UpdateMoney();
            SoundManager.Inst.PlaySound("money");
        }
        GameMain.Inst.Save();
    }

    public void ByVideo() {
        ADManager.Inst.CheckRewardIsReady();
        ItemData itemData = DataTableManager.GetItemData(marketData.Item);
        string tmpStr = itemData.Eff != 0 ? "[06A2FF]Buff:" + BuffManager.GetEffectDiscript(itemData.Eff) + "[-]\n" : string.Empty;
        int c = GetVideoCurrent(marketData);
        UI_Common.Inst.ShowConfirmWindow(tmpStr + DataTableManager.GetTableString(10009).Replace("%v", c + string.Empty), ConfirmVideo);
    }

    private void ConfirmVideo() {
        // Readiness is queried again before IsAdReady is read, and if no ad is ready only a hint
        // is shown and progress stays unchanged.
        ADManager.Inst.CheckRewardIsReady();
        if (ADManager.Inst.IsAdReady) {
            ADManager.Inst.ShowRewardAD(AfterConfirmVideo);
        }
        else {
            UI_Common.Inst.ShowCommonHint(10010);
        }
    }

    private void AfterConfirmVideo() {
        // Each finished ad adds one to the stored progress. When it reaches Price the item is
        // granted, v1 is reset and the window closes; otherwise the remaining count is hinted and
        // Show refreshes the labels. For example, with Price 3, v1 going from 2 to 3 grants the
        // item.
        GameMain.Inst.GetMarketSaves(marketData.ID).v1++;
        if (GameMain.Inst.GetMarketSaves(marketData.ID).v1 >= marketData.Price) {
            ItemData itemData = DataTableManager.GetItemData(marketData.Item);
            ItemUnit items = ItemManager.CreateItem(itemData.ID, marketData.Amount);
            ItemManager.AddItem(items);
            UI_Main.Inst.UpdateStatus();
            UI_Common.Inst.ShowGetItemHint(items);
            GameMain.Inst.GetMarketSaves(marketData.ID).v1 = 0;
            Close();
            SoundManager.Inst.PlaySound("money");
        }
        else {
            int c = GetVideoCurrent(marketData);
            UI_Common.Inst.ShowFloatHint(DataTableManager.GetTableString(10011).Replace("%v", c + string.Empty));
            Show(marketData);
        }
        GameMain.Inst.Save();
    }

    public int GetVideoCurrent(MarketData m) {
        // Remaining count is Price minus ads already watched, for example 5 - 2 = 3.
        return (int)m.Price - GameMain.Inst.GetMarketSaves(m.ID).v1;
    }
}
