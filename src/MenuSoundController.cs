/*
 * Builds a looping background-music source when the scene with build index 1 starts. It stores the
 * source in a static field so other code can reach it without holding a reference. Start finds the
 * parent objects by name, and CreateAudioSource does the setup.
 */
using UnityEngine;

public class MenuSoundController : MonoBehaviour
{
    #region fields
    public AudioClip BackgroundMusic;
    /// <summary>
    /// Static, so it holds the last source any instance created; it stays null until a Start runs
    /// in scene 1.
    /// </summary>
    public static AudioSource BackgroundMusicS;
    private Transform MainCamera;
    #endregion


    #region methods
    private void Start()
    {
        if (Application.loadedLevel == 1)
        {
            MainCamera = GameObject.Find("Main Camera").transform;
            BackgroundMusicS = CreateAudioSource(GameObject.Find("EnviromentSound").transform, BackgroundMusic, true, 128);
        }
    }

    /// <summary>
    /// Creates a child object at the parent's origin with no local rotation, so the sound comes
    /// from the parent's position; volume is fixed at 1.
    /// </summary>
    private AudioSource CreateAudioSource(Transform _parent, AudioClip _clip, bool _loop, int _priority)
    {
        GameObject audioSource = new GameObject("AudioSourceGO");
        audioSource.transform.parent = _parent;
        audioSource.transform.localPosition = Vector3.zero;
        audioSource.transform.localRotation = Quaternion.identity;
        audioSource.AddComponent<AudioSource>();
        audioSource.GetComponent<AudioSource>().clip = _clip;
        audioSource.GetComponent<AudioSource>().volume = 1f;
        audioSource.GetComponent<AudioSource>().priority = _priority;
        audioSource.GetComponent<AudioSource>().loop = _loop;
        return audioSource.GetComponent<AudioSource>();
    }
    #endregion
}
