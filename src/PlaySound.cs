/*
 * Plays one-shot sounds on a new AudioSource object, which is destroyed when its clip ends. Both
 * PlayThis overloads carry the RPC attribute.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityScript.Lang;

[Serializable]
public class PlaySound : UnityEngine.MonoBehaviour
{
    public AudioClip[] soundToPlay;
    public bool isPlaying;
    public float volume = 1;
    public float minDist = 20;
    public float maxDist = 130;
    public float pitchRange = 0.06f;
    private float defaultPitch;
    private Transform myTransform;
    public bool playOnAwake;
    private float onAwakeDelay = 0.2f;
    public virtual void Awake()
    {
        myTransform = (Transform) GetComponent(typeof(Transform));
        defaultPitch = 1;
    }

    public virtual IEnumerator Start()
    {
        // The 0.2 s wait comes before the playOnAwake check.
        yield return new WaitForSeconds(onAwakeDelay);
        if (playOnAwake)
        {
            PlayThis();
        }
    }

    [RPC]
    public virtual void PlayThis()
    {
        // Plays nothing when the clip array is empty.
        if (soundToPlay.Length <= 0)
        {
            return;
        }
        float pitchOffset = defaultPitch;
        pitchOffset = Random.Range(-pitchRange, pitchRange);
        // The integer Range excludes its top, so index stays within 0 to Length-1.
        int index = RandomI(soundToPlay.Length);
        GameObject audioObject = new GameObject("One shot audio");
        // Parented to this object, so the sound follows it while it plays.
        audioObject.transform.parent = myTransform;
        audioObject.transform.position = myTransform.position;
        AudioSource source = (AudioSource) audioObject.AddComponent(typeof(AudioSource));
        source.clip = soundToPlay[index];
        source.volume = volume;
        // Adds the offset to the source's pitch; with a pitchRange of 0.06 the result lies between
        // 0.94 and 1.06 if the source starts at 1.
        source.pitch = source.pitch + pitchOffset;
        source.minDistance = minDist;
        source.maxDistance = maxDist;
        source.Play();
        GameObject.Destroy(audioObject, soundToPlay[index].length);
    }

    [RPC]
    public virtual void PlayThis(AudioClip aSound)
    {
        if (soundToPlay.Length <= 0)
        {
            return;
        }
        float pitch = defaultPitch;
        pitch += Random.Range(-pitchRange, pitchRange);
        GameObject audioObject = new GameObject("One shot audio");
        audioObject.transform.position = myTransform.position;
        AudioSource source = (AudioSource) audioObject.AddComponent(typeof(AudioSource));
        source.clip = aSound;
        source.pitch = pitch;
        source.volume = volume;
        source.minDistance = minDist;
        source.maxDistance = maxDist;
        source.Play();
        GameObject.Destroy(audioObject, aSound.length);
    }

    public virtual int RandomI(int leng)
    {
        return UnityEngine.Random.Range(0, leng);
    }

    public virtual void Main()
    {
    }
}
