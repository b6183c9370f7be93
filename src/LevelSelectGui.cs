using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage select: one button per stage of every pack showing its stars. An unlocked stage starts the
/// game scene with its stage data; the first stage of a locked pack opens the pack locked popup.
/// </summary>
public class LevelSelectGui : MenuPanel
{
    public Button levelButtonPrefab;
    public Transform levelButtonParent;
    public PackLockedPopup packLockedPopup;

    private List<Button> levelButtons = new List<Button>();

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        RefreshSelf();
    }

    /// <summary>
    /// Creates the buttons on first use and updates their stars and lock state from the save.
    /// </summary>
    public void RefreshSelf()
    {
        int index = 0;
        for (int pack = 0; pack < Database.Instance.levelPacks.Length; pack++)
        {
            for (int level = 0; level < Database.Instance.levelPacks[pack].levelResources.Length; level++, index++)
            {
                if (index == levelButtons.Count)
                {
                    levelButtons.Add(CreateButton(pack, level));
                }

                bool unlocked = SaveManager.Instance.IsLevelUnlcokked(pack, level);
                // The first stage of a locked pack stays pressable to offer the pack.
                levelButtons[index].interactable = unlocked || level == 0;
                levelButtons[index].GetComponentInChildren<Text>().text = unlocked ? SaveManager.Instance.GetCollectedStarsForLevel(pack, level) + "/3" : "-";
            }
        }
    }

    private Button CreateButton(int pack, int level)
    {
        Button button = Instantiate(levelButtonPrefab);
        button.transform.SetParent(levelButtonParent);
        button.onClick.AddListener(() => SelectLevel(pack, level));
        return button;
    }

    public void SelectLevel(int levelPack, int levelNumber)
    {
        if (SaveManager.Instance.IsLevelUnlcokked(levelPack, levelNumber))
        {
            string levelResource = Database.Instance.levelPacks[levelPack].levelResources[levelNumber];
            ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
            StartCoroutine(LoadLevelAfter(new StageData(levelResource, levelPack, levelNumber), ScreenTransition.Instance.transitionTime));
        }
        else if (levelNumber == 0)
        {
            Hashtable data = new Hashtable();
            data[PackLockedPopup.starsData] = ConfigDatabase.Instance.progressConfig.levelpackRequirements[levelPack];
            data[PackLockedPopup.collectedStarsData] = SaveManager.Instance.GetTotalCollectedStars();
            data[PackLockedPopup.levelPackNumberData] = levelPack;
            MenuSystem.popupLayer.OpenPanel(packLockedPopup, data);
        }
    }

    private IEnumerator LoadLevelAfter(StageData stageData, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        Hashtable data = new Hashtable();
        data["stageData"] = stageData;
        SceneLoader.LoadLevel(Scene.Game, data);
    }
}
