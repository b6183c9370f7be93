/*
 * Its public method invokes a static Action that starts out empty.
 */
using UnityEngine;

public class StartMachineAnimationController : MonoBehaviour
{
    public static System.Action onFortyogas = () =>
    {
        
    };

    public void Fortyog()
    {
        onFortyogas();
    }
}
