/*
 * Keeps its GameObject active only when debug mode is on.
 */
using UnityEngine;
using UMU;

public class DebugVoiceMakerGui : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(DebugMode.IsDebug);
    }
}
