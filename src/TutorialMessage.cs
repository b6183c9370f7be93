using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's instruction line on the in-game panel.
/// </summary>
public class TutorialMessage : MonoBehaviour
{
    public Text message;
}
