using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The circle drawn under a tap: green on the beat, red off it; it hides itself after showTime.
/// </summary>
public class TapCircle : MonoBehaviour
{
    public Image image;
    public Animator animator;
    public float showTime = 0.5f;

    public void Play(Color color, bool bad)
    {
        image.color = color;
        animator.SetTrigger(bad ? "Bad" : "Good");
        StopAllCoroutines();
        StartCoroutine(HideAfter(showTime));
    }

    private IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
