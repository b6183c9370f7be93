/*
 * Turns menu, advert and gameplay events into sound effects, three-lane music and user-recorded
 * voice clips, all played through one NativeSourceManager. Start preloads shared sounds and
 * subscribes to static GUI, save and advert events, and OnDestroy removes those same handlers. A
 * menu scene then calls InitializeMenuAudio, while a game scene calls InitializeGameAudio, which
 * hooks GameController events; its onInitialized callback loads music and starts coroutines that
 * load voices and character sounds 0.15 s apart. The flags endGame, successEndGame, laneChange and
 * gameStarted are shared by the handlers to decide which sounds fit the current phase. Wherever a
 * saved voice recording is mapped to a sound type, that recording plays in place of the stock
 * sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZalderexMoreGames;
using UnityEngine;

public class AudioEvents : MonoBehaviour
{
    /// <summary>
    /// When set, Initialize instantiates this prefab as a child of this object and stores the copy
    /// in audioDatabase. The lookups further down go through AudioDatabase.Instance rather than
    /// that field.
    /// </summary>
    public AudioDatabase audioDatabasePrefab;
    public NativeSourceManager player;
    public CharacterSoundsManager characterSoundsManager;

    [HideInInspector]
    public AudioDatabase audioDatabase;

    /// <summary>
    /// Set by OnGameEnded and cleared by OnGameInitialized. While it is set, both lane-change
    /// handlers return at once, and it is one of the conditions for the results blink sound.
    /// </summary>
    private bool endGame;

    /// <summary>
    /// Holds the outcome passed to OnGameEnded. The blink sound in OnBallBlinkInResults plays only
    /// when this is false.
    /// </summary>
    private bool successEndGame;

    /// <summary>
    /// Set when the ball jumps up exactly one lane, just after Game_Jumped_Up has played, so that
    /// OnBallAction skips the sound for the next SpringNow action. It is cleared by that skip or by
    /// the landing handler.
    /// </summary>
    private bool laneChange;

    /// <summary>
    /// Becomes true 0.1 s after OnGameStarted and false in OnGameEnded. Checkpoint sounds play only
    /// while it is true.
    /// </summary>
    private bool gameStarted;

    /// <summary>
    /// Rebuilt from scratch by each LoadAllVoice run. It holds only the saved voice types whose
    /// names contain "Jump", and it stays null until the first run.
    /// </summary>
    private List<VoiceType> jumpVoiceList;

    private CharacterId usedCharacter;

    /// <summary>
    /// Base track for the easy lane. GetIngameMusicType derives the medium and hard tracks from it.
    /// </summary>
    private MusicType ingameEasyMusic = MusicType.Ingame001;

    /// <summary>
    /// Master volume captured when an interstitial opens, so that it can be written back when the
    /// interstitial closes.
    /// </summary>
    private float masterVolumeBeforeInterstitial = 1f;

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    void OnDestroy()
    {
        Release();
    }

    private void Initialize()
    {
        if (audioDatabasePrefab != null)
        {
            audioDatabase = Instantiate(audioDatabasePrefab);
            audioDatabase.transform.parent = transform;
        }

        // The sound category is set up here, before the Load calls below add clips to it.
        player.Initialize(3, NativeAudioType.Sound);

        player.Load(SoundType.Game_StartAnim_01);
        player.Load(SoundType.Game_EndAnim_01);
        player.Load(SoundType.Game_Blob_Reveal_01);
        player.Load(SoundType.Game_Jumped_Up);

        player.Load(SoundType.GUI_Reveal);
        player.Load(SoundType.GUI_Tap);

        player.Load(SoundType.Game_VendingMachine_Rolling);
        player.Load(SoundType.Game_VendingMachine_Win);
        player.Load(SoundType.Game_Checkpoint);
        player.Load(SoundType.Game_Coins);

        player.Load(SoundType.Game_ShieldBreak);

        // Every subscription here is removed again in Release. These are static events, so a
        // handler left attached would keep this destroyed component referenced and still called;
        // any handler added here needs a matching removal there.
        MenuPanel.OnOpenedEventForSound += OnOpenedPanel;
        MenuPanel.OnClosedEvent += OnClosedMenuPanel;
        ButtonController.onPlayClickSoundEvent += OnButtonClick;

        NativeAudioSource.onEndFadeIn += OnEndFadeIn;

        CharacterSelectGui.onSkipAnimations += OnSkipAnimations;
        CharacterSelectGui.onStartMachineCreateCharacter += OnStartMachineCreateCharacter;
        CharacterSelectGui.onStartMachineDestroyCharacter += OnStartMachineDestroyCharacter;
        CharacterSelectGui.onCreatedCharacter += OnCreatedCharacter;

        SlotmachineGui.onVendingMachineRolling += OnVendingMachineRolling;
        SlotmachineGui.onVendingMachineEnd += OnVendingMachineEnd;

        ResultsGui.onLightUpStarsEvent += OnLightUpStarsEvent;
        ResultsGui.onCoinAnimationFinishedEvent += OnCoinAnimationFinishedEvent;

        SaveManager.onReduceCoinsEvent += OnReduceCoinsEvent;

        VoicemakerController.onSavedVoice += OnSavedVoice;

        StartMachineAnimationController.onFortyogas += OnFortyogas;

        MusicSelectGui.onOpenedMusicSelectGUI += OnOpenedMusicSelectGUI;
        MusicSelectGui.onWillCloseMusicSelectGUI += OnWillCloseMusicSelectGUI;

        AdvertManager.onInterstitalOpened += OnInterstitalOpened; 
        AdvertManager.onVideoAdOpened += OnVideoAdOpened;
    }

    private void Release()
    {
        MenuPanel.OnOpenedEventForSound -= OnOpenedPanel;
        MenuPanel.OnClosedEvent -= OnClosedMenuPanel;
        ButtonController.onPlayClickSoundEvent -= OnButtonClick;

        NativeAudioSource.onEndFadeIn -= OnEndFadeIn;

        CharacterSelectGui.onSkipAnimations -= OnSkipAnimations;
        CharacterSelectGui.onStartMachineCreateCharacter -= OnStartMachineCreateCharacter;
        CharacterSelectGui.onStartMachineDestroyCharacter -= OnStartMachineDestroyCharacter;
        CharacterSelectGui.onCreatedCharacter -= OnCreatedCharacter;

        SlotmachineGui.onVendingMachineRolling -= OnVendingMachineRolling;
        SlotmachineGui.onVendingMachineEnd -= OnVendingMachineEnd;

        ResultsGui.onLightUpStarsEvent -= OnLightUpStarsEvent;
        ResultsGui.onCoinAnimationFinishedEvent -= OnCoinAnimationFinishedEvent;

        SaveManager.onReduceCoinsEvent -= OnReduceCoinsEvent;

        VoicemakerController.onSavedVoice -= OnSavedVoice;
        StartMachineAnimationController.onFortyogas -= OnFortyogas;

        MusicSelectGui.onOpenedMusicSelectGUI -= OnOpenedMusicSelectGUI;
        MusicSelectGui.onWillCloseMusicSelectGUI -= OnWillCloseMusicSelectGUI;

        AdvertManager.onInterstitalOpened -= OnInterstitalOpened;
        AdvertManager.onVideoAdOpened -= OnVideoAdOpened;
    }

    /// <summary>
    /// Resets the player for the menu: native music is turned off, every category is unloaded,
    /// music and sound are re-initialized, and Menu001 is loaded and played. The More Games panel
    /// events pause and resume that same track.
    /// </summary>
    public void InitializeMenuAudio()
    {
        player.isNativeMusicAllowed = false;
        player.UnloadAll(NativeAudioType.Music);
        player.UnloadAll(NativeAudioType.Sound);
        player.UnloadAll(NativeAudioType.Voice);

        player.Initialize(4, NativeAudioType.Music);
        player.Initialize(3, NativeAudioType.Sound);


        player.Load(MusicType.Menu001);

        player.Play(MusicType.Menu001, 1, false);

        MoreGamesPanelController.Instance.onShow += OnShowMoreGames;
        MoreGamesPanelController.Instance.onHide += OnHideMoreGames;
    }

    /// <summary>
    /// Called with the track the player picked; it becomes the easy-lane base track. The handlers
    /// hooked up here drive all in-game audio, starting with OnGameInitialized.
    /// </summary>
    public void InitializeGameAudio(MusicType selectedMusic)
    {
        player.isNativeMusicAllowed = true;

        GameController.Instance.onGameStarted += OnGameStarted;
        GameController.Instance.onCheckpoint += OnCheckpoint;
        GameController.Instance.onGameEnded += OnGameEnded;
        GameController.Instance.onInitialized += OnGameInitialized;
        GameController.Instance.ballController.onBallAction += OnBallAction;
        GameController.Instance.onBallAppeared += OnBallAppeared;
        GameController.Instance.onPickup += OnPickUp;
        GameController.Instance.levelController.onGlassTileCrackEvent += OnGlassTileCrack;
        GameController.Instance.ballController.onGlassTileBreakEvent += OnGlassTileBreak;
        GameController.Instance.onMusicSelected += OnChangeIngameMusicType;
        GameController.Instance.onShieldUsed += OnShieldUsed;

        ingameEasyMusic = selectedMusic;

        // The music fade time is one beat long, so the FadeIn calls made on lane changes take
        // exactly one beat.
        player.musicFadeTime = BeatController.Instance.Timeline.GetBeatLength();
    }

    /// <summary>
    /// A true flag means the interstitial has opened and a false flag means it has closed. Muting
    /// happens through the saved master volume rather than through the player.
    /// </summary>
    public void OnInterstitalOpened(bool opened)
    {
        if (opened)
        {
            // Interstitials mute through the saved master volume. Closing restores the earlier
            // value.
            masterVolumeBeforeInterstitial = SaveManager.Instance.MasterVolume;
            SaveManager.Instance.MasterVolume = 0f;

            Debug.Log("MUSIC OFF");
        }
        else
        {
            SaveManager.Instance.MasterVolume = masterVolumeBeforeInterstitial;
            Debug.Log("MUSIC ON");
        }
    }
    /// <summary>
    /// The open/closed flag is passed straight through as the mute state. Exceptions from the
    /// player are logged so that the advert callback still completes.
    /// </summary>
    public void OnVideoAdOpened(bool opened)
    {
        if (opened)
        {
            try
            {
                player.MuteAllSoundAndMusic(opened);
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }

            Debug.Log("MUSIC OFF");
        }
        else
        {
            try
            {
                player.MuteAllSoundAndMusic(opened);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Debug.Log("MUSIC ON");
        }
    }

    private void OnEndFadeIn()
    {
        
    }

    #region MenuGUI

    /// <summary>
    /// Unity's overloaded equality makes a destroyed component compare equal to null. This check
    /// therefore stops a static event that fires after destruction from starting a coroutine on a
    /// dead object.
    /// </summary>
    private void OnOpenedPanel(int buttonAnimatonNumber, float buttonAnimatonDelay, bool buttonAnimationFirst)
    {
        if (this != null)
            StartCoroutine(StartOpenedPanelSounds(buttonAnimatonNumber, buttonAnimatonDelay,buttonAnimationFirst));
    }

    private void OnClosedMenuPanel()
    {

    }

    /// <summary>
    /// After waiting one frame, this plays GUI_Reveal once for each animated button.
    /// buttonAnimationFirst decides whether the sound comes before or after each delay. For
    /// example, with 3 buttons and a 0.1 s delay, the sounds land at about 0, 0.1 and 0.2 s when
    /// the flag is true, and at 0.1, 0.2 and 0.3 s when it is false.
    /// </summary>
    private IEnumerator StartOpenedPanelSounds(int buttonAnimatonNumber, float buttonAnimatonDelay, bool buttonAnimationFirst)
    {
        yield return null;

        for (int i = 0; i < buttonAnimatonNumber; i++)
        {
            if (buttonAnimationFirst)
            {
                player.Play(SoundType.GUI_Reveal, null, 4);
                yield return new WaitForSeconds(buttonAnimatonDelay);
            }
            else
            {
                yield return new WaitForSeconds(buttonAnimatonDelay);
                player.Play(SoundType.GUI_Reveal, null, 4);
            }
        }
    }

    private void OnVendingMachineRolling()
    {
        player.Play(SoundType.Game_VendingMachine_Rolling, null, 4);
    }

    private void OnVendingMachineEnd()
    {
        player.Play(SoundType.Game_VendingMachine_Win, null, 4);
    }

    private void OnStartMachineCreateCharacter()
    {
        player.Play(SoundType.Game_StartAnim_01, null, 4);
    }

    private void OnStartMachineDestroyCharacter()
    {
        player.Play(SoundType.Game_EndAnim_01, null, 4);
    }

    /// <summary>
    /// The reveal sound plays first, and then any start or end machine animation sound that is
    /// still running is cut off.
    /// </summary>
    private void OnCreatedCharacter(CharacterId characterId)
    {
        PlayPitchedRevealSound(characterId);
        OnSkipAnimations();
    }

    /// <summary>
    /// The character sound manager supplies both the reveal sound type and its pitch. That pitch is
    /// passed as pitchIn, so it is used only when no saved voice replaces the sound.
    /// </summary>
    private void PlayPitchedRevealSound(CharacterId characterId)
    {
        float pitch = 1;
        SoundType? type = characterSoundsManager.GetSoundType(characterId, new BallAction(BallActionType.Reveal), out pitch, SoundPlayMode.Normal);
        PlaySoundOrVoice(type.Value, false, pitch);
    }

    private void OnSkipAnimations()
    {
        player.Stop(SoundType.Game_StartAnim_01);
        player.Stop(SoundType.Game_EndAnim_01);
    }

    /// <summary>
    /// SoundType.None means the button has no click sound.
    /// </summary>
    private void OnButtonClick(SoundType type)
    {
        if (type != SoundType.None)
            player.Play(type, null, 4);
    }

    private void OnReduceCoinsEvent()
    {
        player.Play(SoundType.Game_Coins, null, 4);
    }

    private void OnHideMoreGames()
    {
        player.Resume(MusicType.Menu001);
    }

    private void OnShowMoreGames()
    {
        player.Pause(MusicType.Menu001);
    }

    /// <summary>
    /// Native music is switched off and the menu track is paused while the music selector is open.
    /// The track resumes when OnWillCloseMusicSelectGUI runs.
    /// </summary>
    private void OnOpenedMusicSelectGUI()
    {
        NativeSourceManager.Instance.isNativeMusicAllowed = false;
        player.Pause(MusicType.Menu001);
    }

    /// <summary>
    /// Unloading and then loading again replaces the cached clip with the recording that was just
    /// saved.
    /// </summary>
    private void OnSavedVoice(VoiceType type)
    {
        player.Unload(type);
        player.Load(type);
    }

    /// <summary>
    /// All music is stopped before the menu track resumes. The voice set is then reloaded, because
    /// recordings may have changed while the selector was open.
    /// </summary>
    private void OnWillCloseMusicSelectGUI()
    {
        player.StopAllMusic();
        player.Resume(MusicType.Menu001);
        StartCoroutine(LoadAllVoice(reloaded: true));
    }
    #endregion

    #region InGame

    /// <summary>
    /// This is the start of a game session. The order matters: the character is read, endGame is
    /// cleared and the saved voice list is matched against the files on disk before music and voice
    /// loading begins, because LoadAllVoice and GetEqualsVoice both rely on that list.
    /// </summary>
    private void OnGameInitialized()
    {
        usedCharacter = SaveManager.Instance.GetUsedCharacter();

        endGame = false;

        CkeckVoiceFiles();

        GameController.Instance.ballController.onLaneChangeFromTo += OnLaneChange;
        GameController.Instance.ballController.onLaneChange += OnLaneChange;
        GameController.Instance.onGameWillExit += OnGameWillExit;

        // In the tutorial, its bpm picks the music: 100 loads Tutorial100, 140 loads Tutorial140,
        // and any other value re-initializes music and loads Ingame001. OnGameStarted makes the
        // same choice when playing.
        if (GameController.Instance.IsTutorial)
        {
            if (GameController.Instance.tutorialData.bpm == 100)
            {
                player.Load(MusicType.Tutorial100, false);
            }
            else if (GameController.Instance.tutorialData.bpm == 140)
            {
                player.Load(MusicType.Tutorial140, false);
            }
            else
            {
                player.Initialize(4, NativeAudioType.Music);
                player.Load(MusicType.Ingame001, false);
            }
        }
        else
        {
            MusicType[] types;
            GetIngameMusicType(out types);

            try
            {
                // The three lane tracks are loaded only when audio data exists for the first one.
                // Any exception is logged, so music loading cannot stop the rest of the setup.
                if (AudioDatabase.Instance.GetAudioData(types[0]) != null)
                {
                    player.Initialize(4, NativeAudioType.Music);
                    player.Load(types);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        StartCoroutine(LoadAllVoice(false));
        StartCoroutine(LoadAllCharacterAndGameSound());
        StartCoroutine(PlayStartMachineSound());

        GameController.Instance.ballController.ball.onBallBlink += OnBallBlinkInResults;
    }

    /// <summary>
    /// Loads one clip every 0.15 s instead of all at once. For a character with 4 sounds, the
    /// character clips take 0.6 s and the 12 fixed clips each wait 0.15 s first, so the last load
    /// happens about 2.4 s after the start.
    /// </summary>
    private IEnumerator LoadAllCharacterAndGameSound()
    {
        float delay = 0.15f;
        var types = characterSoundsManager.GetAllSoundForCharacter(usedCharacter);

        foreach (SoundType type in types)
        {
            player.Load(type);
            yield return new WaitForSeconds(delay);
        }

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Jumped_Up);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.SuccessEnd);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Die_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.GUI_Blink_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_PickUp_Coin_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Pickup_Star_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.ResultsStars_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.ResultsStars_02);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.ResultsStars_03);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Bubbles_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Glass_Platform_01);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Glass_Platform_Smash_01);
    }

    /// <summary>
    /// Plays only after a failed game, and not while the slot machine panel is open.
    /// </summary>
    private void OnBallBlinkInResults()
    {
        if (endGame && !successEndGame && !IsActiveSlotMachinePanel())
        {
            player.Play(SoundType.GUI_Blink_01, null, 4f);
        }
    }

    /// <summary>
    /// The half-second delay lets the scene settle before the start sound plays, and restarts skip
    /// it entirely. PlaySoundOrVoice lets a saved recording stand in for the sound.
    /// </summary>
    private IEnumerator PlayStartMachineSound()
    {
        yield return new WaitForSeconds(0.5f);

        if (!GameController.Instance.IsRestarted)
        {
            PlaySoundOrVoice(SoundType.Game_StartAnim_01);
        }
    }

    /// <summary>
    /// Outside the tutorial, the ball's height gives the starting lane. If all three lane tracks
    /// are the same, one track plays on slot 0 with the flag false. Otherwise each track gets its
    /// own slot, and the flag is false only for the current lane's track, with Bonus sharing Hard's
    /// track. For example, on Medium only types[1] gets false.
    /// </summary>
    private void OnGameStarted()
    {
        if (GameController.Instance.IsTutorial)
        {
            if (GameController.Instance.tutorialData.bpm == 100)
            {
                player.Play(MusicType.Tutorial100, 1, false);
            }
            else if (GameController.Instance.tutorialData.bpm == 140)
            {
                player.Play(MusicType.Tutorial140, 1, false);
            }
            else
            {
                player.Play(MusicType.Ingame001, 1, false);
            }
        }
        else
        {
            LaneType difficulty;
            Position position = GameController.Instance.ballController.ball.GetPosition();

            difficulty = LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);

            MusicType[] types;

            GetIngameMusicType(out types);

            if (types[0] == types[1] && types[1] == types[2])
            {
                player.Play(types[0], 0, false);
            }
            else
            {
                player.Play(types[0], 1, difficulty != LaneType.Easy);
                player.Play(types[1], 2, difficulty != LaneType.Medium);
                player.Play(types[2], 3, difficulty != LaneType.Hard && difficulty != LaneType.Bonus);
            }
        }

        // The start animation sound, or its recorded replacement, ends as play begins.
        StopSoundOrVoice(SoundType.Game_StartAnim_01);

        StartCoroutine(StartSlowGameEvent());
    }

    private void OnGameWillExit()
    {
        player.Stop(SoundType.Game_StartAnim_01);
    }

    /// <summary>
    /// gameStarted stays false for the first 0.1 s, so checkpoint events raised right at the start
    /// make no sound.
    /// </summary>
    private IEnumerator StartSlowGameEvent()
    {
        yield return new WaitForSeconds(.1f);

        gameStarted = true;
    }

    private void OnCheckpoint(TileData tile)
    {
        if (gameStarted)
        {
            player.Play(SoundType.Game_Checkpoint, null, 4f);
        }
    }

    /// <summary>
    /// The first SpringNow after a one-lane jump up is silent, because Game_Jumped_Up has already
    /// played, and the flag is consumed. Every other action maps to a character sound.
    /// </summary>
    private void OnBallAction(BallAction action)
    {
        if (action.action == BallActionType.SpringNow && laneChange)
        {
            laneChange = false;
        }
        else
        {
            float pitch = 1;
            SoundType? type = characterSoundsManager.GetSoundType(usedCharacter, action, out pitch, SoundPlayMode.Normal);
          
            if (type.HasValue)
            {
                float voicePitch;
                VoiceType? voiceType = GetEqualsVoice(type.Value, out voicePitch);

                // Jump sesini özelleştir.
                if (voiceType.HasValue &&
                    jumpVoiceList.Contains(voiceType.Value) &&
                    ExitsVoice(voiceType.Value))
                {
                    // The mapped sound has a saved jump recording, so PlaySoundOrVoice plays that
                    // recording and draws its own pitch from the voice entry.
                    PlaySoundOrVoice(type.Value, pitchIn: voicePitch);
                }
                else if (jumpVoiceList != null && jumpVoiceList.Count > 0)
                {
                    // When the mapped sound has no matching saved jump recording but jump
                    // recordings exist, a random one plays instead of the stock sound. Its pitch
                    // is drawn from that entry's range, or stays at the value GetEqualsVoice
                    // returned if the voice is not found in the saved list.
                    voiceType = jumpVoiceList[UnityEngine.Random.Range(0, jumpVoiceList.Count)];

                    foreach (VoiceType v in SaveManager.Instance.ExistsVoiceMakers)
                    {
                        if (v == voiceType && voiceType.HasValue)
                        {
                            AudioDatabase.VoiceEntry entrie = AudioDatabase.Instance.GetAudioData(voiceType.Value);

                            voicePitch = UnityEngine.Random.Range(entrie.minPitch, entrie.maxPitch);

                            break;
                        }
                    }

                    player.Play(voiceType, voicePitch);
                }
                else
                    player.Play(type, null, pitch);
            }
        }
    }

    /// <summary>
    /// The start animation sound is cut off before the chosen character's reveal sound plays.
    /// </summary>
    private void OnBallAppeared(CharacterId characterId)
    {
        player.Stop(SoundType.Game_StartAnim_01);
        PlayPitchedRevealSound(characterId);
    }

    private void OnGlassTileCrack()
    {
        player.Play(SoundType.Game_Glass_Platform_01, null, 4f);
    }

    /// <summary>
    /// The delay comes from the ball controller, so the smash sound lines up with the break rather
    /// than the moment the event fires.
    /// </summary>
    private void OnGlassTileBreak(float delay)
    {
        StartCoroutine(StartGlassTileBreakSound(delay));
    }

    private IEnumerator StartGlassTileBreakSound(float delay)
    {
        yield return new WaitForSeconds(delay);
        player.Play(SoundType.Game_Glass_Platform_Smash_01, null, 4f);
    }


    /// <summary>
    /// Point pickups play the star sound, coin pickups play the coin sound, and any other pickup
    /// type is silent.
    /// </summary>
    private void OnPickUp(TileData data)
    {
        if (data.pickupData.type == PickupType.Point)
        {
            player.Play(SoundType.Game_Pickup_Star_01, null, 4);
        }

        else if (data.pickupData.type == PickupType.Coin)
        {
            player.Play(SoundType.Game_PickUp_Coin_01, null, 4);
        }
    }

    //Zıplama sonu
    private void OnLaneChange(LaneType to)
    {
        // Once the game has ended, landing no longer changes the music.
        if (endGame)
            return;

        MusicType[] types;

        GetIngameMusicType(out types);

        // With single-track music there is nothing to crossfade. Because this return comes before
        // laneChange is cleared, the flag in that case survives until the next SpringNow consumes
        // it.
        if (types[0] == types[1] && types[1] == types[2])
            return;

        laneChange = false;
        // Fades in the track for the lane the ball landed in, with Bonus reusing the hard-lane
        // track.
        switch (to)
        {
            case LaneType.Easy:
                player.FadeIn(types[0]);
                break;
            case LaneType.Medium:
                player.FadeIn(types[1]);
                break;
            case LaneType.Hard:
                player.FadeIn(types[2]);
                break;
            case LaneType.Bonus:
                player.FadeIn(types[2]);
                break;
        }
    }

    //Zıplama başlangıcı.
    private void OnLaneChange(LaneType from, LaneType to)
    {
        if (endGame)
            return;

        // Only a jump up of exactly one lane (Easy to Medium, Medium to Hard, Hard to Bonus) plays
        // Game_Jumped_Up and arms laneChange. Downward moves, skipped lanes and same-lane moves
        // make no sound.
        switch (to)
        {
            case LaneType.Medium:
                if (from == LaneType.Easy)
                {
                    laneChange = true;
                    player.Play(SoundType.Game_Jumped_Up, null, 4);
                }
                break;
            case LaneType.Hard:
                if (from == LaneType.Medium)
                {
                    laneChange = true;
                    player.Play(SoundType.Game_Jumped_Up, null, 4);
                }
                break;
            case LaneType.Bonus:
                if (from == LaneType.Hard)
                {
                    laneChange = true;
                    player.Play(SoundType.Game_Jumped_Up, null, 4);
                }
                break;
        }
    }

    /// <summary>
    /// Flags are updated before any sound plays, so handlers that fire afterwards see the game as
    /// ended. A success plays the end animation sound, while a failure plays the death sound or its
    /// recorded replacement.
    /// </summary>
    private void OnGameEnded(bool success)
    {
        gameStarted = false;

        endGame = true;

        successEndGame = success;

        player.StopAllMusic();

        if (success)
        {
            player.Play(SoundType.Game_EndAnim_01, null, 4);
        }
        else
        {
            PlaySoundOrVoice(SoundType.Game_Die_01);
        }
    }

    private void OnFortyogas()
    {
        if (!IsActiveSlotMachinePanel())
            player.Play(SoundType.Game_Bubbles_01, null, 4f);
    }

    /// <summary>
    /// Indexes 0, 1 and 2 pick the matching star sound. Any other index, negative ones included,
    /// falls back to the third.
    /// </summary>
    private void OnLightUpStarsEvent(int starIndex)
    {
        switch (starIndex)
        {
            case 0:
                player.Play(SoundType.ResultsStars_01, null, 4f);
                break;  
            case 1:
                player.Play(SoundType.ResultsStars_02, null, 4f);
                break;
            case 2:
                player.Play(SoundType.ResultsStars_03, null, 4f);
                break;
            default:
                player.Play(SoundType.ResultsStars_03, null, 4f);
                break;
        }
    }

    private void OnCoinAnimationFinishedEvent()
    {
        StartCoroutine(CoinsUp());
    }

    private void OnShieldUsed()
    {
        player.Play(SoundType.Game_ShieldBreak, null, 4);
    }

    /// <summary>
    /// Only updates which tracks are loaded and does not start playback; OnGameStarted plays them.
    /// In the tutorial, only the base track is recorded.
    /// </summary>
    private void OnChangeIngameMusicType(MusicType type)
    {
        ingameEasyMusic = type;

        if (!GameController.Instance.IsTutorial)
        {
            MusicType[] musicType;
            GetIngameMusicType(out musicType);

            try
            {
                if (AudioDatabase.Instance.GetAudioData(musicType[0]) != null)
                {
                    player.UnloadAll(NativeAudioType.Music);
                    player.Initialize(4, NativeAudioType.Music);
                    player.Load(musicType);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
    }

    /// <summary>
    /// Waits one frame, then plays six coin sounds 10/60 s (about 0.167 s) apart, so the last one
    /// plays about 0.83 s after the first.
    /// </summary>
    IEnumerator CoinsUp()
    {
        yield return null;

        for (int i = 0; i < 6; i++)
        {
            player.Play(SoundType.Game_PickUp_Coin_01, null, 4f);
            yield return new WaitForSeconds((1f / 60f) * 10f);
        }
    }



    #endregion

    /// <summary>
    /// Ingame031, Ingame051 and IngameBeat are single-track music, so all three lanes get the same
    /// value. Any other base yields itself and the next two enum values, for easy, medium and hard.
    /// If an exception occurs, it falls back to Ingame001 through Ingame003 and logs the error.
    /// </summary>
    private void GetIngameMusicType(out MusicType[] types)
    {
        types = new MusicType[3];

        try
        {
            if (ingameEasyMusic == MusicType.Ingame031 || ingameEasyMusic == MusicType.Ingame051 || ingameEasyMusic == MusicType.IngameBeat)
            {
                types[0] = ingameEasyMusic;
                types[1] = ingameEasyMusic;
                types[2] = ingameEasyMusic;
            }
            else
            {
                types[0] = ingameEasyMusic;
                types[1] = ingameEasyMusic + 1;
                types[2] = ingameEasyMusic + 2;
            }
        }
        catch (Exception e)
        {
            types[0] = MusicType.Ingame001;
            types[1] = MusicType.Ingame002;
            types[2] = MusicType.Ingame003;
            Logger.LogException(e);

        }
    }


    /// <summary>
    /// Compares by name: this is true only when the panel open right now has a GameObject whose
    /// name contains "Slotmachine". It is false when there is no GameGuiController instance.
    /// </summary>
    private bool IsActiveSlotMachinePanel()
    {
        if (GameGuiController.Instance == null)
        {
            return false;
        }

        return GameGuiController.Instance.gameGuiPanelManager.CurrentlyOpen.gameObject.name.Contains("Slotmachine");
    }

    /// <summary>
    /// A saved recording mapped to the sound wins and plays at a random pitch from its entry.
    /// Otherwise the stock sound plays at pitchIn.
    /// </summary>
    private void PlaySoundOrVoice(SoundType type, bool nativesound = true, float pitchIn = 4f)
    {
        float pitch;
        VoiceType? voiceType = GetEqualsVoice(type, out pitch);
        if (voiceType.HasValue && ExitsVoice(voiceType.Value))
        {
            player.Play(voiceType, pitch);
        }
        else
            player.Play(type,null, pitchIn);
    }

    /// <summary>
    /// The recording is stopped only if it is actually playing. Otherwise the stock sound is
    /// stopped, which covers the case where PlaySoundOrVoice fell back to it.
    /// </summary>
    private void StopSoundOrVoice(SoundType type)
    {
        float pitch;
        VoiceType? voiceType = GetEqualsVoice(type, out pitch);
        if (voiceType.HasValue && ExitsVoice(voiceType.Value) && player.IsPlaying(voiceType.Value))
        {
            player.Stop(voiceType.Value);
        }
        else
            player.Stop(type);
    }

    /// <summary>
    /// A voice counts as available when it is listed in the save data, whatever the files on disk
    /// say; CkeckVoiceFiles keeps the two matched.
    /// </summary>
    private bool ExitsVoice(VoiceType type)
    {
        return SaveManager.Instance.ExistsVoiceMakers.Contains(type);
    }

    /// <summary>
    /// Matches the saved voice list to the files stored as
    /// persistentDataPath/Voice/&lt;VoiceType&gt;.wav. A voice that is listed but has no file is
    /// removed, and a file that is not listed is added. When the list and the files agree, nothing
    /// changes.
    /// </summary>
    private void CkeckVoiceFiles()
    {
        string path = Application.persistentDataPath + "/Voice/";

        string fileName = "";
        foreach (VoiceType type in Enum.GetValues(typeof(VoiceType)))
        {
            fileName = type.ToString() + ".wav";

            //Save'de varsa dosyadada olmalı ve karmaşaya gerek kalmıyor. Ya if ya else kullaniyorum.
            if (!File.Exists(path + fileName) && ExitsVoice(type))
            {
                // List.Remove drops only the first match, so the loop repeats until no copy of the
                // type is left.
                while (SaveManager.Instance.ExistsVoiceMakers.Remove(type))
                    ;
            }
            else if (File.Exists(path + fileName) && !ExitsVoice(type))
            {
                SaveManager.Instance.ExistsVoiceMakers.Add(type);
            }
        }
    }

    /// <summary>
    /// Only the first voice entry whose equivalent sound type matches is considered. Its type is
    /// returned only when it is in the saved list, with a pitch drawn from that entry's min to max
    /// range. Otherwise the result is null and the pitch is 4.
    /// </summary>
    private VoiceType? GetEqualsVoice(SoundType soundType, out float pitch)
    {
        VoiceType? type = null;

        foreach (AudioDatabase.VoiceEntry entrie in AudioDatabase.Instance.voiceEntrties)
        {
            if (entrie.eqvivalentSoundType == soundType)
            {
                type = entrie.type;
                break;
            }
        }

        if (type.HasValue)
        {
            foreach (VoiceType v in SaveManager.Instance.ExistsVoiceMakers)
            {
                if (v == type && type.HasValue)
                {
                    AudioDatabase.VoiceEntry entrie = AudioDatabase.Instance.GetAudioData(v);

                    pitch = UnityEngine.Random.Range(entrie.minPitch, entrie.maxPitch);

                    return type;
                }
            }
        }

        pitch = 4;
        return null;
    }

    /// <summary>
    /// With reloaded set, existing voice clips are unloaded first. jumpVoiceList is replaced with
    /// an empty list right away and filled as the loop runs, so OnBallAction may see only some jump
    /// voices until loading finishes. Each saved voice loads 0.15 s after the previous one.
    /// </summary>
    private IEnumerator LoadAllVoice(bool reloaded = false)
    {
        if (reloaded)
        {
            player.UnloadAll(NativeAudioType.Voice);
        }
        player.Initialize(2, NativeAudioType.Voice);

        jumpVoiceList = new List<VoiceType>();


        foreach (VoiceType voiceType in Enum.GetValues(typeof(VoiceType)))
        {
            if (ExitsVoice(voiceType))
            {
                if (voiceType.ToString().Contains("Jump"))
                {
                    jumpVoiceList.Add(voiceType);
                    player.Load(voiceType);
                }
                else
                    player.Load(voiceType);

                yield return new WaitForSeconds(.15f);
            }
        }

        yield return null;
    }
}
