/*
 * Plays garage UI and upgrade sounds through one AudioSource that Init adds; Awake publishes the
 * static Instance, and Init must run before any play call.
 */
using UnityEngine;

public class GarageSoundController : MonoBehaviour {
	
	static GarageSoundController instance = null;
	public static GarageSoundController Instance{
		get{
			return instance;
		}
	}
	
	AudioSource MainSource;
	public AudioClip ClickClip;
	public AudioClip[] UpdradeClips;
	
	
	void Awake () {
		instance = this;
	}
	
	public void Init(){
		MainSource = gameObject.AddComponent<AudioSource>();
		MainSource.loop = false;
	}
	
	
	
	public void PlayUIClick(){
		PlayClip(ClickClip);
	}
	
	public void PlayUpgradeSound(int _id) {
		PlayClip(UpdradeClips[_id]);
	}
	
	void PlayClip(AudioClip _clip){
		MainSource.clip = _clip;
		MainSource.Play();
	}
}
