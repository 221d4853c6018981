/*
 * Draws a collection icon for either a shell (kind 0, from NpcData) or an item (kind 1, from
 * ItemData). CheckIllasRecord looks up the id in the matching GameMain record and returns whether
 * it was found. A found entry is drawn white and a missing one black. For items, the hyper marker
 * appears once the recorded best enhance level reaches 10.
 */
using UnityEngine;

public class IllaItems : MonoBehaviour {

	public UISprite _pic;
	
	public ushort Id;
	
	//type 0 shell type 1 item
	int kind;
	
	public GameObject _hyper;
	
	
	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}
	
	public void Init(NpcData nData)
	{
		Id = nData.ID;
		
		_pic.spriteName = nData.Ani_Normal;
		
		SetActive(true);
		
		kind = 0;
		
		Destroy(_hyper);
	}
	
	
	public void Init(ItemData iData)
	{
		Id = iData.ID;
		
		_pic.spriteName = iData.Art2D;
		
		SetActive(true);
		
		kind = 1;
		
		_hyper.SetActive(false);
	}
	
	public bool CheckIllasRecord()
	{
		if(kind == 0)
		{
			if(GameMain.Inst.Illa_Shells.ContainsKey(Id))
			{
				_pic.color = Color.white;
				return true;
			}
			else
			{
				_pic.color = Color.black;
				return false;
			}	
		}
		else
		{
			if(GameMain.Inst.Illa_Items.ContainsKey(Id))
			{
				_pic.color = Color.white;
				
				_hyper.SetActive(GameMain.Inst.Illa_Items[Id].v2 >= 10);
				
				return true;
			}
			else
			{
				_pic.color = Color.black;
				return false;
			}
		}
	}
	
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
	
	public bool IsInRange(Vector3 pos)
	{
		float x = Mathf.Abs(transform.position.x - pos.x);
		float y = Mathf.Abs(transform.position.y - pos.y);
		
		// Returns true when pos is within 0.1 world units of this icon on both x and y.
		return x <= 0.1f && y <= 0.1f;
	}
}
