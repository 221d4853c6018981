/*
 * Builds the quick-use bar from the item pack: every item of Kind 7 is merged by ID into one slot
 * whose amount is the sum of its stacks. Slot widgets are taken from the grid, starting with its
 * first child. CheckQuicks has to run before ClickPanel can match anything, because it fills and
 * activates the slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickItemManager : MonoBehaviour {
	private Dictionary<ushort,QuickItemStruct> _List=new Dictionary<ushort, QuickItemStruct>();
	private List<QuickItems> _Items=new List<QuickItems>();
	public UIGrid _Grid;
	void Awake(){
		_Items.Add(_Grid.transform.GetChild(0).GetComponent<QuickItems>());
	}

	void Update () {
	}

	public void CheckQuicks(){
		// Rebuilt from scratch on every call, so used-up items disappear.
		_List.Clear();
		foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values) {
			if(iu.Kind==7){
				if(_List.ContainsKey(iu.Id)){
					_List[iu.Id].Amount+=iu.Amount;
				}else{
					QuickItemStruct tem=new QuickItemStruct();
					tem.ID=iu.Id;
					tem.Amount=iu.Amount;
					tem.Art=iu.Art;
					_List.Add(tem.ID,tem);
				}
			}
		}
		CommonFunction.CommonInitSize<QuickItems>(_List.Count,_Items,_Grid);
		// All slots are hidden first, then only the first _List.Count are filled; Init activates
		// each one.
		for (int i=0;i<_Items.Count;i++) {
			_Items[i].SetActive(false);
		}
		{
		int i=0;
		foreach(QuickItemStruct item in _List.Values){
			_Items[i].Init(item);
			i++;
		}
		}
		_Grid.Reposition();
		// The whole bar hides itself when there are no quick items.
		gameObject.SetActive(_List.Count>0);
	}

	public void ClickPanel(){
		print("Click Quick");
		Vector2 clickpos=GameMain.GetUICamClickPos();
		float currX=clickpos.x;

		// Slots are matched by horizontal click position only, and only the first match is used.
		for(int i=0;i<_Items.Count;i++){
			if(_Items[i].IsActive&&_Items[i].CheckInClick(currX)){
				_Items[i].OnUse();
				break;
			}
		}
	}
}
