using System.Collections.Generic;
using System.IO;
using System.Linq;
using UMU.AudioCutter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = AndroidNativeAudioPlayer.StreamState;

/// <summary>
/// Audio: AudioEvents and NativeSourceManager on the native player stand-in, AudioUtility, the microphone permission.
/// </summary>
public class AudioTests : TestBase
{
    static SaveManager BootSave()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);
        AndroidNativeAudioPlayer.Reset();
        return saveManager;
    }

    /// <summary>
    /// Adds the Audio object on top of BootSave and runs one Tick so its components have started
    /// before a test plays anything.
    /// </summary>
    static AudioEvents Boot()
    {
        BootSave();
        AudioEvents events = AddAudio();
        Runner.Tick();
        return events;
    }

    /// <summary>The scene's audio object, as the scene file holds it.</summary>
    internal static AudioEvents AddAudio()
    {
        // AudioEvents reaches the player, the character sounds manager and the audio database only
        // through these fields, so all three are set before the first Tick; the database comes
        // from a prefab made by Runner.CreatePrefab rather than from this object.
        var audio = new GameObject("Audio");
        var events = audio.AddComponent<AudioEvents>();
        events.player = audio.AddComponent<NativeSourceManager>();
        events.characterSoundsManager = audio.AddComponent<CharacterSoundsManager>();
        events.audioDatabasePrefab = Runner.CreatePrefab("AudioDatabase", typeof(AudioDatabase)).GetComponent<AudioDatabase>();
        return events;
    }

    /// <summary>
    /// Filters the recorded streams by exact id and keeps their recorded order; the tests count
    /// entries to see how many times a sound started.
    /// </summary>
    static List<AndroidNativeAudioPlayer.Stream> Streams(string id)
    {
        return AndroidNativeAudioPlayer.Streams.Where(s => s.id == id).ToList();
    }

    /// <summary>
    /// Writes a silent 16-bit mono PCM WAV at 8000 Hz into the Voice folder under
    /// persistentDataPath, named after the voice. Header: RIFF size 36 plus data bytes, fmt chunk
    /// size 16, format 1, one channel, byte rate 16000 (8000 × 2), block align 2, 16 bits, then
    /// frames × 2 zero bytes. For 800 frames that is 1600 data bytes and 0.1 s of sound; 1600
    /// frames give 0.2 s.
    /// </summary>
    static void WriteWav(VoiceType voice, int frames)
    {
        string path = Path.Combine(Application.persistentDataPath, "Voice", voice + ".wav");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var wav = new BinaryWriter(File.Create(path));
        wav.Write("RIFF".ToCharArray()); wav.Write(36 + frames * 2); wav.Write("WAVEfmt ".ToCharArray()); wav.Write(16);
        wav.Write((short)1); wav.Write((short)1); wav.Write(8000); wav.Write(16000); wav.Write((short)2); wav.Write((short)16);
        wav.Write("data".ToCharArray()); wav.Write(frames * 2); wav.Write(new byte[frames * 2]);
        // Dispose flushes and closes the file, so it is complete before the game loads it.
        wav.Dispose();
    }

    /// <summary>
    /// Makes a clip at 100 Hz whose interleaved value i holds i / 1000, so a value read back tells
    /// its index: Ramp(100, 2) has 100 frames, 200 values from 0 to 0.199, and lasts 1 s.
    /// </summary>
    static AudioClip Ramp(int frames, int channels = 1)
    {
        var clip = AudioClip.Create("ramp", frames, channels, 100, false);
        clip.SetData(Enumerable.Range(0, frames * channels).Select(i => i / 1000f).ToArray(), 0);
        return clip;
    }

    /// <summary>
    /// Reads every interleaved value, samples × channels of them, starting at frame 0.
    /// </summary>
    static float[] Data(AudioClip clip)
    {
        var data = new float[clip.samples * clip.channels];
        clip.GetData(data, 0);
        return data;
    }

    [Fact]
    public void GameRunPlaysLayersFadesLanesAndPlaysRunSounds()
    {
        BootSave().SetSelectedMusic(MusicType.Ingame001);
        WriteWav(VoiceType.Jump001, 800);
        // Each scene load gets an Audio object added as AddAudio builds it, so the loaded stage
        // has a player.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => AddAudio();
        var game = GameScene.LoadStage(0, 2);
        // The Jump001 file written above must be found as a recorded voice by the time the stage
        // is loaded.
        Assert.Contains(VoiceType.Jump001, SaveManager.Instance.ExistsVoiceMakers);
        GameScene.Ingame.ButtonPlayGame();
        Runner.Run(1f);
        // First stream of each music layer's opening cut; with Ingame001 selected only its layer
        // is expected audible and the other two stay at zero volume.
        var layers = new[] { "Ingame001_01.ogg", "Ingame002_01.ogg", "Ingame003_01.ogg" }.Select(id => Streams(id)[0]).ToList();
        Assert.Equal(new[] { 1f, 0f, 0f }, layers.Select(s => s.volume));
        SaveManager.Instance.MusicVolume = 0.5f;
        // An ad opening and then closing must leave the layers at the new music volume of 0.5, not
        // at the value from before.
        AdvertManager.onVideoAdOpened(true);
        AdvertManager.onVideoAdOpened(false);
        Assert.Equal(new[] { 0.5f, 0f, 0f }, layers.Select(s => s.volume));

        // Plays through the stage, then raises the shield, glass crack and glass break events so
        // their sounds join the run's streams.
        GameScene.TapBefore(GameScene.Stage03Steps);
        GameScene.PlayToTheEnd();
        Runner.Run(5f);
        game.onShieldUsed();
        game.levelController.onGlassTileCrackEvent();
        game.ballController.onGlassTileBreakEvent(0.2f);
        Runner.Run(1f);

        var ids = AndroidNativeAudioPlayer.Streams.Select(s => s.id).ToList();
        // By the end the fourth cut of the second layer is expected at 0.5 and that of the first
        // layer at 0, so the audible lane has moved, and every music stream is stopped once the
        // run is over.
        Assert.Equal(0.5f, Streams("Ingame002_04.ogg")[0].volume);
        Assert.Equal(0f, Streams("Ingame001_04.ogg")[0].volume);
        Assert.All(AndroidNativeAudioPlayer.Streams.Where(s => s.type == NativeAudioType.Music), s => Assert.Equal(State.Stopped, s.state));
        // Every listed sound must have started at least once during the run; Jump001 is the
        // recorded voice written above, and while it exists no stream id may start with JumpUp.
        foreach (string id in new[] { "Game_StartAnim_01", "Game_Blob_Reveal_01", "Game_Pickup_Star_01", "Game_PickUp_Coin_01", "Game_Checkpoint",
            "Game_Jumped_Up", "Jump001", "Game_EndAnim_01", "ResultsStars_03", "Game_ShieldBreak", "Game_Glass_Platform_01", "Game_Glass_Platform_Smash_01" })
        {
            Assert.Contains(id, ids);
        }
        Assert.DoesNotContain(ids, id => id.StartsWith("JumpUp"));
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void GuiSoundsForClickPanelRevealAndSpentCoins()
    {
        Boot();
        var button = new GameObject("Button");
        button.AddComponent<Button>();
        button.AddComponent<ButtonController>().soundType = SoundType.Button001;
        button.GetComponent<Button>().onClick.Invoke();
        var gui = new GameObject("Gui").AddComponent<PanelManager>();
        var menuSystem = new GameObject("MenuSystem").AddComponent<MenuSystem>();
        menuSystem.guiLayer = gui;
        menuSystem.popupLayer = new GameObject("Popups").AddComponent<PanelManager>();
        gui.OpenPanel(new GameObject("Panel").AddComponent<MenuPanel>());
        // Of the two coin changes, adding 50 and spending 10, only one Game_Coins stream is
        // expected.
        SaveManager.Instance.AddCoinsOutsideOfStage(50);
        SaveManager.Instance.ReduceCoins(10);
        Runner.Run(1f);

        // Button001 comes from the click, the three GUI_Reveal streams from opening a single
        // panel.
        Assert.Single(Streams("Button001"));
        Assert.Equal(3, Streams("GUI_Reveal").Count);
        Assert.Single(Streams("Game_Coins"));
    }

    [Fact]
    public void VolumesFollowSettingsAndAdsMuteThenRestore()
    {
        Boot().InitializeMenuAudio();
        Runner.Tick();
        var menu = Streams("Menu001_01.ogg")[0];
        // The new music volume reaches an already playing stream at once, with no Tick in between.
        SaveManager.Instance.MusicVolume = 0.5f;
        Assert.Equal(0.5f, menu.volume);
        SlotmachineGui.onVendingMachineRolling();
        Runner.Tick();
        var rolling = Streams("Game_VendingMachine_Rolling")[0];
        SaveManager.Instance.MasterVolume = 0.5f;
        SaveManager.Instance.SoundVolume = 0.8f;
        // Volumes multiply: menu music 0.5 master × 0.5 music = 0.25, rolling sound 0.5 master ×
        // 0.8 sound = 0.4.
        Assert.Equal((0.25f, 0.4f), (menu.volume, rolling.volume));

        AdvertManager.Instance.LoadRewardVideo();
        Runner.Tick();
        AdvertManager.Instance.ShowRewardVideo();
        // Within 1 s of the reward video showing both are muted, and within a further second they
        // return to the same values, not to 1.
        Assert.True(Runner.RunUntil(() => menu.volume == 0f && rolling.volume == 0f, 1f));
        Assert.True(Runner.RunUntil(() => menu.volume == 0.25f && rolling.volume == 0.4f, 1f));
    }

    [Fact]
    public void SavedVoiceIsLoadedAndPlaysInsteadOfTheRevealSound()
    {
        Boot();
        WriteWav(VoiceType.BallBorn, 800);
        SaveManager.Instance.ExistsVoiceMakers.Add(VoiceType.BallBorn);
        // Announcing the saved voice registers its file with the native player under the Voice
        // type, at the path WriteWav used.
        VoicemakerController.onSavedVoice(VoiceType.BallBorn);
        Assert.EndsWith("/Voice/BallBorn.wav", AndroidNativeAudioPlayer.GetPath("BallBorn", NativeAudioType.Voice));

        // The voice entry's volume is changed so the test can check that the reveal sound's own
        // source, asserted at 1 below, is untouched by it.
        AudioDatabase.Instance.GetAudioData(VoiceType.BallBorn).volume = 0.5f;
        CharacterSelectGui.onCreatedCharacter(CharacterId.Cat);
        Runner.Run(0.2f);
        // Creating a character plays the recorded voice once, with its pitch varied within 0.9 to
        // 1.1, and the default reveal sound is not played.
        var played = Assert.Single(Streams("BallBorn"));
        Assert.InRange(played.pitch, 0.9f, 1.1f);
        Assert.Empty(Streams("Game_Blob_Reveal_01"));
        Assert.Equal(1f, AudioDatabase.Instance.GetAudioData(SoundType.Game_Blob_Reveal_01).audioSource.volume);
    }

    [Fact]
    public void ReRecordedVoiceReplacesTheCachedClipOffTheNativePath()
    {
        // Sets GAME_PLATFORM to IPhonePlayer; under it the test expects the voice to play through
        // an AudioSource child of the player and no native streams at all.
        System.Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
        var events = Boot();
        SaveManager.Instance.ExistsVoiceMakers.Add(VoiceType.BallBorn);
        WriteWav(VoiceType.BallBorn, 800);
        VoicemakerController.onSavedVoice(VoiceType.BallBorn);
        // The second recording has 1600 frames, 0.2 s at 8000 Hz against 0.1 s for the first, so a
        // clip length of 0.2 shows the cached clip was replaced rather than reused.
        WriteWav(VoiceType.BallBorn, 1600);
        VoicemakerController.onSavedVoice(VoiceType.BallBorn);
        CharacterSelectGui.onCreatedCharacter(CharacterId.Cat);
        Runner.Run(0.1f);
        var voice = events.player.GetComponentsInChildren<AudioSource>().Single(a => a.name == "BallBorn");
        Assert.True(voice.isPlaying);
        Assert.Equal(0.2f, voice.clip.length);
        Assert.Empty(AndroidNativeAudioPlayer.Streams);
    }

    [Fact]
    public void AudioUtilityCutsAmplifiesJoinsRemovesAndDraws()
    {
        var clip = Ramp(100, 2);
        // At 100 Hz with 2 channels, 0.25 to 0.75 s is frames 25 to 75, which are interleaved
        // values 50 to 149.
        Assert.Equal(Data(clip).Skip(50).Take(100), Data(AudioUtility.Cut(clip, 0.25f, 0.75f)));
        // Gain 10 would lift the largest value 0.199 to 1.99; the expected maximum of 1 means
        // results are clamped.
        Assert.Equal(1f, Data(AudioUtility.AmplifiersAndCut(clip, 0f, 1f, 10f)).Max());
        // The null entry is skipped: 10 + 20 frames join to 30.
        var joined = AudioUtility.AppendClips(new List<AudioClip> { Ramp(10), null, Ramp(20) });
        Assert.Equal(30, joined.samples);
        // Removing 0.25 to 0.5 s drops 25 of 100 frames, leaving 75, made of values 0 to 49
        // followed by 100 to 199.
        var removed = AudioUtility.RemoveDataRange(clip, 0.25f, 0.5f);
        Assert.Equal(75, removed.samples);
        Assert.Equal(Data(clip).Take(50).Concat(Data(clip).Skip(100)), Data(removed));
        // The inverse keeps only values 50 to 99; in the mono case, 0.1 to 0.3 s keeps values 10
        // to 29.
        var kept = AudioUtility.RemoveDataExceptRange(clip, 0.25f, 0.5f);
        Assert.Equal(Data(clip).Skip(50).Take(50), Data(kept));
        Assert.Equal(Data(Ramp(100)).Skip(10).Take(20), Data(AudioUtility.RemoveDataExceptRange(Ramp(100), 0.1f, 0.3f)));
        // The offset counts frames, not values: frame 50 of the stereo clip starts at value 100,
        // which holds 0.1.
        Assert.Equal(0.1f, AudioUtility.GetClipData(clip, 50)[0]);
        // A 10 × 4 texture: the wave colour is expected at column 9, row 2, and the background
        // colour at column 0, row 3.
        var wave = AudioUtility.DrawWaveForm(clip, 10, 4, Color.red, Color.black, 1);
        Assert.Equal(Color.red, wave.GetPixel(9, 2));
        Assert.Equal(Color.black, wave.GetPixel(0, 3));
    }

    [Fact]
    public void MicrophonePermissionIsRefusedUntilGranted()
    {
        // Starts with no granted permissions and a user who refuses; the refused request must
        // leave the check false, and once the user agrees a second request must pass and be logged
        // under its Android permission name.
        AndroidSystem.GrantedPermissions.Clear();
        AndroidSystem.userGrantsPermissions = false;
        ApplicationPermissions.RequestPermissions(PermissionType.RECORD_AUDIO);
        Assert.False(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
        AndroidSystem.userGrantsPermissions = true;
        ApplicationPermissions.RequestPermissions(PermissionType.RECORD_AUDIO);
        Assert.True(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO));
        Assert.Equal("android.permission.RECORD_AUDIO", AndroidSystem.RequestedPermissions.Last());
    }

    [Fact]
    public void OneNewSoundStartsAFrameAndNoRetriggerWithinPoint12()
    {
        var player = Boot().player;
        // Two sounds asked for in one frame start one per Tick: one stream after the first Tick,
        // both after the second.
        player.Play(SoundType.GUI_Tap);
        player.Play(SoundType.Game_Coins);
        Runner.Tick();
        Assert.Single(AndroidNativeAudioPlayer.Streams);
        Runner.Tick();
        Assert.Equal(2, AndroidNativeAudioPlayer.Streams.Count);

        // A repeat of Game_Coins asked for about 0.05 s after it started is dropped, inside the
        // 0.12 s window the test is named for; the next one, asked for later, starts a second
        // stream.
        Runner.Run(0.05f);
        player.Play(SoundType.Game_Coins);
        Runner.Run(0.1f);
        Assert.Single(Streams("Game_Coins"));
        player.Play(SoundType.Game_Coins);
        Runner.Tick();
        Assert.Equal(2, Streams("Game_Coins").Count);

        var parent = new GameObject("Parent").transform;
        parent.position = new Vector3(3f, 4f, 0f);
        // Playing with a parent puts the AudioSource under that transform, at its world position
        // (3, 4, 0).
        player.Play(SoundType.GUI_Tap, parent);
        Runner.Tick();
        Assert.Equal(parent.position, Assert.Single(parent.GetComponentsInChildren<AudioSource>()).transform.position);
    }

    [Fact]
    public void MusicCutsChainInOrderLoadingEachWhenItsTurnComes()
    {
        var player = Boot().player;
        // Loading the Menu001 music must not load its second cut yet; each cut is loaded only when
        // its turn comes.
        player.Initialize(4, NativeAudioType.Music);
        player.Load(MusicType.Menu001);
        Assert.False(AndroidNativeAudioPlayer.IsLoaded("Menu001_02.ogg", NativeAudioType.Music));
        player.Play(MusicType.Menu001, 1, false);
        // Over 33 s the cuts start in the order 01, 02, 03, 04 and then 01 again; Substring(8, 2)
        // takes the cut number from ids such as Menu001_02.ogg, and four stopped streams mean only
        // the last 01 is still going.
        Runner.Run(33f);
        Assert.Equal(new[] { "01", "02", "03", "04", "01" }, AndroidNativeAudioPlayer.Streams.Select(s => s.id.Substring(8, 2)));
        Assert.Equal(4, AndroidNativeAudioPlayer.Streams.Count(s => s.state == State.Stopped));
        Assert.Equal("Music/Menu/Menu001_02.ogg", AndroidNativeAudioPlayer.GetPath("Menu001_02.ogg", NativeAudioType.Music));
    }

    [Fact]
    public void CutSamplesBounds()
    {
        var clip = Ramp(100);
        // An empty range gives null, a range beyond 0 to 1 is clamped to the whole clip, and 0.99
        // to 1 of 100 frames gives only frame 99; GetClipData from frame 1 matches the data
        // shifted by one.
        Assert.Null(AudioUtility.CutSamples(clip, 0.5f, 0.5f));
        Assert.Equal(Data(clip), AudioUtility.CutSamples(clip, -1f, 2f));
        Assert.Single(AudioUtility.CutSamples(clip, 0.99f, 1f));
        Assert.Equal(Data(clip).Skip(1), AudioUtility.GetClipData(clip, 1).Take(99));
    }
}
