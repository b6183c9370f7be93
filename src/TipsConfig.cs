using System;

/// <summary>
/// The tip families shown on the results screen for each way a run can end.
/// </summary>
[Serializable]
public class TipsConfig
{
    public TipConfig dailyFinished;
    public TipConfig diedOnDaily;
    public TipConfig stageFinished;
    public TipConfig diedOnHard;
    public TipConfig diedElsewhere;
}
