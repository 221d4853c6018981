/*
 * Shows active buffs as icons in an NGUI grid and holds the global attack, money and experience
 * multipliers. ExcuteBuff maps an item to its effect data and refreshes the active BuffInst of the
 * same effect kind. If there is none, it takes an inactive instance from a pool cloned from the
 * first child and repositions the grid. OnBuff applies an effect's ParmA to a multiplier or to the
 * otter's attack delay, and EndBuff restores the defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour {

	public static BuffManager Inst;
	
	/// <summary>
	/// These are static, so they outlive any one instance; a value of 1 means no change.
	/// </summary>
	public static float AtkRate = 1f;
	public static float MoneyRate = 1f;
	public static float ExpRate = 1f;
	
	
	public UIGrid _Grid;
	
 	List<BuffInst> _List = new List<BuffInst>();
	
	// Use this for initialization
	void Awake ()
	{
		Inst = this;
		
		_Grid = GetComponent<UIGrid>();
		
		// The first child is the clone template for every extra BuffInst, and it starts hidden.
		_List.Add(transform.GetChild(0).GetComponent<BuffInst>());
		
		_List[0].SetActive(false);
	}
	
	void Update()
	{
		
	}
	
	public void ExcuteBuff(ItemData iData)
	{
		EffectData eData = DataTableManager.GetEffDataData(iData.Eff);
		
		for(int i = 0; i < _List.Count; ++i)
		{
			// Only one buff per effect kind is allowed: using a second item of an active kind
			// re-inits that slot instead of adding a new one.
			if(_List[i].IsActive && _List[i].eData.Kind == eData.Kind)
			{
				_List[i].Init(eData);
				_List[i].SetPic(iData.Art2D);
				
				return;
			}
		}
		
		BuffInst inst = GetInactiveOne();
		inst.Init(eData);
		inst.SetPic(iData.Art2D);
		
		Reposition();
	}
	
	public void Reposition()
	{
		_Grid.Reposition();
	}
	
	public BuffInst GetInactiveOne()
	{
		for(int i = 0; i < _List.Count; ++i)
		{
			if(!_List[i].IsActive)
			{
				return _List[i];
			}
		}
		
		BuffInst inst = NGUITools.AddChild(_Grid.gameObject, _List[0].gameObject).GetComponent<BuffInst>();
		
		_List.Add(inst);
		inst.IsActive = false;
		
		return inst;
	}
	
	public static string GetEffectDiscript(ushort eid)
	{
		EffectData eData = DataTableManager.GetEffDataData(eid);
		
		string ret = DataTableManager.GetTableString(eData.Discript);
		
		// For example, the description "x%a" with ParmA 2 becomes "x2".
		ret = ret.Replace("%a", eData.ParmA + string.Empty);
		ret = ret.Replace("%b", eData.ParmB + string.Empty);
		
		return ret;
	}
	
	public void OnBuff(EffectData e)
	{
		switch(e.Kind)
		{
			//攻速
			case eEffectKind.AtkInterval:
					// ParmA is in hundredths, so ParmA 50 gives an AtkDelay of 0.5.
					UI_Main.Inst.otterController.AtkDelay = e.ParmA / 100f;
				break;
			
			case eEffectKind.Damage:
					
					AtkRate = e.ParmA;
				break;
			
			case eEffectKind.GetMoney:
					
					MoneyRate = e.ParmA;
				break;
				
			case eEffectKind.GetExp:
					
					ExpRate = e.ParmA;
				break;
		}
	}
	
	public void EndBuff(EffectData e)
	{
		switch(e.Kind)
		{
			case eEffectKind.AtkInterval:
					UI_Main.Inst.otterController.AtkDelay = 999;
				break;
				
			case eEffectKind.Damage:
					
					AtkRate = 1f;
				break;
				
			case eEffectKind.GetMoney:
					
					MoneyRate = 1f;
				break;
				
			case eEffectKind.GetExp:
					
					ExpRate = 1f;
				break;
		}
	}
	
}
