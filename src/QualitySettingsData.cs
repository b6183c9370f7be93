using System;

/// <summary>
/// Saved graphics quality choice; kept in the save and handed back unchanged by SaveManager.
/// </summary>
[Serializable]
public class QualitySettingsData
{
}
