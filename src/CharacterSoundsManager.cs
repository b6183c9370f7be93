using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The sounds each character makes for the ball's actions, read from
/// Resources/Audio/CharacterSounds.json. An action may have several variants, played in order
/// (every caller asks for SoundPlayMode.Normal).
/// </summary>
public class CharacterSoundsManager : MonoBehaviour
{
    [Serializable]
    public class ActionSounds
    {
        public BallActionType action;
        public SoundType[] sounds;
        [JsonIgnore]
        public int played;
    }

    [Serializable]
    public class CharacterSounds
    {
        public CharacterId character;
        public float pitch;
        public ActionSounds[] actions;
    }

    private class Entries
    {
        public CharacterSounds[] characters;
    }

    public CharacterSounds[] characters;

    void Awake()
    {
        if (characters == null || characters.Length == 0)
        {
            var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
            characters = JsonSerializer.Deserialize<Entries>(Resources.Load<TextAsset>("Audio/CharacterSounds").text, options).characters;
        }
    }

    /// <summary>
    /// Null when the character has no sound for the action; pitch is the character's pitch.
    /// </summary>
    public SoundType? GetSoundType(CharacterId characterId, BallAction action, out float pitch, SoundPlayMode mode)
    {
        pitch = 1f;
        CharacterSounds character = Array.Find(characters, c => c.character == characterId);
        ActionSounds sounds = character == null ? null : Array.Find(character.actions, a => a.action == action.action);
        if (sounds == null || sounds.sounds.Length == 0)
        {
            return null;
        }

        pitch = character.pitch;
        int index = sounds.played % sounds.sounds.Length;
        sounds.played++;

        return sounds.sounds[index];
    }

    public IEnumerable<SoundType> GetAllSoundForCharacter(CharacterId characterId)
    {
        CharacterSounds character = Array.Find(characters, c => c.character == characterId);
        if (character == null)
        {
            return new SoundType[0];
        }

        return character.actions.SelectMany(a => a.sounds).Distinct().ToArray();
    }
}
