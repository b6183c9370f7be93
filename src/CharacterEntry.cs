using System;

/// <summary>
/// One character of the Database, in carousel order: its id and its config.
/// </summary>
[Serializable]
public class CharacterEntry
{
    public CharacterId id;
    public CharacterConfig character;
}
