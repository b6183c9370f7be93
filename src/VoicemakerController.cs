using System;
using UnityEngine;

/// <summary>
/// Records the player's voices. onSavedVoice is raised with the type of a newly saved voice file.
/// </summary>
public class VoicemakerController : MonoBehaviour
{
    public static Action<VoiceType> onSavedVoice = (VoiceType type) => { };
}
