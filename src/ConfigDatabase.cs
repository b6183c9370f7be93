using UnityEngine;
using System.Text.Json;

/// <summary>
/// Game tuning read from Resources/Config/config.json in Awake, which also sets Instance, so the
/// data is usable right after the object is created.
/// </summary>
public class ConfigDatabase : MonoBehaviour
{
    public static ConfigDatabase Instance { get; private set; }

    public PointsConfig pointsConfig;
    public ProgressConfig progressConfig;
    public int stagesInPack;
    public LevelConfig levelConfig;
    public FeatureConfig featureConfig;
    public StoreCoinsConfig storeCoinsConfig;
    public DailyCoinsConfig dailyCoinsConfig;
    public TipsConfig tipsConfig;
    public TutorialConfig tutorialConfig;
    /// <summary>
    /// Coins one roll of the slot machine costs.
    /// </summary>
    public int slotmachinePrice;
    /// <summary>
    /// Coins a checkpoint costs, by checkpoint value; values past the end use the last entry.
    /// </summary>
    int[] checkpointCosts;

    void Awake()
    {
        Instance = this;

        var options = new JsonSerializerOptions { IncludeFields = true };
        var root = JsonDocument.Parse(Resources.Load<TextAsset>("Config/config").text).RootElement;
        pointsConfig = root.GetProperty("pointsConfig").Deserialize<PointsConfig>(options);
        progressConfig = root.GetProperty("progressConfig").Deserialize<ProgressConfig>(options);
        stagesInPack = root.GetProperty("stagesInPack").GetInt32();
        levelConfig = root.GetProperty("levelConfig").Deserialize<LevelConfig>(options);
        featureConfig = root.GetProperty("featureConfig").Deserialize<FeatureConfig>(options);
        storeCoinsConfig = root.GetProperty("storeCoinsConfig").Deserialize<StoreCoinsConfig>(options);
        dailyCoinsConfig = root.GetProperty("dailyCoinsConfig").Deserialize<DailyCoinsConfig>(options);
        tipsConfig = root.GetProperty("tipsConfig").Deserialize<TipsConfig>(options);
        tutorialConfig = root.GetProperty("tutorialConfig").Deserialize<TutorialConfig>(options);
        checkpointCosts = root.GetProperty("checkpointCosts").Deserialize<int[]>(options);
        slotmachinePrice = root.GetProperty("slotmachinePrice").GetInt32();
    }

    /// <summary>
    /// 0 means the checkpoint is free.
    /// </summary>
    public int GetCheckpointCostForValue(int lastCheckpointValue)
    {
        return checkpointCosts[Mathf.Clamp(lastCheckpointValue, 0, checkpointCosts.Length - 1)];
    }
}
