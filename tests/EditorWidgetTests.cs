using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameScene;

/// <summary>
/// Issue 11: the level editor's cell selection and the shared menu widgets.
/// </summary>
public class EditorWidgetTests : TestBase
{
    static T Inactive<T>(string name, out GameObject go) where T : Component
    {
        go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>The TerrainEditor scene as its objects join it; the GUI starts at screen y 900.</summary>
    static TerrainEditorController BuildEditor()
    {
        var cameraGo = new GameObject("Main Camera");
        cameraGo.transform.position = new Vector3(0, 0, -10);
        cameraGo.AddComponent<Camera>();
        cameraGo.AddComponent<TerrainEditorCameraController>();

        var gui = new GameObject("Gui");
        gui.AddComponent<TerrainEditorGuiController>();
        var panel = gui.AddComponent<TerrainEditorPanelController>();
        var guiCamera = TerrainEditorGuiController.Instance.GuiCamera;
        panel.block.transform.position = guiCamera.ScreenToWorldPoint(new Vector3(960, 900, 10));

        var editor = Inactive<TerrainEditorController>("Editor", out GameObject editorGo);
        editor.databasePrefab = Runner.CreatePrefab("Database", typeof(Database)).GetComponent<Database>();
        editor.configDatabasePrefab = Runner.CreatePrefab("ConfigDatabase", typeof(ConfigDatabase)).GetComponent<ConfigDatabase>();
        editor.levelPrefab = Runner.CreatePrefab("Level", typeof(Level)).GetComponent<Level>();
        editor.selectObjectPrefab = Runner.CreatePrefab("Selection");
        editor.mainCamera = cameraGo.GetComponent<Camera>();
        editorGo.SetActive(true);
        Runner.Tick();
        return editor;
    }

    static Vector3 ScreenOfCell(TerrainEditorController editor, int index, int height)
    {
        return editor.mainCamera.WorldToScreenPoint(new Vector3(index + 0.5f, height - 0.5f, 0));
    }

    static void Click(Vector3 screen, Vector3? releaseAt = null)
    {
        Input.SetMousePosition(screen);
        Input.SetMouseButton(0, true);
        Runner.Tick();
        if (releaseAt != null)
        {
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMousePosition(Vector3.Lerp(screen, releaseAt.Value, i / 10f));
                Runner.Tick();
            }
        }
        Input.SetMouseButton(0, false);
        Runner.Tick();
        Runner.Tick();
    }

