/*
 * Plays named sound effects held as AudioSource children of one scene object, through a single
 * static instance. Each id is the name of a child object. Its AudioSource is looked up on first
 * use and cached. Awake registers the instance and throws if a second one wakes. The instance
 * getter throws until then.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dralaVio
{

public class SoundPlayer : MonoBehaviour
{
    //--------------------------------------------------------------------------
    //  PRIVATE VARIABLES
    //--------------------------------------------------------------------------
    Dictionary<string, AudioSource> _audioSourceTable = new Dictionary<string, AudioSource>();


    //--------------------------------------------------------------------------
    //  CONSTRUCTOR
    //--------------------------------------------------------------------------
    public SoundPlayer()
    {
    }

    //--------------------------------------------------------------------------
    //  GETTER / SETTER
    //--------------------------------------------------------------------------
    public static SoundPlayer instance
    {
        get {
            if (_instance != null)
                return _instance;
            throw new UnityException("SoundPlayer instance is not initialized.");
        }
    }
    
    //--------------------------------------------------------------------------
    //  PRIVATE METHODS
    //--------------------------------------------------------------------------
    AudioSource getAudioSource(string id)
    {
        // The first access for an id searches the children. Later calls hit the cache, so children
        // added or renamed afterwards are not seen under an id that is already cached.
        if (! _audioSourceTable.ContainsKey(id))
            _audioSourceTable[id] = transform.FindChild(id).GetComponent<AudioSource>();
        return _audioSourceTable[id];
    }

    //--------------------------------------------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------------------------------------------
    public float getVolume(string id)
    {
        AudioSource audioSource = getAudioSource(id);
        return audioSource.volume;
    }

    public void setVolume(string id, float volume)
    {
        AudioSource audioSource = getAudioSource(id);
        audioSource.volume = volume;
    }

    public float getTime(string id)
    {
        AudioSource audioSource = getAudioSource(id);
        return audioSource.time;
    }

    public void setTime(string id, float time)
    {
        AudioSource audioSource = getAudioSource(id);
        audioSource.time = time;
    }

    public bool isPlaying(string id)
    {
        AudioSource audioSource = getAudioSource(id);
        return audioSource.isPlaying;
    }

    public void play(string id, float delay = 0.0f)
    {
        AudioSource audioSource = getAudioSource(id);
        // A zero delay plays at once. Any other value is passed to PlayDelayed in seconds.
        if (delay == 0.0f)
            audioSource.Play();
        else
            audioSource.PlayDelayed(delay);
    }

    public void stop(string id)
    {
        AudioSource audioSource = getAudioSource(id);
        // Stop is called only on a source that is playing.
        if (audioSource.isPlaying)
            audioSource.Stop();
    }

    //--------------------------------------------------------------------------
    //  OVERRIDEN METHODS
    //--------------------------------------------------------------------------
    public void Awake()
    {
        // A second SoundPlayer in the scene fails in its Awake, and the first stays registered.
        if (_instance != null)
            throw new UnityException("SoundPlayer instance is already initialized.");

        _instance = this;
    }


    //--------------------------------------------------------------------------
    //  PRIVATE CLASS VARIABLES
    //--------------------------------------------------------------------------
    private static SoundPlayer _instance = null;
}

}
