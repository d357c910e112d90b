/*
 * Plays the game's sounds on this object's AudioSource, taking clips from MyAudioClip by fixed
 * index, so the array needs six entries for every index used here. Race, idle, win and lose sounds
 * replace the source's clip, the race and idle ones looping; crash and coin play once on top
 * without replacing it.
 */
using UnityEngine;

public class AudiomanagerScript : MonoBehaviour {

    public AudioSource _AudioSource;

    public AudioClip[] MyAudioClip;

    private void Awake()
    {
        _AudioSource = GetComponent<AudioSource>();
    }

    public void CrashSound()
    {
        GetComponent<AudioSource>().PlayOneShot(MyAudioClip[0]);
    }

    public void BikeRaceSound()
    {
        // Play restarts the clip from its start, so calling this again while it already plays
        // starts it over.
        GetComponent<AudioSource>().clip = MyAudioClip[2];
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }

    public void BikeIdleSound()
    {
        GetComponent<AudioSource>().clip = MyAudioClip[1];
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }

    public void StopAllSound()
    {
        GetComponent<AudioSource>().Stop();
    }

    public void GameWinSound()
    {
        GetComponent<AudioSource>().clip = MyAudioClip[4];
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().Play();
    }

    public void GameLoseSound()
    {
        GetComponent<AudioSource>().clip = MyAudioClip[5];
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().Play();
    }

    public void CoinSound()
    {
        GetComponent<AudioSource>().PlayOneShot(MyAudioClip[3]);
    }
}
