/*
 * Plays the take-off, approach and death clips through the object's AudioSource; each call swaps
 * the clip, so a new sound cuts off the current one.
 */
using UnityEngine;

public class PlayerSoundScript : MonoBehaviour {

    public AudioClip m_takeOffSound;
    public AudioClip m_approachSound;
    public AudioClip m_deathSound;

    private void PlaySound(AudioClip _sound)
    {
        AudioSource audio = GetComponent<AudioSource>();

        audio.clip = _sound;
        audio.Play();
    }

    public void PlayTakeOffSound()
    {
        PlaySound(m_takeOffSound);
    }

    public void PlayApproachSound()
    {
		PlaySound(m_approachSound);
    }

    public void PlayDeathSound()
    {
		PlaySound(m_deathSound);
    }
}
