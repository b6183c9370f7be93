/*
 * Drives the menu scene's character select panel, built by hand in Open: databases and SaveManager
 * first, then the gui and popup layers with a message popup, the main menu, and the select panel
 * with its carousel, snap component, sample character, machine and buy button, after which the
 * panel is opened as its button would open it. Browse drags the carousel to a character's place in
 * database order and waits for the snap, and each test then buys, leaves or reopens through the
 * panel's own methods. The panel is held as dynamic so one setup serves both CharacterSelectGui
 * and CharacterSelectGuim, which share these member names.
 */
using System.Linq;
using GoogleMobileAds.Api;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScene;

/// <summary>
/// The character select screen in the menu scene, from opening to leaving.
/// </summary>
public class CharacterSelectTests : TestBase
{
    /// <summary>
    /// Members are bound by name at run time, so a member the chosen panel type lacks fails only
    /// when that line runs.
    /// </summary>
    dynamic select;
    MenuSystem menuSystem;
    MenuPanel mainMenu;
    ScrollRect scroll;

    /// <summary>
    /// Read afresh on each use from the scroll rect's children; the tests expect one entry per
    /// character, in database order.
    /// </summary>
    SampleCharacter[] Carousel => scroll.GetComponentsInChildren<SampleCharacter>();

    /// <summary>The menu scene's layers with the character select panel (active from the load if asked), opened as its button does.</summary>
    void Open<T>(bool activeAtLoad = false) where T : MenuPanel
    {
        // Database sits on the same object as ConfigDatabase, and both must exist before the
        // SaveManager's Init, which reads ConfigDatabase.Instance.
        new GameObject("Databases").AddComponent<ConfigDatabase>().gameObject.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>().Init(new SaveDatabase(), ConfigDatabase.Instance);
        var canvas = new GameObject("Canvas");
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        menuSystem = Make<MenuSystem>("MenuSystem", null);
        menuSystem.guiLayer = Make<PanelManager>("GuiLayer", canvas.transform);
        menuSystem.popupLayer = Make<PanelManager>("PopupLayer", canvas.transform);
        // Three buttons with zero positions are enough for the purchase failure message, whose
        // first button the tests click to close it.
        var popup = menuSystem.messagePopup = Make<MessagePopup>("MessagePopup", menuSystem.popupLayer.transform, false);
        popup.buttons = Enumerable.Range(0, 3).Select(i => Make<PopupButton>("Button" + i, popup.transform)).ToArray();
        popup.buttonsPositions = new float[3];
        mainMenu = Make<MenuPanel>("MainMenu", menuSystem.guiLayer.transform, false);

        select = Make<T>("CharacterSelect", menuSystem.guiLayer.transform, false);
        select.gameObject.AddComponent<Animator>();
        scroll = Make<ScrollRect>("Carousel", select.transform);
        select.scrollRect = scroll;
        // Browse drives the snap only through DragBegin and DragEnd, so its settings are fixed
        // here, before the first Tick.
        var snap = select.scrollRectSnapComponent = scroll.gameObject.AddComponent<ScrollRectSnap>();
        snap.enabled = false;
        snap.screens = 0;
        snap.scrollSpeed = 500;
        snap.inertiaCutoffMagnitude = 100;
        var sample = Make<SampleCharacter>("Sample", scroll.transform);
        sample.gameObject.AddComponent<Selectable>();
        select.sampleCharacterPrefab = sample;
        // The machine's drop animations last 1 s and 3.5 s; the leaving tests wait in steps of 1.5
        // s against these times.
        select.sampleStartMashine = Make<CharacterSelectMachine>("Machine", select.transform);
        select.sampleStartMashine.dropStartAnimationTime = 1f;
        select.sampleStartMashine.dropEndAnimationTime = 3.5f;
        select.buyButton = Make<Button>("Buy", select.transform);
        select.buyButton.gameObject.AddComponent<ButtonController>();
        AdvertManager.Instance.LoadRewardVideo(null); // as MainMenuGui.Start does
        // Inactive by default, so the panel first wakes when OpenPanel shows it; activeAtLoad
        // makes it start with the scene instead, as the leaving and variant tests use.
        select.gameObject.SetActive(activeAtLoad);
        // One Tick lets the scene's components start before the panel is opened, and the 1.5 s run
        // after opening lets the opening finish.
        Runner.Tick();

        menuSystem.guiLayer.OpenPanel((MenuPanel)select);
        Runner.Run(1.5f);
    }

    void Open() => Open<CharacterSelectGui>();