    [Fact]
    public void EditorSelectsByClickAndTouchAgainAfterPanAndIgnoresGui()
    {
        var editor = BuildEditor();
        var selected = new List<Position>();
        editor.NewPositionSelectedEvent += p => selected.Add(p);
        Runner.Run(0.2f); // idle frames with no touch must not throw
        Assert.Empty(Runner.Exceptions);
        Assert.Equal(new Position(0, 1), editor.selectedTileData.position);

        Click(ScreenOfCell(editor, 3, 2));
        Assert.Equal(new Position(3, 2), editor.selectedTileData.position);

        Vector3 cameraBefore = editor.mainCamera.transform.position;
        Click(new Vector3(800, 300, 0), new Vector3(600, 300, 0));
        Assert.NotEqual(cameraBefore, editor.mainCamera.transform.position);
        Assert.Equal(new Position(3, 2), editor.selectedTileData.position);

        Click(ScreenOfCell(editor, 5, 4));
        Assert.Equal(new Position(5, 4), editor.selectedTileData.position);

        Vector3 overGui = ScreenOfCell(editor, 5, 4);
        overGui.y = 950;
        Click(overGui);
        Assert.Equal(new Position(5, 4), editor.selectedTileData.position);

        Vector2 touch = ScreenOfCell(editor, 2, 3);
        Input.AddTouch(touch);
        Runner.Tick();
        Input.SetTouch(0, touch, TouchPhase.Ended);
        Runner.Tick();
        Assert.Equal(new Position(2, 3), editor.selectedTileData.position);
        Assert.Equal(new[] { new Position(3, 2), new Position(5, 4), new Position(2, 3) }, selected);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void ButtonClickLocksOtherButtonsUntilReleased()
    {
        var opener = Make<Button>("Opener", null);
        opener.gameObject.AddComponent<ButtonController>().switchOtherPanel = true;
        var other = Make<Button>("Other", null);
        other.gameObject.AddComponent<ButtonController>();
        int clicks = 0;
        SoundType? sound = null;
        opener.onClick.AddListener(() => clicks++);
        ButtonController.onPlayClickSoundEvent = s => sound = s;
        opener.onClick.Invoke();
        Assert.True(clicks == 1 && sound == SoundType.GUI_Tap);
        Assert.False(other.interactable || opener.interactable);
        ButtonController.onClickEvent(false);
        Assert.True(other.interactable && opener.interactable);
        ButtonController.onPlayClickSoundEvent = s => { };
    }

    [Fact]
    public void BackClicksTheTopButtonOncePerPressUnlessBlocked()
    {
        new GameObject("Input").AddComponent<InputController>();
        var ms = Make<MenuSystem>("MenuSystem", null);
        ms.guiLayer = Make<PanelManager>("Gui", null);
        ms.popupLayer = Make<PanelManager>("Popups", null);
        int screenBacks = 0, popupBacks = 0;
        var screen = Make<MenuPanel>("Screen", ms.guiLayer.transform, false);
        Make<Button>("Back", screen.transform).onClick.AddListener(() => screenBacks++);
        screen.GetComponentInChildren<Button>(true).gameObject.AddComponent<BackButtonController>();
        var popup = Make<MenuPanel>("Popup", ms.popupLayer.transform, false);
        Make<Button>("Back", popup.transform).onClick.AddListener(() => popupBacks++);
        popup.GetComponentInChildren<Button>(true).gameObject.AddComponent<BackButtonController>().priority = BackPriority.Popup;
        ms.guiLayer.OpenPanel(screen);
        // The 0.4 s guard is static over unscaled time, which each test restarts at 0.
        typeof(BackButtonController).GetField("lastClickTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
        Runner.Tick();
        void Back(float wait)
        {
            Input.PressKey(KeyCode.Escape);
            Runner.Tick();
            Input.ReleaseKey(KeyCode.Escape);
            Runner.Run(wait);
        }
        Back(0.1f);
        Back(0.5f); // within 0.4 s of the last one: ignored
        Assert.Equal(1, screenBacks);
        ms.popupLayer.OpenPanel(popup);
        Runner.Tick();
        Back(0.5f);
        Assert.Equal(1, screenBacks);
        Assert.Equal(1, popupBacks);
        WaitingBlocker.Instance.ShowWaitingBlocker();
        Back(0.5f);
        Assert.Equal(1, popupBacks);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void AndroidTvSelectionBouncesAndConfigurationDropsTheLock()
    {
        Environment.SetEnvironmentVariable("GAME_DEVICE", "AndroidTV");
        try
        {
            var curve = Runner.CreatePrefab("Curve", typeof(AndroidTvAnimationCurve)).GetComponent<AndroidTvAnimationCurve>();
            curve.androidTvAnimationCurve = AnimationCurve.Linear(0, 0.2f, 1, 0.2f);
            Resources.Register("Android TV Animation Curve", curve);
            var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
            var button = Inactive<Button>("Play", out GameObject go);
            var icon = Make<Image>("Icon", go.transform).transform;
            go.AddComponent<ButtonController>().switchOtherPanel = true;
            go.AddComponent<AtvButtonControllerConfiguration>().deselectedSwitchOtherPanelInAtv = true;
            go.SetActive(true);
            Assert.False(go.GetComponent<ButtonController>().switchOtherPanel);

            eventSystem.SetSelectedGameObject(go);
            Runner.Run(0.3f);
            Transform root = icon.parent;
            Assert.Equal("Root", root.name);
            Assert.Equal(1.2f, root.localScale.x, 3);
            eventSystem.SetSelectedGameObject(null);
            Assert.Equal(1f, root.localScale.x);
            Assert.Same(go.transform, icon.parent);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_DEVICE", null);
        }
    }

    [Fact]
    public void ScrollRectSnapSnapsToNearestPageOrFlicksOnePage()
    {
        var snap = Inactive<ScrollRectSnap>("Snap", out GameObject go);
        var scroll = go.AddComponent<ScrollRect>();
        snap.screens = 5;
        snap.scrollSpeed = 500;
        snap.inertiaCutoffMagnitude = 100;
        go.SetActive(true);
        var ends = new List<int>();
        snap.EndScrollingEvent += ends.Add;
        Runner.Run(0.2f);
        Assert.Equal(new[] { 0 }, ends); // Start snaps to page 0

        // Slow release at 0.3: the nearest page (0.25) is page 1.
        snap.DragBegin();
        scroll.horizontalNormalizedPosition = 0.3f;
        scroll.velocity = Vector2.zero;
        snap.DragEnd();
        Runner.Run(0.3f);
        Assert.Equal(1, snap.Target);
        Assert.Equal(0.25f, scroll.horizontalNormalizedPosition, 3);

        // A leftward flick that did not leave page 1 still moves on to page 2.
        snap.DragBegin();
        scroll.horizontalNormalizedPosition = 0.27f;
        scroll.velocity = new Vector2(-300, 0);
        snap.DragEnd();
        Runner.Run(0.3f);
        Assert.Equal(2, snap.Target);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
        Assert.Equal(new[] { 0, 1, 2 }, ends);

        snap.SetSelectedID(4);
        Assert.Equal(1f, scroll.horizontalNormalizedPosition);
    }

    static bool Shown(string platform, string device, EnabledPlatformTypes[] enabled, EnabledPlatformTypes[] disabled)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
        Environment.SetEnvironmentVariable("GAME_DEVICE", device);
        try
        {
            var checker = Inactive<GuiObjectPlatformChecker>("Checked", out GameObject go);
            checker.enabledPlatformTypes = new List<EnabledPlatformTypes>(enabled);
            checker.disabledPlatformTypes = new List<EnabledPlatformTypes>(disabled);
            go.SetActive(true);
            return checker.showGuiObject && go.activeSelf;
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
            Environment.SetEnvironmentVariable("GAME_DEVICE", null);
        }
    }

    [Fact]
    public void GuiObjectPlatformCheckerLists()
    {
        var none = new EnabledPlatformTypes[0];
        Assert.True(Shown("Android", null, new[] { EnabledPlatformTypes.ANDROID }, none));
        Assert.False(Shown("IPhonePlayer", null, new[] { EnabledPlatformTypes.ANDROID }, none));
        Assert.False(Shown("Android", "AndroidTV", none, new[] { EnabledPlatformTypes.ANDROID_TV }));
        Assert.True(Shown("Android", null, none, new[] { EnabledPlatformTypes.ANDROID_TV }));
        // Both lists: shown only where an enabled platform matches and no disabled one does.
        Assert.False(Shown("Android", null, new[] { EnabledPlatformTypes.IOS }, new[] { EnabledPlatformTypes.ANDROID_TV }));
        Assert.True(Shown("Android", null, new[] { EnabledPlatformTypes.ANDROID }, new[] { EnabledPlatformTypes.ANDROID_TV }));
        Assert.False(Shown("Android", "AndroidTV", new[] { EnabledPlatformTypes.ANDROID }, new[] { EnabledPlatformTypes.ANDROID_TV }));
    }

    static SaveManager BootSave()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);
        return saveManager;
    }

