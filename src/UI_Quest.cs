/*
 * Quest list panel driven by effect group 120. Awake loads the group and sizes a pool of QuestItem
 * rows from the grid's first child. Show fills each row and reports the finished count and
 * percentage. The static helpers read the same group: ParseQuestDiscript fills a quest's text with
 * current progress, and CheckQuestFinished tests completion by the quest type in ParmA.
 * CheckHasFinish looks for a finished quest whose save is not yet marked. Show pauses the main
 * controller and Close resumes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Quest : MonoBehaviour
{
    public static UI_Quest Inst;

    public UIGrid _grid;
    public UILabel _title;

    List<EffectData> effList = new List<EffectData>();
    List<QuestItem> _items = new List<QuestItem>();

    void Awake()
    {
        Inst = this;
        // Loaded once here; Show reuses this list on every call.
        effList = DataTableManager.GetEffectGroup(120);
        // The existing child row acts as both the template and the first pool entry.
        _items.Add(_grid.transform.GetChild(0).GetComponent<QuestItem>());
        CommonFunction.CommonInitSize(effList.Count, _items, _grid);
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void Show()
    {
        int p = 0;
        gameObject.SetActive(true);
        // Expects one row per quest, which the resize in Awake provides.
        for(int n = 0; n < effList.Count; n++)
        {
            _items[n].Init(effList[n]);
            if (_items[n].Finished)
                p++;
        }
        transform.Find("Rate").GetComponent<UILabel>().text = p + "/" + effList.Count;
        // 3 of 8 finished gives 0.375, shown as 37.50%. Min keeps the rate at or below 100%.
        float rate = Mathf.Min(1f, 1f / effList.Count * p);
        _title.text = DataTableManager.GetTableString(10067) + "[FFFF00](" + (rate * 100f).ToString("0.00") + "%)";

        UI_Main.Inst.otterController.IsPause = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        UI_Main.Inst.otterController.IsPause = false;
        UI_Main.Inst.CheckQuickItems();
        UI_Main.Inst.CheckQuestRed();
    }

    public static string ParseQuestDiscript(EffectData eData)
    {
        // ParmA selects the type. %a is current progress, %b is the target or its name, and %c is
        // the required count.
        string s = DataTableManager.GetTableString(eData.Discript);
        switch (eData.ParmA)
        {
            case 1:
                s = s.Replace("%c", eData.ParmC.ToString("N0"));
                s = s.Replace("%b", DataTableManager.GetNpcData(eData.ParmB).GetName());
                int count = 0;
                // An NPC with no kill record counts as 0.
                if (GameMain.Inst.Illa_Shells.ContainsKey(eData.ParmB))
                    count = GameMain.Inst.Illa_Shells[eData.ParmB].v1;
                s = s.Replace("%a", count.ToString("N0"));
                break;
            case 2:
                s = s.Replace("%c", eData.ParmC.ToString("N0"));
                s = s.Replace("%b", DataTableManager.GetItemData(eData.ParmB).GetName());
                int count2 = ItemManager.GetItemAmount(eData.ParmB);
                s = s.Replace("%a", count2.ToString("N0"));
                break;
            case 3:
                s = s.Replace("%b", eData.ParmB.ToString("N0")).Replace("%a", GameMain.saveData.Record_CPS.ToString("N0"));
                break;
            case 4:
                int count4 = 0;
                foreach (EffectValues eff in GameMain.Inst.Illa_Items.Values)
                {
                    if (eff.v2 >= 10)
                        count4++;
                }
                s = s.Replace("%b", eData.ParmB.ToString("N0")).Replace("%a", count4.ToString("N0"));
                break;
            // Type 7 text is returned as is, with no substitution; unknown types give an empty
            // string.
            case 7:
                break;
            default:
                return string.Empty;
        }
        return s;
    }

    public static bool CheckHasFinish()
    {
        List<EffectData> effList = DataTableManager.GetEffectGroup(120);
        for (int n = 0; n < effList.Count; n++)
        {
            if (CheckQuestFinished(effList[n]))
            {
                // A finished quest counts only while its saved v2 is not 1.
                if (GameMain.Inst.GetQuestSaves(effList[n].ID).v2 != 1)
                    return true;
            }
        }
        return false;
    }

    public static bool CheckQuestFinished(EffectData eData)
    {
        switch (eData.ParmA)
        {
            case 1:
                int count = 0;
                if (GameMain.Inst.Illa_Shells.ContainsKey(eData.ParmB))
                    count = GameMain.Inst.Illa_Shells[eData.ParmB].v1;
                
                return count >= eData.ParmC;
            case 2:
                int count2 = ItemManager.GetItemAmount(eData.ParmB);
                return count2 >= eData.ParmC;
            case 3:
                return GameMain.saveData.Record_CPS >= eData.ParmB;
            case 4:
                // Counts the entries whose v2 is at least 10.
                int count4 = 0;
                foreach(EffectValues eff in GameMain.Inst.Illa_Items.Values)
                {
                    if(eff.v2>=10)
                        count4++;
                }
                return count4 >= eData.ParmB;
            // Requires at least one of each item id from 50 to 54.
            case 7:
                int c50 = ItemManager.GetItemAmount(50);
                int c51 = ItemManager.GetItemAmount(51);
                int c52 = ItemManager.GetItemAmount(52);
                int c53 = ItemManager.GetItemAmount(53);
                int c54 = ItemManager.GetItemAmount(54);
                return c50 > 0 && c51 > 0 && c52 > 0 && c53 > 0 && c54 > 0;
            default:
                return false;
        }
    }

    /// <summary>
    /// Hit-tests by y only, so rows must be stacked vertically. The first row containing y gets the
    /// click.
    /// </summary>
    public void OnclickPanel()
    {
        float y = GameMain.GetUICamClickPos().y;
        for (int n = 0; n < _items.Count; n++)
        {
            if (_items[n].IsInRange(y))
            {
                print(_items[n]._dis.text);
                TransformUtil.PlayerTweenScale(_items[n].transform);
                _items[n].ClickItem();
                break;
            }
        }
    }
}
