using System;

/// <summary>
/// A pack of stages; levelResources holds the resource name of each level, in play order.
/// </summary>
[Serializable]
public class LevelPack
{
    public string[] levelResources;
}
