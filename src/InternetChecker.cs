using System;
using UnityEngine;

/// <summary>
/// Tells callers whether the device can reach the internet, from the network state the device
/// reports.
/// </summary>
public class InternetChecker : MonoBehaviour
{
    static InternetChecker instance;

    /// <summary>
    /// The scene's checker; one is created when the scene has none.
    /// </summary>
    public static InternetChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("InternetChecker").AddComponent<InternetChecker>();
            }

            return instance;
        }
    }

    public void IsConnected(Action<bool> callback)
    {
        callback(Application.internetReachability != NetworkReachability.NotReachable);
    }
}
