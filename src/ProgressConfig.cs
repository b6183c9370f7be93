using System;

/// <summary>
/// Total stars needed to unlock each level pack, by pack index; a pack past the end is locked
/// unless bought.
/// </summary>
[Serializable]
public class ProgressConfig
{
    public int[] levelpackRequirements;
}
