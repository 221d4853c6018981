/*
 * Wraps Unity IAP. It registers one consumable product named "iap_item_<ID>" for each market entry
 * read from the data tables, then initializes the store. A completed purchase grants the entry's
 * item plus three fixed bonus items, shows get-item hints one after another, and saves the game.
 * The store controller and extensions are static, so initialization is shared across instances.
 * The loading indicator is hidden at each point where a purchase or initialization finishes or
 * fails.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;



public class IapManager: MonoBehaviour,IStoreListener
{
	public static IapManager Inst;
	public delegate void OnIAPInitComplete();
	public delegate void OnIAPInitFault();
	public delegate void OnIAPComplete();
	public OnIAPInitComplete onIAPInitComplete;
	public OnIAPInitFault onIAPInitFailed;
	public OnIAPComplete onIAPComplete;

	/// <summary>
	/// Both fields are set together in OnInitialized, and IsInitialized requires both.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider; 
	
	List<MarketData> IAPGroup = new List<MarketData>();

	
	/// <summary>
	/// Maps product id strings to their MarketData. InitializePurchasing fills it and
	/// ProcessPurchase reads it.
	/// </summary>
	Dictionary<string,MarketData> IAPList = new Dictionary<string, MarketData>();

	void Awake()
	{
		Inst = this;
		IAPGroup = DataTableManager.GetIapData();

	}
	/// <summary>
	/// Before the store is initialized, the callback is stored and fires from OnInitialized. Once
	/// initialized, it fires immediately and is cleared.
	/// </summary>
	public void CheckActive(OnIAPInitComplete del)
	{
		onIAPInitComplete = del;
		if(m_StoreController == null) 
		{ 
			InitializePurchasing();
		}
		else
		{
			if(onIAPInitComplete != null)
			{
				onIAPInitComplete();
				onIAPInitComplete = null;
			}
		}
	}
	public void InitializePurchasing() 
	{
		if (IsInitialized())
		{
			return;
		}
		print("------InitializePurchasing------");
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


		for(int i = 0 ; i < IAPGroup.Count ; i++)
		{
			// For example, a MarketData with ID 5 becomes product "iap_item_5". The indexer
			// assignment means a repeated ID overwrites its entry instead of throwing.
			builder.AddProduct("iap_item_"+IAPGroup[i].ID, ProductType.Consumable);
			IAPList["iap_item_"+IAPGroup[i].ID] = IAPGroup[i];
		}
		
		// Runs asynchronously and reports back through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	public bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyNonConsumable()
	{
	}

	public void BuySubscription() 
	{
	}
	
	public string GetlocalizedPrice(string productId)
	{
		// Requires an initialized store and a product id that is registered.
		return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
	}
	/// <summary>
	/// Each failure branch hides the loading indicator that BuyItem showed. On success it stays
	/// visible until ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	void BuyProductID(string  productId)
	{
		
		if (IsInitialized())
		{
			
			Product product = m_StoreController.products.WithID(productId);
			
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				UI_Common.Inst.ShowLoadingFlower(false);
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			UI_Common.Inst.ShowLoadingFlower(false);
		}
	}
	
	
	public void RestorePurchases()
	{
		UI_Common.Inst.ShowLoadingFlower(false);
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// Only Apple platforms restore transactions here, and the restore callback only logs the
		// result.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
			apple.RestoreTransactions((bool result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		UI_Common.Inst.ShowLoadingFlower(false);
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		
		if(onIAPInitComplete != null)
		{
			onIAPInitComplete();
		}
	}
	
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		
		UI_Common.Inst.ShowLoadingFlower(false);
		if(onIAPInitFailed != null)
		{
			onIAPInitFailed();
		}
	}


	public void BuyItem(string iapID)
	{
		UI_Common.Inst.ShowLoadingFlower(true);
		print("Buy:"+iapID);

		BuyProductID( iapID);
		
	}
	
	/// <summary>
	/// Known products grant the item and bonuses, refresh the shop money and save at once. Unknown
	/// ids show table string 10054 with %v replaced by the id. Both branches return Complete, so
	/// the store treats the transaction as finished either way.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string cacheProduct_id = args.purchasedProduct.definition.id;
		UI_Common.Inst.ShowLoadingFlower(false);
		print("完成購買---cacheProduct_id:"+cacheProduct_id);
		if(IAPList.ContainsKey(cacheProduct_id))
		{
			MarketData mkd = IAPList[cacheProduct_id];
			ItemUnit iu = ItemManager.CreateItem(mkd.Item,mkd.Amount);
			ItemManager.AddItem(iu);
			// The bonus items go into the pack here. Their hints follow later through the
			// GetSpecial chain, which starts when the first hint's callback runs.
			ItemManager.AddItem(ItemManager.CreateItem(1014,1));
			ItemManager.AddItem(ItemManager.CreateItem(2020,1));
			ItemManager.AddItem(ItemManager.CreateItem(18,1));
			UI_Common.Inst.ShowGetItemHint(iu,GetSpecial_1);

			UI_Shops.Inst.UpdateMoney();
			SoundManager.Inst.PlaySound("money");
			GameMain.Inst.Save();
		}
		else
		{
			UI_Common.Inst.ShowCommonHint(DataTableManager.GetTableString(10054).Replace("%v",cacheProduct_id));
		}

		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Creates a unit only for display, since the item was already added in ProcessPurchase. Each
	/// hint's callback opens the next one, and the last passes null.
	/// </summary>
	void GetSpecial_1()
	{
		ItemUnit iu = ItemManager.CreateItem(1014,1);
		UI_Common.Inst.ShowGetItemHint(iu,GetSpecial_2);
	}
	void GetSpecial_2()
	{
		ItemUnit iu = ItemManager.CreateItem(2020,1);
		UI_Common.Inst.ShowGetItemHint(iu,GetSpecial_3);
	}
	void GetSpecial_3()
	{
		ItemUnit iu = ItemManager.CreateItem(18,1);
		UI_Common.Inst.ShowGetItemHint(iu,null);
	}
	
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		UI_Common.Inst.ShowLoadingFlower(false);
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
	
	
}
