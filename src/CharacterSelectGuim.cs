/*
 * Shows a scrollable row of characters cloned from a prefab, one per Database entry, and lets the
 * player buy one with an in-app purchase, unlock one by watching reward videos, or make an owned
 * one the used character. OnOpened clones the machine template, starts the entry animation and
 * calls RefreshGUI, whose ActiveScrollBar coroutine enables scrolling after the machine's drop
 * time. The exit buttons run StartEndAnimation, then EndAnimation, which ends in ButtonOpenScreen.
 * The snap component's scroll events keep selectedCharacter and the buy button in step with the
 * centered character. animationType records which sequence is running, and the skip button is
 * shown while it is not None.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class CharacterSelectGuim : MenuPanel {

	public Text characterNameText = null;
	public Text buyButtonText = null;
	public Text characterPriceText = null;
	public Image characterPriceImage = null;
	public Image removeAdsImage = null;
	public ScrollRect scrollRect = null;
	public SampleCharacter sampleCharacterPrefab = null;
	public ScrollRectSnap scrollRectSnapComponent = null;
	public CharacterSelectMachine sampleStartMashine = null;
	public Button skipAnimationButton = null;
	public Animator gridAnimator = null;

	public List<Button> controlButtons = null;
	public Button buyButton;


	/// <summary>
	/// Keys are product names from GetProductName and values are formatted store prices. Scrolling
	/// looks a price up by the character id string. Once the dictionary has any entry,
	/// LoadCharacterPrices never requests again. After a failed request it stays empty, so the next
	/// OnOpened retries.
	/// </summary>
	private Dictionary<string, string> characterPrices = new Dictionary<string, string>();

	/// <summary>
	/// Begin lasts from OnOpened until ActiveScrollBar finishes, End from an exit button until
	/// EndAnimation finishes, and None means no sequence is running.
	/// </summary>
	private enum AnimationState { None, Begin, End }

	private Animator guiAnimator = null;
	private CharacterSelectMachine startMashine = null;
	private List<SampleCharacter> characterList = null;
	private AnimationState animationType = AnimationState.None;
	/// <summary>
	/// Index into characterList, which follows Database order, the same order as the snap
	/// component's screens.
	/// </summary>
	private int selectedCharacter = 0;
	/// <summary>
	/// Whether the centered character should show its selected effect: true once the entry sequence
	/// ends, false when the exit starts. EndScrolling passes it on to the character it lands on.
	/// </summary>
	private bool selectedEffect = false;
	private bool isPricesDownloading = false;
	/// <summary>
	/// A character whose purchase was tapped while prices were still downloading; the price
	/// callback replays it.
	/// </summary>
	private CharacterId? pendingPurchase = null;

	/// <summary>
	/// Each hook starts as an empty delegate, so invoking it needs no null check when nothing has
	/// subscribed.
	/// </summary>
	public static System.Action onStartMachineCreateCharacter = delegate() { };
	public static System.Action onStartMachineDestroyCharacter = delegate() { };
	public static System.Action<CharacterId> onCreatedCharacter = delegate(CharacterId id) { };
	public static System.Action onSkipAnimations = delegate() { };

    #region Unity Messages

    private void Awake()
    {
		guiAnimator = GetComponent<Animator>();
	}

	private void Start()
    {
		// Each event passes the index of the snap target, which is also the index into
		// characterList.
		scrollRectSnapComponent.StartScrollingEvent += StarScrolling;
		scrollRectSnapComponent.ScrollingEvent += Scrolling;
		scrollRectSnapComponent.EndScrollingEvent += EndScrolling;
		// The character list is built only once Database.Instance exists, which may be a later
		// frame.
		StartCoroutine(Initializer());
	}

	#endregion

	public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

		AdvertManager.Instance.LaunchInterstitial(false);

		// The used character becomes the selection, so the entry animation and the
		// onCreatedCharacter hook apply to it.
		selectedCharacter = GetUsedCharacterIndex();
		animationType = AnimationState.Begin;
		// Each open works on a fresh clone placed at the template's parent and position. A clone
		// left from a previous open is destroyed first, so only one machine runs.
		if(startMashine != null)
			Destroy (startMashine.gameObject);

		startMashine = Instantiate(sampleStartMashine);
		startMashine.transform.SetParent(sampleStartMashine.transform.parent);
		startMashine.transform.position = sampleStartMashine.transform.position;
		startMashine.gameObject.name = "Start Machine";
		startMashine.gameObject.SetActive(true);
		startMashine.SetState(CharacterSelectMachine.MachineAnimationState.bejovetel);

		gridAnimator.SetTrigger("In");
		characterNameText.gameObject.SetActive(false);
		// Scrolling stays off until ActiveScrollBar turns it back on after the machine's drop
		// time.
		scrollRect.enabled = false;

		LoadCharacterPrices();
		CheckForCollectEmAllAchievement();
		// Fixes the bug when you buy a character and you are in the CharacterSelect screen when you re open the menu
		buyButton.GetComponent<ButtonController>().originalInteractable = true;
		AnalyticsManager.LogEvent("CharacterSelectPressed");
		RefreshGUI();
	}

	/// <summary>
	/// Hooked up only on touch platforms. It finds the id's position in Database order and then
	/// repeats GoToUsedCharacter's sequence: deselect, snap, select. Afterwards each control
	/// button's Up navigation points at that character, while its Left and Right targets are kept.
	/// </summary>
	private void OnSelected(CharacterId id)
    {
		int index = 0;
		var dbChars = Database.Instance.GetAllCharacters();
		foreach (var c in dbChars)
        {
			if (c.id == id)
				break;
			index++;
		}
        StarScrolling(scrollRectSnapComponent.Target);
		scrollRectSnapComponent.SetSelectedID(index);
		EndScrolling(scrollRectSnapComponent.Target);
		foreach (var controlButton in controlButtons)
        {
			UnityEngine.UI.Navigation navigation = new UnityEngine.UI.Navigation {mode = UnityEngine.UI.Navigation.Mode.Explicit, selectOnRight = controlButton.navigation.selectOnRight, selectOnLeft = controlButton.navigation.selectOnLeft, selectOnUp = characterList[index].gameObject.GetComponent<Selectable>()};
			controlButton.navigation = navigation;
		}
	}

	private void LoadCharacterPrices() {
		if (characterPrices.Count > 0)
			return;

		// The character with id 0 is skipped, so the array holds one product id for each remaining
		// character. For example, four characters give three product ids.
		string[] productIds = new string[Database.Instance.GetAllCharacters().Length - 1];
		int productIndex = 0;
		foreach (var character in Database.Instance.GetAllCharacters()) {
			Logger.Log("Character: '" + character.id.ToString() + "'");
			if (character.id == 0)
				continue;
			productIds[productIndex] = character.id.ToString();
			productIndex++;
		}

		isPricesDownloading = true;
		PluginManager.Instance.Microtransactions.RequestProductData(productIds, (Microtransactions.ProductDataResult productResult) => {
			// The flag is cleared before anything else, so a purchase replayed below goes straight
			// to InitiatePurchase and is not queued again. The pending purchase is replayed
			// whether or not the price request succeeded.
			isPricesDownloading = false;
			if (productResult.success) {
				foreach (var pData in productResult.result) {
					string productName = PluginManager.Instance.Microtransactions.GetProductName(pData.ProductId);
					string productPrice = pData.FormattedPrice;
					if (!characterPrices.ContainsKey(productName)) {
						characterPrices.Add(productName, productPrice);
					}
				}
			}

			if (pendingPurchase != null) { // We tried to buy a character during the price downloading
				InitiatePurchase((CharacterId)pendingPurchase);
			}
		});
	}

	/// <summary>
	/// The skip button is visible exactly while an entry or exit sequence is running.
	/// </summary>
	private void Update() {
		if (animationType == AnimationState.None && skipAnimationButton.gameObject.activeSelf) {
			skipAnimationButton.gameObject.SetActive(false);
		}
		else if (animationType != AnimationState.None && !skipAnimationButton.gameObject.activeSelf) {
			skipAnimationButton.gameObject.SetActive(true);
		}
	}

    #region Init Main Logic

    private IEnumerator Initializer() // Wait a frame to init gui
    {
		// Polls once per frame. The null check on characterList means the list is built only once.
		while (true) {
			if (Database.Instance != null && characterList == null) {
				LoadAllCharacter();
				StartCoroutine(GoToUsedCharacter());
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Removes the highlight from the character being scrolled away from.
	/// </summary>
	private void StarScrolling(int index) {
		characterList[index].Selected (false);
	}

	/// <summary>
	/// Three cases set the buy area. If the character is owned, the button reads Select and no
	/// price is shown. If its videoPrice is 0, it is an in-app purchase: the cached price appears
	/// if one exists, and the remove-ads badge appears unless ads are already removed or disabled.
	/// If videoPrice is above 0, progress is shown instead.
	/// </summary>
	private void Scrolling(int index) {
		selectedCharacter = index;
		buyButton.gameObject.SetActive(true);
		if (SaveManager.Instance.HasOwnedCharacter (characterList [index].id)) {
			buyButtonText.text = LanguageManager.Instance.GetTextValue("Characterselect.Button.Select");
			characterPriceImage.gameObject.SetActive(false);
			removeAdsImage.gameObject.SetActive(false);
		} else {
			if (characterList [index].characterConfig.videoPrice == 0) {
				buyButtonText.text = LanguageManager.Instance.GetTextValue ("Characterselect.Button.Buy");

				if (SaveManager.Instance.IsBonusRemoveAdsGiven() || SaveManager.Instance.IsRemoveAdsPurchased() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
					removeAdsImage.gameObject.SetActive(false);
				else
					removeAdsImage.gameObject.SetActive(true);
				
				if (characterPrices.TryGetValue(characterList [index].id.ToString(), out string characterPrice))
                {
					characterPriceImage.gameObject.SetActive(true);
					characterPriceText.text = characterPrice;
				}
				else
					characterPriceImage.gameObject.SetActive(false);

				if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
					buyButton.gameObject.SetActive(false);
			} else {
				if (characterList [index].characterConfig.videoPrice > 0) {
					// The watched count is one global number shared by every video character. For
					// example, 2 watched videos against a price of 3 gives "2/3". Reaching the
					// price grants ownership right here, but the Select label appears only on the
					// next scroll event.
					int watched = SaveManager.Instance.WatchedCharacterVideoNum();
					buyButtonText.text = string.Empty;
					characterPriceText.text = watched + "/" + characterList [index].characterConfig.videoPrice;
					if (watched >= characterList[selectedCharacter].characterConfig.videoPrice) {
						SaveManager.Instance.AddOwnedCharacter(characterList[selectedCharacter].id);            
					}
					removeAdsImage.gameObject.SetActive(false);
					characterPriceImage.gameObject.SetActive(true);

					if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
						buyButton.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Restores the highlight only when selectedEffect is on, then refreshes the buy area for the
	/// new index.
	/// </summary>
	private void EndScrolling(int index) {
		characterList[index].Selected (selectedEffect);
		Scrolling (index);
	}

	/// <summary>
	/// Waits one frame, then snaps to the used character, clearing and restoring the highlight
	/// around the jump.
	/// </summary>
	private IEnumerator GoToUsedCharacter()
    {
		yield return null;
		StarScrolling(scrollRectSnapComponent.Target);
		scrollRectSnapComponent.SetSelectedID(GetUsedCharacterIndex());
		EndScrolling(scrollRectSnapComponent.Target);
	}

	/// <summary>
	/// Builds one clone per Database entry in Database order, so list indices match
	/// GetUsedCharacterIndex and OnSelected.
	/// </summary>
	private void LoadAllCharacter()
    {
		characterList = new List<SampleCharacter>();

		var allCharacters = Database.Instance.GetAllCharacters();
		foreach (var dbCharacter in allCharacters)
        {
			AddCharacter(dbCharacter.character, dbCharacter.id);
		}

		// With the snap component enabled, RefreshGUI snaps to the used character from now on.
		scrollRectSnapComponent.enabled = true;
		// The prefab is hidden only after cloning. The clones were made from an active object, so
		// they stay visible.
		sampleCharacterPrefab.gameObject.SetActive(false);
		// Before the first open there is no machine clone yet; OnOpened refreshes the screen then.
		if (startMashine != null)
			RefreshGUI();
	}

	/// <summary>
	/// Each clone goes under the prefab's parent. Every added character increases the snap
	/// component's screens by one. A video character is granted ownership as soon as the global
	/// watched count reaches its price.
	/// </summary>
	private void AddCharacter(CharacterConfig config, CharacterId id)
    {
		int watchedCharacterVideoNum = SaveManager.Instance.WatchedCharacterVideoNum();
		SampleCharacter newCharacter = Instantiate(sampleCharacterPrefab);

		newCharacter.transform.SetParent(sampleCharacterPrefab.transform.parent);
		newCharacter.gameObject.name = id.ToString();
		newCharacter.SetBallSprite(config.spriteResourceName, id);
		newCharacter.SetCapColor(SaveManager.Instance.HasOwnedCharacter(id), SaveManager.Instance.GetUsedCharacter() == id);
		newCharacter.Selected(false);
		newCharacter.characterConfig = config;
		characterList.Add(newCharacter);

		if (newCharacter.characterConfig.videoPrice > 0 && watchedCharacterVideoNum >= newCharacter.characterConfig.videoPrice) {
			SaveManager.Instance.AddOwnedCharacter(newCharacter.id);
		}

		if (PlatformChecker.ValidPlatform(PlatformTypes.TouchPlatforms))
		{
			newCharacter.onSelected += OnSelected;
		}
		scrollRectSnapComponent.screens++;
	}

	/// <summary>
	/// Returns the used character's position in Database order. If no entry matches, it returns the
	/// entry count, one past the last index.
	/// </summary>
	private int GetUsedCharacterIndex()
    {
		int index = 0;
		var dbCharacters = Database.Instance.GetAllCharacters();
		foreach (var entry in dbCharacters)
        {
			if (entry.id == SaveManager.Instance.GetUsedCharacter())
				return index;
			index++;
		}
		return index;
	}

	#endregion

	#region Logic

	/// <summary>
	/// quickStart stops every coroutine on this component, including a pending ActiveScrollBar or
	/// an exit sequence. It also removes the drop delay, so the character animations and scroll
	/// activation start without waiting. This method needs startMashine to exist already.
	/// </summary>
	private void RefreshGUI (bool quickStart = false)
    {
		if (quickStart)
			StopAllCoroutines();

		if (scrollRectSnapComponent.enabled)
        {
			StartCoroutine (GoToUsedCharacter());
			// Updates the buy area at once from the current target, while the snap to the used
			// character happens a frame later.
			Scrolling (scrollRectSnapComponent.Target);
		}

		onStartMachineCreateCharacter ();

		startMashine.SetTrigger (CharacterSelectMachine.MachineAnimationTrigger.comein_full);
		RefreshCharacterColors (quickStart);
		StartCoroutine (ActiveScrollBar (quickStart ? 0 : startMashine.dropStartAnimationTime));
	}

	private void RefreshCharacterColors(bool quickStart) {
		if (characterList != null) {
			int watchedCharacterVideoNum = SaveManager.Instance.WatchedCharacterVideoNum();

			// This is neccessary to draw the colored character first
			foreach (var character in characterList) {
				character.Initialize();
				// Recreate character and create event for the one choosed
				if (characterList[selectedCharacter] == character) {
					character.onCreatedCharacter = onCreatedCharacter;
				}
				else {
					character.onCreatedCharacter = (CharacterId characterId) => { };
				}

				if (character.characterConfig.videoPrice > 0 && watchedCharacterVideoNum >= character.characterConfig.videoPrice) {
					SaveManager.Instance.AddOwnedCharacter(character.id);
				}
				character.SetCapColor(SaveManager.Instance.HasOwnedCharacter(character.id), SaveManager.Instance.GetUsedCharacter() == character.id);
				character.StartBeginAnimation(quickStart ? 0 : startMashine.dropStartAnimationTime);
			}
		}
	}

	/// <summary>
	/// Ends the entry sequence: scrolling, the name text and the selected effect come on, and
	/// animationType returns to None.
	/// </summary>
	private IEnumerator ActiveScrollBar(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		scrollRect.enabled = true;
		characterNameText.gameObject.SetActive(selectedEffect = true);
		characterList[selectedCharacter].Selected (true);
		animationType = AnimationState.None;

		if (PlatformChecker.ValidPlatform(PlatformTypes.TouchPlatforms))
		{
			EventSystem.current.SetSelectedGameObject(characterList[GetUsedCharacterIndex()].gameObject);
		}
	}

	/// <summary>
	/// The exit sequence. It snaps back to the used character and gives the selected character one
	/// second for its end animation. It then empties the machine and waits dropEndAnimationTime
	/// minus 3 seconds; a drop time of 4 gives a 1-second wait.
	/// </summary>
	private IEnumerator StartEndAnimation(MenuPanel panel)
    {
		yield return null;
		StartCoroutine(GoToUsedCharacter());
		scrollRect.enabled = false;
		characterNameText.gameObject.SetActive(false);
		characterList[selectedCharacter].StartEndAnimation (false);

		yield return new WaitForSeconds(1);

		onStartMachineDestroyCharacter ();
		startMashine.SetState (CharacterSelectMachine.MachineAnimationState.felszippant);
		startMashine.SetTrigger (CharacterSelectMachine.MachineAnimationTrigger.comein_empty);
		yield return new WaitForSeconds(startMashine.dropEndAnimationTime - 3);

		StartCoroutine (EndAnimation(panel));
	}

	/// <summary>
	/// Plays the Out animations and waits 0.4 seconds for them before ButtonOpenScreen switches to
	/// the target panel.
	/// </summary>
	private IEnumerator EndAnimation(MenuPanel panel) {
		characterList [selectedCharacter].Selected (selectedEffect = false);
		characterNameText.gameObject.SetActive(false);
		guiAnimator.SetBool("Open", false);
		gridAnimator.SetTrigger("Out");
		startMashine.SetState (CharacterSelectMachine.MachineAnimationState.kimenetel);

		// Close Character Select Panel
		yield return new WaitForSeconds (0.4f);
		animationType = AnimationState.None;
		ButtonOpenScreen (panel);
	}

	#endregion

	#region Button Functions

	public void ButtonCheckedCharacterOpenScreenAndWaitAnimation(MenuPanel panel)
    {
		// Only an owned character can leave the screen this way. Tapping an unowned one does
		// nothing here.
		CharacterId id = characterList[selectedCharacter].id;
		if (SaveManager.Instance.HasOwnedCharacter(id))
        {
			SkipAnimation (panel);
			animationType = AnimationState.End;
			StartCoroutine (StartEndAnimation (panel));
		}
	}

	public void ButtonOpenScreenAndWaitAnimation(MenuPanel panel)
    {
		// SkipAnimation first finishes any running entry sequence at once, then the exit sequence
		// starts.
		SkipAnimation (panel);
		animationType = AnimationState.End;
		StartCoroutine (StartEndAnimation (panel));
	}

	// Button function
	public void BuySelectedCharacter()
    {
		// An owned character is simply made the used one. An unowned one with videoPrice 0 goes
		// through connectivity check and store purchase. Any other value starts a reward video.
		CharacterId id = characterList[selectedCharacter].id;

		if (!SaveManager.Instance.HasOwnedCharacter(id))  // Buy Character
		{
			if (characterList[selectedCharacter].characterConfig.videoPrice == 0) {
				if (!ConfigDatabase.Instance.featureConfig.noInAppPurchases)
				{
					AnalyticsManager.LogEvent("CharacterBuyPressed", "characterId", id.ToString());

					WaitingBlocker.Instance.ShowWaitingBlocker();
					InternetChecker.Instance.IsConnected((bool connected) => {
						WaitingBlocker.Instance.HideWaitingBlocker();
						if (connected) {
							// Prices are still loading. The blocker stays up, and
							// LoadCharacterPrices' callback calls InitiatePurchase, which hides
							// the blocker again in its own callback.
							if (isPricesDownloading) { // wait for price data
								pendingPurchase = id;
								WaitingBlocker.Instance.ShowWaitingBlocker();
							} else {
								InitiatePurchase(id);
							}
						} else {
							MenuSystem.ShowNoConnectionDialog();
							AnalyticsManager.LogEvent("NoInternetConnection");
						}
					});
				}
			} else {
				Debug.Log(id);
				AdvertManager.Instance.ShowRewardVideo(delegate(AdvertManager.VideoFinishedResult res) {
					// Only a completed video counts. For example, with a price of 3 and 2 already
					// watched, a completed video makes it "3/3", and the character becomes owned
					// and used.
					if (res == AdvertManager.VideoFinishedResult.Completed)
					{
						SaveManager.Instance.CharacterVideoWatched();
						int watched = SaveManager.Instance.WatchedCharacterVideoNum();
						characterPriceText.text = watched + "/" + characterList[selectedCharacter].characterConfig.videoPrice;
						if (characterList[selectedCharacter].characterConfig.videoPrice <= SaveManager.Instance.WatchedCharacterVideoNum())
						{
							SaveManager.Instance.AddOwnedCharacter(id);
							SaveManager.Instance.SetUsedCharacter(id);
							RefreshCharacterColors(true);
						}
					}
				});
				RefreshCharacterColors(true);
			}
		} else  // Select Character
		{
			// Selecting an owned character only changes the used character and its cap colors.
			// Leaving the screen is left to the exit buttons.
			SaveManager.Instance.SetUsedCharacter(id);
			// This is to say to the ButtonController script that the originalInteractable var needs to be true
			buyButton.GetComponent<ButtonController>().originalInteractable = false;
			RefreshCharacterColors(true);
			AnalyticsManager.LogEvent("CharacterSelected", "characterId", id.ToString());
			return;
		}
	}

	/// <summary>
	/// pendingPurchase is cleared first so the price callback cannot replay this purchase. The
	/// product id is the character id string, as in LoadCharacterPrices.
	/// </summary>
	private void InitiatePurchase(CharacterId characterId) {
		pendingPurchase = null;
		WaitingBlocker.Instance.ShowWaitingBlocker();
		PluginManager.Instance.Microtransactions.BuyProduct(characterId.ToString(), (Microtransactions.BuyProductResult buyResult) => {
			WaitingBlocker.Instance.HideWaitingBlocker();
			if (buyResult.success)
			{
				SaveManager.Instance.AddOwnedCharacter(characterId);
				SaveManager.Instance.SetUsedCharacter(characterId);
				// Setting this flag hides the remove-ads badge that Scrolling shows for in-app
				// characters.
				SaveManager.Instance.SetBonusRemoveAdsGiven(true);
				Logger.Log("Purchase success!");
				AnalyticsManager.LogEvent("CharacterBuySucceeded", "characterId", characterId.ToString());
				// A quick refresh restarts the screen around the new used character without the
				// drop delay.
				RefreshGUI(true);
				CheckForCollectEmAllAchievement();
			}
			else
			{
				string title = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
				if (PlatformChecker.PlatformType == PlatformTypes.iOS)
				{
					// Only on iOS does the popup title include the store's error text.
					title += "\n" + buyResult.error;
				}
				MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert, title, 1, new Color[] { Color.green }, new string[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") }, (int button) => {
					MenuSystem.popupLayer.CloseCurrent();
				});

				Dictionary<string, string> eventParams = new Dictionary<string, string>();
				eventParams.Add("characterId", characterId.ToString());
				eventParams.Add("error", buyResult.error);
				AnalyticsManager.LogEvent("CharacterBuyFailed", eventParams);
			}
		});
	}

	public void ButtonGoToSlotMachine() {
		AnalyticsManager.LogEvent("SlotmachineCharactersPressed", "totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
	}
	public void SkipAnimation(MenuPanel panel)
    {
		// In Begin, a quick refresh cancels the delayed ActiveScrollBar and finishes the entry at
		// once. In End, the exit jumps straight to EndAnimation and the character's end animation
		// is skipped.
		onSkipAnimations ();
		if (animationType == AnimationState.Begin) {
			RefreshGUI(true);
			gridAnimator.SetTrigger("In");
			startMashine.SetState (CharacterSelectMachine.MachineAnimationState.ures);
		}
		else if (animationType == AnimationState.End)
        {
			// Stops the running exit sequence, so it does not go on and start EndAnimation again.
			StopAllCoroutines();
			StartCoroutine (EndAnimation(panel));
			characterList[selectedCharacter].StartEndAnimation(true);
		}
		animationType = AnimationState.None;
	}

	public void QuickEndButton (MenuPanel panel)
    {
        // Runs only the closing part of the exit and skips the machine sequence. animationType is
        // left unchanged until EndAnimation sets it to None.
        StartCoroutine(EndAnimation(panel));
    }

	/// <summary>
	/// Unlocks only when every Database character is owned, the id-0 character included. It runs on
	/// every open and after every successful purchase, so an unlocked achievement is requested
	/// again each time.
	/// </summary>
	private void CheckForCollectEmAllAchievement()
	{
		bool unlocked = true;
		var dbCharacters = Database.Instance.GetAllCharacters();
		foreach (var character in dbCharacters) {
			if (!SaveManager.Instance.HasOwnedCharacter(character.id)) {
				unlocked = false;
				break;
			}
		}

		if (unlocked) {
			Logger.Log("Achievement Unlocked: Collect 'em all!");
			PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.CollectEmAll.ToString(), null);
			AnalyticsManager.CheckedLogEvent("Achievement_CollectEmAll");
		}
	}

	#endregion
}
