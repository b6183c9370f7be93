/*
 * Announces an unlocked level pack by name. It either counts the needed stars up over one second
 * or, when WithoutStarsData is present, hides the star objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackUnlockedPopup : MenuPanel
{
    public const string NeededStarsData = "neededStars";
    public const string LevelPackNameData = "levelPackName";
    public const string WithoutStarsData = "withoutStars";
    public Text starsText;
    public Text packNameText;
    public GameObject[] hideIfWithoutStars;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        // This is read before the branch, so it must be a boxed int even when the stars are
        // hidden.
        int neededStars = (int)data[NeededStarsData];
        string packNameReceived = (string)data[LevelPackNameData];
        packNameText.text = packNameReceived;

        if (data.ContainsKey(WithoutStarsData))
        {
            for (int i = 0; i < hideIfWithoutStars.Length; ++i)
            {
                hideIfWithoutStars[i].gameObject.SetActive(false);
            }
        }
        else
        {
            StartCoroutine(RollUpStarsCoroutine(neededStars, 1.0f));
        }
    }

    /// <summary>
    /// Spreads the count over the given seconds. For example, 20 stars over 1.0 s waits 0.05 s per
    /// step and shows 0/20 through 20/20 in 21 updates.
    /// </summary>
    private IEnumerator RollUpStarsCoroutine(int stars, float seconds)
    {
        var delay = seconds / stars;

        var current = 0;
        while (current <= stars)
        {
            starsText.text = $"{current}/{stars}";
            ++current;
            yield return new WaitForSeconds(delay);
        }
    }
}
