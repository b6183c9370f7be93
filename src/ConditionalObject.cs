using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A GUI variant that is shown only on the platforms it lists.
/// </summary>
public class ConditionalObject : MonoBehaviour
{
    public List<EnabledPlatformTypes> enabledPlatformTypes = new List<EnabledPlatformTypes>();

    /// <summary>
    /// Shows or hides the object at once, so activeSelf can be read right after.
    /// </summary>
    public void Check()
    {
        bool valid = false;
        foreach (EnabledPlatformTypes type in enabledPlatformTypes)
        {
            if (EnabledPlatformType.ValidPlatform(type))
            {
                valid = true;
            }
        }

        gameObject.SetActive(valid);
    }
}
