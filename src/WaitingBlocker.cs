using UnityEngine;

/// <summary>
/// Full-screen blocker shown while the game waits for a service; back input is ignored while it
/// is up. Show and Hide set an on/off state, so two Shows are undone by one Hide.
/// </summary>
public class WaitingBlocker : MonoBehaviour
{
    static WaitingBlocker instance;

    public GameObject blocker;

    /// <summary>
    /// The scene's blocker; one is created when the scene has none.
    /// </summary>
    public static WaitingBlocker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("WaitingBlocker").AddComponent<WaitingBlocker>();
            }

            return instance;
        }
    }

    public bool IsWaiting { get; private set; }

    void Awake()
    {
        instance = this;
        blocker.SetActive(false);
    }

    public void ShowWaitingBlocker()
    {
        IsWaiting = true;
        blocker.SetActive(true);
    }

    public void HideWaitingBlocker()
    {
        IsWaiting = false;
        blocker.SetActive(false);
    }
}