    static void Press(GameObject target, bool longPress)
    {
        SimulatedPointer.Down(target);
        Runner.Run(longPress ? 0.6f : 0.1f);
        SimulatedPointer.Up();
        Runner.Tick();
    }

    [Fact]
    public void SuperSecretCodeMarksTutorialDoneAndReloadsMainMenu()
    {
        var save = BootSave();
        bool mainLoaded = false;
        SceneManager.RegisterScene(1, () => mainLoaded = true);
        var secret = new GameObject("Secret").AddComponent<SuperSecret>();
        bool[] code = { false, false, false, true, false, true, false, false, false, true, true, false };

        // A wrong press first, then all but the last press: nothing yet.
        Press(secret.gameObject, true);
        for (int i = 0; i < code.Length - 1; i++)
        {
            Press(secret.gameObject, code[i]);
        }
        Assert.False(save.IsTutorialCompleted());
        Assert.False(mainLoaded);

        Press(secret.gameObject, code[code.Length - 1]);
        Runner.Tick();
        Assert.True(save.IsTutorialCompleted());
        Assert.True(mainLoaded);
        Assert.Equal(true, SceneLoader.Data["initialStart"]);
    }

    [Fact]
    public void SmallWidgets()
    {
        var subbuttons = new GameObject("Sub").AddComponent<Subbuttons>();
        subbuttons.objectsToHide = new[] { new GameObject("B").AddComponent<Button>() };
        subbuttons.Toggle();
        Assert.True(subbuttons.IsOpened && subbuttons.objectsToHide[0].enabled);
        subbuttons.Toggle();
        Assert.False(subbuttons.IsOpened || subbuttons.objectsToHide[0].enabled);

        var indicator = new GameObject("Cloud").AddComponent<CloudSaveIndicator>();
        indicator.IndicateProgress();
        Assert.Equal(Color.cyan, indicator.image.color);

        int bubbles = 0;
        Action count = () => bubbles++;
        StartMachineAnimationController.onFortyogas += count;
        new GameObject("Machine").AddComponent<StartMachineAnimationController>().Fortyog();
        StartMachineAnimationController.onFortyogas -= count;
        Assert.Equal(1, bubbles);

        Screen.SetResolution(1024, 768, true);
        new GameObject("Cam").AddComponent<Camera>();
        var scaled = new GameObject("Music button").AddComponent<AspectRatioScaleDown>();
        Runner.Tick();
        Assert.Equal(0.65f, scaled.transform.localScale.x);
        Assert.Empty(Runner.Exceptions);
    }
}