    void Browse(CharacterId id)
    {
        // Places the carousel as a drag would: the normalized position is index / (count − 1), so
        // with 5 characters, for example, index 2 sits at 0.5. Velocity is zeroed so the snap
        // picks the dragged place, and 0.3 s lets it settle before the target is checked.
        ScrollRectSnap snap = select.scrollRectSnapComponent;
        int index = Database.Instance.GetAllCharacters().ToList().FindIndex(c => c.id == id);
        snap.DragBegin();
        scroll.horizontalNormalizedPosition = index / (float)(Carousel.Length - 1);
        scroll.velocity = Vector2.zero;
        snap.DragEnd();
        Runner.Run(0.3f);
        Assert.Equal(index, snap.Target);
    }

    static SaveManager Save => SaveManager.Instance;

    [Fact]
    public void OpeningBuildsCarouselAtUsedCharacterAndSelectingAnOwnedOneSavesIt()
    {
        new GameObject("Databases").AddComponent<ConfigDatabase>();
        new GameObject("SaveManager").AddComponent<SaveManager>().Init(new SaveDatabase(), ConfigDatabase.Instance);
        // Cat is stored as owned and used before Runner.Reset; the SaveManager built by Open is
        // expected to read it back, so the carousel opens at Cat with SELECT on the button.
        Save.AddOwnedCharacter(CharacterId.Cat);
        Save.SetUsedCharacter(CharacterId.Cat);
        Runner.Reset();
        Open();
        var ids = Database.Instance.GetAllCharacters().Select(c => c.id).ToArray();
        Assert.Equal(ids, Carousel.Select(c => c.id).ToArray());
        Assert.Equal(System.Array.IndexOf(ids, CharacterId.Cat), ((ScrollRectSnap)select.scrollRectSnapComponent).Target);
        Assert.Equal("Cat SELECT", select.characterNameText.text + " " + select.buyButtonText.text);
        var caps = Carousel.ToDictionary(c => c.id, c => c.capImage.color);
        var cat = Carousel.First(c => c.id == CharacterId.Cat);
        // Cat shows the used cap colour, Blob the owned one without being added here, and Beat the
        // locked one.
        Assert.Equal(new[] { cat.usedCapColor, cat.ownedCapColor, cat.lockedCapColor }, new[] { caps[CharacterId.Cat], caps[CharacterId.Blob], caps[CharacterId.Beat] });

        Browse(CharacterId.Beat);
        Assert.Equal("Beat BUY", select.characterNameText.text + " " + select.buyButtonText.text);
        Browse(CharacterId.Blob);
        // Buying an owned character selects it; a fresh SaveDatabase is read so the choice must
        // have been written to storage.
        select.BuySelectedCharacter();
        Assert.Equal(CharacterId.Blob, new SaveDatabase().SaveData.player.selectedCharacter);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void BuyingUnpaidShowsFailureAndGrantsNothingPaidOwnsAndCounts()
    {
        Open();
        Browse(CharacterId.Beat);
        // With payment not accepted, buying opens the failure popup on the popup layer and neither
        // grants Beat nor counts a purchase; the popup is then closed through its first button.
        select.BuySelectedCharacter();
        Runner.Tick();
        Assert.Same(menuSystem.messagePopup, menuSystem.popupLayer.CurrentlyOpen);
        Assert.StartsWith(LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed"), menuSystem.messagePopup.message.text);
        Assert.False(Save.HasOwnedCharacter(CharacterId.Beat));
        Assert.Equal(0, new SaveDatabase().SaveData.player.iapPurchases);
        menuSystem.messagePopup.buttons[0].button.onClick.Invoke();

        // Once payment is accepted the same button owns Beat, makes it the used character and
        // counts one purchase in the stored data.
        PluginManager.Instance.Microtransactions.paymentAccepted = true;
        select.BuySelectedCharacter();
        Runner.Run(1.5f);
        Assert.True(Save.HasOwnedCharacter(CharacterId.Beat));
        Assert.Equal(CharacterId.Beat, Save.GetUsedCharacter());
        Assert.Equal(1, new SaveDatabase().SaveData.player.iapPurchases);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void VideoCharacterIsOwnedWhenCompletedVideosReachItsPrice()
    {
        Open();
        Browse(CharacterId.Amigo); // videoPrice 3
        // Two completed videos count two views; a third not watched to the end adds none, so Amigo
        // stays locked at 2 of 3.
        for (int i = 0; i < 2; i++)
        {
            select.BuySelectedCharacter();
            Runner.Run(2f);
        }
        RewardBasedVideoAd.Instance.userWatchesToEnd = false;
        select.BuySelectedCharacter();
        Runner.Run(3f);
        Assert.Equal(2, Save.WatchedCharacterVideoNum());
        Assert.False(Save.HasOwnedCharacter(CharacterId.Amigo));

        RewardBasedVideoAd.Instance.userWatchesToEnd = true;
        // The third completed video reaches the price, owning Amigo and making it the used
        // character.
        select.BuySelectedCharacter();
        Runner.Run(2f);
        Assert.Equal(3, Save.WatchedCharacterVideoNum());
        Assert.True(Save.HasOwnedCharacter(CharacterId.Amigo));
        Assert.Equal(CharacterId.Amigo, Save.GetUsedCharacter());
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void LeavingOnlyWithOwnedCharacterAndSkipCutsItShort()
    {
        // Leaving with Beat, which is not owned, keeps the panel open even after 3 s.
        Open<CharacterSelectGui>(activeAtLoad: true);
        Browse(CharacterId.Beat);
        select.ButtonCheckedCharacterOpenScreenAndWaitAnimation(mainMenu);
        Runner.Run(3f);
        Assert.Same((MenuPanel)select, menuSystem.guiLayer.CurrentlyOpen);

        Browse(CharacterId.Blob);
        // With Blob owned the panel stays open through the exit animation: still shown at 1.5 s,
        // replaced by the main menu by 3 s.
        select.ButtonCheckedCharacterOpenScreenAndWaitAnimation(mainMenu);
        Runner.Run(1.5f);
        Assert.Same((MenuPanel)select, menuSystem.guiLayer.CurrentlyOpen);
        Runner.Run(1.5f);
        Assert.Same(mainMenu, menuSystem.guiLayer.CurrentlyOpen);

        menuSystem.guiLayer.OpenPanel((MenuPanel)select);
        Runner.Run(1.5f);
        var machine = ((MenuPanel)select).GetComponentInChildren<CharacterSelectMachine>().animator;
        // Skipping 0.8 s into the exit opens the main menu within 0.5 s instead of waiting out the
        // full animation.
        select.ButtonCheckedCharacterOpenScreenAndWaitAnimation(mainMenu);
        Runner.Run(0.8f); // the character's end animation is playing
        select.SkipAnimation(mainMenu);
        Runner.Run(0.5f);
        Assert.Same(mainMenu, menuSystem.guiLayer.CurrentlyOpen);
        Assert.Equal("kimenetel", machine.playedStates.Last()); // the cut exit sequence does not go on
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void OtherScreenVariantBuildsSelectsBuysAndLeaves()
    {
        Open<CharacterSelectGuim>(activeAtLoad: true);
        Assert.Equal(Database.Instance.GetAllCharacters().Length, Carousel.Length);
        PluginManager.Instance.Microtransactions.paymentAccepted = true;
        UnityEngine.EventSystems.SimulatedPointer.Tap(Carousel[2].gameObject); // a touch selects Beat
        // The tap makes Beat, at index 2, the snap target without any drag.
        Assert.Equal(2, ((ScrollRectSnap)select.scrollRectSnapComponent).Target);
        // Payment was accepted above, so buying stores Beat as selected, and leaving with an owned
        // character reaches the main menu within 3 s.
        select.BuySelectedCharacter();
        Runner.Run(1.5f);
        Assert.Equal(CharacterId.Beat, new SaveDatabase().SaveData.player.selectedCharacter);
        select.ButtonCheckedCharacterOpenScreenAndWaitAnimation(mainMenu);
        Runner.Run(3f);
        Assert.Same(mainMenu, menuSystem.guiLayer.CurrentlyOpen);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void OwningEveryCharacterUnlocksCollectEmAll()
    {
        // The game platform is logged in, with an empty callback, before the panel first opens.
        PluginManager.Instance.GamePlatform.Login(result => { });
        Open();
        Assert.DoesNotContain("CollectEmAll", PluginManager.Instance.GamePlatform.Achievements);
        foreach (var character in Database.Instance.GetAllCharacters())
        {
            Save.AddOwnedCharacter(character.id);
        }
        // The achievement is checked only after the panel is reopened through the main menu;
        // owning every character on its own is not asserted on.
        menuSystem.guiLayer.OpenPanel(mainMenu);
        menuSystem.guiLayer.OpenPanel((MenuPanel)select);
        Assert.Contains("CollectEmAll", PluginManager.Instance.GamePlatform.Achievements);
    }
}
