using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One character of the character select carousel: its ball sprite, the cap coloured by owned
/// and used state, the highlight, and the drop-in and end animations.
/// </summary>
public class SampleCharacter : MonoBehaviour, ISelectHandler
{
    public Image ballImage;
    public Image capImage;
    public GameObject highlight;
    public Animator animator;

    public Color usedCapColor = Color.green;
    public Color ownedCapColor = Color.white;
    public Color lockedCapColor = Color.gray;

    public CharacterConfig characterConfig;

    /// <summary>
    /// Invoked with the id when the character has dropped in.
    /// </summary>
    public Action<CharacterId> onCreatedCharacter = id => { };

    /// <summary>
    /// Raised when the character is selected by pointer or navigation.
    /// </summary>
    public event Action<CharacterId> onSelected = id => { };

    public CharacterId id { get; private set; }

    private Coroutine beginAnimation;

    public void SetBallSprite(string spriteName, CharacterId id)
    {
        this.id = id;
        ballImage.sprite = Resources.Load<Sprite>(spriteName);
    }

    public void SetCapColor(bool owned, bool used)
    {
        capImage.color = used ? usedCapColor : (owned ? ownedCapColor : lockedCapColor);
    }

    public void Selected(bool selected)
    {
        highlight.SetActive(selected);
    }

    /// <summary>
    /// Resets the character to its coloured, not yet dropped state before a new intro.
    /// </summary>
    public void Initialize()
    {
        if (beginAnimation != null)
        {
            StopCoroutine(beginAnimation);
            beginAnimation = null;
        }
        ballImage.color = Color.white;
        ballImage.gameObject.SetActive(false);
    }

    public void StartBeginAnimation(float delay)
    {
        beginAnimation = StartCoroutine(BeginAnimation(delay));
    }

    public void StartEndAnimation(bool quick = false)
    {
        animator.SetTrigger(quick ? "QuickEnd" : "End");
        if (quick)
        {
            ballImage.gameObject.SetActive(false);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        onSelected(id);
    }

    private IEnumerator BeginAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);
        beginAnimation = null;
        ballImage.gameObject.SetActive(true);
        animator.SetTrigger("Begin");
        onCreatedCharacter(id);
    }
}
