using System;

/// <summary>
/// A family of localized tips: keys run from key + ".1" to key + "." + number.
/// </summary>
[Serializable]
public class TipConfig
{
    public string key;
    public int number;
}
