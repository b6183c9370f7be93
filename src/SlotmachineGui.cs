using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Slot machine panel opened from the results screen. Its GameObject name must contain
/// "Slotmachine", which AudioEvents checks. A roll costs ConfigDatabase's slotmachinePrice and wins
/// one of the music select's songs that the player does not own yet.
/// </summary>
public class SlotmachineGui : MenuPanel
{
    public static Action onVendingMachineRolling;
    public static Action onVendingMachineEnd;

    public NotEnoughCoinsPopup coinPopup;
    public MusicSelectGui musicSelectGui;
    public Button rollButton;
    public Text musicNameText;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        rollButton.interactable = GetNotOwnedMusic().Count > 0;
    }

    public void ButtonRollPressed()
    {
        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        int price = ConfigDatabase.Instance.slotmachinePrice;

        if (coins < price)
        {
            Hashtable data = new Hashtable();
            data.Add(NotEnoughCoinsPopup.DifferenceData, price - coins);
            MenuSystem.popupLayer.OpenPanel(coinPopup, data);
            return;
        }

        SaveManager.Instance.ReduceCoins(price, "Slotmachine");
        rollButton.interactable = false;
        onVendingMachineRolling?.Invoke();
        StartCoroutine(EndRollAfter(2f));
    }

    /// <summary>
    /// The roll lasts as long as the rolling sound (2 s).
    /// </summary>
    IEnumerator EndRollAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        List<MusicType> notOwnedMusic = GetNotOwnedMusic();
        MusicType music = notOwnedMusic[UnityEngine.Random.Range(0, notOwnedMusic.Count)];
        SaveManager.Instance.AddOwnedMusic(music);
        onVendingMachineEnd?.Invoke();
        musicNameText.text = LanguageManager.Instance.GetTextValue("Music.Name." + music);
        rollButton.interactable = notOwnedMusic.Count > 1;
    }

    List<MusicType> GetNotOwnedMusic()
    {
        List<MusicType> notOwnedMusic = new List<MusicType>();
        foreach (MusicType music in musicSelectGui.musicList)
        {
            if (!SaveManager.Instance.HasMusic(music))
            {
                notOwnedMusic.Add(music);
            }
        }

        return notOwnedMusic;
    }
}
