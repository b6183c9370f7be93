using System;

/// <summary>
/// Points a stage needs for one, two and three stars; the progress bar runs up to TotalPoints.
/// </summary>
[Serializable]
public class PointsConfig
{
    public int easyPoints;
    public int mediumPoints;
    public int hardPoints;

    public int TotalPoints
    {
        get
        {
            return hardPoints;
        }
    }
}
