using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene (build index 3) as its scene file holds it, and the ways tests drive a run.
/// </summary>
public static class GameScene
{
    public static GameController Game => GameController.Instance;
    public static GameGuiController Gui => GameGuiController.Instance;
    public static IngameGui Ingame => (IngameGui)Gui.ingamePanel;
    public static ResultsGui Results => (ResultsGui)Gui.resultsPanel;

    public static GameController Load(string key, object value)
    {
        SceneManager.RegisterScene(1, () => new GameObject("MainMenu"));
        SceneManager.RegisterScene(2, () => new GameObject("Loading"));
        SceneManager.RegisterScene(3, Build);
        SceneLoader.LoadLevel(3, new Hashtable { { key, value } });
        Until(() => Game != null && Game.state == GameState.BallAppeared);
        return Game;
    }

    public static GameController LoadStage(int pack, int level)
    {
        return Load("stageData", new StageData("Stage" + (pack * 9 + level + 1).ToString("00"), pack, level));
    }

    public static void Until(Func<bool> condition, float seconds = 60f)
    {
        Assert.True(Runner.RunUntil(condition, seconds), "timed out");
    }

    /// <summary>A left click: pressed for one frame, released the next.</summary>
    public static void Tap()
    {
        Input.SetMouseButton(0, true);
        Runner.Tick();
        Input.SetMouseButton(0, false);
        Runner.Tick();
    }

    public static int BallIndex => Game.ballController.ball.GetPosition().index;

    /// <summary>Taps during the beat before each of these columns, then runs until the run ends.</summary>
    public static void PlayTappingBefore(params int[] columns)
    {
        foreach (int column in columns)
        {
            Until(() => BallIndex >= column - 1 || Game.state != GameState.Playing);
            if (Game.state == GameState.Playing)
            {
                Tap();
            }
        }
        Until(() => Game.state != GameState.Playing);
    }

    /// <summary>The step columns of Stage03 (pack 0, level 2): each needs a jump.</summary>
    public static readonly int[] Stage03Steps = { 6, 12, 24, 30 };

    static void Build()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var gui = Make<PanelManager>("GuiLayer", canvas.transform);
        var popups = Make<PanelManager>("PopupLayer", canvas.transform);
        var menuSystem = Make<MenuSystem>("MenuSystem", null);
        menuSystem.guiLayer = gui;
        menuSystem.popupLayer = popups;
        menuSystem.messagePopup = Wire(Make<MessagePopup>("MessagePopup", popups.transform, false));

        var game = Make<GameController>("Game", null);
        Wire(game);
        game.levelController.levelPrefab = Prefab<Level>();
        game.levelController.levelPrefab.tilePrefab = Prefab<Tile>();
        game.ballController.ballPrefab = Prefab<Ball>();
        game.startMachineController.machinePrefab = Prefab<StartMachine>();
        game.startMachineController.machinePrefab.dropAnimationTime = 1f;

        var ggc = Make<GameGuiController>("GameGui", canvas.transform);
        ggc.gameGuiPanelManager = gui;
        ggc.popupPanelManager = popups;
        var coinPopup = Wire(Make<NotEnoughCoinsPopup>("NotEnoughCoins", popups.transform, false));
        var ingame = Make<IngameGui>("Ingame", gui.transform);
        ingame.gameObject.AddComponent<Animator>();
        for (int i = 0; i < 3; i++)
        {
            var pack = Make<ShieldToggleGraphics>("Shields" + i, ingame.transform);
            pack.shieldValue = 2 * i + 1;
            pack.coinValue = 10 * (i + 1);
            pack.coinPopup = coinPopup;
            ingame.shieldList.Add(pack);
        }
        ggc.ingamePanel = Wire(ingame);
        var results = Make<ResultsGui>("Results", gui.transform, false);
        results.packLockedPopup = Wire(Make<PackLockedPopup>("PackLocked", popups.transform, false));
        results.comingSoonPopup = Make<ComingSoonPopup>("ComingSoon", popups.transform, false);
        results.coinPopup = coinPopup;
        ggc.resultsPanel = Wire(results);
        var checkpointButton = Make<CheckpointButtonReferences>("CheckpointButton", null);
        checkpointButton.gameObject.AddComponent<ConditionalObject>().enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
        var continuePopup = Make<ContinuePopup>("Continue", gui.transform, false);
        continuePopup.resultsPanel = results;
        continuePopup.coinPopup = coinPopup;
        continuePopup.checkpointButtonReferences = new[] { Wire(checkpointButton) };
        ggc.continuePopupGui = Wire(continuePopup);
        var musicSelect = Make<MusicSelectGui>("MusicSelect", gui.transform, false);
        foreach (MusicType music in new[] { MusicType.Ingame001, MusicType.Ingame002 })
        {
            musicSelect.musicList.Add(music);
            musicSelect.musicButtons.Add(Make<Button>("Music" + music, musicSelect.transform));
        }
        ggc.musicSelectGui = musicSelect;
        ggc.tutorialPopupGui = Wire(Make<TutorialPopupGui>("TutorialPopup", popups.transform, false));
        ggc.packUnlockedPopup = Wire(Make<PackUnlockedPopup>("PackUnlocked", popups.transform, false));
        ggc.tutorialControllerPrefab = Prefab<TutorialController>();
        var flyUp = Make<FlyUp>("FlyUp", canvas.transform);
        ((GameObject)typeof(FlyUp).GetField("flyUpImages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flyUp)).AddComponent<Image>();
        Wire(Make<DebugIngameGui>("DebugIngame", canvas.transform));
        Wire(Make<DebugSectionText>("DebugSection", canvas.transform));
    }

    public static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return (T)Make(typeof(T), name, parent, active);
    }

    static Component Make(Type type, string name, Transform parent, bool active)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go.AddComponent(type);
    }

    static T Prefab<T>() where T : Component
    {
        return Runner.CreatePrefab(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Fills what the scene file sets: null references to the game's own scripts become children
    /// (panels hidden), empty arrays of engine objects get three children.
    /// </summary>
    public static T Wire<T>(T component, int depth = 0) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            if (field.IsDefined(typeof(HideInInspector)))
            {
                continue;
            }
            if (type.IsArray && field.GetValue(component) is Array array && array.Length == 0
                && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()) && type.GetElementType().Namespace != null)
            {
                var filled = Array.CreateInstance(type.GetElementType(), 3);
                for (int i = 0; i < 3; i++)
                {
                    var child = new GameObject(field.Name + i);
                    child.transform.SetParent(component.transform);
                    filled.SetValue(type.GetElementType() == typeof(GameObject) ? child : (object)child.AddComponent(type.GetElementType()), i);
                }
                field.SetValue(component, filled);
            }
            else if (type.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(type) && (UnityEngine.Object)field.GetValue(component) == null)
            {
                var child = Make(type, field.Name, component.transform, !typeof(MenuPanel).IsAssignableFrom(type));
                field.SetValue(component, depth < 2 ? Wire(child, depth + 1) : child);
            }
        }
        return component;
    }
}

/// <summary>
/// Issue 5: a stage run in the game scene, from the ball's drop to the end of the run.
/// </summary>
public class GameTests : TestBase
{
    [Fact]
    public void StageRunWonWithTaps()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.PlayTappingBefore(GameScene.Stage03Steps);
        Assert.Equal(GameState.FinishedSuccess, game.state);
    }
}
