/*
 * Wraps the selection machine's Animator. SetState plays the state named like the enum value, and
 * SetTrigger fires the trigger of that name. Enum names must match the Animator's names exactly.
 * Awake fires csopp at once. CharacterSelectGui uses the two times as delays.
 */
using UnityEngine;

public class CharacterSelectMachine : MonoBehaviour
{
    public enum MachineAnimationState
    {
        kinnt,
        bejovetel,
        fortyogas,
        lecsoppen,
        ures,
        bejovetel_ures,
        felszippant,
        fortyogas_finish,
        kimenetel

    }
    public enum MachineAnimationTrigger
    {
        comein_full,
        comein_empty,
        skip,
        csopp

    }


    public Animator animator = null;
    public float dropStartAnimationTime = 0;
    public float dropEndAnimationTime = 0;

    private void Awake()
    {
        SetTrigger(MachineAnimationTrigger.csopp);
    }

    public void SetState(MachineAnimationState state)
    {
        animator.Play(state.ToString());
    }

    public void SetTrigger(MachineAnimationTrigger trigger)
    {
        animator.SetTrigger(trigger.ToString());
    }
}
