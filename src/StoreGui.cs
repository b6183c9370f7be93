/*
 * Runs the in-app store screen. On open it rebuilds the row of store entries from the storeItems
 * prefabs and drops any product the save data already covers. It fetches localized prices once
 * from the microtransaction plugin, then keeps copying those prices and the coin total into the UI
 * on repeating coroutines until the panel closes. A buy press goes through a connection check,
 * waits for a running price request if there is one, and then calls the plugin. A successful
 * result grants the product through SaveManager, shows a popup and rebuilds the entries. A
 * separate button plays a reward video that grants coins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using GooglePlay;

public class StoreGui : MenuPanel 
{
	/// <summary>
	/// Every entry and Apple TV spacer spawned by CreateItems is tracked here, so ClearItems
	/// destroys exactly those objects before the next rebuild.
	/// </summary>
	private LinkedList<StoreItem> spawnedStoreItems = new LinkedList<StoreItem>();
	private LinkedList<Transform> paddingItems = new LinkedList<Transform>();
	
	public StoreItem[] storeItems;
	public Transform paddingForTV;

	public ScrollRect storeScroll;
	public Transform storeItemParent;
	public Text coinsText;
	public PackUnlockedPopup packUnlockedPopup;

	public Animator offerWallButtonAnimator;
	public RectTransform freeCoinButtonTransform;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check. OnOpened attaches
	/// OnVideoFinishedResultEvent, and this delegate is what ShowRewardVideo receives.
	/// </summary>
	private Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent = delegate(AdvertManager.VideoFinishedResult a){};
	/// <summary>
	/// Formatted prices are keyed by the product's enum name as returned by GetProductName, so
	/// lookups compare against productToBuy.ToString().
	/// </summary>
	Dictionary<string, string> productPrices = new Dictionary<string, string>();

	/// <summary>
	/// True only between sending the price request and its callback; PurchaseItem reads it to
	/// decide whether to defer a purchase.
	/// </summary>
	bool isPricesDownloading = false;
	/// <summary>
	/// An empty dictionary means no price has arrived yet, which includes the case after a failed
	/// request.
	/// </summary>
	bool PricesDownloaded { get { return productPrices.Count > 0; } }

	/// <summary>
	/// Holds a product bought while prices were still downloading. Only the latest press is kept,
	/// and the price callback starts it.
	/// </summary>
	Products? pendingPurchase = null;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);

		// Entries are rebuilt on every open, so purchases made since the last visit hide their
		// entries.
		RefreshItems ();
		RefreshCoins();

		RequestItemPrices();

		StartCoroutine(UpdatePrices());
		StartCoroutine(UpdateCoins());

		// The coin total is logged after AnalyticsManager.RoundDown with 10, not as the exact
		// count.
		AnalyticsManager.LogEvent("StorePressed", "totalCoins", string.Empty + AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10));
		
		StartCoroutine (SetScrollToZero ());
		// Removing before adding keeps exactly one subscription, however many times the panel is
		// opened.
		onVideoFinishedResultEvent -= OnVideoFinishedResultEvent;
		onVideoFinishedResultEvent += OnVideoFinishedResultEvent;
		NotEnoughCoinsPopup.isNotEnoughOpen = false;
	}

	/// <summary>
	/// Waits one frame before zeroing the horizontal scroll, so the reset lands after the entries
	/// spawned during OnOpened have been through a frame; CreateItems also zeroes it immediately.
	/// </summary>
	IEnumerator SetScrollToZero()
	{
		yield return null;
		storeScroll.horizontalNormalizedPosition = 0f;
	}

	/// <summary>
	/// StopAllCoroutines also ends UpdateCoins and a pending SetScrollToZero; OnOpened restarts all
	/// of them on the next open.
	/// </summary>
	public override void OnWillClose()
	{
		base.OnWillClose();

		// Stop updating the prices
		StopAllCoroutines();
	}

	/// <summary>
	/// Requests prices for the fixed product list at most once per successful download. A filled
	/// cache returns early, while a cache left empty by a failure lets the next open ask again.
	/// </summary>
	void RequestItemPrices()
	{
		if(productPrices.Count > 0) return;

		// Always add the first item on the store list!
		string[] ProductsToGetPricesFor = 
		{
			Products.PremiumPack.ToString(),
			Products.SmallCoinPack.ToString(),
			Products.MediumCoinPack.ToString(),
			Products.LargeCoinPack.ToString(),
			Products.UnlockPack2.ToString(),
			Products.RemoveAds.ToString(),
			Products.FreeCheckpoints.ToString(),
			Products.UnlockPack3.ToString(),
		};
		
		// Set before the request, so a buy pressed while waiting is queued instead of purchased
		// straight away.
		isPricesDownloading = true;

		Logger.Log("StoreGUI: Requesting product prices");
        Logger.Log("PLuginManager.Instance: " + PluginManager.Instance);
        Logger.Log("PLuginManager.Instance.Microtransactions: " + PluginManager.Instance.Microtransactions);

        PluginManager.Instance.Microtransactions.RequestProductData(ProductsToGetPricesFor, 
		delegate(Microtransactions.ProductDataResult productResult) 
		{
			Logger.Log("StoreGUI: Prices arrived, success: " + productResult.success);
			// Cleared whether or not the request succeeded, so later buy presses go straight to
			// InitiatePurchase.
			isPricesDownloading = false;

			if (productResult.success)
			{	
				/// "result" is an IList of type "ProductData"
				foreach (ProductData product in productResult.result) 
				{
					string nameOfProductInEnum = PluginManager.Instance.Microtransactions.GetProductName(product.ProductId);
					string priceFormatted = product.FormattedPrice;
                    
					// If two products map to the same enum name, the first price received is kept.
					if(!productPrices.ContainsKey(nameOfProductInEnum))
					{
						productPrices.Add(nameOfProductInEnum, priceFormatted);
					}
				}
			}

			// Runs even after a failed price request, so a queued purchase is still started;
			// InitiatePurchase clears pendingPurchase.
			if(pendingPurchase != null)
			{
				Logger.Log("StoreGUI: Pending purchase: " + pendingPurchase.ToString());
				InitiatePurchase((Products)pendingPurchase);
			}
		});
	}

	/// <summary>
	/// Handler for the free-coins button. With a connection and a loaded reward video it plays the
	/// video, whose result reaches OnVideoFinishedResultEvent. With no loaded video it only starts
	/// loading one, so the player has to press again.
	/// </summary>
	public void ButtonOfferWall()
	{		
		WaitingBlocker.Instance.ShowWaitingBlocker();
		InternetChecker.Instance.IsConnected(delegate(bool connected)
		{
			if (connected) 
			{	
				if(AdvertManager.Instance.IsRewardVideoLoaded())
				{		
					AdvertManager.Instance.ShowRewardVideo(onVideoFinishedResultEvent);
					AnalyticsManager.LogEvent("ShowFreeCoinVideoStore");
				}
				else
				{
					AdvertManager.Instance.LoadRewardVideo();
				}
			}
			else
			{
				MenuSystem.ShowNoConnectionDialog();
				AnalyticsManager.LogEvent("NoInternetConnection");
			}

			// Hidden in every branch once the connection check answers.
			WaitingBlocker.Instance.HideWaitingBlocker();
		});
	}

	/// <summary>
	/// Every 1.2 seconds writes the cached price into each spawned entry that has one. Entries
	/// without a price keep the empty text set by StoreItem.Initialize, and entries spawned by a
	/// later RefreshItems are picked up on the next pass.
	/// </summary>
	private IEnumerator UpdatePrices()
	{
		while(true)
		{
			foreach(StoreItem item in spawnedStoreItems)
			{
				if(productPrices.ContainsKey(item.productToBuy.ToString()))
				{
					item.priceText.text = productPrices[item.productToBuy.ToString()];
				}
			}

			yield return new WaitForSeconds(1.2f);
		}
	}

	/// <summary>
	/// Polls the saved coin total once a second, so coins granted by other code also show while the
	/// store is open.
	/// </summary>
	private IEnumerator UpdateCoins()
	{
		while(true)
		{
			RefreshCoins();
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Rebuilds the entry row. On Apple TV a paddingForTV spacer goes before and after the entries.
	/// Each storeItems prefab is spawned in order, and the first one actually created becomes the
	/// selected object for controller navigation.
	/// </summary>
	private void CreateItems()	
	{
		if (PlatformChecker.PlatformType == PlatformTypes.AppleTv) 
		{
			Transform newPaddingObj = Instantiate(paddingForTV);
			newPaddingObj.transform.SetParent(storeItemParent);
			newPaddingObj.transform.localPosition = Vector3.zero;
			newPaddingObj.transform.localScale = Vector3.one;
			paddingItems.AddLast(newPaddingObj);
		}

		for(int i=0; i< storeItems.Length; ++i) 
		{
			// In case of this item is not available on the actual platform, skip this item
			if (!IsValidPlatform (storeItems[i]) && PlatformChecker.PlatformType != PlatformTypes.None) continue;

			// The array index is passed on, not the count of spawned entries, so skipped prefabs
			// leave gaps in the indices ItemSelected uses.
			StoreItem storeItem = CreateItem(storeItems[i], i);

			// Store item can be null, if it is already unlocked
			if (storeItem != null)
			{
				// Select the first valid item only
				if (initiallySelected == null || initiallySelected.Length == 0) 
				{
					initiallySelected = new GameObject[] { storeItem.gameObject };
					EventSystem.current.SetSelectedGameObject (storeItem.gameObject);
				}
			}
		}

		if (PlatformChecker.PlatformType == PlatformTypes.AppleTv) 
		{
			Transform newPaddingObj = Instantiate(paddingForTV);
			newPaddingObj.transform.SetParent(storeItemParent);
			newPaddingObj.transform.localPosition = Vector3.zero;
			newPaddingObj.transform.localScale = Vector3.one;
			paddingItems.AddLast(newPaddingObj);
		}

		// On real devices always start scroll with 0
		storeScroll.horizontalNormalizedPosition = 0f;
	}

	/// <summary>
	/// Returns true as soon as one listed platform passes ValidPlatform, so an item with an empty
	/// list is never valid.
	/// </summary>
	private bool IsValidPlatform(StoreItem item) 
	{
		foreach (EnabledPlatformTypes platform in item.enabledPlatformTypes) 
		{
			if (EnabledPlatformType.ValidPlatform(platform)) 
			{
				return true; 
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null for products the player already owns or that the feature config turns off.
	/// Otherwise it spawns the prefab under storeItemParent, resets its local position and scale,
	/// initialises it with its array index and tracks it. Pack numbers are zero-based: UnlockPack2
	/// checks pack 1 and UnlockPack3 checks pack 2.
	/// </summary>
	private StoreItem CreateItem(StoreItem itemPrefab, int index)
	{	
		// Skip if this item is the first pack but the player has it unlocked already
		if(itemPrefab.productToBuy == Products.UnlockPack2 && SaveManager.Instance.IsLevelPackUnlocked(1))
		{
			return null;
		}
		if(itemPrefab.productToBuy == Products.UnlockPack3 && SaveManager.Instance.IsLevelPackUnlocked(2))
		{
			return null;
		}
		if(itemPrefab.productToBuy == Products.RemoveAds)
		{
			// The bonus remove-ads flag, which GrantFreeCheckpoints sets, also hides this entry.
			if(SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven())
			{
				// It is unlocked
				return null;
			}
		}
		if (itemPrefab.productToBuy == Products.RemoveAds && ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
		{
			return null;
		}
		if(itemPrefab.productToBuy == Products.FreeCheckpoints	&& SaveManager.Instance.IsFreeCheckpointsGranted())
		{
			return null;
		}
		if(itemPrefab.productToBuy == Products.FreeCheckpoints	&& ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
		{
			return null;
		}
		// The premium pack stays on offer until both packs 1 and 2 are unlocked, even if remove
		// ads or free checkpoints were already granted.
		if (itemPrefab.productToBuy == Products.PremiumPack) 
		{
			if(SaveManager.Instance.IsLevelPackUnlocked(1) && SaveManager.Instance.IsLevelPackUnlocked(2))
			{
				return null;
			}
		}
		StoreItem item = Instantiate(itemPrefab);
		item.transform.SetParent(storeItemParent);
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;

		item.Initialize(this, index);

		spawnedStoreItems.AddLast(item);

		return item;
	}

	private void ClearItems()
	{
		foreach(StoreItem item in spawnedStoreItems)
		{
			Destroy(item.gameObject);
		}
		foreach (Transform item in paddingItems) 
		{
			Destroy (item.gameObject);
		}
		paddingItems.Clear ();
		spawnedStoreItems.Clear();
		// Cleared so the next CreateItems picks a fresh first entry to select.
		initiallySelected = null;
	}

	private void RefreshCoins()
	{
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}

	private void RefreshItems()
	{
		ClearItems();
		CreateItems();
	}

	/// <summary>
	/// Entry point from StoreItem.ButtonBuyPressed. It shows the waiting blocker during the
	/// connection check, then either queues the product while prices are still being fetched,
	/// showing the blocker again until the price callback runs, or starts the purchase at once.
	/// </summary>
	public void PurchaseItem(Products product)
	{
		Logger.Log("StoreGUI: PurchaseItem: " + product.ToString());
		WaitingBlocker.Instance.ShowWaitingBlocker();
		InternetChecker.Instance.IsConnected(delegate(bool connected)
		{
			WaitingBlocker.Instance.HideWaitingBlocker();
			if(connected)
			{
				if(isPricesDownloading)
				{
					Logger.Log("StoreGUI: Prices still downloading, pendingPurchase: " + product);
					pendingPurchase = product;
					WaitingBlocker.Instance.ShowWaitingBlocker();
				}
				else
				{
					Logger.Log("StoreGUI: Prices downloaded initiating purchase: " + product);
					InitiatePurchase(product);
				}
			}
			else
			{
				MenuSystem.ShowNoConnectionDialog();
				AnalyticsManager.LogEvent("NoInternetConnection");
			}
		});
	}

	/// <summary>
	/// Sends the purchase to the plugin with autoConsume true only for the three coin packs, and on
	/// success applies the product's effect through the helpers below. The blocker shown here is
	/// hidden when the result comes back, whatever that result is.
	/// </summary>
	void InitiatePurchase(Products product)
	{
		pendingPurchase = null;

		Logger.Log("Store GUI Initiate Purchase: " + product);

		WaitingBlocker.Instance.ShowWaitingBlocker();

		bool autoConsume = false;
		if(product == Products.SmallCoinPack || product == Products.MediumCoinPack || product == Products.LargeCoinPack)
		{
			autoConsume = true;
		}

		Logger.Log("Store GUI Buyproduct Autoconsume: " + autoConsume);
		PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(), autoConsume, 
		delegate(Microtransactions.BuyProductResult buyResult)
		{
			Logger.Log("Store GUI BuyResult: " + buyResult.success);

			WaitingBlocker.Instance.HideWaitingBlocker();

			if(buyResult.success)
			{
				Logger.Log("Purchase success!");
				// Counted before the product switch, for every successful purchase.
				SaveManager.Instance.IncrementIAP();
				
				switch(product)
				{
				case Products.UnlockPack2:
					UnlockPack(1);
					break;
				case Products.UnlockPack3:
					UnlockPack(2);
					break;
				case Products.RemoveAds:
					RemoveAds();
					break;
				case Products.SmallCoinPack:
					AddCoins(ConfigDatabase.Instance.storeCoinsConfig.smallCoins);
					break;
				case Products.MediumCoinPack:
					AddCoins(ConfigDatabase.Instance.storeCoinsConfig.mediumCoins);
					break;
				case Products.LargeCoinPack:
					AddCoins(ConfigDatabase.Instance.storeCoinsConfig.largeCoins);
					break;
				case Products.FreeCheckpoints:
					GrantFreeCheckpoints();
					break;
				// Each grant shows its own popup and rebuilds the entries, so a premium purchase
				// opens several popups in turn.
				case Products.PremiumPack:
					GrantFreeCheckpoints();
					UnlockPack(1);
					UnlockPack(2);
					RemoveAds();
					break;
				}
				
				AnalyticsManager.LogEvent("InAppSucceeded_" + product);
			}
			else
			{
				string errorText = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");

				// Only on Android is the plugin's error string appended, on a new line, to the
				// localized failure message.
				if( PlatformChecker.PlatformType == PlatformTypes.Android )
				{
					errorText = errorText + "\n" + buyResult.error;
				}

				MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert, errorText, 1, new Color[] {Color.green}, new string[] {LanguageManager.Instance.GetTextValue("Popup.Generic.Ok")}, delegate (int button) {
					MenuSystem.popupLayer.CloseCurrent();
				});
				
				AnalyticsManager.LogEvent("InAppFailed_" + product, "error", buyResult.error);
			}
		});
	}

	/// <summary>
	/// Saves the remove-ads flag, shows the success popup and rebuilds the entries so the
	/// remove-ads entry disappears.
	/// </summary>
	void RemoveAds()
	{
		SaveManager.Instance.SetRemoveAdsPurchased(true);
		
		string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
		string buttonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
		
		MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[] {Database.Instance.GetColor(ColorType.ButtonGreen)}, new string[] {buttonText}, delegate (int index) {
			MenuSystem.popupLayer.CloseCurrent();
		});
		
		RefreshItems();
	}

	void GrantFreeCheckpoints()
	{
		SaveManager.Instance.SetFreeCheckpoints(true);
		// Also sets the bonus remove-ads flag, which hides the remove-ads entry in CreateItem
		// after the rebuild below.
		SaveManager.Instance.SetBonusRemoveAdsGiven(true);

		string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
		string buttonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
		
		MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[] {Database.Instance.GetColor(ColorType.ButtonGreen)}, new string[] {buttonText}, delegate (int index) {
			MenuSystem.popupLayer.CloseCurrent();
		});
		
		RefreshItems();
	}

	/// <summary>
	/// Adds the purchased coins to the save outside any stage and updates the label at once instead
	/// of waiting for UpdateCoins. The amount is shown through the localized format string and sent
	/// as the increment of the coins-purchased analytics event.
	/// </summary>
	void AddCoins(int amount)
	{
		SaveManager.Instance.AddCoinsOutsideOfStage(amount);
		RefreshCoins();
		
		string message = string.Format(LanguageManager.Instance.GetTextValue("Store.Popup.CoinsBought.Message"), amount);
		string buttonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
		
		MenuSystem.ShowPopupMessage(MessagePopup.IconType.Coins, message, 1, new Color[] {Database.Instance.GetColor(ColorType.ButtonGreen)}, new string[] {buttonText}, delegate (int index) {
			MenuSystem.popupLayer.CloseCurrent();
		});
		
		PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.CoinsPurchased.ToString(), amount);
	}
	
	/// <summary> Unlocks the pack and shows the pack unlocked popup.</summary>
	/// <param name="packNumber">Pack number.</param>
	void UnlockPack(int packNumber)
	{
		SaveManager.Instance.PurchaseLevelPack(packNumber);
		
		// Show pack unlocked popup
		Hashtable data = new Hashtable();
		
		// packNumber is zero-based: buying UnlockPack2 passes 1, which reads
		// levelpackRequirements[1] and the text key "Stagepack.2".
		int packNeededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
		
		string levelPackName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
		data.Add("levelPackName", levelPackName);
		data.Add("neededStars", packNeededStars);
		data.Add("withoutStars", true);

		MenuSystem.popupLayer.OpenPanel(packUnlockedPopup, data);
		
		RefreshItems();
	}

	/// <summary>
	/// Called on Apple TV when an entry gains focus; it maps the entry's storeItems index onto the
	/// scroll range with InverseLerp, which clamps to 0..1. With 8 prefabs the range is 1 to 6, so
	/// index 0 or 1 gives 0, index 6 or 7 gives 1, and index 3 gives 0.4.
	/// </summary>
	public void ItemSelected(StoreItem storeItem)
	{
		Logger.Log ("Store Item selected index: " + storeItem.Index);
		storeScroll.horizontalNormalizedPosition = Mathf.InverseLerp(1, storeItems.Length - 2, storeItem.Index);
	}

	/// <summary>
	/// Sets the "Appear" bool on the offer-wall button animator; the hide method below clears it.
	/// </summary>
	public void AnimatinOfferWallOpen()
	{
		offerWallButtonAnimator.SetBool("Appear",true);
	}
	public void AnimatinOfferWallHide()
	{
		offerWallButtonAnimator.SetBool("Appear",false);
	}


	/// <summary>
	/// Runs when the reward video ends and always loads the next video. Only a Completed result
	/// adds 20 coins and launches 10 coin sprites at random offsets of -200 to 199 units in x and y
	/// around the free-coin button.
	/// </summary>
	void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res)
	{
		AdvertManager.Instance.LoadRewardVideo();
		if(res == AdvertManager.VideoFinishedResult.Completed)
		{	
			SaveManager.Instance.AddCoinsOutsideOfStage(20);

			int coinParticleCount = 10;
			for(int i=0 ; i < coinParticleCount ; i++)
			{
				FlyUp.Instance.UseFlyUpObject(FlyUp.Instance.coinSprite, (Vector2)(freeCoinButtonTransform.position + new Vector3(UnityEngine.Random.Range(-200, 200),UnityEngine.Random.Range(-200, 200), 0)), FlyUpTypes.coin);
			}
			
			AnalyticsManager.LogEvent("FreeCoinVideoSuccessShop");
		}
		else
		{
			AnalyticsManager.LogEvent("FreeCoinVideoFailedShop");
		}
		WaitingBlocker.Instance.HideWaitingBlocker();
	}
}
