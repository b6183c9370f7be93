/*
 * One store entry, spawned and initialised by StoreGui. It remembers the owning store and its
 * index in storeItems, and shows the coin amount for coin packs. It forwards buy presses to the
 * store, and on Apple TV it also forwards focus changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using GooglePlay;

public class StoreItem : MonoBehaviour, ISelectHandler
{
	public List<EnabledPlatformTypes> enabledPlatformTypes;
	public Products productToBuy;
	public Text priceText;
	public Text coinText;
	
	private StoreGui storeGui;
	private int index;
	public int Index { get { return index; } }

	public void Initialize(StoreGui storeGui, int index)
	{
		this.index = index;
		this.storeGui = storeGui;
		
		// Products other than the three coin packs leave coinText as the prefab has it.
		switch(productToBuy)
		{
		case Products.SmallCoinPack: 
			coinText.text = ConfigDatabase.Instance.storeCoinsConfig.smallCoins.ToString(); 
			break;
		case Products.MediumCoinPack: 
			coinText.text = ConfigDatabase.Instance.storeCoinsConfig.mediumCoins.ToString(); 
			break;
		case Products.LargeCoinPack: 
			coinText.text = ConfigDatabase.Instance.storeCoinsConfig.largeCoins.ToString(); 
			break;
		}
		
		// Left empty until StoreGui.UpdatePrices finds a price for this product.
		priceText.text = string.Empty;
	}
	
	/// <summary> Button connected from the unity editor</summary>
	public void ButtonBuyPressed()
	{
		storeGui.PurchaseItem(productToBuy);
	}

	public void OnSelect (BaseEventData eventData)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.AppleTv) 
		{
			storeGui.ItemSelected (this);
		}
	}
}
