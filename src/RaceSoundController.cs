/*
 * Plays race sounds through five AudioSources that Init adds to its own GameObject, so Init must
 * run before any play call. Awake publishes the instance as a static singleton, and the last one
 * awakened replaces any earlier one. Nitro plays a launch clip on its source, and Update later
 * switches the same source to a looping clip until DisableNitro stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceSoundController : MonoBehaviour
{
	private static RaceSoundController instance = null;
	public static RaceSoundController Instance {get{return instance;}}

	private AudioSource UISource;
	private AudioSource ResultSource;
	private AudioSource NitroSource;
	private AudioSource PickupSource;
	private AudioSource CrashSource;

	public AudioClip ClickClip;
	public AudioClip NitroLaunchClip;
	public AudioClip NitroLoopClip;
	public AudioClip NitroPickupClip;
	public AudioClip[] CrashClips;
	public AudioClip[] RaceResultClips;

	private bool NitroEnabled;
	private float NitroTouchTimer;

	private void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		UISource = gameObject.AddComponent<AudioSource>();
		ResultSource = gameObject.AddComponent<AudioSource>();
		NitroSource = gameObject.AddComponent<AudioSource>();
		PickupSource = gameObject.AddComponent<AudioSource>();
		CrashSource = gameObject.AddComponent<AudioSource>();
		AudioSource[] all = new AudioSource[]{UISource, CrashSource, PickupSource, NitroSource, ResultSource};
		foreach(AudioSource source in all)
		{
			source.loop = false;
		}
	}

	public void PlayUIClick()
	{
		PlayClip(UISource, ClickClip);
	}

	public void EnableNitro()
	{
		NitroTouchTimer = 0;
		NitroEnabled = true;
		NitroSource.loop = false;
		PlayClip(NitroSource, NitroLaunchClip);
	}

	public void DisableNitro()
	{
		NitroSource.Stop();
		NitroSource.loop = false;
		NitroEnabled = false;
		NitroTouchTimer = 0;
	}

	private void Update()
	{
		// Counts time only until the 0.659 s mark is passed once, so the loop clip starts a single
		// time per EnableNitro.
		if(NitroEnabled && NitroTouchTimer <= 0.659f)
		{
			NitroTouchTimer += Time.deltaTime;
			if(NitroTouchTimer > 0.659f)
			{
				NitroSource.loop = true;
				PlayClip(NitroSource, NitroLoopClip);
			}
		}
	}

	private IEnumerator DelayAction(System.Action _act, float _t)
	{
		yield return new WaitForSeconds(_t);
		_act();
		yield return null;
	}

	public void PlayNitroPickup()
	{
		PlayClip(PickupSource, NitroPickupClip);
	}

	public void PlayCrash()
	{
		PlayClip(CrashSource, CrashClips[UnityEngine.Random.RandomRange(0,CrashClips.Length)]);
	}

	public void PlayRaceResult(bool _win)
	{
		// Index 1 holds the win clip and index 0 the loss clip.
		PlayClip(ResultSource, RaceResultClips[_win ? 1 : 0]);
	}

	private void PlayClip(AudioSource _source, AudioClip _clip)
	{
		// Setting the clip and calling Play restarts the source, cutting off whatever it was
		// already playing.
		_source.clip = _clip;
		_source.Play();
	}
}
