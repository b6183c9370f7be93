using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu scene as MenuController joins it: main menu, level select, daily challenge, popups, store, back key.
/// </summary>
public class MenuTests : TestBase
{
    MenuSystem ms;
    MainMenuGui main;
    LevelSelectGui levels;
    DifficutlySelectGui difficulty;
    StoreGui store;
    PackLockedPopup packLocked;
    PackUnlockedPopup packUnlocked;
    NotEnoughCoinsPopup notEnough;

    static T Panel<T>(Transform parent = null) where T : MenuPanel
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static T Child<T>(Component parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>Builds the menu scene (1) the way the scene file holds it; the game scene (3) is left empty.</summary>
    void BuildMenu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        new GameObject("InputController").AddComponent<InputController>();
        var fly = new GameObject("FlyUp").AddComponent<FlyUp>();
        typeof(FlyUp).GetField("flyUpFromCanvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fly, true);
        ms = new GameObject("MenuSystem").AddComponent<MenuSystem>();
        ms.guiLayer = Child<PanelManager>(ms);
        ms.popupLayer = Child<PanelManager>(ms);
        var popup = ms.messagePopup = Panel<MessagePopup>();
        popup.buttons = new[] { Child<PopupButton>(popup), Child<PopupButton>(popup), Child<PopupButton>(popup) };
        popup.buttonsPositions = new float[3];

        packUnlocked = Panel<PackUnlockedPopup>();
        packLocked = Panel<PackLockedPopup>();
        packLocked.packUnlockedPopup = packUnlocked;
        levels = Panel<LevelSelectGui>();
        levels.packLockedPopup = packLocked;
        levels.levelButtonPrefab.gameObject.AddComponent<Text>();
        difficulty = Panel<DifficutlySelectGui>();
        store = Panel<StoreGui>();
        store.packUnlockedPopup = packUnlocked;
        store.storeItems = Enum.GetValues(typeof(Products)).Cast<Products>().Select(p =>
        {
            var item = Runner.CreatePrefab(p.ToString(), typeof(StoreItem)).GetComponent<StoreItem>();
            item.productToBuy = p;
            item.enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
            return item;
        }).ToArray();
        notEnough = Panel<NotEnoughCoinsPopup>();
        notEnough.storeGui = store;
        notEnough.difficultySelectGui = difficulty;

        main = Panel<MainMenuGui>();
        main.levelSelectPanel = levels;
        main.difficultySelectGui = difficulty;
        main.cloudSaveIndicator = Child<CloudSaveIndicator>(main);
        Child<Subbuttons>(main);
        main.backButton = Child<BackButtonController>(main);
        main.backButton.GetComponent<Button>().onClick.AddListener(main.ButtonExitPressed);

        var controller = new GameObject("MenuController").AddComponent<MenuController>();
        controller.menuSystem = ms;
        controller.mainMenuGui = main;
    }

    void StartMenu(bool tutorialDone = true)
    {
        SceneManager.RegisterScene(1, BuildMenu);
        SceneLoader.LoadLevel(Scene.Main);
        Runner.Tick();
        if (tutorialDone) SaveManager.Instance.RegisterTutorialCompleted();
        Runner.Run(0.5f);
        Assert.Same(main, ms.guiLayer.CurrentlyOpen);
    }

    static Hashtable LoadedGame()
    {
        Assert.True(Runner.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 3, 3f));
        Assert.Empty(Runner.Exceptions);
        return SceneLoader.Data;
    }

    [Fact]
    public void PlayBeforeTheTutorialIsDoneCoversAndLoadsTheCurrentTutorialSection()
    {
        StartMenu(tutorialDone: false);
        main.ButtonPlayPressed();
        Assert.True(ScreenTransition.Instance.cover.activeSelf);
        var tutorial = (TutorialData)LoadedGame()["tutorialData"];
        Assert.Equal("tutorial1", tutorial.levelResource);
        Assert.Equal(1, tutorial.sectionNumber);
    }

    [Fact]
    public void PlayOpensLevelSelectAndAnUnlockedStageLoadsWithItsStageData()
    {
        StartMenu();
        main.ButtonPlayPressed();
        Assert.Same(levels, ms.guiLayer.CurrentlyOpen);
        var buttons = levels.GetComponentsInChildren<Button>().Where(b => b.name.Contains("Clone")).ToArray();
        Assert.Equal("0/3", buttons[0].GetComponentInChildren<Text>().text);
        Assert.Equal("-", buttons[1].GetComponentInChildren<Text>().text);
        SimulatedPointer.Tap(buttons[0].gameObject);
        var stage = (StageData)LoadedGame()["stageData"];
        Assert.Equal(("Stage01", 0, 0), (stage.levelResource, stage.levelPackNumber, stage.levelNumber));
    }
}
