using System;

/// <summary>
/// Numbers of the first and last tutorial sections; section N loads the level "tutorial" + N.
/// </summary>
[Serializable]
public class TutorialConfig
{
    public int firstTutorial;
    public int lastTutorial;
}
