/*
 * Keeps one audio manager across scenes. It plays effects only while the saved Sound preference is
 * 1 and music only while Music is 1, and 1 is the default when nothing is saved.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioSource efxSource;
    public AudioSource musicSource;
    public static SoundManager instance = null;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }else if(instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public void PlaySingle(AudioClip clip)
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            efxSource.PlayOneShot(clip);
        }
    }

    public void RandomizeSfx(params AudioClip[] clips)
    {
        int randomIndex = Random.Range(0, clips.Length);
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            efxSource.PlayOneShot(clips[randomIndex]);
        }
    }

    public void PlayMusic()
    {
        // Does nothing while music is already playing, so repeated calls don't restart it.
        if (PlayerPrefs.GetInt("Music", 1) == 1 && !musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
