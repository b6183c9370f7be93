/*
 * Keeps one PluginManager alive across scenes and builds its four platform services once, in
 * Awake, from the detected platform.
 */
using UnityEngine;

/// <summary>
/// Holds the platform services (game platform, purchases, analytics, cloud save). Created on
/// first use and kept across scenes.
/// </summary>
public class PluginManager : MonoBehaviour
{
    static PluginManager instance;

    public static PluginManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<PluginManager>();
            }
            if (!instance)
            {
                // AddComponent runs Awake at once, which sets instance, so the getter returns the
                // new object.
                new GameObject("PluginManager").AddComponent<PluginManager>();
            }
            return instance;
        }
    }

    public GamePlatform GamePlatform { get; private set; }
    public Microtransactions Microtransactions { get; private set; }
    public Analytics Analytics { get; private set; }
    public CloudSave CloudSave { get; private set; }

    private void Awake()
    {
        // A second copy, e.g. one placed in a later scene, destroys itself so the services are
        // built only once.
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        string platform = PlatformChecker.PlatformType.ToString();
        GamePlatform = new GamePlatform(platform);
        Microtransactions = new Microtransactions(platform);
        Analytics = new Analytics();
        // CloudSave takes GamePlatform, so GamePlatform must be built first.
        CloudSave = new CloudSave(GamePlatform, PlatformChecker.PlatformType == PlatformTypes.IOS);
    }
}
