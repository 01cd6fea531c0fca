/*
 * Plays background music that survives scene loads, from .mp3 files in a Music folder or, failing
 * that, from a fixed list of built-in resource clips. Awake keeps one instance, and _Start sets
 * defaults, scans files and loads a random track. LoadCurrent picks the resource or file path, and
 * both paths end in PlayCurrent, which starts the clip and informs the optional UI. Update drives
 * the volume fade, track restart or switch near the end, a delayed volume restore and a 2.5 s load
 * timeout that retries or falls back to resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

public class MusicController : MonoBehaviour
{

    #region values

    /// <summary>
    /// Set by the first Awake; later copies destroy themselves.
    /// </summary>
    private static MusicController instance = null;
    public static MusicController Instance
    {
        get { return instance; }
    }

    #endregion

    #region fields

    public UIMusicController InterfaceControl;
    public AudioClip CurrentClip;
    public bool ResourcesMode;

    /// <summary>
    /// Index into Tracks in resource mode or into TracksFiles otherwise, in the range 0 to
    /// TracksCount - 1.
    /// </summary>
    [SerializeField, HideInInspector]
    private int CurrentIndex;
    private int TracksCount;
    private string[] Tracks;
    private FileInfo[] TracksFiles;
    private List<string> validExtensions;
    private string TrackPath;
    /// <summary>
    /// Seconds the current track has played while volume is non-zero; it is reset on each switch,
    /// play and mute.
    /// </summary>
    private float Timer;
    private float TargetVolume;
    private float CurrentVolume;
    /// <summary>
    /// Update compares this with AudioS.time to detect the track end; SwitchTrack sets it to 1000
    /// so the end check doesn't fire again before the new clip arrives.
    /// </summary>
    private float CurrentTrackDuration;
    private string CurrentTrackName;
    /// <summary>
    /// While OldVolumeTime is positive, Update counts it down and then restores OldVolumeValue, the
    /// target volume in force before a timed change.
    /// </summary>
    private float OldVolumeTime;
    private float OldVolumeValue;

    /// <summary>
    /// Called once by the next PlayCurrent and then cleared.
    /// </summary>
    public DelegateVoidNoParams PlayHandler;

    public AudioSource AudioS;

    /// <summary>
    /// True from LoadCurrent until PlayCurrent; while it is set, Update times the load.
    /// </summary>
    public bool LoadState;
    public int FailLoadCount;

    public float LoadCurrentTimer;
    public bool StartLoad;
    Coroutine LoadFileRoutine;

    #endregion


    #region methods

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.Log("MUSIC CONTROLLER DESTROY!");
            // Eсли он уже существует,
            // уничтожаем новый объект.
            Destroy(gameObject);
            return;
        }

        instance = this;
        // Инициализируем синглтон.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        _Start();
    }

    /// <summary>
    /// Resets playback state, chooses the music folder per platform and loads the first track;
    /// volume starts at 0 with a target of 0.5, so Update fades the music in.
    /// </summary>
    public void _Start()
    {
        Debug.Log("MUSIC CONTROLLER INIT!");

        Tracks = new string[] { "Biting Elbows-City Of No Palms", "Biting Elbows-The Stampede", "Biting Elbows-Toothpick", "Biting Elbows-The Present" };

        AudioS = gameObject.GetComponent<AudioSource>();
        ResourcesMode = false;
        CurrentTrackName = string.Empty;
        CurrentTrackDuration = 180f;
        LoadCurrentTimer = 0f;
        FailLoadCount = 0;

        CurrentVolume = 0f;
        TargetVolume = 0.5f;
        validExtensions = new List<string> { ".mp3" };
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TrackPath = Application.persistentDataPath + "/Music";
        }
        else
        {
            TrackPath = Application.dataPath + "/Music";
        }
        InitializeFiles();
        UpdateTrackData();
    }

    /// <summary>
    /// Falls back to resource mode when the folder is missing or holds no accepted file, then sets
    /// TracksCount from the chosen list and starts loading a random index.
    /// </summary>
    private void InitializeFiles()
    {
        var info = new DirectoryInfo(TrackPath);
        if (info.Exists)
        {
            TracksFiles = info.GetFiles().Where(f => IsValidFileType(f.Name)).ToArray();
            if (TracksFiles.Length == 0)
            {
                ResourcesMode = true;
            }
        }
        else
        {
            ResourcesMode = true;
        }

        if (ResourcesMode)
        {
            TracksCount = Tracks.Length;
        }
        else
        {
            TracksCount = TracksFiles.Length;
        }
        // The integer overload excludes the maximum, so with 4 tracks the index is 0 to 3.
        CurrentIndex = Random.RandomRange(0, TracksCount);
        LoadCurrent();
    }

    public void SetInterfaceController(UIMusicController Interface)
    {
        InterfaceControl = Interface;
        // Init receives the mode and count; UpdateTrackData then pushes the count, the current
        // track and the timer.
        InterfaceControl.Init(ResourcesMode, TracksCount);
        UpdateTrackData();
    }

    public void SetForcedVolumeQuickly(float _volume)
    {
        // The volume jumps straight to the value with no fade, because current and target volume
        // are set equal.
        CurrentVolume = TargetVolume = _volume;
        AudioS.volume = _volume;

        // Zero stops and disables the source; any other value restarts a source that an earlier
        // mute disabled.
        if (CurrentVolume == 0f)
        {
            NullVolumeLevel();
        }
        else if (AudioS.clip != null && !AudioS.enabled)
        {
            AudioS.enabled = true;
            AudioS.Play();
        }
    }

    /// <summary>
    /// A non-zero _time makes the change temporary: the previous target is saved and Update
    /// restores it after _time seconds. Example: with target 0.5, SetMusicVolume(0, 3) fades to 0,
    /// and after 3 s the target returns to 0.5.
    /// </summary>
    public void SetMusicVolume(float _volume, float _time = 0f)
    {
        if (_time != 0f)
        {
            OldVolumeTime = _time;
            OldVolumeValue = TargetVolume;
        }
        TargetVolume = _volume;

        // The source is stopped here only when it is already silent and silence is requested;
        // otherwise the fade in Update reaches zero and stops it.
        if (CurrentVolume == TargetVolume && TargetVolume == 0f)
        {
            NullVolumeLevel();
        }
    }

    /// <summary>
    /// _dir 0 picks a random index other than the current one; 1 or -1 steps with wraparound, so
    /// with 4 tracks index 3 + 1 becomes 0 and 0 - 1 becomes 3.
    /// </summary>
    public void SwitchTrack(int _dir)
    {
        // A single track can't change, and the random loop below needs a second index before it
        // can exit.
        if (TracksCount == 1)
        {
            return;
        }

        if (_dir == 0)
        {
            int newIndex = 0;
            do
            {
                newIndex = Random.RandomRange(0, TracksCount);
            }
            while (newIndex == CurrentIndex);
            CurrentIndex = newIndex;
        }
        else
        {
            CurrentIndex += _dir;
            if (CurrentIndex < 0)
            {
                CurrentIndex = TracksCount - 1;
            }
            if (CurrentIndex >= TracksCount)
            {
                CurrentIndex = 0;
            }
        }
        Timer = 0f;
        CurrentTrackDuration = 1000f;
        Debug.Log("SwitchTrack _dir=" + _dir + ", CurrentIndex=" + CurrentIndex);
        LoadCurrent();
    }

    public void UpdateTrackData()
    {
        if (InterfaceControl == null)
        {
            return;
        }

        InterfaceControl.SetTracksCount(TracksCount);
        InterfaceControl.SetTrackInfo(CurrentIndex, CurrentTrackName);
        InterfaceControl.SetTimer(Timer);
    }

    /// <summary>
    /// Shared end of both load paths: it clears the load state, takes the duration from the clip,
    /// plays it and names the track.
    /// </summary>
    void PlayCurrent()
    {
        StartLoad = false;
        Timer = 0f;
        CurrentTrackDuration = CurrentClip.length;

        // In resource mode the previous clip is stopped, detached and unloaded before the new one
        // goes in, so loaded resource clips don't build up in memory.
        if (ResourcesMode && AudioS.clip != null)
        {
            AudioS.Stop();
            var oldClip = AudioS.clip;
            AudioS.clip = null;
            Resources.UnloadAsset(oldClip);
        }

        AudioS.clip = CurrentClip;
        AudioS.Play();
        if (ResourcesMode)
        {
            CurrentTrackName = Tracks[CurrentIndex];
        }
        else
        {
            CurrentTrackName = TracksFiles[CurrentIndex].Name;
        }
        if (InterfaceControl != null)
        {
            InterfaceControl.SetTrackInfo(CurrentIndex, CurrentTrackName);
        }

        if (PlayHandler != null)
        {
            PlayHandler();
            PlayHandler = null;
        }

        LoadState = false;
        LoadCurrentTimer = 0f;
    }

    /// <summary>
    /// Rejects any name with a character outside the 0-127 range, then requires an extension in
    /// validExtensions; the match is case-sensitive, so "song.MP3" fails.
    /// </summary>
    private bool IsValidFileType(string fileName)
    {
        if (!Regex.IsMatch(fileName, @"[^\u0000-\u007F]"))
            return validExtensions.Contains(Path.GetExtension(fileName));
        else
            return false;
    }

    void LoadCurrent()
    {
        LoadState = true;
        LoadCurrentTimer = 0f;
        // A file load still waiting from an earlier track stops, so it can't replace this one late.
        if (LoadFileRoutine != null) StopCoroutine(LoadFileRoutine);
        if (ResourcesMode)
        {
            Debug.Log("LoadResourcesFile");
            LoadResourcesFile();
        }
        else
        {
            LoadFileRoutine = StartCoroutine(LoadFile(TracksFiles[CurrentIndex].FullName));
        }
    }

    IEnumerator LoadFile(string path)
    {
        WWW www = new WWW("file://" + path);
        AudioClip clip = www.GetAudioClip(true, true, AudioType.MPEG);
        while (!clip.isReadyToPlay)
        {
            yield return www;
        }
        clip.name = Path.GetFileName(path);
        CurrentClip = clip;

        PlayCurrent();
    }

    private void LoadResourcesFile()
    {
        // The path is relative to a Resources folder, with the name taken from Tracks at
        // CurrentIndex.
        CurrentClip = (AudioClip)Resources.Load("BaseMusic/" + Tracks[CurrentIndex], typeof(AudioClip));

        PlayCurrent();
    }

    /// <summary>
    /// Silence means stopped and disabled, not just volume 0; the fade and SetForcedVolumeQuickly
    /// restart the source when volume rises again.
    /// </summary>
    private void NullVolumeLevel()
    {
        AudioS.Stop();
        AudioS.enabled = false;
        Timer = 0f;
        if (InterfaceControl != null)
        {
            InterfaceControl.SetTimer(0f);
        }
    }

    void Update()
    {
        if (CurrentVolume != 0f)
        {
            Timer += Time.deltaTime;
        }

        // Within the last second of the track, garage mode moves to a random other track;
        // otherwise the same clip restarts from 0.
        if (CurrentTrackDuration - AudioS.time < 1f)
        {
            if (InterfaceControl != null && InterfaceControl.GarageMode)
            {
                SwitchTrack(0);
            }
            else
            {
                AudioS.time = 0f;
                AudioS.Play();
            }
        }

        if (OldVolumeTime > 0f)
        {
            OldVolumeTime -= Time.deltaTime;
            if (OldVolumeTime <= 0f)
            {
                OldVolumeTime = 0f;
                // Called without a time, so no new restore is queued.
                SetMusicVolume(OldVolumeValue);
            }
        }

        if (CurrentVolume != TargetVolume)
        {
            // Fades toward the target volume at 0.8 per second, so 0 to 0.5 takes about 0.63 s.
            // A sign flip means the step overshot, so the volume snaps to the goal.
            float dir = Mathf.Sign(TargetVolume - CurrentVolume);
            CurrentVolume += dir * (0.8f * Time.deltaTime);
            if (Mathf.Sign(TargetVolume - CurrentVolume) != dir)
            {
                CurrentVolume = TargetVolume;
            }
            AudioS.volume = CurrentVolume;
            if (CurrentVolume == 0f)
            {
                NullVolumeLevel();
            }
            else if (AudioS.clip != null && !AudioS.enabled)
            {
                AudioS.enabled = true;
                AudioS.Play();
            }
        }

        // A load not finished within 2.5 s counts as failed: with more than one track and fewer
        // than 3 failures it tries the next track, otherwise it falls back to resource mode at
        // index 0.
        if (LoadState)
        {
            LoadCurrentTimer += Time.deltaTime;
            if (LoadCurrentTimer > 2.5f)
            {
                // Example: with StartLoad set, three timeouts in a row raise FailLoadCount to 3,
                // and the fourth timeout switches to resources.
                if (TracksCount != 1 && FailLoadCount < 3)
                {
                    SwitchTrack(1);
                    ++FailLoadCount;
                    if (!StartLoad)
                    {
                        //если первая попытка воспроизведения музыки неудачна, то:
                        //обнуляем счётчик 
                        FailLoadCount = 0;
                    }
                }
                else
                {
                    ResourcesMode = true;
                    CurrentIndex = 0;
                    Timer = 0f;
                    TracksCount = Tracks.Length;
                    if (InterfaceControl != null)
                    {
                        InterfaceControl.SetTracksCount(TracksCount);
                    }
                    LoadCurrent();
                }
                LoadCurrentTimer = 0f;
            }
        }

    }
    #endregion
}
