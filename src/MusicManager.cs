/*
 * Plays the background clip on this object's AudioSource and bonus sounds on a second source. The
 * first instance starts the music at the end of its first frame. Sound off and on events stop or
 * restart the music.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;

    public AudioClip m_music;
    public AudioSource m_bonusAudioSource;
    public AudioClip m_bonusSound;
    public AudioClip m_planetaryBonusSound;

    #region Unity methods
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Only the kept instance starts music, and StartMusic delays the start until the end
            // of the frame.
            StartCoroutine(StartMusic());
        }
        else
            Destroy(gameObject);
    }
    #endregion

    #region Coroutines
    IEnumerator StartMusic()
    {
        yield return new WaitForEndOfFrame();
        PlayMusic();
    }
    #endregion

    #region Music management
    void PlayMusic()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = m_music;
        audioSource.Play();
    }

    void StopMusic()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
    }

    public void PlayBonusSound()
    {
        // Both bonus sounds share one source, so a new bonus cuts off a sound that is still
        // playing.
        m_bonusAudioSource.clip = m_bonusSound;
        m_bonusAudioSource.Play();
    }

    public void PlayPlanetaryBonusSound()
    {
        m_bonusAudioSource.clip = m_planetaryBonusSound;
        m_bonusAudioSource.Play();
    }

    #endregion

    #region Managing events
    public void OnGetBonus(BonusType _bonusType)
    {
        // PLANETARY has its own sound; every other bonus type uses the generic one.
        if (_bonusType == BonusType.PLANETARY)
        {
            PlayPlanetaryBonusSound();
        }
        else
        {
            PlayBonusSound();
        }
    }

    public void OnSoundOff()
    {
        StopMusic();
    }

    public void OnSoundOn()
    {
        PlayMusic();
    }
    #endregion
}
