using System;

/// <summary>
/// Per character data: the sprite to load and the number of rewarded videos that unlock it
/// (0 means it is sold by in-app purchase).
/// </summary>
[Serializable]
public class CharacterConfig
{
    public string spriteResourceName;
    public int videoPrice;
}
