using System.Collections;
using UnityEngine;

/// <summary>
/// Cover that hides scene changes. It survives scene loads: a screen covered before a load is
/// uncovered by the next scene.
/// </summary>
public class ScreenTransition : MonoBehaviour
{
    static ScreenTransition instance;

    public float transitionTime = 0.5f;
    public GameObject cover;
    public Animator animator;

    public enum TransitionDirection
    {
        LeftToRight
    }

    /// <summary>
    /// The running transition; one is created when none exists.
    /// </summary>
    public static ScreenTransition Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("ScreenTransition").AddComponent<ScreenTransition>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        cover.SetActive(false);
    }

    /// <summary>
    /// Slides the cover in; it covers the screen after transitionTime.
    /// </summary>
    public void Cover(TransitionDirection direction = default)
    {
        StopAllCoroutines();
        cover.SetActive(true);
        animator.Play("Cover" + direction);
    }

    /// <summary>
    /// Puts the cover up at once, so the new scene starts covered until UnCover.
    /// </summary>
    public void PrepareForUncover()
    {
        StopAllCoroutines();
        cover.SetActive(true);
        animator.Play("Covered");
    }

    /// <summary>
    /// Slides the cover out and hides it after transitionTime.
    /// </summary>
    public void UnCover()
    {
        animator.Play("UnCover");
        StartCoroutine(HideAfter(transitionTime));
    }

    public void HideImmediate()
    {
        StopAllCoroutines();
        cover.SetActive(false);
    }

    IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        cover.SetActive(false);
    }
}
