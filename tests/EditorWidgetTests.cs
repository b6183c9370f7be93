/*
 * Drives the level editor and shared menu widgets through simulated frames, mouse, touch, key,
 * pointer and environment input, then checks selections, loaded scenes, scales, snapping and
 * visibility. Runner.Tick advances one frame and Runner.Run advances by a span of seconds, so each
 * press must be followed by one of them before its effect can be asserted. The helpers Inactive,
 * BuildEditor, Cell, Click, Shown and Save create objects with their components still asleep, fill
 * their fields, and only then activate them. Static hooks and events that persist across tests are
 * restored or unsubscribed once a test has read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameScene;

/// <summary>
/// The level editor and the shared menu widgets.
/// </summary>
public class EditorWidgetTests : TestBase
{
    /// <summary>
    /// Adds the component to an object that is already deactivated. Unity holds back Awake and
    /// OnEnable until SetActive(true), so callers can assign fields first.
    /// </summary>
    static T Inactive<T>(string name, out GameObject go) where T : Component
    {
        go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>The TerrainEditor scene; its GUI covers the screen above y 900.</summary>
    static TerrainEditorController BuildEditor()
    {
        // The main camera sits 10 units back on z, so the tile plane at z 0 lies in front of it
        // for the screen-point conversions in Cell.
        var cameraGo = new GameObject("Main Camera");
        cameraGo.transform.position = new Vector3(0, 0, -10);
        cameraGo.AddComponent<Camera>();
        cameraGo.AddComponent<TerrainEditorCameraController>();
        var gui = new GameObject("Gui");
        gui.AddComponent<TerrainEditorGuiController>();
        var panel = gui.AddComponent<TerrainEditorPanelController>();
        // The panel block is placed by converting screen point (960, 900), at depth 10, into
        // GUI-camera world space.
        panel.block.transform.position = TerrainEditorGuiController.Instance.GuiCamera.ScreenToWorldPoint(new Vector3(960, 900, 10));
        // The editor stays inactive until every prefab and the camera are assigned. Its startup
        // runs only when it is activated below.
        var editor = Inactive<TerrainEditorController>("Editor", out GameObject editorGo);
        editor.databasePrefab = Runner.CreatePrefab("Database", typeof(Database)).GetComponent<Database>();
        editor.configDatabasePrefab = Runner.CreatePrefab("ConfigDatabase", typeof(ConfigDatabase)).GetComponent<ConfigDatabase>();
        editor.levelPrefab = Runner.CreatePrefab("Level", typeof(Level)).GetComponent<Level>();
        // The tile prefab is set on the level prefab itself, so the level the editor creates from
        // that prefab already carries it.
        editor.levelPrefab.tilePrefab = Runner.CreatePrefab("Tile", typeof(Tile)).GetComponent<Tile>();
        editor.selectObjectPrefab = Runner.CreatePrefab("Selection");
        editor.mainCamera = cameraGo.GetComponent<Camera>();
        editorGo.SetActive(true);
        return editor;
    }

    /// <summary>
    /// Screen point at the centre of the tile in column index and row height. For example, (3, 2)
    /// maps to world (3.5, 1.5) and is then projected through the editor's camera, so the result
    /// tracks the camera after a pan.
    /// </summary>
    static Vector3 Cell(TerrainEditorController editor, int index, int height)
    {
        return editor.mainCamera.WorldToScreenPoint(new Vector3(index + 0.5f, height - 0.5f, 0));
    }

    /// <summary>Mouse press at screen, dragged to dragTo if given, released.</summary>
    static void Click(Vector3 screen, Vector3? dragTo = null)
    {
        // One Tick is needed after the button goes down so that a frame sees the press before the
        // pointer moves or is released.
        Input.SetMousePosition(screen);
        Input.SetMouseButton(0, true);
        Runner.Tick();
        // With no dragTo the condition fails at once and no drag frames run. Otherwise the pointer
        // moves in ten equal steps, one frame each.
        for (int i = 1; dragTo != null && i <= 10; i++)
        {
            Input.SetMousePosition(Vector3.Lerp(screen, dragTo.Value, i / 10f));
            Runner.Tick();
        }
        Input.SetMouseButton(0, false);
        // The short run after release lets the release frame and any selection it triggers finish.
        Runner.Run(0.05f);
    }

    [Fact]
    public void EditorSelectsByClickAndTouchAgainAfterPanAndIgnoresGui()
    {
        var editor = BuildEditor();
        // Lets the editor finish its startup, which leaves tile (0, 1) selected.
        Runner.Run(0.2f);
        var selected = new List<Position>();
        // Subscribes after startup so the initial selection is not recorded.
        editor.NewPositionSelectedEvent += selected.Add;
        Assert.Equal(new Position(0, 1), editor.selectedTileData.position);

        Click(Cell(editor, 3, 2));
        Vector3 camera = editor.mainCamera.transform.position;
        // A drag from x 800 to x 600 must pan the camera but leave the selection at (3, 2), since
        // a drag is not a click.
        Click(new Vector3(800, 300, 0), new Vector3(600, 300, 0));
        Assert.NotEqual(camera, editor.mainCamera.transform.position);
        Assert.Equal(new Position(3, 2), editor.selectedTileData.position);
        // Cell is recomputed through the moved camera, so this still hits tile (5, 4).
        Click(Cell(editor, 5, 4));
        Vector3 overGui = Cell(editor, 1, 1);
        // Moving the same press to y 950 puts it over the GUI block, so it must add nothing to the
        // selected list.
        overGui.y = 950;
        Click(overGui);

        Vector2 touch = Cell(editor, 2, 3);
        // A touch that begins and then ends on a tile selects it just as a mouse click does.
        Input.AddTouch(touch);
        Runner.Tick();
        Input.SetTouch(0, touch, TouchPhase.Ended);
        Runner.Tick();
        // Exactly three selections are expected: the pan and the click over the GUI contributed
        // none.
        Assert.Equal(new[] { new Position(3, 2), new Position(5, 4), new Position(2, 3) }, selected);
        // Column -2 lies left of the level. The selection ends at column 0 in the same row, and
        // the status bar shows the editor's message for a tile outside the level.
        Click(Cell(editor, -2, 3));
        Assert.Equal(new Position(0, 3), editor.selectedTileData.position);
        Assert.Equal("Ez a mező már nem a pálya része. (Mozgasd a kamerát)", TerrainEditorPanelController.Instance.statusBar.text);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void EditorMenuKeepsSaveNameAndStartsScenes()
    {
        // The menu reads this preference when it is created, which fills its name field.
        PlayerPrefs.SetString("SaveName", "Stage03");
        var menu = new GameObject("EditorMenu").AddComponent<MainMenuPanelController>();
        Assert.Equal("Stage03", menu.saveNameInputField.text);
        var loaded = new List<int>();
        // Scenes 1 to 5 each log their build index when loaded, so the order of scene loads can be
        // asserted.
        for (int i = 1; i <= 5; i++)
        {
            // The copy gives each lambda its own value. All iterations of a C# for loop share one
            // loop variable.
            int index = i;
            SceneManager.RegisterScene(i, () => loaded.Add(index));
        }
        menu.StartGame();
        Runner.Tick();
        // The game scene receives the typed save name as the stage's level resource.
        Assert.Equal("Stage03", ((StageData)SceneLoader.Data["stageData"]).levelResource);
        menu = new GameObject("EditorMenu").AddComponent<MainMenuPanelController>();
        // After this call the name is "Test02", which is what the next asserts check.
        menu.Test0SaveNameLoader(2);
        menu.StartTerrainEditorAndLoad();
        Runner.Tick();
        Assert.Equal("Test02", SceneLoader.Data["name"]);
        Assert.Equal(true, SceneLoader.Data["loadTerrain"]);
        // Starting the editor with load also stores the name back into the preferences.
        Assert.Equal("Test02", PlayerPrefs.GetString("SaveName"));
        new GameObject("EditorMenu").AddComponent<MainMenuPanelController>().ButtonBackToMainMenu();
        Runner.Tick();
        // StartGame loaded scene 3, the editor with load loaded scene 5, and back to the main menu
        // loaded scene 1, in that order.
        Assert.Equal(new[] { 3, 5, 1 }, loaded);
    }

    [Fact]
    public void EditorMenuStartAndLoadOpensTheNamedLevelAndPlainStartAnEmptyOne()
    {
        // Loading scene 5 builds a live editor, so the tiles it loads can be inspected.
        SceneManager.RegisterScene(5, () => BuildEditor());
        var menu = new GameObject("EditorMenu").AddComponent<MainMenuPanelController>();
        menu.saveNameInputField.text = "Stage03";
        menu.StartTerrainEditorAndLoad();
        Runner.Run(0.2f);
        // Non-null tiles of the saved level are flattened in enumeration order and reduced to
        // position/type pairs, the same shape as the editor's tiles below.
        var expected = LevelData.Load("Stage03").tiles.Cast<TileData>().Where(t => t != null).Select(t => (t.position, t.type));
        // Keeps the comparison from passing on two empty sequences.
        Assert.NotEmpty(expected);
        Assert.Equal(expected, TerrainEditorController.Instance.level.GetTiles().Select(t => (t.data.position, t.data.type)));
        new GameObject("EditorMenu").AddComponent<MainMenuPanelController>().StartTerrainEditor();
        Runner.Run(0.2f);
        // A plain start, without load, must leave the freshly built editor with no tiles.
        Assert.Empty(TerrainEditorController.Instance.level.GetTiles());
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void ButtonClickLocksOtherButtonsUntilReleased()
    {
        var opener = Make<Button>("Opener", null);
        // Only the opener has switchOtherPanel, yet clicking it must lock every button with a
        // ButtonController, itself included.
        opener.gameObject.AddComponent<ButtonController>().switchOtherPanel = true;
        var other = Make<Button>("Other", null);
        other.gameObject.AddComponent<ButtonController>();
        int clicks = 0;
        SoundType? sound = null;
        opener.onClick.AddListener(() => clicks++);
        // The static click-sound hook is replaced to capture the sound and is reset at the end,
        // because static state outlives the test.
        ButtonController.onPlayClickSoundEvent = s => sound = s;
        opener.onClick.Invoke();
        Assert.True(clicks == 1 && sound == SoundType.GUI_Tap);
        Assert.False(other.interactable || opener.interactable);
        // Raising the static click event with false releases the lock on all the buttons.
        ButtonController.onClickEvent(false);
        Assert.True(other.interactable && opener.interactable);
        ButtonController.onPlayClickSoundEvent = s => { };
    }

    [Fact]
    public void BackClicksTheTopButtonOncePerPressUnlessBlocked()
    {
        // Back buttons register with this input controller as listeners, which the reflection read
        // below relies on.
        new GameObject("Input").AddComponent<InputController>();
        var ms = Make<MenuSystem>("MenuSystem", null);
        ms.guiLayer = Make<PanelManager>("Gui", null);
        ms.popupLayer = Make<PanelManager>("Popups", null);
        int screenBacks = 0, popupBacks = 0;
        var screen = Make<MenuPanel>("Screen", ms.guiLayer.transform, false);
        var back = Make<Button>("Back", screen.transform);
        back.onClick.AddListener(() => screenBacks++);
        back.gameObject.AddComponent<BackButtonController>();
        var popup = Make<MenuPanel>("Popup", ms.popupLayer.transform, false);
        back = Make<Button>("Back", popup.transform);
        back.onClick.AddListener(() => popupBacks++);
        var popupBack = back.gameObject.AddComponent<BackButtonController>();
        // The popup's back button gets Popup priority, so it wins over the screen's button once
        // its panel is open.
        popupBack.priority = BackPriority.Popup;
        ms.guiLayer.OpenPanel(screen);
        // The 0.4 s guard is static over unscaled time, which each test restarts at 0.
        typeof(BackButtonController).GetField("lastClickTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
        Runner.Tick();
        // One back press: Escape goes down for one frame and is released, then wait seconds pass
        // before the next press.
        void Back(float wait)
        {
            Input.PressKey(KeyCode.Escape);
            Runner.Tick();
            Input.ReleaseKey(KeyCode.Escape);
            Runner.Run(wait);
        }
        Back(0.1f);
        Back(0.5f); // within 0.4 s of the last one: ignored
        ms.popupLayer.OpenPanel(popup);
        Runner.Tick();
        // About 0.6 s have passed since the accepted press, so this one counts, and the open
        // popup's higher priority sends it to the popup's button.
        Back(0.5f);
        Assert.Equal(1, screenBacks);
        Assert.Equal(1, popupBacks);
        // A destroyed panel's back button leaves the input controller at once.
        var listeners = (List<IInputListener>)typeof(InputController).GetField("listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(InputController.Instance);
        UnityEngine.Object.Destroy(popup.gameObject);
        // Unity destroys objects at the end of the frame, so one Tick must pass before the removal
        // can be observed.
        Runner.Tick();
        Assert.DoesNotContain(popupBack, listeners);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void AndroidTvSelectionBouncesAndConfigurationDropsTheLock()
    {
        // Marks the device as Android TV, which switches on the TV-specific button behaviour.
        Environment.SetEnvironmentVariable("GAME_DEVICE", "AndroidTV");
        var curve = Runner.CreatePrefab("Curve", typeof(AndroidTvAnimationCurve)).GetComponent<AndroidTvAnimationCurve>();
        // A flat curve at 0.2 makes the selection scale settle at 1.2, as asserted below.
        curve.androidTvAnimationCurve = AnimationCurve.Linear(0, 0.2f, 1, 0.2f);
        // Registers the curve under the resource name the TV button code loads it by.
        Resources.Register("Android TV Animation Curve", curve);
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        // Both components must be present before activation, because the configuration acts when
        // the object wakes and turns switchOtherPanel off for TV.
        Inactive<Button>("Play", out GameObject go);
        var icon = Make<Image>("Icon", go.transform).transform;
        go.AddComponent<ButtonController>().switchOtherPanel = true;
        go.AddComponent<AtvButtonControllerConfiguration>().deselectedSwitchOtherPanelInAtv = true;
        go.SetActive(true);
        Assert.False(go.GetComponent<ButtonController>().switchOtherPanel);

        eventSystem.SetSelectedGameObject(go);
        Runner.Run(0.3f);
        // Selection has wrapped the icon in a new parent named "Root", and the bounce scales that
        // parent.
        Transform root = icon.parent;
        Assert.Equal("Root", root.name);
        Assert.Equal(1.2f, root.localScale.x, 3);
        eventSystem.SetSelectedGameObject(null);
        // Deselection resets the scale at once, with no frames run, and puts the icon back
        // directly under the button.
        Assert.Equal(1f, root.localScale.x);
        Assert.Same(go.transform, icon.parent);
    }

    [Fact]
    public void ScrollRectSnapSnapsToNearestPageOrFlicksOnePage()
    {
        var snap = Inactive<ScrollRectSnap>("Snap", out GameObject go);
        var scroll = go.AddComponent<ScrollRect>();
        // Five screens give snap points 0, 0.25, 0.5, 0.75 and 1 in normalized position.
        snap.screens = 5;
        snap.scrollSpeed = 500;
        // Releases faster than 100 in speed count as flicks. Slower ones snap to the nearest
        // point.
        snap.inertiaCutoffMagnitude = 100;
        go.SetActive(true);
        var ends = new List<int>();
        snap.EndScrollingEvent += ends.Add;
        // Simulates one drag: it begins, leaves the scroll at position with the given x velocity,
        // ends, and then 0.3 s pass for the snap.
        void Release(float position, float velocity)
        {
            snap.DragBegin();
            scroll.horizontalNormalizedPosition = position;
            scroll.velocity = new Vector2(velocity, 0);
            snap.DragEnd();
            Runner.Run(0.3f);
        }
        Runner.Run(0.2f); // Start snaps to page 0
        Release(0.3f, 0); // slow: the nearest page, 0.25
        Assert.Equal(0.25f, scroll.horizontalNormalizedPosition, 3);
        Release(0.27f, -300); // a flick that stayed on page 1 moves on to page 2
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
        // One page: a fast release just past it, slowing in OnScrolling, snaps back to it.
        snap.screens = 1;
        // Snap points must be rebuilt after screens changes, or the old five-point list would
        // still be used.
        snap.InitPoints();
        snap.DragBegin();
        scroll.horizontalNormalizedPosition = 0.005f;
        scroll.velocity = new Vector2(-600, 0);
        snap.DragEnd();
        // The lower velocity passed through OnScrolling is the slowdown after the release.
        scroll.velocity = new Vector2(-300, 0);
        snap.OnScrolling();
        Runner.Run(0.3f);
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 2);
        // The end event reports each settled page index: page 0 at start, then 1, 2 and 0 again.
        Assert.Equal(new[] { 0, 1, 2, 0 }, ends);
    }

    /// <summary>
    /// Builds a checker for the given platform and device variables and reports whether its target
    /// object ended up active. A logic value of 0 is the enum's zero value.
    /// </summary>
    static bool Shown(string platform, string device, EnabledPlatformTypes[] enabled, EnabledPlatformTypes[] disabled,
        GuiObjectPlatformChecker.PreConditionLogic activate = 0, GuiObjectPlatformChecker.PreConditionLogic deactivate = 0)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
        Environment.SetEnvironmentVariable("GAME_DEVICE", device);
        var checker = Inactive<GuiObjectPlatformChecker>("Checked", out GameObject go);
        checker.enabledPlatformTypes = new List<EnabledPlatformTypes>(enabled);
        checker.disabledPlatformTypes = new List<EnabledPlatformTypes>(disabled);
        checker.activatePreConditionLogic = activate;
        checker.deactivatePreConditionLogic = deactivate;
        // The checker decides only on activation, after the lists and logic are assigned.
        go.SetActive(true);
        return checker.activeObject.activeSelf;
    }

    [Fact]
    public void GuiObjectPlatformCheckerLists()
    {
        var none = new EnabledPlatformTypes[0];
        var android = new[] { EnabledPlatformTypes.ANDROID };
        var tv = new[] { EnabledPlatformTypes.ANDROID_TV };
        // With only an enabled list, the object is shown on a matching platform and hidden
        // elsewhere.
        Assert.True(Shown("Android", null, android, none));
        Assert.False(Shown("IPhonePlayer", null, android, none));
        // An Android TV device counts as ANDROID_TV even though the platform is still Android. A
        // disabled-only list hides the object there and shows it on plain Android.
        Assert.False(Shown("Android", "AndroidTV", none, tv));
        Assert.True(Shown("Android", null, none, tv));
        // Both lists: shown only where an enabled platform matches and no disabled one does.
        Assert.False(Shown("Android", null, new[] { EnabledPlatformTypes.IOS }, tv));
        Assert.True(Shown("Android", null, android, tv));
        Assert.False(Shown("Android", "AndroidTV", android, tv));
    }

    /// <summary>
    /// Creates fresh databases and a save manager on an empty save database, so each test starts
    /// with no progress. ConfigDatabase.Instance exists by then because the component was just
    /// added.
    /// </summary>
    static SaveManager Save()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        var save = new GameObject("SaveManager").AddComponent<SaveManager>();
        save.Init(new SaveDatabase(), ConfigDatabase.Instance);
        return save;
    }

    [Fact]
    public void GuiObjectPlatformCheckerPreconditionFollowsFreeCheckpointsBeforeTheLists()
    {
        var save = Save();
        var free = GuiObjectPlatformChecker.PreConditionLogic.FreeCheckpointsGranted;
        var none = new EnabledPlatformTypes[0];
        var ios = new[] { EnabledPlatformTypes.IOS };
        // Before free checkpoints are granted, the lists decide: iOS-only is hidden on Android,
        // and disabling iOS leaves it shown.
        Assert.False(Shown("Android", null, ios, none, activate: free));
        Assert.True(Shown("Android", null, none, ios, deactivate: free));
        save.SetFreeCheckpoints(true);
        // Once granted, the precondition overrides the lists in both directions: activate shows an
        // iOS-only object on Android, and deactivate hides one the lists would show.
        Assert.True(Shown("Android", null, ios, none, activate: free));
        Assert.False(Shown("Android", null, none, ios, deactivate: free));
    }

    [Fact]
    public void SuperSecretCodeMarksTutorialDoneAndReloadsMainMenu()
    {
        var save = Save();
        bool mainLoaded = false;
        SceneManager.RegisterScene(1, () => mainLoaded = true);
        var secret = new GameObject("Secret");
        secret.AddComponent<SuperSecret>();
        void Press(bool longPress)
        {
            // One press holds the pointer for 0.6 s (long) or 0.1 s (short). The tick after
            // release lets the component handle the release.
            SimulatedPointer.Down(secret);
            Runner.Run(longPress ? 0.6f : 0.1f);
            SimulatedPointer.Up();
            Runner.Tick();
        }
        // A stray long press, then the code without its last short press: nothing yet.
        Press(true);
        foreach (bool longPress in new[] { false, false, false, true, false, true, false, false, false, true, true })
        {
            Press(longPress);
        }
        // The code must still be recognized after the leading stray press, but not before its
        // final press.
        Assert.False(save.IsTutorialCompleted() || mainLoaded);
        Press(false);
        // The extra frame lets the main menu scene load it requested.
        Runner.Tick();
        Assert.True(save.IsTutorialCompleted() && mainLoaded);
        // The reloaded main menu is told to treat this as an initial start.
        Assert.Equal(true, SceneLoader.Data["initialStart"]);
    }

    [Fact]
    public void GridSnapLandsOnTheNearestCellWithinTheContentAndEnlargesIt()
    {
        var viewport = new GameObject("Viewport").AddComponent<ScrollRect>();
        // The viewport is 300 wide. With cells 120 apart and 20 spacing, the cell pitch is 120.
        viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        var content = Make<GridLayoutGroup>("Grid", viewport.transform);
        content.spacing = new Vector2(20, 0);
        for (int i = 0; i < 5; i++)
        {
            // Five cells at local x -240, -120, 0, 120 and 240.
            Make<Image>("Cell" + i, content.transform).transform.localPosition = new Vector3(120 * i - 240, 0, 0);
        }
        // Added after the cells exist, and one Tick lets it start with them.
        var snap = content.gameObject.AddComponent<gridsnap>();
        Runner.Tick();
        void Release(float x)
        {
            snap.touchDown();
            content.transform.localPosition = new Vector3(x, 0, 0);
            snap.touchUp();
            Runner.Run(1f);
        }
        Release(-150);
        // -150 is nearest to -120, which centres child 3 at x 120 and enlarges it to 1.5.
        Assert.Equal(-120f, content.transform.localPosition.x);
        Assert.Equal(1.5f, content.transform.GetChild(3).localScale.x, 2);
        Release(-400); // beyond the last cell: held at half the overflow, (7 * 100 + 4 * 20 - 300) / 2
        // The overflow bound holds -400 at -240.
        Assert.Equal(-240f, content.transform.localPosition.x);
    }

    [Fact]
    public void AspectRatioScaleDownShrinksOnlyAtFourToThree()
    {
        // The scaler needs a camera in the scene to measure the screen.
        new GameObject("Camera").AddComponent<Camera>();
        var wide = new GameObject("Wide").AddComponent<AspectRatioScaleDown>();
        Runner.Tick();
        // The screen becomes 1024x768, which is 4:3, only after the first scaler has already
        // started, so only the second one measures it.
        Environment.SetEnvironmentVariable("GAME_SCREEN", "1024x768");
        var tablet = new GameObject("Tablet").AddComponent<AspectRatioScaleDown>();
        Runner.Tick();
        Assert.Equal(Vector3.one, wide.transform.localScale);
        Assert.Equal(new Vector3(0.65f, 0.65f, 0.65f), tablet.transform.localScale);
    }

    [Fact]
    public void StartMachineFortyogAnimationEventRaisesOnFortyogas()
    {
        int raised = 0;
        Action count = () => raised++;
        StartMachineAnimationController.onFortyogas += count;
        // SendMessage invokes the animation event method by its name on the object's components.
        new GameObject("Machine").AddComponent<StartMachineAnimationController>().SendMessage("Fortyog", null);
        // The static event is unsubscribed before the assert so the counter never outlives this
        // test.
        StartMachineAnimationController.onFortyogas -= count;
        Assert.Equal(1, raised);
    }
}
