/*
 * Runs the character selection menu panel. Once a Database instance exists it clones one
 * SampleCharacter per character into a snapping scroll strip, and keeps selectedCharacter pointing
 * at the snapped one while name, price, video counter and buy button follow the scroll. Each open
 * clones the start machine and plays an intro. ActiveScrollBar ends the intro and enables
 * scrolling after dropStartAnimationTime. animationType records Begin or End so that Update can
 * show the skip button and SkipAnimation can cut either sequence short. A character is unlocked by
 * an in-app purchase, which waits in pendingPurchase while prices are downloading, or by reward
 * videos. Leaving runs StartEndAnimation, then EndAnimation, then ButtonOpenScreen.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static AdvertManager;
using static Microtransactions;
using static PlatformChecker;
using static Database;
using static MenuSystem;
using UnityEngine.EventSystems;

public class CharacterSelectGui : MenuPanel
{
    private enum AnimationState
    {
        None,
        Begin,
        End
    }
    /// <summary>
    /// These static hooks are shared by every instance. They start as empty delegates, so invoking
    /// them with no subscribers does nothing.
    /// </summary>
    public static Action onStartMachineCreateCharacter = () => { };
    public static Action onStartMachineDestroyCharacter = () => { };
    public static Action<CharacterId> onCreatedCharacter = id => { };
    public static Action onSkipAnimations = () => { };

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

    public List<Button> controlButtons = new List<Button>();
    public Button buyButton = null;

    public GameObject videoIcon;

    /// <summary>
    /// Keyed by the name GetProductName returns and read back with CharacterId.ToString() in
    /// Scrolling. It stays empty after a failed request, so the next open asks again.
    /// </summary>
    private Dictionary<string, string> characterPrices = new Dictionary<string, string>();
    private Animator guiAnimator = null;
    private CharacterSelectMachine startMashine = null;
    private List<SampleCharacter> characterList = null;

    private AnimationState animationType = AnimationState.None;

    /// <summary>
    /// Index into characterList, which follows the order of Database.Instance.GetAllCharacters().
    /// </summary>
    private int selectedCharacter = 0;
    /// <summary>
    /// False during the intro and exit. EndScrolling passes it to Selected, so the snapped
    /// character is highlighted only once ActiveScrollBar has set it to true.
    /// </summary>
    private bool selectedEffect = false;

    /// <summary>
    /// True while RequestProductData is in flight. BuySelectedCharacter then parks the id in
    /// pendingPurchase instead of buying at once.
    /// </summary>
    private bool isPricesDownloading = false;
    private CharacterId? pendingPurchase = null;

    void Awake()
    {
        guiAnimator = GetComponent<Animator>();

        // Start, and the Initializer coroutine it launches, run only on an active object.
        gameObject.SetActive(true);
    }

    void Start()
    {
        // The template machine stays hidden. OnOpened clones it on every open.
        sampleStartMashine.gameObject.SetActive(false);
        scrollRectSnapComponent.StartScrollingEvent += StarScrolling;
        scrollRectSnapComponent.ScrollingEvent += Scrolling;
        scrollRectSnapComponent.EndScrollingEvent += EndScrolling;

        // Characters are built in the coroutine because Database.Instance may not exist yet on the
        // first frame.
        StartCoroutine(Initializer());
    }


    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // For example, with characters A, B, C and B in use, this is 1.
        selectedCharacter = GetUsedCharacterIndex();

        animationType = AnimationState.Begin;

        // Any clone left from an earlier open is destroyed, so only one machine is animating.
        if (startMashine != null)
        {
            Destroy(startMashine.gameObject);
        }

        startMashine = Instantiate(sampleStartMashine);
        startMashine.transform.SetParent(sampleStartMashine.transform.parent);
        startMashine.transform.position = sampleStartMashine.transform.position;

        startMashine.gameObject.name = "Start Machine";
        startMashine.gameObject.SetActive(true);
        startMashine.SetState(CharacterSelectMachine.MachineAnimationState.bejovetel);
        gridAnimator.SetTrigger("In");

        // The name and scrolling stay off until ActiveScrollBar turns them on after the intro.
        characterNameText.gameObject.SetActive(false);
        scrollRect.enabled = false;

        // startMashine is set by now. RefreshGUI needs it, which is why LoadAllCharacter skips
        // this call before the first open.
        RefreshGUI();

        LoadCharacterPrices();
        CheckForCollectEmAllAchievement();

        buyButton.GetComponent<ButtonController>().originalInteractable = true;
        AnalyticsManager.LogEvent("CharacterSelectPressed");
    }

    private void OnSelected(CharacterId id)
    {
        // Finds the position of id in database order, which matches characterList, so i can index
        // both.
        var i = 0;

        foreach( var character in Database.Instance.GetAllCharacters())
        {
            if (character.id == id)
            {
                break;
            }

            i++;
        }

        // This is the same deselect, snap, select sequence as GoToUsedCharacter, so the old
        // character loses its highlight before the new one gets it.
        StarScrolling(scrollRectSnapComponent.Target);
        scrollRectSnapComponent.SetSelectedID(i);
        EndScrolling(scrollRectSnapComponent.Target);

        foreach (var item in controlButtons)
        {
            // Up from each control button now leads to the chosen character. Left and right keep
            // their previous targets.
            var newNavigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnRight = item.navigation.selectOnRight,
                selectOnLeft = item.navigation.selectOnLeft,
                selectOnUp = characterList[i].gameObject.GetComponent<Selectable>()
            };
            item.navigation = newNavigation;
        }
        
    }

    private void LoadCharacterPrices()
    {
        // Prices are fetched only once. A non-empty table means an earlier request succeeded.
        if (characterPrices.Count > 0)
        {
            return;
        }

        // Sized one less than the character count. The loop fills one slot for each character
        // whose id value is not 0, so the counts line up only when exactly one character has value
        // 0.
        string[] IAPCharacterNames = new string[Database.Instance.GetAllCharacters().Length - 1];
        int i = 0;

        foreach (var character in Database.Instance.GetAllCharacters())
        {
            Logger.Log("Character: '" + character.id.ToString() + "'");
            if ((int)character.id != 0)
            {
                IAPCharacterNames[i] = character.id.ToString();
                i++;
            }
        }

        isPricesDownloading = true;

        PluginManager.Instance.Microtransactions.RequestProductData(IAPCharacterNames, (productResult) =>
        {
            // Cleared whether the request succeeds or fails, so later buy presses go straight to
            // InitiatePurchase.
            isPricesDownloading = false;
            if (productResult.success)
            {
                foreach (var product in productResult.result)
                {
                     
                    string productId = PluginManager.Instance.Microtransactions.GetProductName(product.ProductId);
                    string productPrice = product.FormattedPrice;

                    // When product names repeat, the first price received is kept.
                    if (!characterPrices.ContainsKey(productId))
                    {
                        characterPrices.Add(productId, productPrice);
                    }


                }
                
            }

            // A buy pressed during the download starts here, even when the price request failed.
            if (pendingPurchase != null)
            {
                InitiatePurchase((CharacterId)pendingPurchase);
            }

        });
    }

    void Update()
    {
        // The skip button is visible exactly while an intro or exit sequence runs. It is toggled
        // only when its state differs.
        if (animationType == AnimationState.None && skipAnimationButton.gameObject.activeSelf)
        {
            skipAnimationButton.gameObject.SetActive(false);
        }
        else if (animationType != AnimationState.None && !skipAnimationButton.gameObject.activeSelf)
        {
            skipAnimationButton.gameObject.SetActive(true);
        }
    }

    IEnumerator Initializer()
    {
        while (true)
        {
            // Polls once per frame until the database exists. The null check on characterList
            // stops the strip from being built twice.
            if (Database.Instance != null && characterList == null)
            {
                LoadAllCharacter();
                GoToUsedCharacter();
                break;
            }

            yield return null;
        }
    }

    private void StarScrolling(int index)
    {
        // Named handler for the snap component's start event: removes the highlight from the
        // character that was snapped.
        characterList[index].Selected(false);
    }

    private void Scrolling(int index)
    {
        // The label key is built from the id, for example Character.Name. followed by the enum
        // name.
        characterNameText.text = LanguageManager.Instance.GetTextValue("Character.Name." + characterList[index].id.ToString());
        selectedCharacter = index;

        buyButton.gameObject.SetActive(true);
        videoIcon.SetActive(false);

        // An owned character gets the Select label and no price or badge.
        if (SaveManager.Instance.HasOwnedCharacter(characterList[index].id))
        {
            buyButtonText.text = LanguageManager.Instance.GetTextValue("Characterselect.Button.Select");
            characterPriceImage.gameObject.SetActive(false);
            removeAdsImage.gameObject.SetActive(false);
        }
        else
        {
            // A videoPrice of 0 marks a character bought through an in-app purchase.
            if (characterList[index].characterConfig.videoPrice == 0)
            {
                buyButtonText.text = LanguageManager.Instance.GetTextValue("Characterselect.Button.Buy");

                // The remove-ads badge is hidden once ads are already gone or turned off in
                // config. A successful purchase sets BonusRemoveAdsGiven in InitiatePurchase.
                if (SaveManager.Instance.IsBonusRemoveAdsGiven() || SaveManager.Instance.IsRemoveAdsPurchased() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
                {
                    removeAdsImage.gameObject.SetActive(false);
                }
                else
                {
                    removeAdsImage.gameObject.SetActive(true);
                }
                

                // The price appears only after LoadCharacterPrices has received it.
                if (characterPrices.ContainsKey(characterList[index].id.ToString()))
                {
                    characterPriceImage.gameObject.SetActive(true);
                    characterPriceText.text = characterPrices[characterList[index].id.ToString()];
                }
                else
                {
                    characterPriceImage.gameObject.SetActive(false);
                    
                }

                // With purchases disabled in config, the buy button is hidden and the character
                // stays locked.
                if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
                {
                    buyButton.gameObject.SetActive(false);
                }
            }
            else if(characterList[index].characterConfig.videoPrice > 0)
            {
                // One global watch count is compared against each character's videoPrice. For
                // example, 3 watched unlocks every character priced 3 or less.
                int watchedVideos = SaveManager.Instance.WatchedCharacterVideoNum();
                
                videoIcon.SetActive(true);
                
                buyButtonText.text = string.Empty;
                // For example, 2 watched of a price of 5 shows 2/5.
                characterPriceText.text = watchedVideos + "/" + characterList[index].characterConfig.videoPrice;
                // selectedCharacter equals index here, since it was assigned above. After
                // ownership is granted, RefreshGUI calls Scrolling again, and the owned branch
                // then ends the loop.
                if (watchedVideos >= characterList[selectedCharacter].characterConfig.videoPrice)
                {
                    SaveManager.Instance.AddOwnedCharacter(characterList[selectedCharacter].id);
                    RefreshGUI();
                }

                removeAdsImage.gameObject.SetActive(false);
                characterPriceImage.gameObject.SetActive(true);

                if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
                {
                    buyButton.gameObject.SetActive(false);
                }
            }

        }

    }

    private void EndScrolling(int index)
    {
        // Restores the highlight, but only after the intro, then refreshes the labels for the
        // snapped character.
        characterList[index].Selected(selectedEffect);
        Scrolling(index);
    }

    private void GoToUsedCharacter()
    {
        StarScrolling(scrollRectSnapComponent.Target);
        scrollRectSnapComponent.SetSelectedID(GetUsedCharacterIndex());
        EndScrolling(scrollRectSnapComponent.Target);
    }

    private void LoadAllCharacter()
    {
        characterList = new List<SampleCharacter>();

        foreach (var character in Database.Instance.GetAllCharacters())
        {
            AddCharacter(character.character, character.id);
        }

        // InitPoints runs after AddCharacter has incremented screens once per clone, so the snap
        // points match the list.
        scrollRectSnapComponent.InitPoints();
        scrollRectSnapComponent.enabled = true;
        // The template is hidden so that only the clones show in the strip.
        sampleCharacterPrefab.gameObject.SetActive(false);

        // Before the first open there is no machine clone yet; OnOpened refreshes the screen then.
        if (startMashine != null)
        {
            RefreshGUI();
        }
    }

    /// <summary>
    /// Clones the template, names it after the id, sets its sprite and cap color, and increments
    /// the snap screen count. Unlike the overload below, it leaves characterConfig unset.
    /// </summary>
    private void AddCharacter(string spriteName, CharacterId id)
    {
        var character = Instantiate(sampleCharacterPrefab);
        character.transform.SetParent(sampleCharacterPrefab.transform.parent);
        character.gameObject.name = id.ToString();
        character.SetBallSprite(spriteName, id);
        // The cap color reflects two flags: owned, and currently in use.
        character.SetCapColor(SaveManager.Instance.HasOwnedCharacter(id), SaveManager.Instance.GetUsedCharacter() == id);
        character.Selected(false);
        characterList.Add(character);

        if (ValidPlatform(PlatformTypes.PcStand))
        {
            // On the PC stand platform, picking a character calls OnSelected.
            character.onSelected += OnSelected;
        }

        scrollRectSnapComponent.screens++;
    }

    private void AddCharacter(CharacterConfig config, CharacterId id)
    {
        int watchedVideos = SaveManager.Instance.WatchedCharacterVideoNum();
        var character = Instantiate(sampleCharacterPrefab);
        character.transform.SetParent(sampleCharacterPrefab.transform.parent);
        character.gameObject.name = id.ToString();
        character.SetBallSprite(config.spriteResourceName, id);
        character.SetCapColor(SaveManager.Instance.HasOwnedCharacter(id), SaveManager.Instance.GetUsedCharacter() == id);
        character.Selected(false);
        character.characterConfig = config;
        characterList.Add(character);

        // A character whose video price is already covered by the global watch count is granted as
        // it is built.
        if (character.characterConfig.videoPrice > 0 && watchedVideos >= character.characterConfig.videoPrice)
        {
            SaveManager.Instance.AddOwnedCharacter(character.id);
        }

        if (ValidPlatform(PlatformTypes.PcStand))
        {
            character.onSelected += OnSelected;
        }

        scrollRectSnapComponent.screens++;
    }

    /// <summary>
    /// Returns the position of the character in use, in database order. If no character matches, it
    /// returns the character count. For example, with 3 characters that gives 3.
    /// </summary>
    private int GetUsedCharacterIndex()
    {
        int index = 0;
        foreach (var item in Database.Instance.GetAllCharacters())
        {
            if (item.id == SaveManager.Instance.GetUsedCharacter())
                return index;
            index++;
        }
        return index;
    }

    private void RefreshGUI( bool quickStart = false)
    {
        // A quick start cancels every running coroutine, including a pending ActiveScrollBar or
        // exit sequence, before restarting the intro with no delay.
        if (quickStart)
        {
            StopAllCoroutines();
        }

        // The snap component is enabled only by LoadAllCharacter, so before the characters exist
        // there is nothing to scroll to.
        if (scrollRectSnapComponent.enabled)
        {
            GoToUsedCharacter();
            Scrolling(scrollRectSnapComponent.Target);
        }

        onStartMachineCreateCharacter?.Invoke();

        startMashine.SetTrigger(CharacterSelectMachine.MachineAnimationTrigger.comein_full);
        RefreshCharacterColors(quickStart);
        // The scrolling and highlight come back when the machine's drop animation ends, or right
        // away on a quick start.
        StartCoroutine(ActiveScrollBar(quickStart ? 0 : startMashine.dropStartAnimationTime));
    }

    private void RefreshCharacterColors(bool quickStart)
    {
        int watchedVideos = SaveManager.Instance.WatchedCharacterVideoNum();
        if (characterList != null)
        { 
            foreach (var character in characterList)
            {
                character.Initialize();
                // Only the selected character forwards onCreatedCharacter. The rest get an empty
                // handler, so a single created event reaches listeners.
                if(characterList[selectedCharacter] == character)
                {
                    character.onCreatedCharacter = onCreatedCharacter;
                }
                else
                {
                    character.onCreatedCharacter = a => { };
                }
                
                
                if (character.characterConfig.videoPrice > 0 && watchedVideos >= character.characterConfig.videoPrice)
                {
                    SaveManager.Instance.AddOwnedCharacter(character.id);
                } 
                

                character.SetCapColor(SaveManager.Instance.HasOwnedCharacter(character.id), SaveManager.Instance.GetUsedCharacter() == character.id);
                // Every character starts its intro after the same delay as the scroll bar, so both
                // finish together.
                character.StartBeginAnimation(quickStart ? 0 : startMashine.dropStartAnimationTime);
            }
        }
    }

    private IEnumerator ActiveScrollBar(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        scrollRect.enabled = true;
        // The assignment also sets selectedEffect to true, so later scroll ends show the
        // highlight.
        characterNameText.gameObject.SetActive(selectedEffect = true);
        characterList[selectedCharacter].Selected(true);
        // The intro is over. Update hides the skip button on the next frame.
        animationType = AnimationState.None;

        if (ValidPlatform(PlatformTypes.PcStand))
        {
            // On the PC stand platform, input focus moves to the character in use so controller
            // navigation starts there.
            EventSystem.current.SetSelectedGameObject(characterList[GetUsedCharacterIndex()].gameObject);
        }

    }

    #region Buttons
    /// <summary>
    /// Leaves the panel only when the snapped character is owned. Otherwise the press does nothing.
    /// </summary>
    public void ButtonCheckedCharacterOpenScreenAndWaitAnimation(MenuPanel panel)
    {
        CharacterId id = characterList[selectedCharacter].id;

        if (SaveManager.Instance.HasOwnedCharacter(id))
        {
            SkipAnimation(panel);
            animationType = AnimationState.End;
            StartCoroutine(StartEndAnimation(panel));
        }
    }

    public void ButtonOpenScreenAndWaitAnimation(MenuPanel panel)
    {
        // Any unfinished intro is skipped first, so the exit does not overlap it.
        SkipAnimation(panel);
        animationType = AnimationState.End;
        StartCoroutine(StartEndAnimation(panel));
    }

    private IEnumerator StartEndAnimation(MenuPanel panel)
    {
        // Waits one frame before the exit begins.
        yield return null;
        // The strip snaps back to the character in use, which may differ from a locked one that
        // was being browsed.
        GoToUsedCharacter();

        scrollRect.enabled = false;
        characterNameText.gameObject.SetActive(false);

        characterList[selectedCharacter].StartEndAnimation();

        // Gives the character's end animation one second before the machine reacts.
        yield return new WaitForSeconds(1);

        onStartMachineDestroyCharacter?.Invoke();

        startMashine.SetState(CharacterSelectMachine.MachineAnimationState.felszippant);
        startMashine.SetTrigger(CharacterSelectMachine.MachineAnimationTrigger.comein_empty);
        // Waits three seconds less than dropEndAnimationTime before starting EndAnimation.
        yield return new WaitForSeconds(startMashine.dropEndAnimationTime - 3);
        StartCoroutine(EndAnimation(panel));
    }

    private IEnumerator EndAnimation(MenuPanel panel)
    {
        // The assignment clears selectedEffect, so no highlight comes back during the exit.
        characterList[selectedCharacter].Selected(selectedEffect = false);
        characterNameText.gameObject.SetActive(false);
        guiAnimator.SetBool("Open", false);
        gridAnimator.SetTrigger("Out");
        startMashine.SetState(CharacterSelectMachine.MachineAnimationState.kimenetel);

        // After 0.4 seconds the sequence counts as finished and the target panel opens.
        yield return new WaitForSeconds(0.4f);
        animationType = AnimationState.None;
        ButtonOpenScreen(panel);
    }

    

    /// <summary>
    /// Chooses among three paths. An owned character is put in use. A character with videoPrice 0
    /// starts an in-app purchase. A character with a positive videoPrice plays a reward video
    /// toward its counter.
    /// </summary>
    public void BuySelectedCharacter()
    {
        CharacterId id = characterList[selectedCharacter].id;
        if (!SaveManager.Instance.HasOwnedCharacter(id))
        {
            if (characterList[selectedCharacter].characterConfig.videoPrice == 0)
            {
                if (!ConfigDatabase.Instance.featureConfig.noInAppPurchases)
                {
                    AnalyticsManager.LogEvent("CharacterBuyPressed", "characterId", id.ToString());
                    WaitingBlocker.Instance.ShowWaitingBlocker();
                    // The waiting blocker covers the connection check. It is shown again while a
                    // purchase waits for the price download.
                    InternetChecker.Instance.IsConnected((connected) =>
                    {
                        WaitingBlocker.Instance.HideWaitingBlocker();
                        if (connected)
                        {
                            if (isPricesDownloading)
                            {
                                pendingPurchase = id;
                                WaitingBlocker.Instance.ShowWaitingBlocker();
                            }
                            else
                            {
                                InitiatePurchase(id);
                            }
                        }
                        else
                        {
                            MenuSystem.ShowNoConnectionDialog();
                            AnalyticsManager.LogEvent("NoInternetConnection");
                        }
                    });
                }
            }
            else
            {
                AnalyticsManager.LogEvent("VideoStartFor" + id.ToString());

                AdvertManager.Instance.ShowRewardVideo((res) =>
                {
                    if (res == VideoFinishedResult.Completed)
                    {
                        // Only a completed video counts. The counter text updates at once, and the
                        // character unlocks when the global count reaches its price.
                        SaveManager.Instance.CharacterVideoWatched();
                        int watchedVideos = SaveManager.Instance.WatchedCharacterVideoNum();
                        characterPriceText.text = watchedVideos + "/" + characterList[selectedCharacter].characterConfig.videoPrice;
                        if (characterList[selectedCharacter].characterConfig.videoPrice <= SaveManager.Instance.WatchedCharacterVideoNum())
                        {
                            SaveManager.Instance.AddOwnedCharacter(id);
                            SaveManager.Instance.SetUsedCharacter(id);
                            // The character is now owned and in use, so the screen is rebuilt
                            // immediately.
                            RefreshCharacterColors(true);
                            RefreshGUI(true);
                        }

                        AnalyticsManager.LogEvent("VideoSuccesFor" + id.ToString());
                    }

                });

                // Runs right after the video is requested, before its result arrives.
                RefreshCharacterColors(true);
            }
        }
        else
        {
            SaveManager.Instance.SetUsedCharacter(id);
            // Once the owned character is in use, the buy button is marked as not interactable.
            buyButton.GetComponent<ButtonController>().originalInteractable = false;
            RefreshCharacterColors(true);

            AnalyticsManager.LogEvent("CharacterSelected", "characterId", id.ToString());
        }
    }

    private void InitiatePurchase(CharacterId characterId)
    {
        // Cleared first, so a later price callback does not start the same purchase again.
        pendingPurchase = null;

        WaitingBlocker.Instance.ShowWaitingBlocker();
        PluginManager.Instance.Microtransactions.BuyProduct(characterId.ToString(), (buyResult) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (buyResult.success)
            {
                SaveManager.Instance.AddOwnedCharacter(characterId);
                SaveManager.Instance.SetUsedCharacter(characterId);
                // A bought character also grants the bonus remove-ads flag, which hides the badge
                // in Scrolling.
                SaveManager.Instance.SetBonusRemoveAdsGiven(true);
                SaveManager.Instance.IncrementIAP();
                Logger.Log("Purchase success!");

                AnalyticsManager.LogEvent("CharacterBuySucceeded", "characterId", characterId.ToString());

                RefreshGUI(true);
                // Checked again, since this purchase may complete the collection.
                CheckForCollectEmAllAchievement();
            }
            else
            {
                string popupMessage = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                if (PlatformChecker.PlatformType == PlatformTypes.Android && PlatformChecker.PlatformType != null)
                {
                    popupMessage += "\n" + buyResult.error;
                }
                // Shows a failure popup with one OK button that closes it.
                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert, popupMessage, 1, new Color[] { Color.green }, new string[]
                {
                     LanguageManager.Instance.GetTextValue("Popup.Generic.Ok")
                }, (button) =>
                {
                    MenuSystem.popupLayer.CloseCurrent();
                });

                var analyticParams = new Dictionary<string, string>();
                analyticParams.Add("characterId", characterId.ToString());
                analyticParams.Add("error", buyResult.error);
                AnalyticsManager.LogEvent("CharacterBuyFailed", analyticParams);
            }
        });
    }

    public void ButtonGoToSlotMachine()
    {
        // Only logs the total collected coins, passed through RoundDown with 10.
        AnalyticsManager.LogEvent("SlotmachineCharactersPressed", "totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
    }

    public void SkipAnimation(MenuPanel panel)
    {
        // Listeners are told first, whichever sequence is running.
        onSkipAnimations?.Invoke();
        if (animationType == AnimationState.Begin)
        {
            // A quick refresh ends the intro at once: it cancels pending coroutines and re-enables
            // scrolling without delay.
            RefreshGUI(true);
            gridAnimator.SetTrigger("In");
            startMashine.SetState(CharacterSelectMachine.MachineAnimationState.ures);
        }
        else if (animationType == AnimationState.End)
        {
            // Stops the running exit sequence, so it does not go on and start EndAnimation again.
            StopAllCoroutines();
            StartCoroutine(EndAnimation(panel));
            // The character plays its end animation in immediate mode while EndAnimation closes
            // the panel.
            characterList[selectedCharacter].StartEndAnimation(true);
        }

        // After either branch, Update hides the skip button on its next frame.
        animationType = AnimationState.None;
    }

    public void QuickEndButton(MenuPanel panel)
    {
        // Starts the closing steps directly and skips the character and machine exit sequence.
        StartCoroutine(EndAnimation(panel));
    }

    private void CheckForCollectEmAllAchievement()
    {
        bool hasAll = true;
        // Stops at the first character that is not owned.
        foreach (var character in Database.Instance.GetAllCharacters())
        {
            if (!SaveManager.Instance.HasOwnedCharacter(character.id))
            {
                hasAll = false;
                break;
            }
        }

        // Runs on every call in which all characters are owned, including each open.
        if (hasAll)
        {
            Logger.Log("Achievement Unlocked: Collect 'em all!");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.CollectEmAll.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_CollectEmAll");
        }
    }

    #endregion
}
