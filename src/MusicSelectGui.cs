using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses the in-game music before a run. The songs are listed in musicList, one button each
/// (musicButtons, same order); only owned songs can be chosen.
/// </summary>
public class MusicSelectGui : MenuPanel
{
    public static Action onOpenedMusicSelectGUI = () => { };
    public static Action onWillCloseMusicSelectGUI = () => { };

    public List<MusicType> musicList;
    public List<Button> musicButtons;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        // Once the player has seen this panel, the in-game panel stops pointing at its button.
        PlayerPrefs.SetInt("MusicSelectAlreadyOpened", 1);
        for (int i = 0; i < musicButtons.Count; i++)
        {
            musicButtons[i].interactable = SaveManager.Instance.HasMusic(musicList[i]);
        }
        onOpenedMusicSelectGUI();
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
        onWillCloseMusicSelectGUI();
    }

    public void ButtonMusicPressed(int index)
    {
        MusicType music = musicList[index];
        if (!SaveManager.Instance.HasMusic(music))
        {
            return;
        }
        SaveManager.Instance.SetSelectedMusic(music);
        GameController.Instance.onMusicSelected(music);
    }
}
