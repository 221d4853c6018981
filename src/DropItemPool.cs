/*
 * Keeps a growing pool of DropItemInst objects under this object and shows each dropped item
 * through the first inactive one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropItemPool : MonoBehaviour {

	public static DropItemPool Inst;
	
	
	public List<DropItemInst> _list = new List<DropItemInst>();
	
	// Use this for initialization
	void Awake ()
	{
		Inst = this;
		_list.Add(transform.GetChild(0).GetComponent<DropItemInst>());
	}
	
	void Update()
	{
		// Pressing S while the pool is enabled drops item 2003.
		if(Input.GetKeyDown(KeyCode.S))
		{
			ShowDropItem(DataTableManager.GetItemData(2003));
		}
	}
	
	public void ShowDropItem(ItemData idata)
	{
		GetOne().Show(idata);
	}
	
	
	private DropItemInst GetOne()
	{
		for(int i = 0; i < _list.Count; ++i)
		{
			if(!_list[i].IsActive)
			{
				return _list[i];
			}
		}
		
		
		// When every instance is busy, the first child is cloned, moved to the template's world
		// position and kept for reuse; the pool never shrinks.
		DropItemInst inst = NGUITools.AddChild(gameObject, _list[0].gameObject).GetComponent<DropItemInst>();
		inst.transform.position = _list[0].transform.position;
		_list.Add(inst);
		
		
		return inst;
	}
}
