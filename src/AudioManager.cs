/*
 * Plays looping music and one-shot sounds on two AudioSources, loading each clip from Resources by
 * its enum name, e.g. MusicIndex.MAIN loads Music/MAIN.
 */
using UnityEngine;

public class AudioManager : SingletonMono<AudioManager>
{
    public AudioSource musicSource;
    public AudioSource soundSource;

    public void PlayMusic(MusicIndex music)
    {
        musicSource.clip = Resources.Load<AudioClip>("Music/" + music);
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlaySound(MenuSoundIndex sound)
    {
        soundSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + sound));
    }
}
