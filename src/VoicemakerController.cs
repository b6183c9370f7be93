using System;
using UnityEngine;

/// <summary>
/// The voice maker's event: onSavedVoice is raised with the type of a newly saved voice file.
/// </summary>
public class VoicemakerController : MonoBehaviour
{
    public static Action<VoiceType> onSavedVoice = (VoiceType type) => { };
}
