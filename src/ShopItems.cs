/*
 * One shop entry. Init shows the item, a green owned tag and its attack and speed, and shows only
 * the price widget for its page: 0 for money, 1 for video ads, 2 for in-app purchase. CheckBuy
 * branches on the market data's own page. A money purchase goes through a confirm window to
 * ConfirmBuy, which deducts the price, adds the items, refreshes this entry and saves. Ads open
 * the buy window, and purchases go through the IAP manager with product ID "iap_item_" plus the
 * market ID.
 */
using UnityEngine;

public class ShopItems : MonoBehaviour {
	public MarketData marketData;
	public ItemData iData{get{return DataTableManager.GetItemData(marketData.Item);}}
	public UISprite _pic;
	public UILabel _name;
	public UILabel _amount;
	public UILabel _atk;
	/// <summary>
	/// One price widget per page, indexed by p; p must be within the array's bounds.
	/// </summary>
	public Transform[] _v;
	public int page;
	public bool IsActive{
		get{return gameObject.activeSelf;}
	}
	public void Init(MarketData mData,int p){
		page=p;
		marketData=mData;
		ItemData iData=this.iData;
		string color=ItemManager.CheckHasItem(iData.ID)?"[00FF00]"+DataTableManager.GetTableString(10001)+"[-]":string.Empty;
		_pic.spriteName=iData.Art2D;
		_name.text=iData.GetName()+color;
		_amount.text="x"+marketData.Amount.ToString("N0");
		// The attack and speed lines appear only when nonzero, and speed follows attack on the
		// same label.
		_atk.text=iData.Dmg!=0?"Atk "+iData.Dmg+"\n":string.Empty;
		_atk.text+=iData.Spd!=0?"Spd "+iData.Spd:string.Empty;

		for (int i=0; i<_v.Length;i++ ) {
			TransformUtil.SetActive(_v[i],false);
		}
		TransformUtil.SetActive(_v[p],true);
		// Written first for every page, then overwritten below by the page-specific text.
		TransformUtil.SetNGUILabel(_v[p].Find("Price"),"x"+mData.Price.ToString("N0"));

		if(page==1){
			// Ad items show the views still needed, not the full price.
			int cur=GetVideoCurrent();
			TransformUtil.SetNGUILabel(_v[p].Find("Price"),"x"+cur.ToString("N0"));
		}else if(page==2){
			TransformUtil.SetNGUILabel(_v[p].Find("Price"),IapManager.Inst.GetlocalizedPrice("iap_item_"+mData.ID));
		}else{
			TransformUtil.SetNGUILabel(_v[p].Find("Price"),"x"+mData.Price.ToString("N0"));
		}

		SetActive(true);
	}

	public void SetActive(bool value){
		gameObject.SetActive(value);
	}

	public bool IsInRange(float x,float y){
		Vector3 pos=transform.position;
		return Mathf.Abs(pos.y-y)<=0.2f && Mathf.Abs(transform.position.x-x)<=0.2f;
	}

	public void CheckBuy(){
		string bufftext=iData.Eff!=0?"[06A2FF]Buff:"+BuffManager.GetEffectDiscript(iData.Eff)+"[-]\n":string.Empty;
		if(marketData.Page==0){
			// Funds are checked here, when the confirm window opens.
			if(GameMain.saveData.Money<marketData.Price){
				UI_Common.Inst.ShowCommonHint(10002);
				return;
			}
			else{
				UI_Common.Inst.ShowConfirmWindow(bufftext+iData.GetName()+"\n"+DataTableManager.GetTableString(10003),ConfirmBuy);
			}
		}else if(marketData.Page==1){
			ADManager.Inst.CheckRewardIsReady();
			BuyWindow.Inst.Show(marketData);
		}else if(marketData.Page==2){
			IapManager.Inst.BuyItem("iap_item_"+marketData.ID);
		}
	}

	void ConfirmBuy(){
		GameMain.saveData.Money-=(int)marketData.Price;
		ItemUnit iu=ItemManager.CreateItem(iData.ID,marketData.Amount);
		ItemManager.AddItem(iu);
		SoundManager.Inst.PlaySound("money");
		UI_Main.Inst.UpdateStatus();
		// Re-running Init updates the owned tag after the purchase.
		Init(marketData,page);
		UI_Common.Inst.ShowGetItemHint(iu,null);
		UI_Shops.Inst.UpdateMoney();
		GameMain.Inst.Save();
	}

	public int GetVideoCurrent(){
		// Price minus views already counted: price 5 with v1 = 2 shows x3.
		return (int)marketData.Price-GameMain.Inst.GetMarketSaves(marketData.ID).v1;
	}
}
