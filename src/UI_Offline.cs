/*
 * Shows what happened while the game was closed and grants the rewards. CheckOffline compares the
 * saved tick stamp with the current time. When five or more minutes have passed, it loads this
 * panel and calls Show with the elapsed minutes. Show turns those minutes into an attack count and
 * simulates fights against random shells to fill the kill and drop tallies. It then puts the
 * dropped items into the inventory, prints both tallies and adds gold. Close unpauses the
 * controller that Show paused and removes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_Offline : MonoBehaviour
{
    public UILabel _content;
    public UIScrollView _scrollView;

    private long cacheMoney;
    /// <summary>
    /// Kill count per NPC id. It is cleared at the start of each Show.
    /// </summary>
    private Dictionary<ushort, ushort> CacheMonster = new Dictionary<ushort, ushort>();
    /// <summary>
    /// Drop count per item id. RanItem fills it, and Show turns it into inventory items.
    /// </summary>
    private Dictionary<ushort, ushort> CacheGetItem = new Dictionary<ushort, ushort>();
    /// <summary>
    /// Upper limit, in minutes, on the offline time that earns rewards.
    /// </summary>
    int OFFLINE_MAX = 360;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    int passingTime;

    /// <summary>
    /// Pass is the number of elapsed minutes, and its seconds are divided by the attack delay. Pass
    /// 10 with DpsDelay 0.5 gives 600 / 0.5 = 1200 attacks and 1200 / 10 = 120 gold. A Pass of 500
    /// is first cut to 360.
    /// </summary>
    public void Show(int Pass, DateTime last)
    {
        ADManager.Inst.ActiveTheBanner(true);
        if (Pass > OFFLINE_MAX)
            Pass = OFFLINE_MAX;
        gameObject.SetActive(true);

        UI_Main.Inst.otterController.IsPause = true;
        string st = DataTableManager.GetTableString(DataTableManager.GetStageData((uint)GameMain.saveData.CurrentStage).NameID);
        transform.Find("Main/Title/Text").GetComponent<UILabel>().text = DataTableManager.GetTableString(10030).Replace("%a", st);

        // The delay is recomputed right before it is read, so the simulation uses the current
        // value.
        UI_Main.Inst.otterController.ComputeDpsDelay();
        float Used = UI_Main.Inst.otterController.DpsDelay;
        int AttackCount = Mathf.RoundToInt(Pass * 60 / Used);

        int gold = AttackCount / 10;
        transform.Find("Main/DeMsg").GetComponent<UILabel>().text =
            DataTableManager.GetTableString(10035).Replace("%a", AttackCount.ToString("N0")).
                                                  Replace("%b", Pass.ToString("N0")).
                                                  Replace("%c", gold.ToString("N0")).
                                                  Replace("%d", last.ToString());

        CacheMonster.Clear();
        int BaseDmg = GameMain.Inst.ComputeDmg();
        NpcData nData = UI_Main.Inst.RandAShell();
        int BaseHp = ComputeHp(nData.Hp);
        // Each hit deals at least 1 even when defense is at least as high as damage, so every
        // shell eventually dies.
        int perDmg = Mathf.Max(1, BaseDmg - nData.Def);

        int i;
        // Damage left over after a kill is lost; the next shell always starts at full HP.
        for (i = 0; i < AttackCount; i++)
        {
            BaseHp -= perDmg;
            if (BaseHp <= 0)
            {
                AddCacheMonster(nData.ID);
                RanItem(nData);
                nData = UI_Main.Inst.RandAShell();
                BaseHp = ComputeHp(nData.Hp);
                perDmg = Mathf.Max(1, BaseDmg - nData.Def);
            }
        }

        string MonsterMsg = string.Empty;
        string GetItemMsg = "-------------------------------";
        foreach (KeyValuePair<ushort, ushort> item in CacheMonster)
        {
            MonsterMsg += " " + DataTableManager.GetNpcData(item.Key).GetName() + "  x" + item.Value + "\n";
        }

        foreach (KeyValuePair<ushort, ushort> item in CacheGetItem)
        {
            ItemData it = DataTableManager.GetItemData(item.Key);
            GetItemMsg += " " + it.GetName() + "  x" + item.Value + "\n";
            // Items with a stack size of 1 are created one unit at a time, so 3 drops become three
            // separate entries. Other items become one unit holding the whole count.
            if (it.StackAmount == 1)
            {
                for (int t = 0; t < item.Value; t++)
                {
                    ItemUnit iUnit = ItemManager.CreateItem(item.Key, 1);
                    ItemManager.AddItem(iUnit);
                }
            }
            else
            {
                ItemUnit iUnit = ItemManager.CreateItem(item.Key, item.Value);
                ItemManager.AddItem(iUnit);
            }
        }

        if (MonsterMsg == string.Empty)
            MonsterMsg = " " + DataTableManager.GetTableString(10037);

        if (CacheGetItem.Count == 0)
            GetItemMsg = " " + DataTableManager.GetTableString(10038);

        _content.text = DataTableManager.GetTableString(10033) + "\n" + MonsterMsg + "\n" + DataTableManager.GetTableString(10034) + "\n" + GetItemMsg;
        _scrollView.ResetPosition();

        // The gold granted is the same value shown in the message above.
        GameMain.saveData.AddMoney(gold);
    }

    public static void CheckOffline()
    {
        // An OfflineCheck of 0 means no stamp has been saved yet, so the first run only records
        // the time.
        DateTime CurrentDate = DateTime.Now;
        if (GameMain.saveData.OfflineCheck != 0)
        {
            DateTime lastTime = new DateTime(GameMain.saveData.OfflineCheck);
            int passing = (int)(CurrentDate - lastTime).TotalMinutes;
            // Gaps under five minutes show nothing, and so do negative gaps from a clock set back.
            // The stamp is overwritten either way.
            if (passing >= 5)
            {
                GameObject obj = GameMain.Inst.LoadUIPrefab(UIMember.UI_Offline);
                obj.GetComponent<UI_Offline>().Show(passing, lastTime);
            }
        }
        GameMain.saveData.OfflineCheck = CurrentDate.Ticks;
    }

    /// <summary>
    /// HP grows tenfold every 1/0.7 stages. Stage 2 with hpRate 5 gives 10^1.4 ≈ 25.12, times 5 ≈
    /// 126.
    /// </summary>
    public int ComputeHp(uint hpRate)
    {
        return Mathf.RoundToInt(Mathf.Pow(10, 0.7f * GameMain.saveData.CurrentStage) * hpRate);
    }

    public void Close()
    {
        UI_Main.Inst.otterController.IsPause = false;
        GameMain.Inst.DestroyUI(UIMember.UI_Offline);
        ADManager.Inst.ActiveTheBanner(false);
    }

    void AddCacheMonster(ushort id)
    {
        if (CacheMonster.ContainsKey(id))
            CacheMonster[id]++;
        else
            CacheMonster.Add(id, 1);
    }

    void AddCacheItem(ushort id)
    {
        if (CacheGetItem.ContainsKey(id))
            CacheGetItem[id]++;
        else
            CacheGetItem.Add(id, 1);
    }

    void RanItem(NpcData nData)
    {
        List<EffectValues> effList = nData.GetDropItemList();

        for (int i = 0; i < effList.Count; i++)
        {
            // The integer Range excludes its upper bound, so number is 0..1000. A v1 of 50 passes
            // for 51 of the 1001 values, and a v1 of 1000 always drops. Each drop entry is rolled
            // on its own, so one kill can yield several items.
            int number = UnityEngine.Random.Range(0, 1001);
            if (number <= effList[i].v1)
                AddCacheItem(effList[i].ID);
        }
    }
}
