/*
 * Drives the music player overlay. Init sets whether tracks come from resources or from files and
 * how many there are; SetTrackInfo shows a new track, resets the timer and opens the full panel.
 * Update counts play time and refreshes the timer label once per whole second. In garage mode it
 * also collapses the full panel to the short one after five seconds. ForcedHideState keeps both
 * panels hidden until a show method clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UIMusicController : MonoBehaviour
{
    public bool GarageMode = false;

    public GameObject ShortMusicPanelGO;
    public GameObject FullMusicPanelGO;

    public GameObject ResTrackPanel;
    public GameObject FileTrackPanel;

    public Text ResTrackNameLabel;
    public Text ResGroupNameLabel;

    public Text FileNameLabel;

    public Text TrackDurationLabel;
    public Text TrackNumberLength;

    public Slider VolumeSlider;

    bool ResourcesMode;

    int OldTimerFloorResult;
    float CurrentTrackTimer;
    int CurrentTrackNumber  ;
    int TracksCount         ;
    bool FullPanelActived = false;
    float FullPanelShowTime = 0;
    public bool ForcedHideState = false;


    public void Init(bool _res_mode, int _tracks_count)
    {
        ResourcesMode       = _res_mode;
        TracksCount         = _tracks_count;
        OldTimerFloorResult = 0;

        ForcedHideState = false;
        FullPanelActived = false;
        FullPanelShowTime = 0;
    }

    public void SetVolume(float _volume)
    {
        VolumeSlider.value = _volume;
    }

    public void SliderUpdate()
    {
        // The garage uses SetMusicVolume and other scenes use SetForcedVolumeQuickly. The value is
        // also stored as MusicVolume but flushed to disk only outside the garage.
        if (GarageMode)
            MusicController.Instance.SetMusicVolume(VolumeSlider.value);
        else
            MusicController.Instance.SetForcedVolumeQuickly(VolumeSlider.value);
        
        PlayerPrefs.SetFloat("MusicVolume", VolumeSlider.value);
        if (!GarageMode)
            PlayerPrefs.Save();
    }

    void Update()
    {
        if (MusicController.Instance == null)
            return;

        // Time advances only while the music AudioSource component is enabled.
        if (MusicController.Instance.AudioS.enabled)
            CurrentTrackTimer += Time.deltaTime;

        int whole_seconds = Mathf.FloorToInt(CurrentTrackTimer);
        if (whole_seconds != OldTimerFloorResult)
        {
            // For example, 75 seconds shows as 01:15.
            TrackDurationLabel.text = string.Format("{0:00}:{1:00}", 
                whole_seconds / 60, whole_seconds % 60);
        }
        OldTimerFloorResult = whole_seconds;

        if (GarageMode && FullPanelActived)
        {
            FullPanelShowTime += Time.deltaTime;
            // Switching tracks resets FullPanelShowTime, so the full panel stays up for five
            // seconds after the last switch.
            if (FullPanelShowTime > 5)
            {
                FullPanelActived = false;
                FullPanelShowTime = 0;

                if (!ForcedHideState)
                    MP_ShowShortMusicPanel();
            }
        }
    }

    public void SetTrackInfo(int _number, string _name)
    {
        if (ResourcesMode)
        {
            // In resources mode the name must contain a '-'; "A-B" shows A as the group and B as
            // the track.
            string[] names = _name.Split(new char[] { '-' });
            ResGroupNameLabel.text = names[0];
            ResTrackNameLabel.text = names[1];
        }
        else
            FileNameLabel.text = _name;

        CurrentTrackTimer = 0;
        CurrentTrackNumber = _number;
        // The number is zero-based, so track 0 of 12 shows as 1/12.
        TrackNumberLength.text = String.Format("{0}/{1}", CurrentTrackNumber + 1, TracksCount);

        if (!ForcedHideState)
            MP_ShowFullMusicPanel();
    }

    public void SetTimer(float _timer)
    {
        CurrentTrackTimer = _timer;
    }

    public void SetTracksCount(int _count)
    {
        TracksCount = _count;
    }

    public void ForcedHideMusicPanel()
    {
        // Setting the flag stops SetTrackInfo and the auto-collapse from showing a panel again.
        ForcedHideState = true;
        ShortMusicPanelGO.SetActiveRecursively(false);
        FullMusicPanelGO.SetActiveRecursively(false);
    }

    public void MP_ShowFullMusicPanel()
    {
        ForcedHideState = false;
        ShortMusicPanelGO.SetActiveRecursively(false);
        FullMusicPanelGO.SetActiveRecursively(true);

        // Only the panel for the other mode is hidden here.
        if (ResourcesMode)
            FileTrackPanel.SetActiveRecursively(false);
        else
            ResTrackPanel.SetActiveRecursively(false);

        FullPanelActived = true;
        FullPanelShowTime = 0;
    }

    public void MP_ShowShortMusicPanel()
    {
        ForcedHideState = false;
        ShortMusicPanelGO.SetActiveRecursively(true);
        FullMusicPanelGO.SetActiveRecursively(false);
    }

    public void MP_LeftSwitchTrack()
    {
        MusicController.Instance.SwitchTrack(-1);
        FullPanelShowTime = 0;
    }

    public void MP_RightSwitchTrack()
    {
        MusicController.Instance.SwitchTrack(1);
        FullPanelShowTime = 0;
    }
}
