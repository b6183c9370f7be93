/*
 * A toggleable group of sub-buttons. An animator bool named Open drives the visuals, while the
 * opened flag and the enabled state of the listed buttons follow it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Subbuttons : MonoBehaviour
{
    private const string OpenParameter = "Open";

    public Animator animator;
    public Button[] objectsToHide;

    private int openParameterHash;
    private bool opened;

    public bool IsOpened { get { return this.opened; } }

    void Awake()
    {
        // The hash is computed in Awake, so Open and Close rely on Awake having run first.
        this.openParameterHash = Animator.StringToHash(OpenParameter);
    }

    public void Reset()
    {
        // Reset clears the flag and disables the buttons without touching the animator bool.
        this.opened = false;
        this.SetObjectsActive(false);
    }

    public void Open()
    {
        this.animator.SetBool(this.openParameterHash, true);
        this.opened = true;
        this.SetObjectsActive(true);
    }

    public void Close()
    {
        this.animator.SetBool(this.openParameterHash, false);
        this.opened = false;
        this.SetObjectsActive(false);
    }

    public void Toggle()
    {
        if (this.opened)
        {
            this.Close();
        }
        else
        {
            this.Open();
        }
    }

    void SetObjectsActive(bool active)
    {
        if (objectsToHide != null)
        {
            foreach (Button b in objectsToHide)
            {
                // Disables only the Button components; the game objects stay active.
                b.enabled = active;
            }
        }
    }
}
