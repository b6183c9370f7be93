/*
 * Fires Animator triggers for a full or empty entrance or an intro skip, and holds a drop
 * duration.
 */
using UnityEngine;

public class StartMachine : MonoBehaviour
{
    public Animator animator;
    public float dropAnimationTime;

    public void ComeInFull()
    {
        animator.SetTrigger("comein_full");
    }
    public void ComeInEmpty()
    {
        animator.SetTrigger("comein_empty");
    }

    public void SkipIntroAnim()
    {
        animator.SetTrigger("skip");
    }
}
